/*
 * Reads a [column, row] string table of infinity rewards, whose column 0 names the fields, and
 * groups the resulting InfinityRewardInfo records into lists keyed by their type. Parse launches
 * processParsing through CoroutineHandler.Start_Coroutine. Each column gives one record, with
 * rewards collected from the three reward id and value row pairs. Records with a positive ID join
 * their type's list in column order, and progress events are sent every split-value columns. A
 * 100/100 ProgressEvent and a "complete" BaseEvent end the run, and GetData returns the dictionary
 * being filled.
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
public class InfinityRewardDBParser : EventDispatcher, IParser
{
	/// <summary>
	/// key for data extraction
	/// </summary>
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	/// <summary>
	/// header key in csv file(row)
	/// </summary>
	private const string HEADER_KEY_ID = "id";
	private const string HEADER_KEY_TYPE = "type";
	private const string HEADER_KEY_REWARD_ID1 = "reward1_id";
	private const string HEADER_KEY_REWARD_VALUE1 = "value1";
	private const string HEADER_KEY_REWARD_ID2 = "reward2_id";
	private const string HEADER_KEY_REWARD_VALUE2 = "value2";
	private const string HEADER_KEY_REWARD_ID3 = "reward3_id";
	private const string HEADER_KEY_REWARD_VALUE3 = "value3";
	private const string HEADER_KEY_RANK = "rank";
	private const string HEADER_KEY_DES = "des";
	
	//*-----------------------------------------------------------------------------------------*
	//* member variables.
	//*-----------------------------------------------------------------------------------------*
	private string[,] m_inputData = null;
	
	/// <summary>
	/// header list
	/// </summary>
	private List<string> m_headerList = null;
	
	/// <summary>
	/// parse result
	/// </summary>
	private Dictionary<int, List<InfinityRewardInfo>> m_infinityRewardInfoList = null;
	
	//*-----------------------------------------------------------------------------------------*
	//* Constructor & Destructor.
	//*-----------------------------------------------------------------------------------------*
	public InfinityRewardDBParser( string[,] _inputData )
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_infinityRewardInfoList = new Dictionary<int, List<InfinityRewardInfo>>();
	}
	
	~InfinityRewardDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_infinityRewardInfoList = null;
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
		// Returns the live Dictionary<int, List<InfinityRewardInfo>>; read it after the "complete"
		// event to see every type.
		return m_infinityRewardInfoList;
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
			InfinityRewardInfo infinityRewardInfo = new InfinityRewardInfo(0, 0, string.Empty, string.Empty);
			List<RewardInfo> rewardInfoList = new List<RewardInfo>();
			// Starts with reward ID -1, so a value row reached before any reward ID row is not
			// added to the list.
			RewardInfo rewardInfo = new RewardInfo(0.0f, -1, 0, -1, RuneGrade.C);
			
			// limit the index to prevent over the array bound
			for ( int row = 0; row < rowCount; row++ )
			{
				// header
				if ( column != 0 )
				{
					// Blank cells are not replaced with "0" here. An empty or null cell under a
					// numeric header makes int.Parse throw, while rank and description keep the
					// cell as it is.
					string item = m_inputData[column, row];
					
					string header = m_headerList[row];
					switch ( header )
					{
						case HEADER_KEY_ID :
						{
							infinityRewardInfo.ID = int.Parse(item);
						}
						break;
						
						case HEADER_KEY_TYPE :
						{
							infinityRewardInfo.Type = int.Parse(item);
						}
						break;
						
						case HEADER_KEY_REWARD_ID1 :
						case HEADER_KEY_REWARD_ID2 :
						case HEADER_KEY_REWARD_ID3 :
						{
							int rewardID = int.Parse(item);
							// Each reward ID row starts a fresh reward, so a value row attaches
							// its count to the reward named by the ID row above it.
							rewardInfo = new RewardInfo(0.0f, rewardID, 0, -1, RuneGrade.C);
						}
						break;
						
						case HEADER_KEY_REWARD_VALUE1 :
						case HEADER_KEY_REWARD_VALUE2 :
						case HEADER_KEY_REWARD_VALUE3 :
						{
							rewardInfo.Count = int.Parse(item);
							// A reward is kept only with a positive ID, so a 0 in a reward ID
							// column drops that pair.
							if ( rewardInfo.RewardID > 0 )
							{
								rewardInfoList.Add( rewardInfo );
							}
						}
						break;
						
						case HEADER_KEY_RANK :
						{
							infinityRewardInfo.Rank = item;
						}
						break;
						
						case HEADER_KEY_DES :
						{
							infinityRewardInfo.Description = item;
						}
						break;
						
						default:
						{
							Debug.Log( "<InfinityReward DB> exception header : " + header + "(" + item + ")" );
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
			
			// Records with ID 0 or below, such as the header column, are dropped. The reward list
			// is set only when at least one reward was found; otherwise the constructor's value
			// stays.
			if ( infinityRewardInfo.ID > 0 )
			{
				if ( rewardInfoList.Count > 0 )
				{
					infinityRewardInfo.RewardList = rewardInfoList;
				}
				
				List<InfinityRewardInfo> temp = new List<InfinityRewardInfo>();
				// Any type, including 0, is used as a key. An existing type's list is taken out,
				// removed and re-added with the new record appended, so each list keeps column
				// order. Example: records of types 2, 2, 1 in that order give type 2 a list of the
				// first two.
				if (m_infinityRewardInfoList.ContainsKey(infinityRewardInfo.Type))
				{
					temp = m_infinityRewardInfoList[infinityRewardInfo.Type];
					m_infinityRewardInfoList.Remove(infinityRewardInfo.Type);
				}
				
				temp.Add(infinityRewardInfo);
				m_infinityRewardInfoList.Add(infinityRewardInfo.Type, temp);
			}
			
			// With a split value of 10 and 31 columns, columns 0, 10, 20 and 30 report 0/3 to 3/3,
			// and each report is followed by a yield.
			if ( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
			{
				int curr = Mathf.RoundToInt( column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				int total = Mathf.RoundToInt( (columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total) );
				yield return true;
			}
		}  // end for ( coloumn count )
		
		yield return null;
		
		// Sent after the last yield so listeners end on 100/100 and then receive "complete".
		DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100) );
		DispatchEvent( new BaseEvent("complete", null) );
	}
}
