/*
 * Reads option definitions from a string table into a dictionary keyed by option id, inside a
 * coroutine started by Parse. Record 0 supplies lower-cased header names, matched by field
 * position. Each later record fills in id, name and description; the type, sub value and English
 * name columns are recognised but ignored. Progress is sent in steps, then a 100/100 progress
 * event and a "complete" event, after which GetData holds every record with a positive id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class OptionDBParser : EventDispatcher, IParser
	{
		// xml 전용 header key
		public const string KEY_HEADER = "header";
		public const string KEY_DATA = "data";
		// Header type
		const string HEADER_ID = "o_id";
		const string HEADER_TYPE = "o_type";
		const string HEADER_SUB_VALUE = "o_sub";
		const string HEADER_NAME_K = "namek";
		const string HEADER_NAME_E = "namee";
		const string HEADER_DESCRIPTION = "des";


		private string[,] m_inputData;
		private List<string> m_headerList;
		private Dictionary<int, SelveLin.OptionInfo> m_optionInfoList;


		public OptionDBParser( string[,] _inputData )
		{
			m_inputData = _inputData;
			m_headerList = new List<string>();
			m_optionInfoList = new Dictionary<int, SelveLin.OptionInfo>();
		}

		~OptionDBParser()
		{
			m_inputData = null;
			m_headerList = null;
			m_optionInfoList = null;
		}

		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		public ICollection GetData()
		{
			return m_optionInfoList;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			int rowCount = m_inputData.GetLength( 1 );
			int columnCount = m_inputData.GetLength( 0 );

			for( int column = 0; column < columnCount; ++column )
				{
					SelveLin.OptionInfo optionInfo = new SelveLin.OptionInfo( 0, string.Empty, string.Empty );
					for( int row = 0; row < rowCount; ++row )
						{
							if( column != 0 )
								{
									String data = m_inputData[column, row];

									// Blank cells become "0", so a missing name or description is
									// stored as "0".
									if( string.IsNullOrEmpty( data ) ) data = "0";

									string header = m_headerList[row];
									switch( header )
										{
											case HEADER_ID:
												optionInfo.ID = int.Parse( data );
												break;
											case HEADER_TYPE:
												break;
											case HEADER_SUB_VALUE:
												break;
											case HEADER_NAME_K:
												optionInfo.Name = data;
												break;
											case HEADER_NAME_E:
												break;
											case HEADER_DESCRIPTION:
												optionInfo.Des = data;
												break;
											default:
												Debug.Log( "<Option DB> exception header : " + header + "(" + data + ")" );
												break;
										}
								} 
							else
								{
									// Header names are lower-cased for matching the constants; a
									// null header cell throws here.
									m_headerList.Add( m_inputData[column, row].ToString().ToLower() );
								}
						}

					#region Save Data
					// A repeated positive id throws ArgumentException and ends parsing before the
					// complete event.
					if( optionInfo.ID > 0 )
						{
							m_optionInfoList.Add( optionInfo.ID, optionInfo );
						}
					#endregion

					// Reports every PARSER_LOADING_SPLIT_VALUE records and pauses one frame;
					// record 0 always reports step 0.
					if( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
						{
							int curr = Mathf.RoundToInt( (float)column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
							int total = Mathf.RoundToInt( ( columnCount - 1 ) / GameVariables.PARSER_LOADING_SPLIT_VALUE );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			yield return null;

			DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, 100, 100 ) );
			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}
		#endregion
	}
