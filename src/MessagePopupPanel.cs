/*
 * Shows a popup with an optional title, a message and confirm and cancel buttons, and reports
 * which button was pressed. SetMessage is called before the panel opens: it stores the layout
 * flags and moves the message and the confirm button according to whether a title and a cancel
 * button are present. The bringInEnded method applies the button flags and registers listeners.
 * The onSelectedButtons method turns a press into a "confirm" or "cancel" event dispatched from
 * this panel.
 */
using SelveLin;
using UnityEngine;

public class MessagePopupPanel : BasePanel
{
    /// <summary>
    /// Local y of the message: higher when there is no title, lower to leave room under one.
    /// </summary>
    private const float MESSAGE_ONLY_POS_Y = 30.0f;
    private const float MESSAGE_WITH_TITLE_POS_Y = 10.0f;
    private const float CONFIRM_ONLY_BUTTON_POS_X = 0.0f;
    /// <summary>
    /// Local x of the confirm button: centered when it is alone, shifted left when it shares the
    /// row with cancel.
    /// </summary>
    private const float CONFIRM_WITH_CANCEL_BUTTON_POS_X = -80.0f;

    // Member variables in the unity inspector.
	public BaseUIButton Button_Confirm;
	public BaseUIButton Button_Cancel;
    public GUITextDelegator GUIText_Message1;
	public GUITextDelegator GUIText_Message2;

	// It's stored all member variables in the code
    private bool m_isOnlyMessage;
    private bool m_isOnlyConfirm;
    private bool m_isNoButton;

    public void SetMessage(string _message, string _title = "", bool _isOnlyConfirm = false, bool _isNoButton = false)
    {
        GUIText_Message1.SetText(_title);
        GUIText_Message2.SetText(_message);
        // Only an exactly empty title counts as no title; a null or whitespace title still gets
        // the title layout.
        m_isOnlyMessage = _title == string.Empty;
        m_isOnlyConfirm = _isOnlyConfirm;
        m_isNoButton = _isNoButton;

        // Positions are read, changed and written back, because Vector3 is a struct.
        Vector3 confirmButtonVector = Button_Confirm.transform.localPosition;
        Vector3 messageVector = GUIText_Message2.transform.localPosition;

        if (m_isOnlyMessage)
        {
            messageVector.y = MESSAGE_ONLY_POS_Y;
        }
        else 
        {
            messageVector.y = MESSAGE_WITH_TITLE_POS_Y ;
        }

        // When _isNoButton is set and _isOnlyConfirm is not, the confirm button still moves to
        // -80, even though bringInEnded hides it.
        if(m_isOnlyConfirm)
        {
            confirmButtonVector.x = CONFIRM_ONLY_BUTTON_POS_X;
        }
        else
        {
            confirmButtonVector.x = CONFIRM_WITH_CANCEL_BUTTON_POS_X;
        }

        Button_Confirm.transform.localPosition = confirmButtonVector;
        GUIText_Message2.transform.localPosition = messageVector;
    }

    public string GetTitle()
    {
        return GUIText_Message1.GetText();
    }

    public string GetMessage()
    {
        return GUIText_Message2.GetText();
    }

    public bool IsOnlyConfirm()
    {
        return m_isOnlyConfirm;
    }

	/**********************************************************************
	     * Family method : Basic execution routine
	     **********************************************************************/ 
	protected override void initialize()
	{
		base.initialize();
		disableUIs();
    }

	protected override void bringInEnded()
	{
		base.bringInEnded();
		GUIText_Message1.SetVisible(true);
        GUIText_Message2.SetVisible(true);
		Button_Confirm.AddEventListener("selected",new EventListener(onSelectedButtons));
        Button_Cancel.AddEventListener("selected",new EventListener(onSelectedButtons));

		// Both buttons are reset to visible and enabled first, because an earlier showing may have
		// hidden or disabled them.
		Button_Confirm.SetVisible(true);
		Button_Confirm.SetEnable(true);
        Button_Cancel.SetVisible(true);
        Button_Cancel.SetEnable(true);

        // No-button mode takes precedence over confirm-only; in this mode the buttons are hidden
        // but left enabled.
        if(m_isNoButton)
        {
            Button_Confirm.SetVisible(false);
            Button_Cancel.SetVisible(false);
        }
        else if(m_isOnlyConfirm)
        {
            Button_Cancel.SetEnable(false);
            Button_Cancel.SetVisible(false);
        }
	}

	protected override void dismissStart()
	{
		// Removing through a new delegate works because delegates to the same method on the same
		// instance compare equal.
		Button_Confirm.RemoveEventListener("selected",new EventListener(onSelectedButtons));
        Button_Cancel.RemoveEventListener("selected",new EventListener(onSelectedButtons));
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
        Button_Cancel.SetEnable(false);
	}

    private void onSelectedButtons(BaseEvent _event)
	{
		var target = _event.GetTarget();
        bool isSend = false;
        string eventType = string.Empty;
        if(target == Button_Confirm.gameObject)
        {
            isSend = true;
            eventType = "confirm";
        }
        else if(target == Button_Cancel.gameObject)
        {
            isSend = true;
            eventType = "cancel";
        }
        
        // Presses from any other target are ignored.
        if(isSend && eventType != string.Empty)
        {
            // Listeners receive the outcome as the event type, with this popup as the target.
            DispatchEvent(new BaseEvent(eventType, gameObject));
        }
    }
}
