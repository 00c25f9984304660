/*
 * Builds note sequences keyed by tile id from a string table, in a coroutine started by Parse.
 * Record 0 gives the header names. Every later record gives an id and up to ten numbered note
 * cells, each turned into a note type, and entries with unknown codes are dropped afterwards.
 * Records with a positive id are stored and progress is reported in steps, ending with a 100/100
 * progress event and a "complete" event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NoteDBParser : EventDispatcher, IParser
	{
		// xml 전용 header key
		public const string KEY_HEADER = "header";
		public const string KEY_DATA = "data";
		// Header type
		const string HEADER_ID = "id";

		/// <summary>
		/// Headers "1" to "10" hold note codes, and their order in the header record becomes the
		/// order of NoteList.
		/// </summary>
		const string HEADER_1 = "1";
		const string HEADER_2 = "2";
		const string HEADER_3 = "3";
		const string HEADER_4 = "4";
		const string HEADER_5 = "5";
		const string HEADER_6 = "6";
		const string HEADER_7 = "7";
		const string HEADER_8 = "8";
		const string HEADER_9 = "9";
		const string HEADER_10 = "10";

		#region Private Variable
		string[,] m_inputData;
		List<string> m_headerList;
		Dictionary<int, SelveLin.TileNoteInfo> m_tileNoteList;
		#endregion

		public NoteDBParser( string[,] _inputData )
		{
			m_inputData = _inputData;
			m_headerList = new List<string>();
			m_tileNoteList = new Dictionary<int, SelveLin.TileNoteInfo>();
		}

		~NoteDBParser()
		{
			m_inputData = null;
			m_headerList = null;
			m_tileNoteList = null;
		}

		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		public ICollection GetData()
		{
			return m_tileNoteList;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			int rowCount = m_inputData.GetLength( 1 );
			int columnCount = m_inputData.GetLength( 0 );

			for( int column = 0; column < columnCount; ++column )
				{
					SelveLin.TileNoteInfo tileNoteInfo = new SelveLin.TileNoteInfo( 0 );

					for( int row = 0; row < rowCount; ++row )
						{
							if( column != 0 )
								{
									// Unlike the other tables, blank cells are not replaced here,
									// so an empty or null note cell makes int.Parse throw and
									// stops parsing.
									String data = m_inputData[column, row];

									string header = m_headerList[row];
									switch( header )
										{
											case HEADER_ID:
												tileNoteInfo.ID = int.Parse( data );
												break;
											case HEADER_1:
											case HEADER_2:
											case HEADER_3:
											case HEADER_4:
											case HEADER_5:
											case HEADER_6:
											case HEADER_7:
											case HEADER_8:
											case HEADER_9:
											case HEADER_10:
												int noteIndex = int.Parse( data );
												tileNoteInfo.NoteList.Add( convertIntToNoteType( noteIndex ) );
												break;
											default:
												Debug.Log( "<NoteDB> exception header : " + header + "(" + data + ")" );
												break;
										}
								} 
							else
								{
									m_headerList.Add( m_inputData[column, row].ToLower() );
								}
						}

					#region Null Check
					// Drops None entries. Indexes are gathered from the end down, so removing them
					// in that order never shifts an index still waiting. Example: [Jump, None,
					// ColorTile, None] gives [3, 1]; removing 3 and then 1 leaves [Jump,
					// ColorTile].
					List<int> removeIndexList = new List<int>();
					for( int i = tileNoteInfo.NoteList.Count - 1; 0 <= i; --i )
						{
							if( tileNoteInfo.NoteList[i] == SelveLin.NoteType.None )
								{
									removeIndexList.Add( i );
								}
						}

					while( removeIndexList.Count > 0 )
						{
							int index = removeIndexList[0];
							removeIndexList.Remove( index );

							tileNoteInfo.NoteList.RemoveAt( index );
						}
					#endregion

					#region Save Data
					if( tileNoteInfo.ID > 0 )
						{
							m_tileNoteList.Add( tileNoteInfo.ID, tileNoteInfo );
						}
					#endregion

					// The split is capped at the number of data records so that a small table
					// still reports. With 4 records and a split of 10, the split becomes 3, and
					// records 0 and 3 report, the last as 1 of 1. A header-only table gives a
					// split of 0; column % 0 is NaN, so no step is reported.
					float parserSplitValue = GameVariables.PARSER_LOADING_SPLIT_VALUE;

					if( parserSplitValue > ( columnCount - 1 ) ) parserSplitValue = ( columnCount - 1 );
					if( column % parserSplitValue == 0 )
						{
							int curr = Mathf.RoundToInt( (float)column / parserSplitValue );
							int total = Mathf.RoundToInt( ( columnCount - 1 ) / parserSplitValue );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			yield return null;

			DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, 100, 100 ) );
			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}

		/// <summary>
		/// Codes 1 to 4 map to note types. Any other value, including 0, gives None, which the
		/// cleanup above removes.
		/// </summary>
		private SelveLin.NoteType convertIntToNoteType( int _value )
		{
			SelveLin.NoteType noteType = SelveLin.NoteType.None;
			switch( _value )
				{
					case 1:
						noteType = SelveLin.NoteType.ColorTile;
						break;
					case 2:
						noteType = SelveLin.NoteType.Jump;
						break;
					case 3:
						noteType = SelveLin.NoteType.DoubleJump;
						break;
					case 4:
						noteType = SelveLin.NoteType.RollCave;
						break;
					default:
						noteType = SelveLin.NoteType.None;
						break;
				}

			return noteType;
		}
		#endregion
	}
