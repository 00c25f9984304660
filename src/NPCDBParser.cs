/*
 * Turns a string table of NPC records into a dictionary of NPC info keyed by ID, parsing inside a
 * coroutine that Parse starts. The table's first index picks a record and the second picks a
 * field. Record 0 holds the header names, and every later record is matched against them by field
 * position. Each finished record with a positive ID is stored, and progress events go out every
 * PARSER_LOADING_SPLIT_VALUE records. A final 100/100 progress event and a "complete" event mark
 * the point where GetData holds the full result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class NpcDBParser : EventDispatcher, IParser
	{
		// xml 전용 header key
		public const string KEY_HEADER = "header";
		public const string KEY_DATA = "data";

		// Header type
		const string HEADER_ID = "n_id";
		const string HEADER_NAME_K = "n_namek";
		const string HEADER_NAME_E = "n_namee";
		const string HEADER_HP_1 = "hp_1";
		const string HEADER_DAMAGE = "n_damage";
		const string HEADER_TRAP_DAMAGE = "t_damage";
		const string HEADER_SKILLDAMAGE = "s_skilldam";
		const string HEADER_SKILLCOOL = "s_cooltime";

		const string HEADER_OPTION_ID_1 = "o_id1";
		const string HEADER_OPTION_DURATION_TIME_1 = "d_time1";
		const string HEADER_OPTION_VAL_1 = "value1";
		const string HEADER_OPTION_COOLTIME_1 = "o_cooltime1";

		const string HEADER_OPTION_ID_2 = "o_id2";
		const string HEADER_OPTION_DURATION_TIME_2 = "d_time2";
		const string HEADER_OPTION_VAL_2 = "value2";
		const string HEADER_OPTION_COOLTIME_2 = "o_cooltime2";

		const string HEADER_OPTION_ID_3 = "o_id3";
		const string HEADER_OPTION_DURATION_TIME_3 = "d_time3";
		const string HEADER_OPTION_VAL_3 = "value3";
		const string HEADER_OPTION_COOLTIME_3 = "o_cooltime3";

		const string HEADER_OPTION_ID_4 = "o_id4";
		const string HEADER_OPTION_DURATION_TIME_4 = "d_time4";
		const string HEADER_OPTION_VAL_4 = "value4";
		const string HEADER_OPTION_COOLTIME_4 = "o_cooltime4";

		const string HEADER_HERO_ICON = "hero_icon";
		const string HEADER_HERO_SKILL_IMAGE = "hero_skillimage";


		/// <summary>
		/// Indexed [record, field]; record 0 is the header record.
		/// </summary>
		private string[,] m_inputData;
		/// <summary>
		/// Lower-cased header names in field order, filled while record 0 is read and looked up by
		/// field index for every later record.
		/// </summary>
		private List<string> m_headerList;
		/// <summary>
		/// Keyed by NPC ID. A repeated ID makes Add throw ArgumentException, which ends the
		/// iterator, so later records are never read and no complete event is sent.
		/// </summary>
		private Dictionary<int, SelveLin.NPCInfo> m_npcInfoList;


		public NpcDBParser( string[,] _inputData )
		{
			m_inputData = _inputData;
			m_headerList = new List<string>();
			m_npcInfoList = new Dictionary<int, SelveLin.NPCInfo>();
		}

		~NpcDBParser()
		{
			m_inputData = null;
			m_headerList = null;
			m_npcInfoList = null;
		}

		/// <summary>
		/// Only starts the coroutine and returns at once. The dictionary fills over later frames,
		/// so callers wait for the "complete" event before calling GetData.
		/// </summary>
		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		/// <summary>
		/// Returns the live dictionary, which is still partial while parsing runs.
		/// </summary>
		public ICollection GetData()
		{
			return m_npcInfoList;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			// Here a column is one record and a row is one of its fields: GetLength(0) counts
			// records and GetLength(1) counts fields.
			int rowCount = m_inputData.GetLength( 1 );
			int columnCount = m_inputData.GetLength( 0 );

			for( int column = 0; column < columnCount; ++column )
				{
					// Fresh defaults for every record, so fields a record lacks keep zero or empty
					// values. The option being built carries over from one option column to the
					// next within the record.
					SelveLin.NPCInfo npcInfo = new SelveLin.NPCInfo( 0, string.Empty, 0, 0, 0, 0, 0f, string.Empty, string.Empty );
					Dictionary<int, SelveLin.OptionValueInfo> optionList = new Dictionary<int, SelveLin.OptionValueInfo>();
					SelveLin.OptionValueInfo option = new SelveLin.OptionValueInfo( 0, 0f, 0f, 0f );
					for( int row = 0; row < rowCount; ++row )
						{
							if( column != 0 )
								{
									String data = m_inputData[column, row];

									// Blank cells become "0", so numeric fields parse as zero and
									// text fields such as the name hold "0" instead of being
									// empty.
									if( string.IsNullOrEmpty( data ) ) data = "0";

									string header = m_headerList[row];
									switch( header )
										{
											case HEADER_ID:
												npcInfo.ID = int.Parse( data );
												break;
											case HEADER_NAME_K:
												npcInfo.Name = data;
												break;
											case HEADER_NAME_E:
												break;
											case HEADER_HP_1:
												int hp = int.Parse( data );
												npcInfo.HP = hp;
												break;
											case HEADER_DAMAGE:
												npcInfo.Damage = int.Parse( data );
												break;
											case HEADER_SKILLDAMAGE:
												npcInfo.SkillDamage = int.Parse( data );
												break;

											case HEADER_TRAP_DAMAGE:
												npcInfo.TrapDamage = int.Parse( data );
												break;
											case HEADER_SKILLCOOL:
												npcInfo.SkillCoolTime = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											// Each option group is read as id, then value and
											// duration, then cooltime. The id starts a fresh
											// option with zeroed values, so a value or duration
											// cell placed before its id is lost. The cooltime cell
											// closes the group.
											case HEADER_OPTION_ID_1:
											case HEADER_OPTION_ID_2:
											case HEADER_OPTION_ID_3:
											case HEADER_OPTION_ID_4:
												int optionID = int.Parse( data );
												option = new SelveLin.OptionValueInfo( optionID, 0f, 0f, 0f );
												break;
											case HEADER_OPTION_VAL_1:
											case HEADER_OPTION_VAL_2:
											case HEADER_OPTION_VAL_3:
											case HEADER_OPTION_VAL_4:
												option.Value = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											case HEADER_OPTION_DURATION_TIME_1:
											case HEADER_OPTION_DURATION_TIME_2:
											case HEADER_OPTION_DURATION_TIME_3:
											case HEADER_OPTION_DURATION_TIME_4:
												option.DurationTime = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											case HEADER_OPTION_COOLTIME_1:
											case HEADER_OPTION_COOLTIME_2:
											case HEADER_OPTION_COOLTIME_3:
											case HEADER_OPTION_COOLTIME_4:
												option.CoolTime = float.Parse( data, CultureInfo.InvariantCulture );

												// Options with id 0, as from a blank id cell, are
												// dropped. Two groups with the same positive id
												// throw ArgumentException.
												if( option.ID > 0 )
													optionList.Add( option.ID, option );
												break;
											case HEADER_HERO_ICON:
												// Blank cells already became "0" above, so an empty
												// icon name arrives here as "0".
												npcInfo.IconImage = data == null ? string.Empty : data;
												break;
											case HEADER_HERO_SKILL_IMAGE:
												npcInfo.SkillGuideImage = data == null ? string.Empty : data;
												break;
											default:
												Debug.Log( "<NPC DB> exception header : " + header + "(" + data + ")" );
												break;
										}
								} 
							else
								{
									// Record 0 only supplies header names. They are lower-cased so
									// they match the lower-case constants, and a null header cell
									// throws here.
									m_headerList.Add( m_inputData[column, row].ToString().ToLower() );
								}
						}

					#region Save Data
					// Records with a blank or non-positive ID are skipped. The option dictionary
					// replaces the constructor's default only when at least one option was kept.
					if( npcInfo.ID > 0 )
						{
							if( optionList.Count > 0 )
								npcInfo.OptionList = optionList;

							m_npcInfoList.Add( npcInfo.ID, npcInfo );
						}
					#endregion

					// Every PARSER_LOADING_SPLIT_VALUE records, starting with record 0, a progress
					// step is sent and the coroutine pauses one frame. With a split of 10 and 101
					// records, record 50 reports 50/10 = 5 of (101-1)/10 = 10.
					if( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
						{
							int curr = Mathf.RoundToInt( (float)column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
							int total = Mathf.RoundToInt( ( columnCount - 1 ) / GameVariables.PARSER_LOADING_SPLIT_VALUE );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			// One more frame passes after the last record, then full progress and the complete
			// event are sent, even if the last step report came earlier.
			yield return null;

			DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, 100, 100 ) );
			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}
		#endregion
	}
