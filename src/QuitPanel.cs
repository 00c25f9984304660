/*
 * Asks whether to quit, with string 150 as the message, and answers through a SelectEvent ANSWER:
 * VALUE_NO for the cancel button and VALUE_YES for anything else. SetEnable is overridden, so
 * enabling or disabling the panel applies to both buttons as well.
 */
using UnityEngine;

public class QuitPanel : BasePanel
{
    // Member variables in the unity inspector.
	public BaseUIButton Button_Quit;
	public BaseUIButton Button_Cancel;
    public GUITextDelegator GUIText_Message;

    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);
        Button_Quit.SetEnable(_value);
        Button_Cancel.SetEnable(_value);
    }

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/ 
	protected override void initialize()
	{
		base.initialize();
        // The message text is set once here and is not refreshed when the panel opens.
        GUIText_Message.SetText(StringManager.Instance.GetData(150));
        disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		Button_Cancel.AddEventListener("selected",new EventListener(onSelectedButtons));
		Button_Quit.AddEventListener("selected",new EventListener(onSelectedButtons));
        GUIText_Message.SetVisible(true);
		Button_Quit.SetEnable(true);
		Button_Cancel.SetEnable(true);
    }

	protected override void dismissStart()
	{
		Button_Cancel.RemoveEventListener("selected",new EventListener(onSelectedButtons));
		Button_Quit.RemoveEventListener("selected",new EventListener(onSelectedButtons));
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/

    public void disableUIs()
	{
        GUIText_Message.SetVisible(false);
		Button_Quit.SetEnable(false);
		Button_Cancel.SetEnable(false);
	}

	private void onSelectedButtons(BaseEvent _event)
	{
		var target = _event.GetTarget();
		// Defaults to yes, so only the cancel button produces no.
		var answer = SelectEvent.VALUE_YES;
		if(target == Button_Cancel.gameObject)
		{
			answer = SelectEvent.VALUE_NO;
		}

		DispatchEvent(new SelectEvent(SelectEvent.ANSWER, answer, gameObject));
	}
}
