/*
 * Builds a dictionary of CharInfo keyed by character ID from an XML text asset. The children of
 * the first content element are the character entries. Each one with a positive id and visible
 * equal to 1 is filled from its child elements, matched by local name, and then added. Parse
 * starts the coroutine through CoroutineHandler. The whole document is read before the first
 * yield, and COMPLETE, carrying this parser, follows when the coroutine resumes. GetData returns
 * the same dictionary, so it should be read once COMPLETE arrives. Unlike the table parsers, this
 * parser sends no progress events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using SelveLin;
using UnityEngine;

public class XMLCharDBParser : EventDispatcher, IParser
{
    //XmlNode keyword
    private const string XML_NODE_KEY_CONTENT = "content";
    private const string XML_NODE_KEY_NAME = "name";
    private const string XML_NODE_KEY_LOCK = "lock";
    private const string XML_NODE_KEY_PROPERTIES = "properties";
    private const string XML_NODE_KEY_OPTION = "option";
    private const string XML_NODE_KEY_PRICE = "price";
    private const string XML_NODE_KEY_REWARD = "reward";
    private const string XML_NODE_KEY_CHARACTER_ICON_IMAGE = "ch_icon";
    private const string XML_NODE_KEY_DESCRIPTION = "desc";

    //XmlAttribute keyword
    private const string XML_ATTRIBUTE_KEY_ID = "id";
    private const string XML_ATTRIBUTE_KEY_VISIBLE = "visible";
    private const string XML_ATTRIBUTE_KEY_GRADE = "grade";
    private const string XML_ATTRIBUTE_KEY_KOREAN = "korean";
    private const string XML_ATTRIBUTE_KEY_ENGLISH = "english";
    private const string XML_ATTRIBUTE_KEY_TYPE = "type";
    private const string XML_ATTRIBUTE_KEY_VALUE = "value";
    private const string XML_ATTRIBUTE_KEY_HP = "hp";
    private const string XML_ATTRIBUTE_KEY_MAX_REFINE = "max_refine";
    private const string XML_ATTRIBUTE_KEY_INCREASE_VALUE = "increase";
    private const string XML_ATTRIBUTE_KEY_GOLD = "gold";
    private const string XML_ATTRIBUTE_KEY_DIAMOND = "diamond";
    private const string XML_ATTRIBUTE_KEY_CLASS = "class";

    //Members
    private TextAsset m_inputData = null;
    private XmlDocument m_xmlDocument = null;
    /// <summary>
    /// Returned by GetData. Its keys are character IDs, so a repeated ID makes Dictionary.Add throw
    /// and stops the parse.
    /// </summary>
    private Dictionary<int, CharInfo> m_resultData = null;

    //생성자
    public XMLCharDBParser(TextAsset _inputData)
    {
        m_inputData = _inputData;
        m_xmlDocument = new XmlDocument();
        m_resultData = new Dictionary<int, CharInfo>();
    }

    //소멸자
    ~XMLCharDBParser()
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
        // Parsing runs synchronously up to the yield below; malformed XML makes LoadXml throw an
        // XmlException, which ends the coroutine before COMPLETE.
        m_xmlDocument.LoadXml(m_inputData.text);

        // Only the first content element is used; any later one is ignored.
        XmlNode contentNode = m_xmlDocument.GetElementsByTagName(XML_NODE_KEY_CONTENT).Item(0);
        XmlNodeList charNodeList = contentNode.ChildNodes;

        for (int charNodeIndex = 0; charNodeIndex < charNodeList.Count; ++charNodeIndex)
        {
            XmlNode charNode = charNodeList[charNodeIndex];
            // A missing id or visible attribute makes GetNamedItem return null, so reading Value
            // throws; non-numeric text makes int.Parse throw.
            int charID = int.Parse(charNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_ID).Value.ToString());
            // Any visible value other than 1, such as 0 or 2, hides the character.
            bool isVisible = (int.Parse(charNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_VISIBLE).Value.ToString()) == 1 ? true : false);

            //캐릭터 ID가 0보다 크면 정상 파싱 (ID가 0인건 템플릿. 게임 적용 X)
            if(charID > 0 && isVisible == true)
            {
                // Every field starts at a default, such as CharacterGrade.C and RuneGrade.C, and
                // keeps it when its property element is absent.
                CharInfo charInfo = new CharInfo(charID, CharacterUnlockType.None, 0, CharacterGrade.C, string.Empty, 0, 0, 0, 0, 0, RuneGrade.C, 0, 0, string.Empty, string.Empty);

                // Each child element sets one group of fields; if an element name repeats, the
                // later element overwrites the earlier values.
                XmlNodeList propertiesNodeList = charNode.ChildNodes;
                for (int propertiesNodeIndex = 0; propertiesNodeIndex < propertiesNodeList.Count; ++propertiesNodeIndex)
                {
                    XmlNode propertyNode = propertiesNodeList[propertiesNodeIndex];
                    string propertyName = propertyNode.LocalName;
                    switch (propertyName)
                    {
                        case XML_NODE_KEY_NAME:
                            // Only the korean attribute is read for the name.
                            charInfo.Name = propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_KOREAN).Value.ToString();
                            break;

                        case XML_NODE_KEY_LOCK:     //unlockType에 따라 unlockValue가 갯수일 수 도 있고, 레벨일 수 도 있기 때문에 따로 처리하지 않고 데이터 자체만 기록해둔다
                            int unlockCode = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_TYPE).Value.ToString());
                            CharacterUnlockType unlockType = CharacterUnlockType.None;
                            // Codes 1 to 5 map to unlock types; 0 and any other code give None,
                            // and the value attribute is still stored.
                            switch(unlockCode)
                            {
                                case 1: unlockType = CharacterUnlockType.ZoneClear; break;
                                case 2: unlockType = CharacterUnlockType.MinimunLevel; break;
                                case 3: unlockType = CharacterUnlockType.RuneCount; break;
                                case 4: unlockType = CharacterUnlockType.CharacterCount; break;
                                case 5: unlockType = CharacterUnlockType.RuneRefineCount; break;
                                case 0: default: unlockType = CharacterUnlockType.None; break;
                            }

                            charInfo.UnlockType = unlockType;
                            charInfo.UnlockValue = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_VALUE).Value.ToString());
                            break;

                        case XML_NODE_KEY_PROPERTIES:
                            // The grade number is cast directly to CharacterGrade, with no mapping
                            // table like the ones the lock and reward codes use.
                            charInfo.Grade = (CharacterGrade)int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_GRADE).Value.ToString());
                            charInfo.HP = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_HP).Value.ToString());
                            charInfo.IncreaseHPValue = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_INCREASE_VALUE).Value.ToString());
                            charInfo.MaxRefineLevel = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_MAX_REFINE).Value.ToString());
                            break;

                        case XML_NODE_KEY_OPTION:
                            // Both dictionaries are keyed by option ID: one holds the base value,
                            // the other the increase attribute for the same option.
                            Dictionary<int, OptionValueInfo> optionList = new Dictionary<int, OptionValueInfo>();
                            Dictionary<int, float> optionIncreaseValueList = new Dictionary<int, float>();
                            foreach (XmlElement optionElement in propertyNode)
                            {
                                int optionID = int.Parse(optionElement.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_ID).Value.ToString());

                                //ID가 0보다 크면 정상 파싱 (ID가 0인건 템플릿. 게임 적용 X)
                                if (optionID > 0)
                                {
                                    // Only Value is set afterwards; the other three constructor
                                    // values stay 0 for character options.
                                    OptionValueInfo optionValueInfo = new OptionValueInfo(optionID, 0, 0, 0);

                                    // float.Parse uses the invariant culture, so "1.5" reads
                                    // the same under any device locale.
                                    float optionBaseValue = float.Parse(optionElement.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_VALUE).Value.ToString(), CultureInfo.InvariantCulture);
                                    float optionIncreaseValue = float.Parse(optionElement.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_INCREASE_VALUE).Value.ToString(), CultureInfo.InvariantCulture);

                                    optionValueInfo.Value = optionBaseValue;
                                    // A repeated option ID within one option element makes Add
                                    // throw.
                                    optionList.Add(optionID, optionValueInfo);
                                    optionIncreaseValueList.Add(optionID, optionIncreaseValue);
                                }
                            }

                            // These replace any dictionaries from an earlier option element of the
                            // same character.
                            charInfo.OptionList = optionList;
                            charInfo.IncreaseOptionValueList = optionIncreaseValueList;
                            break;

                        case XML_NODE_KEY_PRICE:
                            // Both price attributes are required; if either is missing, the read
                            // throws.
                            charInfo.RefinePriceByGold = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_GOLD).Value.ToString());
                            charInfo.RefinePriceByDiamond = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_DIAMOND).Value.ToString());
                            break;

                        case XML_NODE_KEY_REWARD:
                            int rewardGradeCode = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_CLASS).Value.ToString());
                            // Class 2 gives B, 3 gives A, and any other value, including 1 or 0,
                            // gives C.
                            RuneGrade rewardGrade = (rewardGradeCode == 2 ? RuneGrade.B : rewardGradeCode == 3 ? RuneGrade.A : RuneGrade.C);
                            
                            charInfo.RewardID = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_ID).Value.ToString());
                            charInfo.RewardGrade = rewardGrade;
                            // RewardLevel comes from this element's grade attribute, while the
                            // class attribute sets RewardGrade.
                            charInfo.RewardLevel = int.Parse(propertyNode.Attributes.GetNamedItem(XML_ATTRIBUTE_KEY_GRADE).Value.ToString());
                            break;

                        case XML_NODE_KEY_CHARACTER_ICON_IMAGE:
                            // InnerText keeps the element's full text content, including text from
                            // any nested elements.
                            charInfo.IconImage = propertyNode.InnerText;
                            break;

                        case XML_NODE_KEY_DESCRIPTION:
                            charInfo.Desc = propertyNode.InnerText;
                            break;

                        default:
                            // Unknown element names are logged and skipped rather than failing the
                            // parse.
                            Debug.Log("<XMLCharDB> exception header : " + propertyName);
                            break;
                    }
                }
                // The character is added only after all its property elements are read; one whose
                // parse throws partway through is never added.
                m_resultData.Add(charID, charInfo);
            }
        }

        // This is the only yield in the method: all parsing happens before it, and COMPLETE is
        // dispatched when the coroutine resumes.
        yield return null;
        this.DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, this));
    }
}
