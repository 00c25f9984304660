/*
 * Parses a [column, row] string table of daily quests, whose column 0 holds the header names, into
 * a dictionary of DailyQuestInfo keyed by quest ID. Parse starts processParsing through
 * CoroutineHandler.Start_Coroutine. The coroutine fills one DailyQuestInfo per column, checks it,
 * and sends a ProgressEvent every split-value columns. It ends with a 100/100 progress and a
 * "complete" BaseEvent. GetData returns the dictionary while it is being filled, so it is whole
 * only after that event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelveLin;

/******************************************
Raw File Data

	- header ( column A row )
	- data  ( column B, row 1 )

*******************************************/
public class DailyQuestDBParser : EventDispatcher, IParser
{
	private const string HEADER_DQ_ID = "id";
	private const string HEADER_DQ_CATEGORY = "dq_category";
	private const string HEADER_DQ_TYPE = "dq_type";
	private const string HEADER_DQ_ACCESS_LEVEL = "dq_acclevel";
	private const string HEADER_DQ_LIMIT_CHARACTER = "dq_charlimit";
	private const string HEADER_DQ_NAME = "dq_name";
	private const string HEADER_DQ_VALUE = "dq_value";
	private const string HEADER_DQ_REWARD_ID = "dq_reward";
	private const string HEADER_DQ_REWARD_VALUE = "dq_reward_val";

	private string[,] m_inputData;
	private List<string> m_headerList;
	private Dictionary<int, DailyQuestInfo> m_resultList;

	//*-----------------------------------------------------------------------------------------*
	//* Constructor & Destructor.
	//*-----------------------------------------------------------------------------------------*
	public DailyQuestDBParser( string[,] _inputData )
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_resultList = new Dictionary<int, DailyQuestInfo>();
	}

	~DailyQuestDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_resultList = null;
	}

	//*-----------------------------------------------------------------------------------------*
	//* public functions.
	//*-----------------------------------------------------------------------------------------*
	public void Parse( )
	{
		CoroutineHandler.Start_Coroutine( processParsing() );
	}

	public ICollection GetData( )
	{
		return m_resultList;
	}

	//*-----------------------------------------------------------------------------------------*
	//* private functions.
	//*-----------------------------------------------------------------------------------------*
	IEnumerator processParsing()
	{
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);

		// limit the index to prevent over the array bound
		for ( int column = 0; column < columnCount; column++ )
		{
			// Every column starts from the same defaults. The ID is kept in a separate local and
			// used only as the dictionary key.
			DailyQuestInfo dailyQuestInfo = new DailyQuestInfo(0, 0, 1, CharacterName.None, string.Empty, 0, 0, 0);
			int dailyQuestID = 0;

			// limit the index to prevent over the array bound
			for ( int row = 0; row < rowCount; row++ )
			{
				// header
				if ( column != 0 )
				{
					string item = m_inputData[column, row];
					// Blank cells become "0", so an absent number reads as 0 and a blank quest
					// name is stored as "0".
					if ( string.IsNullOrEmpty(item) )
					{
						item = "0";
					}

					string header = m_headerList[row];
					switch ( header )
					{
					case HEADER_DQ_ID :
						{
							dailyQuestID = int.Parse(item);
						}
						break;

					case HEADER_DQ_CATEGORY :
						{
							dailyQuestInfo.Category = int.Parse(item);
						}
						break;

					case HEADER_DQ_TYPE :
						{
							dailyQuestInfo.Type = int.Parse(item);
						}
						break;

					case HEADER_DQ_ACCESS_LEVEL :
						{
							dailyQuestInfo.AccessMinimumLevel = int.Parse(item);
						}
						break;

					case HEADER_DQ_LIMIT_CHARACTER :
						{
							int charIndex = int.Parse(item);
							CharacterName characterName = CharacterName.None;

							// An index of 0 or below, including a blank cell, means no character
							// limit; only positive indexes go through
							// CharacterUtility.ConvertIndexToCharacterName.
							if (charIndex > 0)
							{
								characterName = CharacterUtility.ConvertIndexToCharacterName (charIndex);
							}

							dailyQuestInfo.LimitCharacter = characterName;
						}
						break;

					case HEADER_DQ_NAME :
						{
							dailyQuestInfo.Desc = item;
						}
						break;

					case HEADER_DQ_VALUE :
						{
							dailyQuestInfo.QuestValue = int.Parse(item);
						}
						break;

					case HEADER_DQ_REWARD_ID :
						{
							dailyQuestInfo.Reward.RewardID = int.Parse(item);
						}
						break;

					case HEADER_DQ_REWARD_VALUE :
						{
							dailyQuestInfo.Reward.Count = int.Parse(item);
						}
						break;

					default:
						{
							Debug.Log( "<DailyQuest DB> exception header : " + header + "(" + item + ")" );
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


			// The header column is skipped here so that it is not logged as an error.
			if ( column != 0 )
			{
				// A quest is stored only with a positive ID, a positive category and an ID not
				// seen before. For repeated IDs the first column wins and later ones are logged;
				// blank columns are logged too.
				if ( dailyQuestID > 0 && dailyQuestInfo.Category > 0 && !m_resultList.ContainsKey(dailyQuestID) )
				{
					m_resultList.Add( dailyQuestID, dailyQuestInfo );
				}
				else
				{
					Debug.Log( "<DailyQuest DB> error : ID-" + dailyQuestID + ", " + dailyQuestInfo.ToString() + ")" );
				}
			}

			// Example: with a split value of 10 and 31 columns, columns 0, 10, 20 and 30 send
			// progress 0/3 through 3/3, each followed by a yield.
			if ( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
			{
				int curr = Mathf.RoundToInt( column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				int total = Mathf.RoundToInt( (columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total) );
				yield return true;
			}
		}  // end for ( coloumn count )

		yield return null;

		// The closing 100/100 and "complete" events come after a last yield, once every column has
		// been handled.
		DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100) );
		DispatchEvent( new BaseEvent("complete", null) );
	}
}
