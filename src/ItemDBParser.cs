/*
 * Turns a two-dimensional string table into item records keyed by item ID, spread over several
 * frames. Parse hands processParsing to CoroutineHandler and returns at once. The coroutine reads
 * the first slice of the table (first index 0) as column headers, then builds one ItemInfo from
 * each later slice, matching each cell to its header by position. GetData returns the same
 * dictionary the coroutine fills in place, so it is complete only once the COMPLETE event has been
 * dispatched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 아이템 DB 파서
/// </summary>
public class ItemDBParser : EventDispatcher, IParser 
{
	
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	private const string HEADER_ID = "id";
	private const string HEADER_TYPE = "type";
	private const string HEADER_NAME_K = "namek";
	private const string HEADER_NAME_E = "namee";
	private const string HEADER_USE = "use";
	private const string HEADER_ACCUM = "accum";
	
	private const string HEADER_OPTION_ID_1 = "o_id1";
	private const string HEADER_OPTION_DURATIONTIME_1 = "d_time1";
	private const string HEADER_OPTION_VAL_1 = "value1";
	private const string HEADER_OPTION_ID_2 = "o_id2";
	private const string HEADER_OPTION_DURATIONTIME_2 = "d_time2";
	private const string HEADER_OPTION_VAL_2 = "value2";
	private const string HEADER_OPTION_ID_3 = "o_id3";
	private const string HEADER_OPTION_DURATIONTIME_3 = "d_time3";
	private const string HEADER_OPTION_VAL_3 = "value3";
	
	private const string HEADER_DESC = "desc";
	private const string HEADER_ICON = "icon";
	
	/// <summary>
	/// The first index picks a record and the second picks a field; index 0 of the first dimension
	/// holds the header names.
	/// </summary>
	private string[,] m_inputData;
	
	/// <summary>
	/// Filled while j is 0 and then read by position for every later record, so its order must
	/// follow the second index of the table.
	/// </summary>
	private List<string> m_headerList;
	
	private Dictionary<int, SelveLin.ItemInfo> m_itemInfoList;
	
	public ItemDBParser(string[,] _inputData)
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_itemInfoList = new Dictionary<int, SelveLin.ItemInfo>();
	}
	
	~ItemDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_itemInfoList = null;
	}
	
	public void Parse()
	{
		CoroutineHandler.Start_Coroutine(processParsing());
	}
	
	public ICollection GetData()
	{
		return m_itemInfoList;
	}

	private IEnumerator processParsing()
	{
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);
		
		for(int j = 0; j < columnCount; j++)
		{
			// A fresh record for each slice; fields whose column is absent keep these defaults.
			SelveLin.ItemInfo itemInfo = new SelveLin.ItemInfo(0, 0, string.Empty, 0, 0, string.Empty, string.Empty);
			Dictionary<int, SelveLin.OptionValueInfo> optionList = new Dictionary<int, SelveLin.OptionValueInfo>();
			
			// Shared by the three option groups of one record. An ID column starts a new option
			// and the duration and value columns after it fill that option, so in each group the
			// ID column has to come before its duration and value columns.
			SelveLin.OptionValueInfo option = new SelveLin.OptionValueInfo(0, 0.0f, 0.0f, 0.0f);
			
			for(int i = 0; i < rowCount; i++)
			{
				if(j != 0)
				{
					string item = m_inputData[j, i];
					
					// Empty cells become "0", so numeric columns parse to 0 instead of throwing;
					// an empty id cell therefore gives ID 0 and the record is dropped below.
					if(string.IsNullOrEmpty(item))
					{
						item = "0";
					}
					
					string header = m_headerList[i];
					
					switch (header) {
					case HEADER_ID:
						itemInfo.ID = int.Parse(item);
						break;
					case HEADER_TYPE:
						itemInfo.Type = int.Parse(item);
						break;
					case HEADER_NAME_K:
						itemInfo.Name = item;
						break;
					// The namee column is matched but not stored, which keeps it out of the
					// unknown-header log.
					case HEADER_NAME_E:
						break;
					case HEADER_ACCUM:
						itemInfo.Accum = int.Parse(item);
						break;
					case HEADER_OPTION_ID_1:
					case HEADER_OPTION_ID_2:
					case HEADER_OPTION_ID_3:
						int optionID = int.Parse(item);
						
						option = new SelveLin.OptionValueInfo(optionID, 0.0f, 0.0f, 0.0f);
						break;
					case HEADER_OPTION_DURATIONTIME_1:
					case HEADER_OPTION_DURATIONTIME_2:
					case HEADER_OPTION_DURATIONTIME_3:
						// Invariant culture makes "1.5" parse the same under every device locale;
						// the int.Parse calls use the current culture.
						float durationTime = float.Parse(item, CultureInfo.InvariantCulture);
						
						option.DurationTime = durationTime;
						break;
					case HEADER_OPTION_VAL_1:
					case HEADER_OPTION_VAL_2:
					case HEADER_OPTION_VAL_3:
						float val = float.Parse(item, CultureInfo.InvariantCulture);
						
						option.Value = val;
						
						// An option is kept only when its ID is positive; the same option ID twice
						// in one record makes Dictionary.Add throw ArgumentException.
						if(option.ID > 0)
						{
							optionList.Add(option.ID, option);
						}
						break;
					case HEADER_DESC:
						// Each "NN" becomes a line break, e.g. "AbNNCd" turns into "Ab" and "Cd"
						// on two lines.
						string desc = item.Replace("NN", "\n");
						itemInfo.Desc = desc;
						break;
					case HEADER_USE:
						int useType = int.Parse(item);
						itemInfo.UseType = useType;
						break;
					case HEADER_ICON:
						itemInfo.ImageName = (item == null) ? string.Empty : item;
						break;
					default:
						Debug.Log("<Item DB> exception header : " + header + "(" + item + ")");
						break;
					}
					
				}
				else
				{
					// Headers are lowercased and stripped of spaces, so "O ID1" matches o_id1;
					// headers that match nothing reach the default case and are only logged.
					m_headerList.Add(m_inputData[j, i].ToLower().Replace(" ", string.Empty));
				}
			}
			
			// Records with an ID of 0 or less are skipped, and a repeated item ID makes Add throw.
			// OptionList is assigned only when at least one option was collected.
			if(itemInfo.ID > 0)
			{
				if(optionList.Count > 0)
				{
					itemInfo.OptionList = optionList;
				}
				
				m_itemInfoList.Add(itemInfo.ID, itemInfo);
			}
			
			// Yields once every PARSER_LOADING_SPLIT_VALUE slices, starting with the header slice.
			// With a split of 10 and 101 slices, j = 50 reports curr 5 of total 10.
			if(j % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0)
			{
				int curr = Mathf.RoundToInt((float)j / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				int total = Mathf.RoundToInt((float)(columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				
				DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
				yield return true;
			}
		}
		
		// One more frame passes before the final events, which report 100 of 100 whatever total
		// was sent earlier.
		yield return null;
		
		DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100));
		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE));
	}
}
