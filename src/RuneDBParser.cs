/*
 * Parses rune definitions from a string table into a dictionary keyed by rune id, in a coroutine
 * started by Parse. Record 0 lists lower-cased header names. Each later record is read field by
 * field: a numeric type code is mapped to a rune type, up to two option groups are collected into
 * an option dictionary, and three increase values are stored by grade. Records with a positive id
 * are kept and progress events are sent in steps. A 100/100 progress event and a "complete" event
 * end the run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class RuneDBParser : EventDispatcher, IParser
	{
		// xml 전용 header key
		public const string KEY_HEADER = "header";
		public const string KEY_DATA = "data";
		// Header type
		const string HEADER_RUNE_ID = "id";
		const string HEADER_TYPE = "type";
		const string HEADER_OPTION_TYPE = "o_type";
		const string HEADER_NAME_KOREAN = "namek";
		const string HEADER_NAME = "namee";
		const string HEADER_OPTION_ID_1 = "o_id1";
		const string HEADER_OPTION_DURATION_TIME_1 = "d_time1";
		const string HEADER_OPTION_VALUE_1 = "value1";
		const string HEADER_OPTION_COOLTIME_1 = "o_cooltime1";
		const string HEADER_OPTION_INCREASE_VALUE_1 = "lv_opt1";
		const string HEADER_OPTION_INCREASE_VALUE_2 = "lv_opt2";
		const string HEADER_OPTION_INCREASE_VALUE_3 = "lv_opt3";
		const string HEADER_OPTION_ID_2 = "o_id2";
		const string HEADER_OPTION_DURATION_TIME_2 = "d_time2";
		const string HEADER_OPTION_VALUE_2 = "value2";
		const string HEADER_OPTION_COOLTIME_2 = "o_cooltime2";
		const string HEADER_MAX_REFINE = "max_refine";
		const string HEADER_DROP_NPC = "drop_npc";
		const string HEADER_DESCRIPTION = "des";
		const string HEADER_RUNE_ICON = "rune_icon";

		private string[,] m_inputData;
		private List<string> m_headerList;
		private Dictionary<int, SelveLin.RuneInfo> m_runeInfoList;

		public RuneDBParser( string[,] _inputData )
		{
			m_inputData = _inputData;
			m_headerList = new List<string>();
			m_runeInfoList = new Dictionary<int, SelveLin.RuneInfo>();
		}

		~RuneDBParser()
		{
			m_inputData = null;
			m_headerList = null;
			m_runeInfoList = null;
		}

		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		public ICollection GetData()
		{
			return m_runeInfoList;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			int rowCount = m_inputData.GetLength( 1 );
			int columnCount = m_inputData.GetLength( 0 );

			for( int column = 0; column < columnCount; ++column )
				{
					// Defaults are set for each record: Red_Physical type, zero id and empty
					// texts. The option under construction is shared by both option groups of the
					// record.
					SelveLin.RuneInfo runeInfo = new SelveLin.RuneInfo( 0, SelveLin.RuneType.Red_Physical, string.Empty, 0, string.Empty, string.Empty, string.Empty );
					Dictionary<int, SelveLin.OptionValueInfo> optionList = new Dictionary<int, SelveLin.OptionValueInfo>();
					SelveLin.OptionValueInfo option = new SelveLin.OptionValueInfo( 0, 0f, 0f, 0f );
					for( int row = 0; row < rowCount; ++row )
						{
							if( column != 0 )
								{
									String data = m_inputData[column, row];

									// Blank cells become "0": numbers parse as zero, a blank type
									// maps to Red_Physical, and text fields such as name, drop NPC
									// or icon hold "0".
									if( string.IsNullOrEmpty( data ) ) data = "0";

									string header = m_headerList[row];
									switch( header )
										{
											case HEADER_RUNE_ID:
												runeInfo.ID = int.Parse( data );
												break;
											case HEADER_TYPE:
												SelveLin.RuneType type = SelveLin.RuneType.Red_Physical;
												int convertType = int.Parse( data );
												// Codes 1 to 7 map to the seven rune types in order.
												// Code 0 from a blank cell, or any unknown code,
												// falls back to Red_Physical, so such a rune looks
												// the same as one with code 1.
												switch( convertType )
													{
														case 1:
															type = SelveLin.RuneType.Red_Physical;
															break;
														case 2:
															type = SelveLin.RuneType.Orange_Score;
															break;
														case 3:
															type = SelveLin.RuneType.Yellow_Speed;
															break;
														case 4:
															type = SelveLin.RuneType.Green_Time;
															break;
														case 5:
															type = SelveLin.RuneType.Blue_Defence;
															break;
														case 6:
															type = SelveLin.RuneType.Purple_Compensation;
															break;
														case 7:
															type = SelveLin.RuneType.Event;
															break;
														default:
															type = SelveLin.RuneType.Red_Physical;
															break;
													}
												runeInfo.Type = type;
												break;
											case HEADER_OPTION_TYPE:
												break;
											case HEADER_NAME_KOREAN:
												runeInfo.Name = data;
												break;
											case HEADER_NAME:
												break;
											// An option group reads its id first, then duration
											// and value, then cooltime, which closes the group. A
											// duration or value placed before its id is reset when
											// the id creates a fresh option.
											case HEADER_OPTION_ID_1:
											case HEADER_OPTION_ID_2:
												int optionID = int.Parse( data );
												option = new SelveLin.OptionValueInfo( optionID, 0f, 0f, 0f );
												break;
											case HEADER_OPTION_DURATION_TIME_1:
											case HEADER_OPTION_DURATION_TIME_2:
												option.DurationTime = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											case HEADER_OPTION_VALUE_1:
											case HEADER_OPTION_VALUE_2:
												option.Value = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											case HEADER_OPTION_COOLTIME_1:
											case HEADER_OPTION_COOLTIME_2:
												option.CoolTime = float.Parse( data, CultureInfo.InvariantCulture );
												// Only groups with a positive id are kept; if both
												// groups share one id, the second Add throws
												// ArgumentException.
												if( option.ID > 0 )
													optionList.Add( option.ID, option );
												break;
											// lv_opt1, lv_opt2 and lv_opt3 give the increase for
											// grades C, B and A. A repeated header of this kind
											// would throw on the repeated grade key.
											case HEADER_OPTION_INCREASE_VALUE_1:
											case HEADER_OPTION_INCREASE_VALUE_2:
											case HEADER_OPTION_INCREASE_VALUE_3:
												SelveLin.RuneGrade grade = SelveLin.RuneGrade.C;
												switch( header )
													{
														case HEADER_OPTION_INCREASE_VALUE_1:
															grade = SelveLin.RuneGrade.C;
															break;
														case HEADER_OPTION_INCREASE_VALUE_2:
															grade = SelveLin.RuneGrade.B;
															break;
														case HEADER_OPTION_INCREASE_VALUE_3:
															grade = SelveLin.RuneGrade.A;
															break;
													}
												float increaseValue = float.Parse( data, CultureInfo.InvariantCulture );
												runeInfo.OptionIncreaseValueList.Add( grade, increaseValue );
												break;
											case HEADER_MAX_REFINE:
												runeInfo.MaxRefineLevel = int.Parse( data );
												break;
											case HEADER_DROP_NPC:
												runeInfo.DropNPC = data;
												break;
											case HEADER_DESCRIPTION:
												runeInfo.Description = data;
												break;
											case HEADER_RUNE_ICON:
												runeInfo.ImageName = data == null ? string.Empty : data;
												break;
											default:
												Debug.Log( "<Rune DB> exception header : " + header + "(" + data + ")" );
												break;
										}
								} 
							else
								{
									m_headerList.Add( m_inputData[column, row].ToString().ToLower() );
								}
						}

					#region Save Data
					// Runes with non-positive ids are skipped. The option dictionary replaces the
					// default only when at least one group was kept, and a repeated rune id
					// throws.
					if( runeInfo.ID > 0 )
						{
							if( optionList.Count > 0 )
								runeInfo.OptionList = optionList;

							m_runeInfoList.Add( runeInfo.ID, runeInfo );
						}
					#endregion

					// Every PARSER_LOADING_SPLIT_VALUE records a progress step is sent and one
					// frame passes. With a split of 5 and 21 records, record 15 reports 15/5 = 3
					// of (21-1)/5 = 4.
					if( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
						{
							int curr = Mathf.RoundToInt( (float)column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
							int total = Mathf.RoundToInt( ( columnCount - 1 ) / GameVariables.PARSER_LOADING_SPLIT_VALUE );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			// One frame passes after the last record; then full progress and the complete event
			// are sent, so GetData is final once complete arrives.
			yield return null;

			DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, 100, 100 ) );
			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}
		#endregion
	}
