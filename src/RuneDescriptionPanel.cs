/*
 * Fills a rune info popup once it finishes opening. For a positive rune ID it builds the option
 * text from the rune's record at grade C and refine level 0, shows the icon at full opacity, and
 * lists where the rune drops; otherwise the texts stay hidden. SetRuneID must be called before the
 * bring-in ends, and dismissing hides the texts again.
 */
using UnityEngine;
using System.Collections.Generic;

public class RuneDescriptionPanel : BasePanel
{
	private const float ITEM_UNLOCK_ALPHA = 1.0f;
	private const float ITEM_LOCK_ALPHA = 0.25f;
	
	public BaseItemImage Image_RuneIcon;

	public GUITextDelegator GUIText_RuneName;
	public GUITextDelegator GUIText_RuneOption_Label;
	public GUITextDelegator GUIText_RuneOption;
	public GUITextDelegator GUIText_RuneDropNPC_Label;
	public GUITextDelegator GUIText_RuneDropNPC;

	private int m_runeID;
	
	public void SetRuneID(int _runeID)
	{
		m_runeID = _runeID;
	}
	
	protected override void initialize()
	{
		base.initialize();

		// Zero means no rune; bringInEnded then leaves every text hidden.
		m_runeID = 0;
		
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		if(m_runeID > 0)
		{
			SelveLin.RuneInfo runeInfo = DBManager.Instance.GetRuneInfoByID(m_runeID);
			
			string runeOption = string.Empty;
			foreach(KeyValuePair<int, SelveLin.OptionValueInfo> optionValuePair in runeInfo.OptionList)
			{
				string tempString = string.Empty;

				//	팝업에서는 기본 랭크 C의 옵션만 보여준다
				SelveLin.RuneInfo userRuneInfo = DBManager.Instance.GetRuneInfoByID(m_runeID);
				float optionValue = optionValuePair.Value.Value;
				SelveLin.RuneGrade grade = SelveLin.RuneGrade.C;
				int refineLevel = 0;

				// Each option is described with grade C's increase value and refine level 0.
				// Descriptions that come back empty are skipped, and the rest are joined with
				// newlines.
				tempString = OptionUtility.CreateOptionDescriptionForRune(optionValuePair.Key, optionValue, refineLevel, userRuneInfo.OptionIncreaseValueList[grade], GameVariables.OPTION_NEWLINE_INDEX_FOR_RUNEDESC);

				if(tempString != string.Empty)
				{
					if(runeOption != string.Empty) runeOption += "\n" + tempString;
					else runeOption = tempString;
				}
			}			
			
			Image_RuneIcon.SetItemID(m_runeID);
			Color tempColor;
			tempColor = Image_RuneIcon.GetColor();
			tempColor.a = ITEM_UNLOCK_ALPHA;
			Image_RuneIcon.SetColor(tempColor);
	
			GUIText_RuneOption_Label.SetText( StringManager.Instance.GetData(68) + " : " );
			GUIText_RuneDropNPC_Label.SetText( StringManager.Instance.GetData(69) + " : " );

			GUIText_RuneName.SetText(runeInfo.Name);
			// Drop locations are separated by '/' in the data; each separator becomes a line break
			// followed by the text of string 70.
			GUIText_RuneDropNPC.SetText(runeInfo.DropNPC.Replace("/", "\n" + StringManager.Instance.GetData(70)));
			GUIText_RuneOption.SetText(runeOption);
			
			GUIText_RuneName.SetVisible(true);
			GUIText_RuneOption_Label.SetVisible(true);
			GUIText_RuneOption.SetVisible(true);
			GUIText_RuneDropNPC_Label.SetVisible(true);
			GUIText_RuneDropNPC.SetVisible(true);
		}	
	}
	
	protected override void dismissStart()
	{
		disableUIs();
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		GUIText_RuneName.SetVisible(false);
		GUIText_RuneOption_Label.SetVisible(false);
		GUIText_RuneOption.SetVisible(false);
		GUIText_RuneDropNPC_Label.SetVisible(false);
		GUIText_RuneDropNPC.SetVisible(false);
	}
}
