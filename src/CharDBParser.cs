/*
 * Turns a two-dimensional string table of character data into a dictionary of CharInfo keyed by
 * character ID, spreading the work over a coroutine that reports progress. The table is indexed
 * [column, row]: column 0 holds one header name per row, and each later column is one character
 * whose cells are matched to those headers by row index. Parse hands processParsing to
 * CoroutineHandler.Start_Coroutine. The coroutine dispatches ProgressEvent updates while it runs,
 * then a final 100/100 progress and a "complete" BaseEvent. GetData returns the same dictionary
 * the coroutine fills, so it is only complete after that event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SelveLin;

/******************************************
Raw File Data

	- header ( column A row )
	- data  ( column B, row 1 )

*******************************************/
public class CharDBParser : EventDispatcher, IParser
{
	/// <summary>
	/// key for data extraction
	/// </summary>
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";

	/// <summary>
	/// header key in csv file(row)
	/// </summary>
	private const string HEADER_ID = "id";
	private const string HEADER_LOCK_TYPE = "lock_type";
	private const string HEADER_LOCK_VALUE = "value";
	private const string HEADER_GRADE = "grade";
	private const string HEADER_NAME_K = "namek";//naming rule "name_[language initial]"
	private const string HEADER_NAME_E = "namee";//naming rule "name_[language initial]"
	private const string HEADER_HP = "hp";
	private const string HEADER_HP_INCREASE_VALUE = "hp_opt";
	private const string HEADER_OPTION_ID_1 = "opt1";
	private const string HEADER_OPTION_VALUE_1 = "val1";
	private const string HEADER_OPTION_INCREASE_VALUE_1 = "val_opt1";
	private const string HEADER_OPTION_ID_2 = "opt2";
	private const string HEADER_OPTION_VALUE_2 = "val2";
	private const string HEADER_OPTION_ID_3 = "opt3";
	private const string HEADER_OPTION_VALUE_3 = "val3";
	private const string HEADER_GOLD_FOR_REFINE = "gold";
	private const string HEADER_DIAMOND_FOR_REFINE = "dia";
	private const string HEADER_REWARD_ID = "reward";
	private const string HEADER_REWARD_GRADE = "rune_class";
	private const string HEADER_REWARD_LEVEL = "rune_grade";
	private const string HEADER_MAX_REFINE = "max_refine";
	private const string HEADER_CHARACTER_ICON = "ch_icon";
	private const string HEADER_DESCRIPTION = "des";
	private const string HEADER_VISIBLE = "visible";

	/// <summary>
	/// original data
	/// </summary>
	private string[,] m_inputData = null;
	
	/// <summary>
	/// header list
	/// </summary>
	private List<string> m_headerList = null;
	
	/// <summary>
	/// parse result
	/// </summary>
	private Dictionary<int, CharInfo> m_charInfoList = null;
	
	//*-----------------------------------------------------------------------------------------*
	//* Constructor & Destructor.
	//*-----------------------------------------------------------------------------------------*
	public CharDBParser( string[,] _inputData )
	{
		// The table is kept by reference and only read once Parse runs; the header list and result
		// dictionary start empty and are filled by processParsing.
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_charInfoList = new Dictionary<int, CharInfo>();
	}
	
