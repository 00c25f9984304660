/*
 * Turns a two-dimensional string table into a list of StringDataInfo entries, spread over several
 * frames. The array's first index is walked as columns: column 0 supplies the lowercased header
 * names, and each later column is one record whose cells are matched to those headers by row
 * position. Parse starts the coroutine through CoroutineHandler. GetData returns the list while it
 * is being filled, so it is complete only after the COMPLETE event. Progress events are dispatched
 * every few columns, each followed by a yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

public class StringDBParser : EventDispatcher, IParser
{
    //StringDB 데이터 가공에 필요한 심벌 상수
    private const string SYMBOL_NEW_LINE = "NN";
    private const string SYMBOL_NEW_QUOTES = "NQ";
    private const string SYMBOL_NEW_COMMA = "CC";

    //String 치환에 사용할 상수
    private const string SUB_NEW_LINE = "\n";
    private const string SUB_NEW_QUOTES = "\"";
    private const string SUB_NEW_COMMA = ",";

    public const string KEY_HEADER = "header";
    public const string KEY_DATA = "data";

    //StringDB 헤더 리스트 상수
    private const string HEADER_INDEX = "index";
    private const string HEADER_TYPE = "type";
    private const string HEADER_STRING = "string";

    private string[,] m_inputData = null;
    /// <summary>
    /// Filled while column 0 is read and then indexed by row, so every later column relies on it
    /// having rowCount entries.
    /// </summary>
    private List<string> m_headerList = null;
    private List<StringDataInfo> m_stringDataInfoList = null;

    //생성자
    public StringDBParser(string[,] _inputData)
    {
        m_inputData = _inputData;
        m_headerList = new List<string>();
        m_stringDataInfoList = new List<StringDataInfo>();
    }

    //소멸자
    ~StringDBParser()
    {
        m_inputData = null;
        m_headerList = null;
    }

    //Methods
    public void Parse()
    {
        CoroutineHandler.Start_Coroutine(processParsing());
    }

    public ICollection GetData()
    {
        return m_stringDataInfoList;
    }

    //Coroutines
    private IEnumerator processParsing()
    {
        int rowCount = m_inputData.GetLength(1);
        int columnCount = m_inputData.GetLength(0);

        for (int column = 0; column < columnCount; column++)
        {
            StringDataInfo stringDataInfo = new StringDataInfo(0, StringType.Common, string.Empty);
            for (int row = 0; row < rowCount; row++)
            {
                if (column != 0)
                {
                    string data = m_inputData[column, row];
                    // Empty cells become "0", so a blank index drops the record, a blank type maps
                    // to Common, and a blank string cell yields the text "0".
                    if (string.IsNullOrEmpty(data)) data = "0";
                    string header = m_headerList[row];
                    switch (header)
                    {
                        case HEADER_INDEX:      //숫자
                            stringDataInfo.Index = int.Parse(data);
                            break;
                        case HEADER_TYPE:       //숫자
                            //"1:공통,2:게임내 UI,3:스테이지,4:빌드 메세지,5:로딩 대사";
                            int typeKey = int.Parse(data);
                            StringType type = StringType.Common;
                            // Codes outside 1 to 5 keep the Common default.
                            switch (typeKey)
                            {
                                case 1: type = StringType.Common; break;
                                case 2: type = StringType.Label; break;
                                case 3: type = StringType.Description; break;
                                case 4: type = StringType.Message; break;
                                case 5: type = StringType.Loading; break;
                            }
                            stringDataInfo.Type = type;
                            break;
                        case HEADER_STRING:
                            // Replacements run in order, so NN is expanded first: "ANNB" becomes
                            // A, newline, B, and "NNQ" becomes a newline followed by Q.
                            stringDataInfo.StringData = data.Replace(SYMBOL_NEW_LINE, SUB_NEW_LINE).Replace(SYMBOL_NEW_QUOTES, SUB_NEW_QUOTES).Replace(SYMBOL_NEW_COMMA, SUB_NEW_COMMA);
                            break;
                        default:
                            Debug.Log("<String DB> exception header : " + header + "(" + data + ")");
                            break;
                    }
                }
                else
                    m_headerList.Add(m_inputData[column, row].ToLower()); //컨버전 통일을 위한 소문자 변형
            }

            // Records whose index is still 0 are not added, and that includes the header column
            // itself.
            if (stringDataInfo.Index > 0)
                m_stringDataInfoList.Add(stringDataInfo);

            float parserSplitValue = GameVariables.PARSER_LOADING_SPLIT_VALUE;

            // Example with a split value of 10 and 31 columns: events fire at columns 0, 10, 20
            // and 30, with curr running from 0 to 3 and total 3.
            if (column % parserSplitValue == 0)
            {
                int curr = Mathf.RoundToInt(column / parserSplitValue);
                int total = Mathf.RoundToInt((columnCount - 1) / parserSplitValue);
                this.DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
                yield return true;
            }
        }

        // After one more frame, a final 100 of 100 progress event and COMPLETE are sent; an
        // exception thrown earlier by int.Parse ends the iterator, so in that case neither fires.
        yield return null;
        this.DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100));
        this.DispatchEvent(new BaseEvent(BaseEvent.COMPLETE));
    }
}
