/*
 * Shows one owned rune's details and its action buttons. SetSelectedUserRuneInfo caches the user
 * rune by sequence number. updateUIs then builds the name, refine level, main and sub option
 * texts, and turns buttons on or off depending on whether a character wears the rune and whether
 * it is fully refined. Button listeners exist from bringInStart to dismissStart. A button press is
 * passed on as a RuneEvent whose type names the chosen action, so the action itself is carried out
 * by whoever listens to this panel.
 */
using System.Text;
using System.Collections.Generic;

public class RuneDetailsInfoPanel: BasePanel
{
	public RuneImage Image_RuneIcon;

	public BaseUIButton Button_Extract;
	public BaseUIButton Button_Improve;
	public BaseUIButton Button_Upgrade;
	public BaseUIButton Button_Equipped;
	public BaseUIButton Button_Release;

	public GUITextDelegator GUIText_RuneRefineLevel;
	public GUITextDelegator GUIText_RuneName;
	public GUITextDelegator GUIText_RuneOption;
	public GUITextDelegator GUIText_RuneSubOption;

	/// <summary>
	/// Sequence number used for the worn-character checks; m_selectedUserRuneInfo is the record
	/// looked up from it.
	/// </summary>
	private long m_selectedUserRuneSeq;
	private SelveLin.UserRuneInfo m_selectedUserRuneInfo;

	private static UnityEngine.Color SELECTED_TAB_COLOR = new UnityEngine.Color(0, 0, 0, 1);
	private static UnityEngine.Color UNSELECTED_TAB_COLOR = new UnityEngine.Color(0.7f, 0.7f, 0.7f, 1);
	
	public void SetSelectedUserRuneInfo(long _seq)
	{
		m_selectedUserRuneSeq = _seq;
		m_selectedUserRuneInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(_seq);
	}