	~CharDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_charInfoList = null;
	}
	
	//*-----------------------------------------------------------------------------------------*
	//* public functions.
	//*-----------------------------------------------------------------------------------------*
	public void Parse( )
	{
		// Returns at once while parsing goes on in the coroutine; listeners on this dispatcher
		// learn of progress and completion through the events it sends.
		CoroutineHandler.Start_Coroutine( processParsing() );
	}
	
	public ICollection GetData( )
	{
		// Hands out the live Dictionary<int, CharInfo> as an ICollection, so reading it before the
		// "complete" event can show only the columns parsed so far.
		return m_charInfoList;
	}
	
	//*-----------------------------------------------------------------------------------------*
	//* private functions.
	//*-----------------------------------------------------------------------------------------*
	IEnumerator processParsing()
	{
		// Dimension 0 counts columns (records) and dimension 1 counts rows (fields). For example,
		// one header column plus 20 characters with 25 fields gives columnCount 21 and rowCount
		// 25.
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);
		
		// limit the index to prevent over the array bound
		for ( int column = 0; column < columnCount; column++ )
		{
			// character info instance var
			CharInfo charInfo = new CharInfo(0, CharacterUnlockType.None, 0, CharacterGrade.C, string.Empty, 0, 0, 0, 0, 0,
			                                 RuneGrade.C, 0, 0, string.Empty, string.Empty);
			// Options are collected per character and attached only if at least one was found.
			// Both dictionaries use the option ID as key, so the same option ID twice in one
			// column makes Dictionary.Add throw.
			Dictionary<int, OptionValueInfo> optionList = new Dictionary<int, OptionValueInfo>();
			Dictionary<int, float> optionIncreaseValueList = new Dictionary<int, float>();
			
			// Holds the option currently being built: an option ID row starts a new one and the
			// following value row finishes it, so each opt row must come before its val row.
			OptionValueInfo option = new OptionValueInfo(0, 0.0f, 0.0f, 0.0f);

			// limit the index to prevent over the array bound
			for ( int row = 0; row < rowCount; row++ )
			{
				// header
				if ( column != 0 )
				{
					// Empty or null cells are read as "0", so numeric fields default to 0 and an
					// empty name or description is stored as the text "0". Non-numeric text under
					// a numeric header makes int.Parse throw out of the coroutine.
					string item = m_inputData[column, row];
					if ( string.IsNullOrEmpty(item) )
					{
						item = "0";
					}
					
					// The header for this cell comes from the list built while column 0 was read,
					// which is why column 0 must be handled first and the loop starts there.
					string header = m_headerList[row];
					switch ( header )
					{
						case HEADER_ID :
						{
							charInfo.ID = int.Parse(item);
						}
						break;

						case HEADER_LOCK_TYPE :
						{
							CharacterUnlockType unlockType = CharacterUnlockType.None;
							// Codes 1 to 5 select an unlock condition; 0 and any other number,
							// including the 0 from an empty cell, leave the character with no
							// unlock condition.
							switch ( int.Parse(item) )
							{
								case 1 : unlockType = CharacterUnlockType.ZoneClear; break;
								case 2 : unlockType = CharacterUnlockType.MinimunLevel; break;
								case 3 : unlockType = CharacterUnlockType.RuneCount; break;
								case 4 : unlockType = CharacterUnlockType.CharacterCount; break;
								case 5 : unlockType = CharacterUnlockType.RuneRefineCount; break;
								
								default :
								case 0 : unlockType = CharacterUnlockType.None; break;
							}
							charInfo.UnlockType = unlockType;
						}
						break;

						case HEADER_LOCK_VALUE :
						{
							charInfo.UnlockValue = int.Parse(item);
						}
						break;

						case HEADER_GRADE :
						{
							int gradeNumber = int.Parse( item );
							CharacterGrade grade = CharacterGrade.C;
							// Codes 1, 2 and 3 map to C, B and A; any other number keeps the
							// default C.
							switch ( gradeNumber )
							{
								case 1 : grade = CharacterGrade.C; break;
								case 2 : grade = CharacterGrade.B; break;
								case 3 : grade = CharacterGrade.A; break;
							}
							charInfo.Grade = grade;
						}
						break;
						
						case HEADER_NAME_K :
						{
							charInfo.Name = item;
						}
						break;
						
						// The second name column is read but not stored, and having a case for it
						// keeps it out of the unknown-header log.
						case HEADER_NAME_E :
						{
						}
						break;
						
						case HEADER_HP :
						{
							charInfo.HP = int.Parse( item );
						}
						break;
						
						case HEADER_HP_INCREASE_VALUE :
						{
							charInfo.IncreaseHPValue = int.Parse( item );
						}
						break;
						
						case HEADER_GOLD_FOR_REFINE :
						{
							charInfo.RefinePriceByGold = int.Parse( item );
						}
						break;
						
						case HEADER_DIAMOND_FOR_REFINE :
						{
							charInfo.RefinePriceByDiamond = int.Parse( item );
						}
						break;
						
						case HEADER_OPTION_ID_1 :
						case HEADER_OPTION_ID_2 :
						case HEADER_OPTION_ID_3 :
						{
							int optionID = int.Parse( item );
							option = new OptionValueInfo( optionID, 0.0f, 0.0f, 0.0f );
						}
						break;
						
						case HEADER_OPTION_VALUE_1 :
						case HEADER_OPTION_VALUE_2 :
						case HEADER_OPTION_VALUE_3 :
						{
							// The value row completes the current option. It is stored only when
							// the preceding ID row gave an ID above 0, so an empty opt column
							// drops its value.
							option.Value = float.Parse( item, CultureInfo.InvariantCulture );
							
							if ( option.ID > 0 )
							{
								optionList.Add( option.ID, option );
							}
						}
						break;
						
						case HEADER_OPTION_INCREASE_VALUE_1 :
						{
							// Only the first option has an increase column, and it is paired with
							// whichever option was built last, so val_opt1 must come after opt1
							// and before opt2 in the header order.
							float increaseValue = float.Parse( item, CultureInfo.InvariantCulture );
							if ( option.ID > 0 )
							{
								optionIncreaseValueList.Add( option.ID, increaseValue );
							}
						}
						break;
						
						case HEADER_REWARD_ID :
						{
							charInfo.RewardID = int.Parse( item );
						}
						break;
						
						case HEADER_REWARD_GRADE :
						{
							int rewardGradeCode = int.Parse(item);
							// Codes 2 and 3 are cast straight to the same numeric RuneGrade value;
							// any other code, including 0 from an empty cell, becomes value 1.
							RuneGrade grade = (RuneGrade)(rewardGradeCode == 2 ? 2 : rewardGradeCode == 3 ? 3 : 1);
							charInfo.RewardGrade = grade;
						}
						break;
						
						case HEADER_REWARD_LEVEL :
						{
							charInfo.RewardLevel = int.Parse( item );
						}
						break;
						
						case HEADER_MAX_REFINE :
						{
							charInfo.MaxRefineLevel = int.Parse( item );
						}
						break;
						
						case HEADER_CHARACTER_ICON :
						{
							charInfo.IconImage = ( item == null ) ? String.Empty : item;
						}
						break;
						
						case HEADER_DESCRIPTION :
						{
							charInfo.Desc = item;
						}
						break;
						
						case HEADER_VISIBLE :
						{
							bool isVisible = (int.Parse(item) == 1) ? true : false;
							// A visible value other than 1 clears the ID, so the column is skipped
							// below. This works only if the id row comes before the visible row,
							// because a later id row would set the ID again.
							if( charInfo.ID > 0 && !isVisible )
							{
								charInfo.ID = 0;
							}
						}
						break;

						default:
						{
							// Unknown headers are logged and skipped rather than failing the
							// parse.
							Debug.Log( "<Char DB> exception header : " + header + "(" + item + ")" );
						}
						break;
					} // end switch(header)
				}
				
				// first record is header row
				else
				{
					m_headerList.Add( m_inputData[column, row].ToLower() );
				}
			} // end for ( rowCount )
			
			// Columns whose ID ends at 0 or below, such as the header column, hidden characters or
			// blank columns, are dropped. A repeated character ID makes Dictionary.Add throw.
			if ( charInfo.ID > 0 )
			{
				if ( optionList.Count > 0 )
				{
					charInfo.OptionList = optionList;
				}
				
				if ( optionIncreaseValueList.Count > 0 )
				{
					charInfo.IncreaseOptionValueList = optionIncreaseValueList;
				}
				
				m_charInfoList.Add( charInfo.ID, charInfo );
			}
			
			float parserSplitValue = GameVariables.PARSER_LOADING_SPLIT_VALUE;
			// The step is capped at columnCount - 1, so small tables still report progress. With
			// exactly one column the step stays at 1.
			if (parserSplitValue > (columnCount - 1))
			{
				parserSplitValue = Mathf.Max(1, columnCount - 1);
			}
			
			// Reports progress once every step columns. Example: with a split value of 10 and 5
			// columns the step becomes 4, so columns 0 and 4 send 0/1 and 1/1.
			if ( column % (int)parserSplitValue == 0 )
			{
				int curr = Mathf.RoundToInt( column / parserSplitValue );
				int total = Mathf.RoundToInt( (columnCount - 1) / parserSplitValue );
				DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total) );
				// Yielding after each report pauses the parse, so the table is worked through
				// across several resumptions of the coroutine.
				yield return true;
			}
		}  // end for ( coloumn count )
		
		yield return null;
		
		// These are sent after the loop finishes, so listeners end on 100/100 and then receive
		// "complete", however many intermediate reports there were.
		DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100) );
		DispatchEvent( new BaseEvent("complete", null) );
	}
}
