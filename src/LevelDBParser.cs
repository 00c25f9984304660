/*
 * Builds level records keyed by level number from a two-dimensional string table, spread over
 * frames by the coroutine that Parse starts. The first slice gives the lowercased header names,
 * and each later slice becomes one LevelInfo. Progress events, a final 100/100 and COMPLETE are
 * dispatched the same way as in the item parser.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 레벨 DB 파서
/// </summary>
public class LevelDBParser : EventDispatcher, IParser 
{
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	private const string HEADER_KEY_LEVEL = "lv";
	private const string HEADER_KEY_EXP = "exp";
	private const string HEADER_KEY_ACCUM_EXP = "accm_exp";
	private const string HEADER_KEY_RUNE_REFINELV = "rune_refinelv";
	private const string HEADER_KEY_LEVELUP_REWARD_ID = "lv_rewardid";
	private const string HEADER_KEY_LEVELUP_REWARD_VALUE = "lv_rewardvalue";

	private string[,] m_inputData;
	
	private List<string> m_headerList;
	
	private Dictionary<int, SelveLin.LevelInfo> m_levelInfoList;
	
	public LevelDBParser(string[,] _inputData)
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_levelInfoList = new Dictionary<int, SelveLin.LevelInfo>();
	}
	
	~LevelDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_levelInfoList = null;
	}
	
	public void Parse()
	{
		CoroutineHandler.Start_Coroutine(processParsing());
	}
	
	public ICollection GetData()
	{
		return m_levelInfoList;
	}
	
	private IEnumerator processParsing()
	{
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);
		
		for(int j = 0; j < columnCount; j++)
		{
			SelveLin.LevelInfo levelInfo = new SelveLin.LevelInfo(0, 0, 0, 0, 0, 0);
			
			for(int i = 0; i < rowCount; i++)
			{
				if(j != 0)
				{
					// Unlike the item parser, empty cells are not replaced, so an empty or null
					// numeric cell makes int.Parse throw.
					string item = m_inputData[j, i];
					
					string header = m_headerList[i];
					
					switch (header) {
					case HEADER_KEY_LEVEL:
						levelInfo.Level = int.Parse(item);
						break;
					case HEADER_KEY_EXP:
						levelInfo.Exp = int.Parse(item);
						break;
					case HEADER_KEY_ACCUM_EXP:
						levelInfo.AccumulationExp = int.Parse(item);
						break;
					case HEADER_KEY_RUNE_REFINELV:
						levelInfo.Rune_RefineMaxLv = int.Parse(item);
						break;
					case HEADER_KEY_LEVELUP_REWARD_ID:
						levelInfo.LevelUPRewardID = int.Parse(item);
						break;
					case HEADER_KEY_LEVELUP_REWARD_VALUE:
						levelInfo.LevelUPRewardCount = int.Parse(item);
						break;
					default:
						Debug.Log("<Level DB> exception header : " + header + "(" + item + ")");
						break;
					}
					
				}
				else
				{
					// Headers are only lowercased, not stripped of spaces, so a header containing
					// a space reaches the default case and its column is only logged.
					m_headerList.Add(m_inputData[j, i].ToLower());
				}
			}
			
			// Keyed by Level; rows whose level is 0 or less are dropped, and a repeated level
			// makes Add throw.
			if(levelInfo.Level > 0)
			{
				m_levelInfoList.Add(levelInfo.Level, levelInfo);
			}
			
			// With a split of 5 and 21 slices, j = 10 reports curr 2 of total 4.
			if(j % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0)
			{
				int curr = Mathf.RoundToInt((float)j / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				int total = Mathf.RoundToInt((float)(columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				
				DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
				yield return true;
			}
		}
		
		yield return null;
		
		DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100));
		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE));
	}
	
}
