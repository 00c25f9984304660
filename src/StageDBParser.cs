/*
 * Fills one tile grid per form from a numeric string table, in a coroutine started by Parse. Each
 * input row is one line of tiles across all forms. Its columns are split into consecutive blocks,
 * one per form, and rows are stored bottom-up. A non-numeric cell stops parsing with an exception,
 * so "complete" is sent only when every cell is a number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class StageDBParser : EventDispatcher, IParser
	{
		#region Private Variable
		private string[,] m_inputData;
		private int m_formCount;
		private int m_tileCount;
		private int m_destination;
		private List<SelveLin.TileType[,]> m_stageData;
		#endregion


		public StageDBParser( string[,] _inputData, int _formCount, int _dest )
		{
			m_inputData = _inputData;
			m_formCount = _formCount;
			// Columns are split evenly between forms. For example, 32 columns and 3 forms give 10
			// tiles per form, and the 2 leftover columns are skipped while parsing.
			m_tileCount = Mathf.FloorToInt( ( m_inputData.GetLength( 1 ) / (float)m_formCount ) );
			m_destination = _dest;
			m_stageData = new List<SelveLin.TileType[,]>();

			for( int i = 0; i < m_formCount; ++i )
				{
					m_stageData.Add( new SelveLin.TileType[m_tileCount, m_destination] );
				}
		}

		~StageDBParser()
		{
			m_inputData = null;
			m_stageData = null;
		}

		public void Parse()
		{
			CoroutineHandler.Start_Coroutine( processParsing() );
		}

		public ICollection GetData()
		{
			return m_stageData;
		}

		#region Process Logic
		IEnumerator processParsing()
		{
			int rowCount = m_inputData.GetLength( 0 );
			int columnCount = m_inputData.GetLength( 1 );

			for( int row = 0; row < rowCount; ++row )
				{
					for( int column = 0; column < columnCount; ++column )
						{
							string tileData = m_inputData[row, column];
							if( StringUtility.IsNumeric( tileData ) )
								{
									// With 10 tiles per form, column 25 falls in form 2 at tile 5.
									int formIndex = Mathf.FloorToInt( ( column / (float)m_tileCount ) );
									int tileIndex = Mathf.FloorToInt( ( column % (float)m_tileCount ) );

									if( formIndex >= m_formCount )
										continue;

									// Forms move down one slot, and form 0 goes to the last slot:
									// with a count of 3, forms 0, 1 and 2 land in slots 2, 0 and
									// 1. The slot must stay below m_formCount.
									if( formIndex == 0 )
										formIndex = GameDataManager.Instance.FormCount - 1;
									else
										--formIndex;

									SelveLin.TileType tileType = SelveLin.TileType.Hole;

									// 황금 별 맵핑
									if( int.Parse( tileData ) == 2 )
										{
											tileType = SelveLin.TileType.GoldStar;
										}
									else
										{
											tileType = TileUtility.ConvertIntToTileType( int.Parse( tileData ) );
										}
									// Rows are flipped: with m_destination 50, input row 0 lands
									// at height 49. More input rows than m_destination give a
									// negative index and throw.
									m_stageData[formIndex][tileIndex, ( m_destination - row - 1 )] = tileType;
								} 
							else
								{
									// One frame passes before the throw, which ends the coroutine
									// without a complete event.
									yield return null;

									throw new UnityException( "Stage Data Exception!!! (" + row + ", " + column + ")" );
								}
						}

					if( row % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0 )
						{
							int curr = Mathf.RoundToInt( (float)row / GameVariables.PARSER_LOADING_SPLIT_VALUE );
							int total = Mathf.RoundToInt( ( rowCount - 1 ) / GameVariables.PARSER_LOADING_SPLIT_VALUE );

							DispatchEvent( new ProgressEvent( ProgressEvent.PROGRESS, null, curr, total ) );

							yield return true;
						}
				}

			yield return null;

			DispatchEvent( new BaseEvent( "complete", (GameObject)null ) );
		}
		#endregion
	}
