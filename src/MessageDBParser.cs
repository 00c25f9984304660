/*
 * Builds character message records keyed by message ID from a two-dimensional string table, spread
 * over frames by the coroutine that Parse starts. The first slice gives the lowercased headers,
 * and each later slice fills one MessageInfo. Escape codes in the message text are expanded, and
 * progress and COMPLETE events follow as in the other table parsers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 특정 캐릭터가 하는 말 DB 파서
public class MessageDBParser : EventDispatcher, IParser {

    /// <summary>
    /// Codes found in message cells, each replaced by the SUB_ constant in the same position below.
    /// </summary>
    private const string SYMBOL_NEW_LINE = "NN";
    private const string SYMBOL_NEW_QUOTES = "NQ";
	private const string SYMBOL_NEW_COMMA = "CC";

	private const string SUB_NEW_LINE = "\n";
	private const string SUB_NEW_QUOTES = "\"";
	private const string SUB_NEW_COMMA = ",";
	
	public const string KEY_HEADER = "header";
	public const string KEY_DATA = "data";
	
	private const string HEADER_ID = "id";
	private const string HEADER_TYPE = "type";
	private const string HEADER_CHAR_INDEX = "ch";
	private const string HEADER_MESSAGE = "des";
		
	// DATA
	
	// 테이블 정보
	private string[,] m_inputData;

	// 칼럼 헤더
	private List<string> m_headerList;

	// 파싱된 데이터
	private Dictionary<int, SelveLin.MessageInfo> m_messageInfoList;
	
	public MessageDBParser(string[,] _inputData) {
		m_inputData = _inputData;
		m_headerList = new List<string>();
		m_messageInfoList = new Dictionary<int, SelveLin.MessageInfo>();
	}
	
	~MessageDBParser() {
		m_inputData = null;
		m_headerList = null;
		m_messageInfoList = null;
	}
	
	public void Parse() {
		CoroutineHandler.Start_Coroutine(processParsing());
	}
	
	public ICollection GetData() {
		return m_messageInfoList;
	}

	private IEnumerator processParsing() {
		int rowCount = m_inputData.GetLength(1);
		int columnCount = m_inputData.GetLength(0);
		
		for (int x = 0; x < columnCount; x++) {
			SelveLin.MessageInfo messageInfo = new SelveLin.MessageInfo(0, 0, 0, string.Empty);
			
			for(int y = 0; y < rowCount; y++) {
				// other
				if(x != 0) {
					string item = m_inputData[x, y];
					
					// Empty cells become "0", so numeric columns parse to 0 and a row with an
					// empty id is dropped.
					if(string.IsNullOrEmpty(item)) {
						item = "0";
					}
					
					string header = m_headerList[y];
					
					switch (header) {
					case HEADER_ID:
						messageInfo.ID = int.Parse(item);
						break;
					case HEADER_TYPE:
						messageInfo.Type = int.Parse(item);
						break;
					case HEADER_CHAR_INDEX:
						messageInfo.CharacterIndex = int.Parse(item);
						break;
					case HEADER_MESSAGE:
						// Replacements run in the order NN, NQ, CC: "HiCCNNyou" becomes "Hi," then
						// a line break and "you". "NNQ" becomes a line break followed by "Q",
						// because NN is consumed before NQ is searched for.
						messageInfo.Message = item.Replace(SYMBOL_NEW_LINE, SUB_NEW_LINE).Replace(SYMBOL_NEW_QUOTES, SUB_NEW_QUOTES).Replace(SYMBOL_NEW_COMMA, SUB_NEW_COMMA);
						break;
					default:
						Debug.Log("<Message DB> exception header : " + header + "(" + item + ")");
						break;
					}
				} else {
					m_headerList.Add(m_inputData[x, y].ToLower());
				}
			}
			
			// Rows whose ID is 0 or less are dropped, and a repeated message ID makes Add throw.
			if(messageInfo.ID > 0) {
				m_messageInfoList.Add(messageInfo.ID, messageInfo);
			}
			
			// With a split of 10 and 31 slices, x = 10 reports curr 1 of total 3.
			if(x % GameVariables.PARSER_LOADING_SPLIT_VALUE == 0) {
                int curr = Mathf.RoundToInt((float)x / GameVariables.PARSER_LOADING_SPLIT_VALUE);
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
