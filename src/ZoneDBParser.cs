/*
 * Turns a two-dimensional string table into ZoneInfo records keyed by zone ID, spread over several
 * frames. Column 0 of the [column, row] array holds the header names, lowercased, and each later
 * column is one zone whose cells are matched to headers by row. Numbered headers such as reward2
 * or value3 write into array slots chosen by their final digit. Parse starts the coroutine, and
 * progress events follow every few columns. GetData returns the dictionary, which is complete once
 * COMPLETE is dispatched without a sender.
 */
using System.Collections;
using System.Collections.Generic;
using SelveLin;
using UnityEngine;

public class ZoneDBParser : EventDispatcher, IParser
{
    public const string KEY_HEADER = "header";
    public const string KEY_DATA = "data";

    //ZoneDB 헤더 리스트 상수
    private const string HEADER_ID = "z_id";
    private const string HEADER_NAME_K = "z_name";
    private const string HEADER_NAME_E = "z_namee";
    private const string HEADER_REWARD_1 = "reward1";
    private const string HEADER_REWARD_2 = "reward2";
    private const string HEADER_REWARD_3 = "reward3";
    private const string HEADER_START_STAGE = "s_stage";
    private const string HEADER_END_STAGE = "e_stage";
    private const string HEADER_CONDITION = "e_condition";
    private const string HEADER_VALUE_1 = "value1";
    private const string HEADER_VALUE_2 = "value2";
    private const string HEADER_VALUE_3 = "value3";

    //Member
    private string[,] m_inputData = null;
    /// <summary>
    /// Built from column 0 and then read by row for every later column.
    /// </summary>
    private List<string> m_headerList = null;
    private Dictionary<int, ZoneInfo> m_zoneInfoList = null;

    //생성자
    public ZoneDBParser(string[,] _inputData)
    {
        m_inputData = _inputData;
        m_headerList = new List<string>();
        m_zoneInfoList = new Dictionary<int, ZoneInfo>();
    }

    //소멸자
    ~ZoneDBParser()
    {
        m_inputData = null;
        m_headerList = null;
        m_zoneInfoList = null;
    }

    public void Parse()
    {
        CoroutineHandler.Start_Coroutine(processParsing());
    }

    public ICollection GetData()
    {
        return m_zoneInfoList;
    }

    private IEnumerator processParsing()
    {
        int rowCount = m_inputData.GetLength(1);
        int columnCount = m_inputData.GetLength(0);

        for (int column = 0; column < columnCount; column++)
        {
            ZoneInfo zoneInfo = new ZoneInfo(0, string.Empty, 0, 0, 0);
            for (int row = 0; row < rowCount; row++)
            {
                if (column != 0)
                {
                    string data = m_inputData[column, row];
                    // Empty cells become "0", so a blank z_name gives the name text "0" and a
                    // blank z_id drops the zone.
                    if (string.IsNullOrEmpty(data)) data = "0";
                    string header = m_headerList[row];
                    // Example: "reward2" ends in 2, giving index 1, so its value goes to
                    // Reward[1], and "value3" goes to Value[2]. Headers that do not end in a digit
                    // keep -1, and no case that uses index is reached with that value.
                    int index = -1;
                    if (StringUtility.IsNumeric(header[header.Length - 1].ToString()))
                        index = int.Parse(header[header.Length - 1].ToString()) - 1;

                    switch (header)
                    {
                        case HEADER_ID:         //숫자
                            zoneInfo.ID = int.Parse(data);
                            break;
                        case HEADER_NAME_K:
                            zoneInfo.Name = data;
                            break;
                        case HEADER_NAME_E:
                            //무조건 한글명 사용하기로 걍 놔둠
                            break;
                        case HEADER_REWARD_1:       //숫자
                        case HEADER_REWARD_2:       //숫자
                        case HEADER_REWARD_3:       //숫자
                            // The slot comes only from the header's digit, and only these three
                            // names match, so a reward4 header would fall to the default case
                            // instead of writing Reward[3].
                            zoneInfo.Reward[index] = int.Parse(data);
                            break;
                        case HEADER_START_STAGE:        //숫자
                            zoneInfo.StartStage = int.Parse(data);
                            break;
                        case HEADER_END_STAGE:        //숫자
                            zoneInfo.EndStage = int.Parse(data);
                            break;
                        case HEADER_CONDITION:   //숫자
                            zoneInfo.Condition = int.Parse(data);
                            break;
                        case HEADER_VALUE_1:  //숫자
                        case HEADER_VALUE_2:  //숫자
                        case HEADER_VALUE_3:     //숫자
                            zoneInfo.Value[index] = int.Parse(data);
                            break;
                        default:
                            Debug.Log("<Zone DB> exception header : " + header + "(" + data + ")");
                            break;
                    }
                }
                else
                    m_headerList.Add(m_inputData[column, row].ToLower()); //컨버전 통일을 위한 소문자 변형
            }

            // Zones with ID 0, including the header column, are skipped; a repeated ID makes
            // Dictionary.Add throw and ends the coroutine.
            if(zoneInfo.ID > 0)
                m_zoneInfoList.Add(zoneInfo.ID, zoneInfo);

            float parserSplitValue = GameVariables.PARSER_LOADING_SPLIT_VALUE;
            // The step is capped at columnCount - 1 so small sheets still report progress. With
            // only a header column, the step stays at 1.
            if (parserSplitValue > columnCount - 1)
                parserSplitValue = Mathf.Max(1, columnCount - 1);

            // The cast truncates a fractional split value for the modulo test, while the divisions
            // below keep the fraction.
            if (column % (int)parserSplitValue == 0)
            {
                // Example with a split value of 10 and 6 columns: the step is capped to 5, events
                // fire at columns 0 and 5, curr runs 0 then 1, and total is 1.
                int curr = Mathf.RoundToInt(column / parserSplitValue);
                int total = Mathf.RoundToInt((columnCount - 1) / parserSplitValue);
                this.DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, curr, total));
                yield return true;
            }
        }

        // A final 100 of 100 progress event is sent before COMPLETE.
        yield return null;
        this.DispatchEvent(new ProgressEvent(ProgressEvent.PROGRESS, null, 100, 100));
        this.DispatchEvent(new BaseEvent(BaseEvent.COMPLETE));
    }
}
