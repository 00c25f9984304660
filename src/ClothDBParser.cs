/*
 * Builds a dictionary of ClothInfo keyed by cloth ID from a string table indexed [column, row], in
 * which column 0 lists the header names and every later column describes one cloth. processParsing
 * is started by Parse through CoroutineHandler.Start_Coroutine. It matches each cell to its header
 * by row index, gathers the timed options from the two option column sets, and yields after each
 * progress report. After the loop it dispatches a 100/100 ProgressEvent and a "complete"
 * BaseEvent. GetData returns the dictionary being filled, so it is finished only then.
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
public class ClothDBParser : EventDispatcher, IParser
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
	private const string HEADER_CHAR = "ch";
	private const string HEADER_NAME_K = "namek";//naming rule "name_[language initial]"
	private const string HEADER_NAME_E = "namee";//naming rule "name_[language initial]"
	private const string HEADER_OPEN_LEVEL = "open_lv";
	private const string HEADER_OPTION_ID_1 = "o_id1";
	private const string HEADER_OPTION_TIME_1 = "d_time1";
	private const string HEADER_OPTION_VAL_1 = "value1";
	private const string HEADER_OPTION_COOLTIME_1 = "o_cooltime1";
	private const string HEADER_OPTION_ID_2 = "o_id2";
	private const string HEADER_OPTION_TIME_2 = "d_time2";
	private const string HEADER_OPTION_VAL_2 = "value2";
	private const string HEADER_OPTION_COOLTIME_2 = "o_cooltime2";
	private const string HEADER_FEBRIC_TYPE = "m_type";
	private const string HEADER_NEEDED_MATERIAL_COUNT = "m_value";
	private const string HEADER_NEEDED_GOLD = "gold";
	private const string HEADER_ICON_IMAGE_NAME = "ch_cloth_icon";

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
	private Dictionary<int, ClothInfo> m_clothInfoList = null;
	
	//*-----------------------------------------------------------------------------------------*
	//* Constructor & Destructor.
	//*-----------------------------------------------------------------------------------------*
	public ClothDBParser( string[,] _inputData )
	{
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_clothInfoList = new Dictionary<int, ClothInfo>();
	}
	
	~ClothDBParser()
	{
		m_inputData = null;
		m_headerList = null;
		m_clothInfoList = null;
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
		// Returns the live dictionary; before the "complete" event it holds only the columns
		// parsed so far.
		return m_clothInfoList;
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
			// character info instance var
			ClothInfo clothInfo = new ClothInfo( 0, 0, 0, string.Empty, 0, 0, 0, 0, string.Empty );
			Dictionary<int, OptionValueInfo> optionList = new Dictionary<int, OptionValueInfo>();
			
			// The option being assembled: an o_id row starts it, value and d_time rows fill it in
			// either order, and the o_cooltime row stores it. The cooltime must therefore be the
			// last of each option's four rows.
			OptionValueInfo option = new OptionValueInfo(0, 0.0f, 0.0f, 0.0f);

			// limit the index to prevent over the array bound
			for ( int row = 0; row < rowCount; row++ )
			{
				// header
				if ( column != 0 )
				{
					string item = m_inputData[column, row];
					// Blank cells become "0", so missing numbers read as 0 and a blank name is
					// stored as "0". Text that is not a number makes int.Parse or float.Parse
					// throw.
					if ( string.IsNullOrEmpty(item) )
					{
						item = "0";
					}
					
					string header = m_headerList[row];
					switch ( header )
					{
						case HEADER_ID :
						{
							clothInfo.ID = int.Parse(item);
							// ImageID is derived by subtracting 1000 from the ID; for example, ID
							// 1005 gives ImageID 5.
							clothInfo.ImageID = clothInfo.ID - 1000;
						}
						break;

						case HEADER_CHAR :
						{
							clothInfo.Char = int.Parse(item);
						}
						break;

						case HEADER_NAME_K :
						{
							clothInfo.Name = item;
						}
						break;
						
						// Read but not stored; the case keeps this column out of the
						// unknown-header log.
						case HEADER_NAME_E :
						{
						}
						break;
						
						case HEADER_OPEN_LEVEL :
						{
							clothInfo.OpenLevel = int.Parse( item );
						}
						break;
						
						case HEADER_OPTION_ID_1 :
						case HEADER_OPTION_ID_2 :
						{
							int optionID = int.Parse( item );
							option = new OptionValueInfo( optionID, 0.0f, 0.0f, 0.0f );
						}
						break;
						
						case HEADER_OPTION_VAL_1 :
						case HEADER_OPTION_VAL_2 :
						{
							// Float fields use the invariant culture, so a cell such as "1.5"
							// reads the same whatever the device locale.
							option.Value = float.Parse( item, CultureInfo.InvariantCulture );
						}
						break;
						
						case HEADER_OPTION_TIME_1 :
						case HEADER_OPTION_TIME_2 :
						{
							option.DurationTime = float.Parse( item, CultureInfo.InvariantCulture );
						}
						break;
						
						case HEADER_OPTION_COOLTIME_1 :
						case HEADER_OPTION_COOLTIME_2 :
						{
							option.CoolTime = float.Parse( item, CultureInfo.InvariantCulture );
							
							// Options whose ID is 0 or missing are dropped. The same option ID
							// twice in one cloth makes Dictionary.Add throw.
							if ( option.ID > 0 )
							{
								optionList.Add( option.ID, option );
							}
						}
						break;
						
						case HEADER_FEBRIC_TYPE :
						{
							int febricItemID = int.Parse( item );
							clothInfo.FebricItemID = febricItemID;
						}
						break;
						
						case HEADER_NEEDED_MATERIAL_COUNT :
						{
							clothInfo.NeededMaterialCount = int.Parse( item );
						}
						break;
						
						case HEADER_NEEDED_GOLD :
						{
							clothInfo.NeededGoldCount = int.Parse( item );
						}
						break;
						
						case HEADER_ICON_IMAGE_NAME :
						{
							clothInfo.ImageName = ( item == null ) ? String.Empty : item;
						}
						break;

						default:
						{
							// Unknown headers are only logged, so a renamed column leaves its
							// field at the constructor default.
							Debug.Log( "<Cloth DB> exception header : " + header + "(" + item + ")" );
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
			
			// Only columns with a positive ID are kept, which skips the header column and blank
			// columns. A repeated cloth ID makes Dictionary.Add throw.
			if ( clothInfo.ID > 0 )
			{
				if ( optionList.Count > 0 )
				{
					clothInfo.OptionList = optionList;
				}
				
				m_clothInfoList.Add( clothInfo.ID, clothInfo );
			}
			
			// Unlike the character parser, the step is not capped by the table size. Example: with
			// a split value of 10 and 31 columns, columns 0, 10, 20 and 30 report 0/3 to 3/3; with
			// only 5 columns, just column 0 reports, as 0/0.
			if ( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
			{
				int curr = Mathf.RoundToInt( column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				int total = Mathf.RoundToInt( (columnCount - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE );
				DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total) );
				yield return true;
			}
		}  // end for ( coloumn count )
		
		yield return null;
		
		// Sent after the loop so listeners end on 100/100 and then see "complete", however many
		// intermediate reports were made.
		DispatchEvent( new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100) );
		DispatchEvent( new BaseEvent("complete", null) );
	}
}
