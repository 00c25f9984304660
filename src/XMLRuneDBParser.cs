/*
 * Builds a dictionary of RuneInfo keyed by rune ID from an XML text asset. Each child of the first
 * content element is a rune. A rune with a positive id takes its type from its own type attribute
 * and the rest of its fields from child elements matched by local name. An option element carries
 * grade-keyed increase attributes on itself and has one child per option, each with value,
 * during_time and cool_time. Parse starts the coroutine, and all parsing runs before its single
 * yield. COMPLETE carries this parser, and GetData returns the dictionary, which is final once
 * COMPLETE arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using SelveLin;
using UnityEngine;

public class XMLRuneDBParser : EventDispatcher, IParser
{
    //XmlNode keyword
    private const string XML_NODE_KEY_CONTENT = "content";
    private const string XML_NODE_KEY_NAME = "name";
    private const string XML_NODE_KEY_OPTION = "option";
    private const string XML_NODE_KEY_PROPERTIES = "properties";
    private const string XML_NODE_KEY_DROP_DESC = "drop_npc";
    private const string XML_NODE_KEY_DESCRIPTION = "desc";
    private const string XML_NODE_KEY_RUNE_ICON_IMAGE = "rune_icon";

    //XmlAttribute keyword
    private const string XML_ATTRIBUTE_KEY_ID = "id";
    private const string XML_ATTRIBUTE_KEY_TYPE = "type";
    private const string XML_ATTRIBUTE_KEY_KOREAN = "korean";
    private const string XML_ATTRIBUTE_KEY_ENGLISH = "english";
    private const string XML_ATTRIBUTE_KEY_INCREASE_BY_C = "increase_c";
    private const string XML_ATTRIBUTE_KEY_INCREASE_BY_B = "increase_b";
    private const string XML_ATTRIBUTE_KEY_INCREASE_BY_A = "increase_a";
    private const string XML_ATTRIBUTE_KEY_VALUE = "value";
    private const string XML_ATTRIBUTE_KEY_DURING_TIME = "during_time";
    private const string XML_ATTRIBUTE_KEY_COOL_TIME = "cool_time";
    private const string XML_ATTRIBUTE_KEY_MAX_REFINE = "max_refine";

    //Member
    private TextAsset m_inputData = null;
    private XmlDocument m_xmlDocument = null;
    /// <summary>
    /// Keys are rune IDs, so a repeated ID makes Dictionary.Add throw, which stops the parse before
    /// COMPLETE.
    /// </summary>
    private Dictionary<int, RuneInfo> m_resultData = null;

    //생성자
    public XMLRuneDBParser(TextAsset _inputData)
    {
        m_inputData = _inputData;
        m_xmlDocument = new XmlDocument();
        m_resultData = new Dictionary<int, RuneInfo>();
    }

    //소멸자
    ~XMLRuneDBParser()
    {
        m_inputData = null;
        m_xmlDocument = null;
        m_resultData = null;
    }

    //Methods
    public void Parse()
    {
        CoroutineHandler.Start_Coroutine(processParsing());
    }

    public ICollection GetData()
    {
        return m_resultData;
    }

    //Coroutines
    private IEnumerator processParsing()
    {
        // Malformed XML makes LoadXml throw before any rune is read.
        m_xmlDocument.LoadXml(m_inputData.text);

        XmlNode contentNode = m_xmlDocument.GetElementsByTagName(XML_NODE_KEY_CONTENT).Item(0);
        XmlNodeList runeNodeList = contentNode.ChildNodes;

        for (int runeNodeIndex = 0; runeNodeIndex < runeNodeList.Count; ++runeNodeIndex)
        {
            XmlNode runeNode = runeNodeList[runeNodeIndex];
            // Unlike the character parser, runes have no visible attribute; every rune with a
            // positive id is loaded.
            int runeID = int.Parse(runeNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_ID).Value.ToString());

            //ID가 0보다 크면 정상 파싱 (ID가 0인건 템플릿. 게임 적용 X)
            if (runeID > 0)
            {
                // Fields not set by a child element keep these constructor defaults.
                RuneInfo runeInfo = new RuneInfo(runeID, RuneType.Red_Physical, string.Empty, 0, string.Empty, string.Empty, string.Empty);

                int runeTypeCode = int.Parse(runeNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_TYPE).Value.ToString());
                RuneType runeType = RuneType.Red_Physical;
                // Codes 1 to 7 select a type; any other code, such as 0 or 8, falls back to
                // Red_Physical, the same result as code 1.
                switch (runeTypeCode)
                {
                    case 1: runeType = RuneType.Red_Physical; break;
                    case 2: runeType = RuneType.Orange_Score; break;
                    case 3: runeType = RuneType.Yellow_Speed; break;
                    case 4: runeType = RuneType.Green_Time; break;
                    case 5: runeType = RuneType.Blue_Defence; break;
                    case 6: runeType = RuneType.Purple_Compensation; break;
                    case 7: runeType = RuneType.Event; break;
                    default: runeType = RuneType.Red_Physical; break;
                }
                runeInfo.Type = runeType;

                XmlNodeList propertiesNodeList = runeNode.ChildNodes;
                for (int propertiesNodeIndex = 0; propertiesNodeIndex < propertiesNodeList.Count; ++propertiesNodeIndex)
                {
                    XmlNode propertiesNode = propertiesNodeList[propertiesNodeIndex];
                    switch (propertiesNode.LocalName)
                    {
                        case XML_NODE_KEY_NAME:
                            // Only the korean attribute supplies the name.
                            runeInfo.Name = propertiesNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_KOREAN).Value.ToString();
                            break;

                        case XML_NODE_KEY_OPTION:
                            Dictionary<int, OptionValueInfo> optionList = new Dictionary<int, OptionValueInfo>();
                            Dictionary<RuneGrade, float> optionIncreaseValueList = new Dictionary<RuneGrade, float>();

                            //룬 스킬 옵션 상승값 인식하기
                            XmlAttributeCollection attributeCollection = propertiesNode.Attributes;
                            // Every attribute on the option element is tried as a float, but only
                            // increase_a, increase_b and increase_c are stored; any others, such
                            // as an id, are ignored.
                            for (int index = 0; index < attributeCollection.Count; ++index)
                            {
                                float value = 0;
                                // TryParse leaves 0 on failure, so increase_b="abc" is stored as 0
                                // instead of throwing.
                                float.TryParse(attributeCollection[index].Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);

                                switch (attributeCollection[index].LocalName)
                                {
                                    // If a grade's attribute is absent, that grade is simply left
                                    // out of the dictionary.
                                    case XML_ATTRIBUTE_KEY_INCREASE_BY_A: optionIncreaseValueList.Add(RuneGrade.A, value); break;
                                    case XML_ATTRIBUTE_KEY_INCREASE_BY_B: optionIncreaseValueList.Add(RuneGrade.B, value); break;
                                    case XML_ATTRIBUTE_KEY_INCREASE_BY_C: optionIncreaseValueList.Add(RuneGrade.C, value); break;
                                }
                            }

                            // Each child of the option element is one option. Its id, value,
                            // during_time and cool_time attributes are all required, and
                            // non-numeric text makes float.Parse throw.
                            XmlNodeList optionNodeList = propertiesNode.ChildNodes;
                            for (int optionNodeIndex = 0; optionNodeIndex < optionNodeList.Count; ++optionNodeIndex)
                            {
                                XmlNode optionNode = optionNodeList[optionNodeIndex];
                                int optionID = int.Parse(optionNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_ID).Value.ToString());

                                //ID가 0보다 크면 정상 파싱 (ID가 0인건 템플릿. 게임 적용 X)
                                if (optionID > 0)
                                {
                                    // The three zero arguments are then overwritten by the parsed
                                    // value, duration and cool time.
                                    OptionValueInfo optionValueInfo = new OptionValueInfo(optionID, 0, 0, 0);
                                    optionValueInfo.Value = float.Parse(optionNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_VALUE).Value.ToString(), CultureInfo.InvariantCulture);
                                    optionValueInfo.DurationTime = float.Parse(optionNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_DURING_TIME).Value.ToString(), CultureInfo.InvariantCulture);
                                    optionValueInfo.CoolTime = float.Parse(optionNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_COOL_TIME).Value.ToString(), CultureInfo.InvariantCulture);

                                    // A repeated positive option ID within one option element
                                    // makes Add throw.
                                    optionList.Add(optionID, optionValueInfo);
                                }
                            }
                            // A second option element on the same rune replaces both dictionaries
                            // instead of merging with them.
                            runeInfo.OptionList = optionList;
                            runeInfo.OptionIncreaseValueList = optionIncreaseValueList;
                            break;

                        case XML_NODE_KEY_PROPERTIES:
                            // Only max_refine is read from the properties element.
                            runeInfo.MaxRefineLevel = int.Parse(propertiesNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_MAX_REFINE).Value.ToString());
                            break;

                        case XML_NODE_KEY_DROP_DESC:
                            // Text elements are copied verbatim from InnerText, without the symbol
                            // replacement that the string table parser performs.
                            runeInfo.DropNPC = propertiesNode.InnerText;
                            break;

                        case XML_NODE_KEY_DESCRIPTION:
                            runeInfo.Description = propertiesNode.InnerText;
                            break;

                        case XML_NODE_KEY_RUNE_ICON_IMAGE:
                            runeInfo.ImageName = propertiesNode.InnerText;
                            break;

                        default:
                            // Unknown elements are logged and otherwise ignored.
                            Debug.Log("<XMLRuneDB> exception header : " + propertiesNode.LocalName);
                            break;
                    }
                }
                // The rune is added only once every child element has been handled.
                m_resultData.Add(runeID, runeInfo);
            }
        }

        // This is the single yield; COMPLETE is dispatched only when the coroutine resumes after
        // it.
        yield return null;
        this.DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, this));
    }
}
