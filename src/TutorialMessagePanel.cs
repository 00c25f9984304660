using UnityEngine;

/// <summary>
/// Tutorial overlay over the screen the tutorial is on. A tap on Confirm dispatches "confirm" and
/// dismisses it ("close"), so the tutorial can go on.
/// </summary>
public class TutorialMessagePanel : BasePanel
{
	// Member variables in the unity inspector.
	public BaseUIButton Button_Confirm;

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/
	protected override void initialize()
	{
		base.initialize();
		Button_Confirm.SetEnable(false);
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		Button_Confirm.AddEventListener("selected", onSelectedConfirmButton);
		Button_Confirm.SetEnable(true);
	}

	protected override void dismissStart()
	{
		Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);
		Button_Confirm.SetEnable(false);
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/
	private void onSelectedConfirmButton(BaseEvent _event)
	{
		Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);
		DispatchEvent(new BaseEvent("confirm", gameObject));
		Dismiss();
	}
}
