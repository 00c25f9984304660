/*
 * Groups gacha entries from a [column, row] string table into lists keyed by gacha type, where
 * column 0 gives the header names and each later column is one entry. Parse starts processParsing
 * via CoroutineHandler.Start_Coroutine. Each column becomes one GachaInfo, and entries with a
 * positive type are appended to their type's list in column order. Progress events go out every
 * split-value columns. A 100/100 ProgressEvent and a "complete" BaseEvent close the run, after
 * which GetData's dictionary of lists is complete.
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
public class GachaDBParser : EventDispatcher, IParser
{
	/// <summary>
	/// key for data extraction
	/// </summary>
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	/// <summary>
	/// header key in csv file(row)
	/// </summary>
	private const string HEADER_TYPE = "type";
	private const string HEADER_ZONE_ID = "zoneid";
	private const string HEADER_RATE = "rate";
	private const string HEADER_REWARD = "reward";
	private const string HEADER_FIX_GRADE = "rclass_fix";
	private const string HEADER_MIN_GRADE = "rclass_min";
	private const string HEADER_MAX_GRADE = "rclass_max";
	private const string HEADER_FIXVALUE = "value_fix";
	private const string HEADER_MINVALUE = "value_min";
	private const string HEADER_MAXVALUE = "value_max";
	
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
	private Dictionary<int, List<GachaInfo>> m_gachaInfoList = null;
	
	//*-----------------------------------------------------------------------------------------*
	//* Constructor & Destructor.
	//*-----------------------------------------------------------------------------------------*
	public GachaDBParser( string[,] _inputData )
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_gachaInfoList = new Dictionary<int, List<GachaInfo>>();
	}
	
	~GachaDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_gachaInfoList = null;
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
		// The returned collection is a Dictionary<int, List<GachaInfo>> that the coroutine fills
		// in place.
		return m_gachaInfoList;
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
			// Entries have no ID of their own. The type alone decides which list an entry joins,
			// and several entries may share a type.
			GachaInfo gachaInfo = new GachaInfo( 0, 0, 0.0f, 0, 0, 0, 0 );
			// limit the index to prevent over the array bound
			for ( int row = 0; row < rowCount; row++ )
			{
				// header
				if ( column != 0 )
				{
					string item = m_inputData[column, row];
					// Blank cells become "0", so a missing rate or value reads as 0 instead of
					// failing the parse.
					if ( string.IsNullOrEmpty(item) )
					{
						item = "0";
					}
					
					string header = m_headerList[row];
					switch ( header )
					{
						case HEADER_TYPE :
						{
							gachaInfo.Type = int.Parse(item);
						}
						break;

						case HEADER_ZONE_ID :
						{
							gachaInfo.ZoneID = int.Parse(item);
						}
						break;

						case HEADER_RATE :
						{
							// The rate is parsed with the invariant culture, so a decimal point is
							// read the same on every device locale.
							gachaInfo.Rate = float.Parse(item, CultureInfo.InvariantCulture);
						}
						break;

						case HEADER_REWARD :
						{
							gachaInfo.Reward = int.Parse(item);
						}
						break;

						case HEADER_FIXVALUE :
						{
							gachaInfo.FixValue = int.Parse(item);
						}
						break;
						
						case HEADER_MINVALUE :
						{
							gachaInfo.MinValue = int.Parse(item);
						}
						break;
						
						case HEADER_MAXVALUE :
						{
							gachaInfo.MaxValue = int.Parse(item);
						}
						break;

						// The three grade columns are recognised but not stored, which keeps them
						// out of the unknown-header log.
						case HEADER_FIX_GRADE :
						{
						}
						break;

						case HEADER_MIN_GRADE :
						{
						}
						break;

						case HEADER_MAX_GRADE :
						{
						}
						break;
						
						default:
						{
							Debug.Log( "<Gacha DB> exception header : " + header + "(" + item + ")" );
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
			
			// Columns whose type is 0 or below, including the header column and blank columns, are
			// left out.
			if (gachaInfo.Type > 0)
			{
				List<GachaInfo> temp = new List<GachaInfo>();
				
				// For a type already present, the loop finds its list, then the key is removed and
				// added back with the entry appended to that same list. The net effect is an
				// append, so each type's list keeps column order. Example: columns with types 1,
				// 2, 1 give type 1 the first and third entries, in that order.
				if (m_gachaInfoList.ContainsKey(gachaInfo.Type))
				{
					foreach ( KeyValuePair<int, List<GachaInfo>> pair in m_gachaInfoList )
					{
						if ( pair.Key == gachaInfo.Type )
						{
							temp = pair.Value;
						}
					}
					
					m_gachaInfoList.Remove(gachaInfo.Type);
					temp.Add(gachaInfo);
					m_gachaInfoList.Add(gachaInfo.Type, temp);
				}
				else
				{
					temp.Add(gachaInfo);
					m_gachaInfoList.Add(gachaInfo.Type, temp);
				}
			}
			
			// Reports progress every split-value columns and yields after each report. With a
			// split value of 10 and 31 columns, that is 0/3, 1/3, 2/3 and 3/3.
			if ( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
			{
				int curr = Mathf.RoundToInt( column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				int total = Mathf.RoundToInt( (columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total) );
				yield return true;
			}
		}  // end for ( coloumn count )
		
		yield return null;
		
		// The final events are sent once the whole table has been read, whatever the intermediate
		// counts were.
		DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100) );
		DispatchEvent( new BaseEvent("complete", null) );
	}
}
