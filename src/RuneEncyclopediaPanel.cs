/*
 * Shows an encyclopedia entry for a rune at a chosen grade: its name, the main option value it
 * would have at the first refine level of that grade, a sub-option note for grade A, and where it
 * drops. SetSelectedRuneInfo refreshes the texts at once. bringInStart resets the selection to -1
 * and grade C, so a selection made before the bring-in is replaced by empty texts when it ends.
 */
using System.Text;
using System.Collections.Generic;

public class RuneEncyclopediaPanel : BasePanel
{
	public RuneImage Image_SelectedRuneIcon;

	public GUITextDelegator GUIText_RuneName;
	public GUITextDelegator GUIText_RuneOption;
	public GUITextDelegator GUIText_RuneSubOption;
	public GUITextDelegator GUIText_DescAcquisitionArea;
	public GUITextDelegator GUIText_RuneAcquisitionArea;

	private int m_selectedRuneID;
	private SelveLin.RuneGrade m_selectedRuneGrade;

	public void SetSelectedRuneInfo(int _id, SelveLin.RuneGrade _grade)
	{
		m_selectedRuneID = _id;
		m_selectedRuneGrade = _grade;

		updateUIs();
	}

	protected override void initialize()
	{
		base.initialize();
		
		disableUIs();
	}

	protected override void bringInStart()
	{
		base.bringInStart();

		m_selectedRuneID = -1;
		m_selectedRuneGrade = SelveLin.RuneGrade.C;

		// The acquisition label is set on each bring-in; disableUIs hides it on dismiss.
		GUIText_DescAcquisitionArea.SetText(StringManager.Instance.GetData(69));
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		updateUIs();
	}
	
	protected override void dismissStart()
	{
		disableUIs();
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		Image_SelectedRuneIcon.gameObject.SetActive(false);
		GUIText_RuneName.SetVisible(false);
		GUIText_RuneOption.SetVisible(false);
		GUIText_RuneSubOption.SetVisible(false);
		GUIText_DescAcquisitionArea.SetVisible(false);
		GUIText_RuneAcquisitionArea.SetVisible(false);
	}
	
	private void updateUIs()
	{
		StringBuilder builderRuneName = new StringBuilder();
		StringBuilder builderRuneOption = new StringBuilder();
		StringBuilder builderRuneSubOption = new StringBuilder();
		StringBuilder builderRuneAccquisition = new StringBuilder();

		if(m_selectedRuneID > 0)
		{
			SelveLin.RuneInfo runeInfo = DBManager.Instance.GetRuneInfoByID(m_selectedRuneID);

			Image_SelectedRuneIcon.SetRuneInfo(m_selectedRuneID, m_selectedRuneGrade);
			Image_SelectedRuneIcon.gameObject.SetActive(true);

			builderRuneName.Append(m_selectedRuneGrade.ToString());
			builderRuneName.Append(". ");
			builderRuneName.Append(runeInfo.Name);

			int subOption = 0;

			SelveLin.OptionValueInfo mainOptionInfo = new SelveLin.OptionValueInfo(0, 0.0f, 0.0f, 0.0f);

			List<SelveLin.OptionValueInfo> optionList = new List<SelveLin.OptionValueInfo>();
			
			foreach(KeyValuePair<int, SelveLin.OptionValueInfo> pair in runeInfo.OptionList)
			{
				optionList.Add(pair.Value);
			}

			mainOptionInfo = optionList[0];

			// Grade C starts from the base value minus one grade C increase.
			float optionValue = mainOptionInfo.Value - runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.C];
			SelveLin.RuneGrade grade = SelveLin.RuneGrade.C;
			// The refine level is counted across grades: C starts at 1, B at MaxRefineLevel + 1,
			// and A at 2 * MaxRefineLevel + 1.
			int refineLevel = (m_selectedRuneGrade == SelveLin.RuneGrade.C) ? 1 : ((m_selectedRuneGrade == SelveLin.RuneGrade.B) ? runeInfo.MaxRefineLevel + 1 : runeInfo.MaxRefineLevel * 2 + 1);

			// Each pass strips one grade's worth of levels and folds a full refine of the finished
			// grade into the value. With MaxRefineLevel 10 and grade A, 21 becomes 11 with C's
			// full value at grade B. It then becomes 1 with C's plus B's full values at grade A.
			while(refineLevel > runeInfo.MaxRefineLevel)
			{
				refineLevel -= runeInfo.MaxRefineLevel;

				if(grade == SelveLin.RuneGrade.C)
				{
					optionValue = OptionUtility.GetOptionValueForRune(mainOptionInfo.Value - runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.C], runeInfo.MaxRefineLevel, runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.C]);
					grade = SelveLin.RuneGrade.B;
				}
				else if(grade == SelveLin.RuneGrade.B)
				{
					optionValue = OptionUtility.GetOptionValueForRune(mainOptionInfo.Value - runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.C], runeInfo.MaxRefineLevel, runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.C]) +
									OptionUtility.GetOptionValueForRune(0.0f, runeInfo.MaxRefineLevel, runeInfo.OptionIncreaseValueList[SelveLin.RuneGrade.B]);
					grade = SelveLin.RuneGrade.A;
				}
			}

			// Describes the value at the reached grade, using that grade's increase value and the
			// remaining refine level.
			builderRuneOption.Append(OptionUtility.CreateOptionDescriptionForRune(mainOptionInfo.ID, optionValue, refineLevel, runeInfo.OptionIncreaseValueList[grade], 0));

			// Only grade A shows a sub-option line, built as string 203, " : 1 " and string 131.
			if(m_selectedRuneGrade == SelveLin.RuneGrade.A)
			{
				subOption = 1;
			}

			if(subOption > 0)
			{
				builderRuneSubOption.Append(StringManager.Instance.GetData(203));
				builderRuneSubOption.Append(" : ");
				builderRuneSubOption.Append(subOption.ToString());
				builderRuneSubOption.Append(" ");
				builderRuneSubOption.Append(StringManager.Instance.GetData(131));
			}

			builderRuneAccquisition.Append(runeInfo.DropNPC.Replace("/", "\n"));
		}
		
		// The texts are shown even with no rune selected; they are then empty and the icon stays
		// hidden.
		GUIText_RuneName.SetVisible(true);
		GUIText_RuneOption.SetVisible(true);
		GUIText_RuneSubOption.SetVisible(true);
		GUIText_RuneAcquisitionArea.SetVisible(true);
		GUIText_DescAcquisitionArea.SetVisible(true);
		
		GUIText_RuneName.SetText(builderRuneName.ToString());
		GUIText_RuneOption.SetText(builderRuneOption.ToString());
		GUIText_RuneSubOption.SetText(builderRuneSubOption.ToString());
		GUIText_RuneSubOption.SetColor(new UnityEngine.Color(0.75f, 0.75f, 0.75f, 1.0f));
		GUIText_RuneAcquisitionArea.SetText(builderRuneAccquisition.ToString());
	}
}
