/*
 * Offers continue and quit buttons during a pause and reports the choice as a target-less
 * GameEvent named "continue" or "quit". Listeners are added in bringInEnded and removed in
 * dismissStart.
 */
using SelveLin;
using UnityEngine;

public class PausePanel : BasePanel 
{
    // Member variables in the unity inspector.
    public BaseUIButton Button_Continue;
    public BaseUIButton Button_Quit;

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
		Button_Continue.AddEventListener("selected",new EventListener(onSelectedButtons));
		Button_Quit.AddEventListener("selected",new EventListener(onSelectedButtons));
		Button_Continue.SetEnable(true);
		Button_Quit.SetEnable(true);
	}

	protected override void dismissStart()
	{
		// The buttons are disabled before their listeners are removed, so no press arrives during
		// the dismissal.
		disableUIs();
		Button_Continue.RemoveEventListener("selected",new EventListener(onSelectedButtons));
		Button_Quit.RemoveEventListener("selected",new EventListener(onSelectedButtons));
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/

	private void disableUIs()
	{
		Button_Continue.SetEnable(false);
		Button_Quit.SetEnable(false);
	}

	private void onSelectedButtons(BaseEvent _event)
	{
		var target = _event.GetTarget();
		// Any target other than the quit button is reported as continue.
		var eventType = "continue";
		if(target == Button_Quit.gameObject)
		{
			eventType = "quit";
		}

		DispatchEvent(new GameEvent(eventType, null));
	}
}
