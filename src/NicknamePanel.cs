/*
 * Lets the player type a nickname, validates it and reports the accepted name. SetValidate applies
 * a warning result from outside by setting the message text, its color and the m_isValid flag. The
 * confirm and GooglePlus buttons both run checkValidate, which locks input, checks the text,
 * stores the nickname and dispatches "update" or "change" when it is valid. One second later,
 * validation either dismisses the panel or unlocks input with a cleared field. The
 * onChangeTextField method copies the typed text into a separate label.
 */
using UnityEngine;
using SelveLin;
using System;

public class NicknamePanel : BasePanel
{
    /// <summary>
    /// Message colors for an accepted name and a rejected name, written as 0–255 channel values
    /// divided down to Unity's 0–1 range.
    /// </summary>
    private readonly Color VALID_COLOR = new Color(254.0f / 255.0f, 227.0f / 255.0f, 153.0f / 255.0f);
    private readonly Color INVALID_COLOR = new Color(208.0f / 255.0f, 64.0f / 255.0f, 64.0f / 255.0f);

    // Member variables in the unity inspector.
    public UITextField Textfield_Input;
	public BaseUIButton Button_Confirm;
    public BaseUIButton Button_GooglePlus;
    public GUITextDelegator GUIText_Guide;
	public GUITextDelegator GUIText_TextField;
    public GUITextDelegator GUIText_Message;

	// It's stored all member variables in the code
    private bool m_isValid;

    /**********************************************************************
     * Public method : Control method
     **********************************************************************/
    public void SetValidate(NickNameWarningType _type)
    {
        appliedValidate(_type);
    }

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/ 
	protected override void initialize()
	{
		base.initialize();
		m_isValid = false;
        disableUIs();
	}

    protected override void bringInStart()
    {
        base.bringInStart();
        // The message is the one SetValidate gave before the opening (the server's Duplicate
        // answer included); it is not reset to the Valid text here.

        GUIText_Guide.SetText(StringManager.Instance.GetData(137));
    }

	protected override void bringInEnded()
	{
		base.bringInEnded();
		Textfield_Input.controlIsEnabled = true;
		Button_Confirm.SetEnable(true);
        // The GooglePlus button is hidden here, although checkValidate and validation still change
        // whether it is enabled.
        Button_GooglePlus.SetVisible(false);

        GUIText_TextField.SetVisible(true);
        GUIText_Guide.SetVisible(true);
        GUIText_Message.SetVisible(true);
        
        Button_GooglePlus.AddEventListener("selected", new EventListener(onSelectedGooglePlusButton));
		Button_Confirm.AddEventListener("selected",new EventListener(onSelectConfirm));
        Textfield_Input.AddValueChangedDelegate(new EZValueChangedDelegate(onChangeTextField));
	}

	protected override void dismissStart()
	{
		Button_GooglePlus.RemoveEventListener("selected", new EventListener(onSelectedGooglePlusButton));
		Button_Confirm.RemoveEventListener("selected",new EventListener(onSelectConfirm));
        Textfield_Input.RemoveValueChangedDelegate(new EZValueChangedDelegate(onChangeTextField));
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/

	private void disableUIs()
	{
        GUIText_Guide.SetVisible(false);
		GUIText_TextField.SetVisible(false);
        GUIText_Message.SetVisible(false);
		Textfield_Input.controlIsEnabled = false;
		Button_Confirm.SetEnable(false);
        Button_GooglePlus.SetEnable(false);
	}

	private void validation()
	{
		// Runs one second after checkValidate; during that time the controls that checkValidate
		// disabled stay locked.
		if(m_isValid)
		{
			Dismiss();
		}
		else 
		{
			Textfield_Input.controlIsEnabled = true;
            Button_Confirm.SetEnable(true);
            Button_GooglePlus.SetEnable(true);
			// After a rejection only the input is cleared; the warning message stays on screen.
			Textfield_Input.Text = string.Empty;
		}
	}

    private void appliedValidate(NickNameWarningType _warningType)
    {
        // Line breaks in the warning text are replaced with spaces, so the message shows on one
        // line.
        string result = NicknameUtility.CreateWarningText(_warningType, false).Replace('\n', ' ');

        if (_warningType == NickNameWarningType.Valid)
        {
            m_isValid = true;
            GUIText_Message.SetColor(VALID_COLOR);
        }
        else
        {
            m_isValid = false;
            GUIText_Message.SetColor(INVALID_COLOR);
        }

        GUIText_Message.SetText(result);
    }

    private void checkValidate(bool _isGooglePlus = false)
    {
        // Locks input first, so a second check cannot start during the one-second wait.
        Textfield_Input.controlIsEnabled = false;
        Button_Confirm.SetEnable(false);
        Button_GooglePlus.SetEnable(false);

        NickNameWarningType warningType = NicknameUtility.CheckValidNickname(Textfield_Input.Text);
        // From the GooglePlus button an empty name is accepted without a warning: m_isValid
        // becomes true and the message keeps its earlier text, then SetNickName receives the empty
        // text and "change" is dispatched.
        if(_isGooglePlus && warningType == NickNameWarningType.Empty)
        {
            if(m_isValid == false)
            {
                m_isValid = true;
            }
        }
        else
        {
            appliedValidate(warningType);
        }

        if(m_isValid)
        {
            UserDataManager.Instance.SetNickName(Textfield_Input.Text);

            var eventType = "update";
            if (_isGooglePlus)
            {
                eventType = "change";
            }

            // The event goes out immediately; dismissal comes only after the delayed validation.
            DispatchEvent(new BaseEvent(eventType, gameObject));
        }

        Invoke("validation", 1.0f);
    }

    private void onSelectConfirm(BaseEvent _event)
	{
        checkValidate(false);
	}

    private void onSelectedGooglePlusButton(BaseEvent _event)
    {
        checkValidate(true);
    }
	
	private void onChangeTextField(IUIObject _obj)
	{
        // Runs on every change to the field, copying its current text into GUIText_TextField.
        string result = Textfield_Input.Text;

		GUIText_TextField.SetText(result);
	}
}
