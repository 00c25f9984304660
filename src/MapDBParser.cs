/*
 * Builds stage records keyed by stage ID from a two-dimensional string table, spread over frames
 * by the coroutine that Parse starts. The first slice gives the lowercased header names, and each
 * later slice fills one StageInfo by matching cells to headers by position. On the way, speed is
 * floored at 1.0 and the colour-tile, hole and trap columns are turned from percentages into
 * fractions. Progress events, a final 100/100 and COMPLETE follow as in the other table parsers,
 * and GetData returns the dictionary those steps fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 맵정보 DB 파서
/// </summary>
public class MapDBParser : EventDispatcher, IParser  
{
	
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	private const string HEADER_ID = "id";
	private const string HEADER_ZONE = "zone_id";
	private const string HEADER_STAGE = "stage";
	private const string HEADER_GOLD = "gold";
	private const string HEADER_NAME_K = "namek";
	private const string HEADER_NAME_E = "namee";
	private const string HEADER_RUNE = "rune";
	private const string HEADER_FORM = "form";
	private const string HEADER_TILE = "tile";
	private const string HEADER_LENGTH = "length";
	private const string HEADER_NPC_ID = "npc_id";
	private const string HEADER_SPEED = "speed";
	private const string HEADER_COLOR_TILE = "c_tile";
	private const string HEADER_HOLE_TILE = "hole";
	private const string HEADER_TRAP = "trap";
	private const string HEADER_BG_IMAGE = "bg_image_1";
	private const string HEADER_BG_IMAGE_2 = "bg_image_2";
	private const string HEADER_POSTER_IMAGE = "poster_image";
	
	private string[,] m_inputData;
	
	private List<string> m_headerList;
	
	private Dictionary<int, SelveLin.StageInfo> m_mapInfoList;
	
	public MapDBParser(string[,] _inputData)
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_mapInfoList = new Dictionary<int, SelveLin.StageInfo>();
	}
	
	~MapDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_mapInfoList = null;
	}
	
	public void Parse()
	{
		CoroutineHandler.Start_Coroutine(processParsing());
	}
	
	public ICollection GetData()
	{
		return m_mapInfoList;
	}
	
	private IEnumerator processParsing()
	{
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);
		
		for(int j = 0; j < columnCount; j++)
		{
			// Columns absent from the table keep these constructor defaults.
			SelveLin.StageInfo stageInfo = new SelveLin.StageInfo(0, 0, 0, 0, string.Empty, string.Empty, 4, 4, 0, 0, 1.0f, 0.0f, 0.0f, 0.0f, string.Empty, string.Empty, string.Empty);
			
			for(int i = 0; i < rowCount; i++)
			{
				if(j != 0)
				{
					// Cells are used as read, with no empty-cell substitution, so an empty numeric
					// cell makes int.Parse or float.Parse throw.
					string item = m_inputData[j, i];
					
					string header = m_headerList[i];
					
					switch (header) {
					case HEADER_ID:
						stageInfo.ID = int.Parse(item);
						break;
					case HEADER_ZONE:
						stageInfo.Zone = int.Parse(item);
						break;
					case HEADER_STAGE:
						stageInfo.Stage = int.Parse(item);
						break;
					case HEADER_GOLD:
						stageInfo.StartGold = int.Parse(item);
						break;
					case HEADER_NAME_K:
						stageInfo.StageName = item;
						break;
					case HEADER_NAME_E:
						// The namee column is matched but not stored, which keeps it out of the
						// unknown-header log.
						break;
					case HEADER_RUNE:
						stageInfo.RuneName = item;
						break;
					case HEADER_FORM:
						stageInfo.FormCount = int.Parse(item);
						break;
					case HEADER_TILE:
						stageInfo.TileCount = int.Parse(item);
						break;
					case HEADER_LENGTH:
						stageInfo.Length = int.Parse(item);
						break;
					case HEADER_NPC_ID:
						stageInfo.NPC_ID = int.Parse(item);
						break;
					case HEADER_SPEED:
						// Invariant culture keeps "1.5" parsing the same under every device
						// locale.
						float speed = float.Parse(item, CultureInfo.InvariantCulture);

						// Speed never goes below 1.0: 0.5 and 1.0 both store 1.0, while 1.5 stays
						// 1.5.
						if(speed <= 1.0f)
						{
							speed = 1.0f;
						}

						stageInfo.Speed = speed;
						break;
					case HEADER_COLOR_TILE:
						float colorTilePercent = float.Parse(item, CultureInfo.InvariantCulture);
						
						// The table holds percentages and the record stores fractions: 25 becomes
						// 0.25, and zero or negative values store 0.
						if(colorTilePercent > 0)
						{
							colorTilePercent *= 0.01f;
						}
						else
						{
							colorTilePercent = 0.0f;
						}
						stageInfo.ColorTilePercent = colorTilePercent;
						break;
					case HEADER_HOLE_TILE:
						// Same percentage conversion as the colour-tile column: 40 becomes 0.4.
						float holeTilePercent = float.Parse(item, CultureInfo.InvariantCulture);
						
						if(holeTilePercent > 0)
						{
							holeTilePercent *= 0.01f;
						}
						else
						{
							holeTilePercent = 0.0f;
						}
						stageInfo.HoleTilePercent = holeTilePercent;
						break;
					case HEADER_TRAP:
						// Same percentage conversion again: 5 becomes 0.05, and a negative value
						// stores 0.
						float trapPercent = float.Parse(item, CultureInfo.InvariantCulture);
						
						if(trapPercent > 0)
						{
							trapPercent *= 0.01f;
						}
						else
						{
							trapPercent = 0.0f;
						}
						stageInfo.TrapPercent = trapPercent;
						break;
					case HEADER_BG_IMAGE:
						// A null cell stores an empty string instead of null.
						stageInfo.BG_ImageName = (item == null) ? string.Empty : item;
						break;
					case HEADER_BG_IMAGE_2:
						stageInfo.BG_ImageName2 = (item == null) ? string.Empty : item;
						break;
					case HEADER_POSTER_IMAGE:
						stageInfo.Poster_ImageName = (item == null) ? string.Empty : item;
						break;
					default:
						Debug.Log("<Map DB> exception header : " + header + "(" + item + ")");
						break;
					}
					
				}
				else
				{
					// Headers are only lowercased, not stripped of spaces, so a header containing
					// a space falls to the default case.
					m_headerList.Add(m_inputData[j, i].ToLower());
				}
			}
			
			// Rows whose ID is 0 or less are dropped, and a repeated stage ID makes Add throw.
			if(stageInfo.ID > 0)
			{
				m_mapInfoList.Add(stageInfo.ID, stageInfo);
			}
			
			// With a split of 10 and 51 slices, j = 20 reports curr 2 of total 5.
			if(j % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0)
			{
				int curr = Mathf.RoundToInt((float)j / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				int total = Mathf.RoundToInt((float)(columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE);
				
				DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
				yield return true;
			}
		}
		
		// One more frame passes before the final 100/100 progress and COMPLETE events.
		yield return null;
		
		DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100));
		DispatchEvent(new BaseEvent(BaseEvent.COMPLETE));
	}
}
