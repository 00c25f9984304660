/*
 * Groups store items by tab id from a string table, in a coroutine started by Parse. Record 0
 * gives lower-cased header names. Each later record fills in a store entry, and only entries
 * marked visible with a positive tab id are kept, appended to their tab's list in input order.
 * Progress events are sent in steps, then a 100/100 progress event and a "complete" event, after
 * which GetData returns the tab-to-items dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class StoreDBParser : EventDispatcher, IParser
	{
		// xml 전용 header key
		public const string KEY_HEADER = "header";
		public const string KEY_DATA = "data";
		// Header type
		const string HEADER_TAPID = "tap_id";
		const string HEADER_LOCK = "lock";
		const string HEADER_ITEMID = "item_id";
		const string HEADER_NAME_K = "namek";
		const string HEADER_NAME_E = "namee";
		const string HEADER_AMOUNT = "amount";
		const string HEADER_BONUS = "bonus";
		const string HEADER_COST_GOLD = "cost_gold";
		const string HEADER_COST_DIA = "cost_dia";
		const string HEADER_COST_CASH = "cost_cash";
		const string HEADER_PAYBACK = "payback";
		const string HEADER_PAYBACK_VALUE = "value";
		const string HEADER_VISIBLE = "visible";


		private string[,] m_inputData;
		private List<string> m_headerList;
		/// <summary>
		/// Maps tab id to its visible items; a tab id appears only when at least one visible item
		/// uses it.
		/// </summary>
		private Dictionary<int, List<SelveLin.StoreDBInfo>> m_storeInfoList;


		public StoreDBParser( string[,] _inputData )
		{
			m_inputData = _inputData;
			m_headerList = new List<string>();
			m_storeInfoList = new Dictionary<int, List<SelveLin.StoreDBInfo>>();
		}

		~StoreDBParser()
		{
			m_inputData = null;
			m_headerList = null;
			m_storeInfoList = null;
		}

		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		public ICollection GetData()
		{
			return m_storeInfoList;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			int rowCount = m_inputData.GetLength( 1 );
			int columnCount = m_inputData.GetLength( 0 );

			for( int column = 0; column < columnCount; ++column )
				{
					// Reset for each record, so an item stays hidden unless its visible cell
					// parses to exactly 1.
					bool isVisible = false;
					SelveLin.StoreDBInfo storeInfo = new SelveLin.StoreDBInfo( 0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0 );
					for( int row = 0; row < rowCount; ++row )
						{
							if( column != 0 )
								{
									String data = m_inputData[column, row];

									// Blank cells become "0": prices, ids and counts read as zero,
									// and a blank name is stored as "0".
									if( string.IsNullOrEmpty( data ) ) data = "0";

									string header = m_headerList[row];
									switch( header )
										{
											case HEADER_TAPID:
												storeInfo.TapID = int.Parse( data );
												break;
											case HEADER_LOCK:

												storeInfo.Lock = int.Parse( data );
												break;

											case HEADER_ITEMID:
												storeInfo.ItemID = int.Parse( data );
												break;
											case HEADER_NAME_K:
												storeInfo.Name = data;
												break;
											case HEADER_NAME_E:
												break;
											case HEADER_AMOUNT:
												storeInfo.Amount = int.Parse( data );
												break;
											case HEADER_BONUS:
												storeInfo.Bonus = float.Parse( data, CultureInfo.InvariantCulture );
												break;
											case HEADER_COST_GOLD:
												storeInfo.CostGold = int.Parse( data );
												break;
											case HEADER_COST_DIA:
												storeInfo.CostDia = int.Parse( data );
												break;
											case HEADER_COST_CASH:
												storeInfo.CostCash = int.Parse( data );
												break;
											// The payback item id comes from the "payback" header
											// and its count from the "value" header.
											case HEADER_PAYBACK:
												storeInfo.PaybackItemID = int.Parse( data );
												break;
											case HEADER_PAYBACK_VALUE:
												storeInfo.PaybackCount = int.Parse( data );
												break;
											case HEADER_VISIBLE:
												if( int.Parse( data ) == 1 )
													isVisible = true;
												break;
											default:
												Debug.Log( "<Store DB> exception header : " + header + "(" + data + ")" );
												break;
										}
								} 
							else
								{
									// Header names are lower-cased to match the constants; a null
									// header cell throws here.
									m_headerList.Add( m_inputData[column, row].ToString().ToLower() );
								}
						}

					#region Save Data
					// For an existing tab, its list is found, the key is removed, and the same
					// list is re-added with the item appended, so the net effect is an append.
					// Example: visible items A and then B, both on tab 2, give {2: [A, B]}.
					if( isVisible && storeInfo.TapID > 0 )
						{
							List<SelveLin.StoreDBInfo> temp = new List<SelveLin.StoreDBInfo>();
							if( m_storeInfoList.ContainsKey( storeInfo.TapID ) )
								{
									foreach( KeyValuePair<int, List<SelveLin.StoreDBInfo>> pair in m_storeInfoList )
										{
											if( pair.Key == storeInfo.TapID )
												{
													temp = pair.Value;
												}
										}
									m_storeInfoList.Remove( storeInfo.TapID );
									temp.Add( storeInfo );
									m_storeInfoList.Add( storeInfo.TapID, temp );
								}
							else
								{
									temp.Add( storeInfo );
									m_storeInfoList.Add( storeInfo.TapID, temp );
								}
						}
					#endregion

					// Every PARSER_LOADING_SPLIT_VALUE records, starting with record 0, a progress
					// step is sent and one frame passes before the next record.
					if( column % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
						{
							int curr = Mathf.RoundToInt( (float)column / GameVariables.PARSER_LOADING_SPLIT_VALUE );
							int total = Mathf.RoundToInt( ( columnCount - 1 ) / GameVariables.PARSER_LOADING_SPLIT_VALUE );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			// One frame passes after the last record, then full progress and the complete event
			// are sent.
			yield return null;

			DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, 100, 100 ) );
			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}
		#endregion
	}
