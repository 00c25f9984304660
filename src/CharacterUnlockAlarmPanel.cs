using UnityEngine;

/// <summary>
/// World-map popup announcing that something (a character) was unlocked: it shows the unlocked
/// item's name under the panel's art. Confirm (or Close) dismisses it ("close").
/// </summary>
public class CharacterUnlockAlarmPanel : BasePanel
{
	public BaseUIButton Button_Confirm;
	public GUITextDelegator GUIText_UnlockItemName;


//=========================================================
// public functions
//---------------------------------------------------------
	public void SetUnlockItemName(string _unlockItemName)
	{
		GUIText_UnlockItemName.SetText(_unlockItemName);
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

		GUIText_UnlockItemName.SetVisible(true);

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
		GUIText_UnlockItemName.SetVisible(false);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedConfirmButton(BaseEvent _event)
	{
		Dismiss();
	}
}
