using UnityEngine;

/// <summary>
/// Warning popup: a fixed line saying that something went wrong, the added message below it (the
/// server's text, or nothing), and Confirm, which dispatches "confirm" and dismisses the panel
/// ("close").
/// </summary>
public class WarningPanel : BasePanel
{
	// String table index of the fixed line.
	private const int STRING_WARNING = 324;

	// Member variables in the unity inspector.
	public BaseUIButton Button_Confirm;
	public GUITextDelegator GUIText_Message1;
	public GUITextDelegator GUIText_Message2;

	// It's stored all member variables in the code
	private string m_addedMessage = string.Empty;

	/**********************************************************************
     * Public method : Control method
     **********************************************************************/
	/// <summary>
	/// Kept for the next opening; the managers call it before BringIn.
	/// </summary>
	public void SetAddedMessage(string _message)
	{
		m_addedMessage = _message ?? string.Empty;
	}

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/
	protected override void initialize()
	{
		base.initialize();
		disableUIs();
	}

	protected override void bringInStart()
	{
		base.bringInStart();
		GUIText_Message1.SetText(StringManager.Instance.GetData(STRING_WARNING));
		GUIText_Message2.SetText(m_addedMessage);
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		GUIText_Message1.SetVisible(true);
		// With no added message the second line stays hidden.
		GUIText_Message2.SetVisible(m_addedMessage != string.Empty);
		Button_Confirm.AddEventListener("selected", onSelectedConfirmButton);
		Button_Confirm.SetEnable(true);
	}

	protected override void dismissStart()
	{
		Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/
	private void disableUIs()
	{
		GUIText_Message1.SetVisible(false);
		GUIText_Message2.SetVisible(false);
		Button_Confirm.SetEnable(false);
	}

	private void onSelectedConfirmButton(BaseEvent _event)
	{
		// Removed before Dismiss so a second tap during the animation cannot fire again.
		Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);
		DispatchEvent(new BaseEvent("confirm", gameObject));
		Dismiss();
	}
}
