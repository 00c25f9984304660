using UnityEngine;
using System.Text;
using SelveLin;

/// <summary>
/// Grade-up popup of the rune panel, for a rune at its max refine level: the rune before and after
/// (one grade up), the upgrade materials owned and needed, the success rate and the gold price.
/// Upgrade dispatches "rune upgrade" and dismisses, or dispatches "cancel" when the gold has run
/// short meanwhile; the button is disabled for grade A or too few materials. Close dismisses
/// ("close").
/// </summary>
public class RuneUpgradePanel : BasePanel
{
	public RuneImage Image_RuneIcon;
	public RuneImage Image_UpgradedRuneIcon;
	public BaseUIButton Button_Upgrade;

	public SpriteText Text_Price;

	public GUITextDelegator GUIText_RuneName;
	public GUITextDelegator GUIText_Material;
	public GUITextDelegator GUIText_SuccessRate;

	private long m_selectedUserRuneSeq;
	private UserRuneInfo m_selectedUserRuneInfo;


//=========================================================
// public functions
//---------------------------------------------------------
	public void SetSelectedUserRuneInfo(long _seq)
	{
		m_selectedUserRuneSeq = _seq;
		m_selectedUserRuneInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(_seq);
	}

	public long GetSelectedUserRuneSeq()
	{
		return m_selectedUserRuneSeq;
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		Button_Upgrade.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);

		updateUIs();
	}

	protected override void dismissStart()
	{
		Button_Upgrade.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);

		disableUIs();

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void disableUIs()
	{
		Button_Upgrade.SetEnable(false);
		Text_Price.gameObject.SetActive(false);

		GUIText_RuneName.SetVisible(false);
		GUIText_Material.SetVisible(false);
		GUIText_SuccessRate.SetVisible(false);
	}

	private void updateUIs()
	{
		UserRuneInfo runeInfo = m_selectedUserRuneInfo;
		bool isUpgradable = runeInfo.ID > 0 && runeInfo.Grade != RuneGrade.A;
		RuneGrade nextGrade = isUpgradable ? runeInfo.Grade + 1 : runeInfo.Grade;

		RuneRefineInfo refineInfo = UserDataManager.Instance.GetRuneRefineInfo(runeInfo.Grade, runeInfo.RefineLevel);
		int materialCount = UserDataManager.Instance.GetRuneUpgradeMaterialCount();

		StringBuilder runeName = new StringBuilder();

		if (runeInfo.ID > 0)
		{
			runeName.Append(runeInfo.Grade);
			runeName.Append(". ");
			runeName.Append(DBManager.Instance.GetRuneInfoByID(runeInfo.ID).Name);
			runeName.Append(" Lv.");
			runeName.Append(runeInfo.RefineLevel);
		}

		Image_RuneIcon.SetRuneInfo(runeInfo.ID, runeInfo.Grade);
		Image_UpgradedRuneIcon.SetRuneInfo(runeInfo.ID, nextGrade);
		Image_UpgradedRuneIcon.gameObject.SetActive(isUpgradable);

		GUIText_RuneName.SetText(runeName.ToString());
		GUIText_Material.SetText(StringManager.Instance.GetData(215) + " : " + materialCount + " / " + refineInfo.NeededMaterial);
		GUIText_SuccessRate.SetText(StringManager.Instance.GetData(206) + " : " + string.Format("{0:0.##}", refineInfo.BaseRate * 100) + " %");

		Text_Price.Text = string.Format("{0:#,0}", refineInfo.NeededGold);
		Text_Price.gameObject.SetActive(true);

		GUIText_RuneName.SetVisible(true);
		GUIText_Material.SetVisible(true);
		GUIText_SuccessRate.SetVisible(true);

		Button_Upgrade.SetEnable(isUpgradable && materialCount >= refineInfo.NeededMaterial);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedButtons(BaseEvent _event)
	{
		if (_event.GetTarget() != Button_Upgrade.gameObject)
		{
			return;
		}

		RuneRefineInfo refineInfo = UserDataManager.Instance.GetRuneRefineInfo(m_selectedUserRuneInfo.Grade, m_selectedUserRuneInfo.RefineLevel);

		// The gold is checked at the tap, since it may have changed while the panel was open.
		if (UserDataManager.Instance.GetGoldCount() >= refineInfo.NeededGold)
		{
			// Disabled before the dispatch so that the request goes out once. The rune panel drops
			// this panel's listeners on "rune upgrade" and shows the result panel, so this panel
			// then goes away by itself.
			disableUIs();
			DispatchEvent(new BaseEvent("rune upgrade", gameObject));
			Dismiss();
		}
		else
		{
			DispatchEvent(new BaseEvent(BaseEvent.CANCEL, gameObject));
		}
	}
}
