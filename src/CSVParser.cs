/*
 * Turns CSV text into a two-dimensional string grid inside a coroutine, so that a long file is
 * spread over several frames. Both constructors only store the text, and Parse starts the work.
 * Parsing fires a ProgressEvent every PARSER_LOADING_SPLIT_VALUE rows, then a final 100/100
 * progress and a "complete" event. Only after "complete" does GetData return the fully filled
 * string[,].
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CSVParser : EventDispatcher, IParser
{
	//--------------------------------------------
	// 상수 선언
	//--------------------------------------------
	private const char SEPARATOR_COLUMN = '\n';
	private const char SEPARATOR_ROW = ',';

	//--------------------------------------------
	// 변수 선언
	//--------------------------------------------
	private string m_inputData;
	private string[,] m_resultData;
	
	//--------------------------------------------
	// 생성자
	//--------------------------------------------
	public CSVParser(TextAsset _csv)
	{
		// 유니코드로 변환한다.
		byte[] src = _csv.bytes;
		
		System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("UTF-8");
		
		// The bytes are read as UTF-8 and re-encoded as UTF-8, so the stored string is the asset
		// decoded as UTF-8.
		byte[] dst = System.Text.Encoding.Convert(encoding, System.Text.Encoding.UTF8, src);
		
		m_inputData = System.Text.Encoding.UTF8.GetString(dst);
	}

	public CSVParser(string _text)
	{
		m_inputData = _text;
	}
	
	~CSVParser()
	{
		m_inputData = null;
		m_resultData = null;
	}
	
	//--------------------------------------------
	// 함수 선언
	//--------------------------------------------
	public void Parse()
	{
		CoroutineHandler.Start_Coroutine(processParsing());
	}

	public ICollection GetData()	// return string[,]
	{
		return m_resultData;
	}

	//--------------------------------------------
	// 코루틴 함수 선언
	//--------------------------------------------
	private IEnumerator processParsing()
	{
		// Rows split on SEPARATOR_COLUMN, a newline, and cells split on SEPARATOR_ROW, a comma,
		// with no quote handling. Trimming each row also drops a trailing '\r' from CRLF text.
		// Split always returns at least one element, so empty text gives a 1×1 grid holding an
		// empty string.
		string[] rowList = m_inputData.Trim().Split(SEPARATOR_COLUMN);
		
		if(rowList.Length > 0)
		{
			string[] firstColumnList = rowList[0].Trim().Split(SEPARATOR_ROW);
			
			if(firstColumnList.Length > 0)
			{
				// The column count comes from the first row only; extra fields in a longer row after
				// it are dropped, and a shorter row leaves null cells.
				m_resultData = new string[rowList.Length, firstColumnList.Length];
			}
		}
		
		if(m_resultData != null)
		{
			for(int row = 0; row < rowList.Length; ++row)
			{
				string[] columnList = rowList[row].Trim().Split(SEPARATOR_ROW);
				
				for(int column = 0; column < columnList.Length && column < m_resultData.GetLength(1); ++column)
				{
					m_resultData[row,column] = columnList[column];
				}

				// 한번에 15줄 씩 넘어가고 progress count를 체크한다.
				if(row % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0)
				{
					// With a split value of 15 and 31 rows, events fire at rows 0, 15 and 30 with
					// curr 0, 1 and 2, and total is RoundToInt(30/15) = 2.
					int curr = Mathf.RoundToInt((float)row / GameVariables.PARSER_LOADING_SPLIT_VALUE);
					int total = Mathf.RoundToInt((float)(rowList.Length - 1) / GameVariables.PARSER_LOADING_SPLIT_VALUE);
					
					DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
					
					yield return true;
				}
			}
		}

		yield return null;
		
		DispatchEvent (new ProgressEvent (ProgressEvent.PROGRESS, null, 100, 100));
		DispatchEvent (new BaseEvent ("complete", null));
	}
}
