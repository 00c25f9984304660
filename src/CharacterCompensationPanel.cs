/*
 * Displays a rune granted as compensation. The caller stores the rune's ID, grade and level with
 * SetCompensationRuneInfo before the panel opens. When bring-in ends, the title, level, name and
 * option texts are built from the rune database and string table and made visible. They are hidden
 * again when dismissal starts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using SelveLin;

public class CharacterCompensationPanel : BasePanel
{
    public RuneImage Icon_Rune;

    public GUITextDelegator GUIText_Title;
    public GUITextDelegator GUIText_RuneLevel;
    public GUITextDelegator GUIText_RuneName;
    public GUITextDelegator GUIText_RuneOption;

    int m_runeID;
    RuneGrade m_runeGrade;
    int m_runeLevel;

    /// <summary>
    /// The values are only stored here and are read when bring-in ends; the level defaults to 1.
    /// </summary>
    public void SetCompensationRuneInfo(int _runeID, RuneGrade _grade, int _runeLv = 1)
    {
        m_runeID = _runeID;
        m_runeGrade = _grade;
        m_runeLevel = _runeLv;
    }

    protected override void initialize()
    {
        base.initialize();
        disableUIs();
    }

    protected override void bringInEnded()
    {
        StringBuilder titleStrBuilder = new StringBuilder();
        StringBuilder nameStrBuilder = new StringBuilder();
        StringBuilder optionStrBuilder = new StringBuilder();

        RuneInfo runeInfo = DBManager.Instance.GetRuneInfoByID(m_runeID);

        titleStrBuilder.Append("< ");
        titleStrBuilder.Append(StringManager.Instance.GetData((int)StringDataID.CHARACTER_COMPENSATION_GIVE));
        titleStrBuilder.Append(" >");

        // The name reads as the grade's enum name, a period, then the rune name.
        nameStrBuilder.Append(m_runeGrade.ToString());
        nameStrBuilder.Append(". ");
        nameStrBuilder.Append(runeInfo.Name);

        // Each option's text is appended with no separator. Its base value depends on grade and
        // level, and its increase comes from the rune's per-grade table.
        foreach (KeyValuePair<int, OptionValueInfo> valueInfo in runeInfo.OptionList)
        {
            int optionIndex = valueInfo.Key;
            float baseValue = OptionUtility.GetBaseValueByRuneGrade(m_runeID, valueInfo.Value.Value, m_runeGrade, m_runeLevel);
            float incValue = runeInfo.OptionIncreaseValueList[m_runeGrade];

            optionStrBuilder.Append(OptionUtility.CreateOptionDescriptionForRune(optionIndex, baseValue, m_runeLevel, incValue));
        }

        Icon_Rune.SetRuneInfo(m_runeID, m_runeGrade);
        
        GUIText_Title.SetText(titleStrBuilder.ToString());
        GUIText_RuneLevel.SetText(m_runeLevel.ToString());
        GUIText_RuneName.SetText(nameStrBuilder.ToString());
        GUIText_RuneOption.SetText(optionStrBuilder.ToString());

        GUIText_Title.SetVisible(true);
        GUIText_RuneLevel.SetVisible(true);
        GUIText_RuneName.SetVisible(true);
        GUIText_RuneOption.SetVisible(true);

        // The base call comes last so that the "opened" event is raised after the texts are set.
        base.bringInEnded();
    }

    protected override void dismissStart()
    {
        disableUIs();

        base.dismissStart();
    }

    void disableUIs()
    {
        GUIText_Title.SetVisible(false);
        GUIText_RuneLevel.SetVisible(false);
        GUIText_RuneName.SetVisible(false);
        GUIText_RuneOption.SetVisible(false);
    }
}