	public override void BringIn()
	{
		// When enabled, the texts are filled before the bring-in starts so they are ready as it
		// plays; bringInEnded refreshes them again.
		if(m_isEnable)
		{
			updateUIs();
		}
		
		base.BringIn();
	}
	
	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);
		
		// Any enable change, on or off, hides the texts and disables the buttons; only updateUIs
		// brings them back.
		disableUIs();
	}
	
	protected override void initialize()
	{
		base.initialize();
		
		disableUIs();
	}
	
	protected override void bringInStart()
	{
		base.bringInStart();

		Button_Extract.AddEventListener("selected", onSelectedButtons);
		Button_Improve.AddEventListener("selected", onSelectedButtons);
		Button_Upgrade.AddEventListener("selected", onSelectedButtons);
		Button_Equipped.AddEventListener("selected", onSelectedButtons);
		Button_Release.AddEventListener("selected", onSelectedButtons);
	}

	protected override void bringInEnded()
	{
		updateUIs();
		base.bringInEnded();
	}
	
	protected override void dismissStart()
	{
		Button_Extract.RemoveEventListener("selected", onSelectedButtons);
		Button_Improve.RemoveEventListener("selected", onSelectedButtons);
		Button_Upgrade.RemoveEventListener("selected", onSelectedButtons);
		Button_Equipped.RemoveEventListener("selected", onSelectedButtons);
		Button_Release.RemoveEventListener("selected", onSelectedButtons);

		disableUIs();
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		Button_Extract.SetEnable(false);
		Button_Improve.SetEnable(false);
		Button_Upgrade.SetEnable(false);
		Button_Equipped.SetEnable(false);
		Button_Release.SetEnable(false);

		GUIText_RuneRefineLevel.SetVisible(false);
		GUIText_RuneName.SetVisible(false);
		GUIText_RuneOption.SetVisible(false);
		GUIText_RuneSubOption.SetVisible(false);
	}

	private void updateUIs()
	{
		StringBuilder builderRuneName = new StringBuilder();
		StringBuilder builderRuneOption = new StringBuilder();
		StringBuilder builderRuneSubOption = new StringBuilder();
		StringBuilder builderRuneRefineLevel = new StringBuilder();

		Button_Close.SetEnable(true);

		bool isMaxRefine = false;

		// An ID of 0 or less leaves the texts empty and the rune icon untouched.
		if(m_selectedUserRuneInfo.ID > 0)
		{
			Image_RuneIcon.gameObject.SetActive(true);
			Image_RuneIcon.SetRuneInfo(m_selectedUserRuneInfo.ID, m_selectedUserRuneInfo.Grade);

			builderRuneRefineLevel.Append(m_selectedUserRuneInfo.RefineLevel.ToString());

			SelveLin.RuneInfo baseRuneInfo = DBManager.Instance.GetRuneInfoByID(m_selectedUserRuneInfo.ID);

			// Only an exact match with the rune's MaxRefineLevel counts as fully refined.
			if(m_selectedUserRuneInfo.RefineLevel == baseRuneInfo.MaxRefineLevel)
			{
				isMaxRefine = true;
			}

			// The name reads grade, name and level; e.g. grade B at level 3 gives "B. <name>
			// Lv.3".
			builderRuneName.Append(m_selectedUserRuneInfo.Grade);
			builderRuneName.Append(". ");
			builderRuneName.Append(baseRuneInfo.Name);
			builderRuneName.Append(" Lv.");
			builderRuneName.Append(m_selectedUserRuneInfo.RefineLevel.ToString());

			SelveLin.OptionValueInfo mainOptionInfo = new SelveLin.OptionValueInfo(0, 0.0f, 0.0f, 0.0f);
			SelveLin.OptionValueInfo subOptionInfo = new SelveLin.OptionValueInfo(0, 0.0f, 0.0f, 0.0f);

			if(m_selectedUserRuneInfo.SubOptionInfoList.Count > 0)
			{
				subOptionInfo = m_selectedUserRuneInfo.SubOptionInfoList[0];
			}

			List<SelveLin.OptionValueInfo> optionList = new List<SelveLin.OptionValueInfo>();

			foreach(KeyValuePair<int, SelveLin.OptionValueInfo> pair in baseRuneInfo.OptionList)
			{
				optionList.Add(pair.Value);
			}

			// The main option is the first value the OptionList dictionary enumerates.
			mainOptionInfo = optionList[0];

			// The main value is scaled for the user rune's grade and refine level, then described
			// with that grade's increase value.
			float optionValue = OptionUtility.GetBaseValueByRuneGrade (m_selectedUserRuneInfo.ID, mainOptionInfo.Value, m_selectedUserRuneInfo.Grade, m_selectedUserRuneInfo.RefineLevel);
			SelveLin.RuneGrade grade = m_selectedUserRuneInfo.Grade;
			int refineLevel = m_selectedUserRuneInfo.RefineLevel;

			builderRuneOption.Append(OptionUtility.CreateOptionDescriptionForRune(mainOptionInfo.ID, optionValue, refineLevel, baseRuneInfo.OptionIncreaseValueList[grade], 0));

			if(subOptionInfo.ID > 0)
			{
				GUIText_RuneSubOption.SetColor(SELECTED_TAB_COLOR);
				// A present sub option is drawn in the selected colour with refine level 1 and no
				// increase; otherwise the greyed string 203 is shown.
				builderRuneSubOption.Append(OptionUtility.CreateOptionDescriptionForRune(subOptionInfo.ID, subOptionInfo.Value, 1, 0.0f, 0));
			}
			else
			{
				GUIText_RuneSubOption.SetColor(UNSELECTED_TAB_COLOR);
				builderRuneSubOption.Append(StringManager.Instance.GetData(203));
			}
		}

		// Equip and extract are offered only for a rune no character wears, and release only for
		// one that is worn, so equip and release never show together.
		Button_Equipped.SetVisible(UserDataManager.Instance.GetWornCharacterByRuneSeq(m_selectedUserRuneSeq) == SelveLin.CharacterName.None);
		Button_Equipped.SetEnable(UserDataManager.Instance.GetWornCharacterByRuneSeq(m_selectedUserRuneSeq) == SelveLin.CharacterName.None);

		Button_Release.SetVisible(!(UserDataManager.Instance.GetWornCharacterByRuneSeq(m_selectedUserRuneSeq) == SelveLin.CharacterName.None));
		Button_Release.SetEnable(!(UserDataManager.Instance.GetWornCharacterByRuneSeq(m_selectedUserRuneSeq) == SelveLin.CharacterName.None));

		Button_Extract.SetEnable(UserDataManager.Instance.GetWornCharacterByRuneSeq(m_selectedUserRuneSeq) == SelveLin.CharacterName.None);
		// Upgrade appears once the rune is fully refined but stays disabled at grade A; improve
		// stays enabled until the last refine level.
		Button_Upgrade.SetVisible(isMaxRefine);
		Button_Upgrade.SetEnable(isMaxRefine && m_selectedUserRuneInfo.Grade != SelveLin.RuneGrade.A);

		Button_Improve.SetVisible(m_selectedUserRuneInfo.ID > 0);
		Button_Improve.SetEnable(!isMaxRefine);

		GUIText_RuneName.SetVisible(true);
		GUIText_RuneOption.SetVisible(true);
		GUIText_RuneSubOption.SetVisible(true);
		// The refine level text is non-empty, and so shown, only when a rune was found.
		GUIText_RuneRefineLevel.SetVisible(builderRuneRefineLevel.ToString() != string.Empty);

		GUIText_RuneName.SetText(builderRuneName.ToString());
		GUIText_RuneOption.SetText(builderRuneOption.ToString());
		GUIText_RuneSubOption.SetText(builderRuneSubOption.ToString());
		GUIText_RuneRefineLevel.SetText(builderRuneRefineLevel.ToString());
	}

	private void onSelectedButtons(BaseEvent _event)
	{
		UnityEngine.GameObject target = _event.GetTarget();

		// Improve is dispatched without locking the panel, unlike the other actions.
		if(target == Button_Improve.gameObject)
		{
			DispatchEvent(new RuneEvent("rune improve", null));
		}
		else if(target == Button_Equipped.gameObject
		        || target == Button_Release.gameObject
				|| target == Button_Upgrade.gameObject
				|| target == Button_Extract.gameObject)
		{
			// The other actions disable every button, close included, before dispatching, so no
			// further action fires until updateUIs re-enables them.
			disableUIs();
			Button_Close.SetEnable(false);

			// Equipped is the default type; release, upgrade and extract replace it.
			string eventType = "rune equipped";

			if(target == Button_Release.gameObject)
			{
				eventType = "rune release";
			}
			else if(target == Button_Upgrade.gameObject)
			{
				eventType = "rune upgrade";
			}
			else if(target == Button_Extract.gameObject)
			{
				eventType = "rune extract";
			}

			DispatchEvent(new RuneEvent(eventType, null));
		}
	}
}
