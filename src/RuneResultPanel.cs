using UnityEngine;
using System.Text;
using SelveLin;

/// <summary>
/// Result popup of a rune improve or upgrade: the rune as it is now (icon, grade, name, level) and
/// the success or failure sign. Confirm (or Close) dismisses it ("close").
/// </summary>
public class RuneResultPanel : BasePanel
{
	public RuneImage Image_RuneIcon;
	public SimpleSprite Image_Success;
	public SimpleSprite Image_Failed;
	public BaseUIButton Button_Confirm;

	public GUITextDelegator GUIText_RuneName;

	private UserRuneInfo m_userRuneInfo;
	private bool m_isSuccess;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The rune is read when this is called, so the caller updates the player's runes first.
	/// </summary>
	public void SetResultRuneInfo(long _seq, bool _isSuccess)
	{
		m_userRuneInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(_seq);
		m_isSuccess = _isSuccess;
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		disableUIs();
	}

	protected override void bringInStart()
	{
		base.bringInStart();

		Image_RuneIcon.gameObject.SetActive(m_userRuneInfo.ID > 0);
		Image_RuneIcon.SetRuneInfo(m_userRuneInfo.ID, m_userRuneInfo.Grade);

		Image_Success.gameObject.SetActive(m_isSuccess);
		Image_Failed.gameObject.SetActive(!m_isSuccess);
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		StringBuilder runeName = new StringBuilder();

		if (m_userRuneInfo.ID > 0)
		{
			runeName.Append(m_userRuneInfo.Grade);
			runeName.Append(". ");
			runeName.Append(DBManager.Instance.GetRuneInfoByID(m_userRuneInfo.ID).Name);
			runeName.Append(" Lv.");
			runeName.Append(m_userRuneInfo.RefineLevel);
		}

		GUIText_RuneName.SetText(runeName.ToString());
		GUIText_RuneName.SetVisible(true);

		Button_Confirm.AddEventListener(BaseEvent.SELECTED, onSelectedConfirmButton);
		Button_Confirm.SetEnable(true);
	}

	protected override void dismissStart()
	{
		Button_Confirm.RemoveEventListener(BaseEvent.SELECTED, onSelectedConfirmButton);

		disableUIs();

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void disableUIs()
	{
		Button_Confirm.SetEnable(false);
		GUIText_RuneName.SetVisible(false);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedConfirmButton(BaseEvent _event)
	{
		Dismiss();
	}
}
