/*
 * Offers two follow-ups after a failure. Pressing the rune button dispatches "change" from this
 * panel, and the character button dispatches "update". Both buttons lock on the first press, so
 * one event is sent per showing; bringInEnded enables them again.
 */
using UnityEngine;

public class FailedGuidePanel : BasePanel
{
	public BaseUIButton		Button_ImproveRune;
	public BaseUIButton		Button_UpgradeCharacter;
	public GUITextDelegator	GUIText_GuideRune;
	public GUITextDelegator	GUIText_GuideCharacter;
	
	protected override void initialize()
	{
		base.initialize();
		
		// The text is set once here; each showing only toggles its visibility.
		GUIText_GuideRune.SetText(StringManager.Instance.GetData(63));
		GUIText_GuideCharacter.SetText(StringManager.Instance.GetData(64));
		
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		GUIText_GuideRune.SetVisible(true);
		GUIText_GuideCharacter.SetVisible(true);
		Button_ImproveRune.AddEventListener("selected", onSelectedButtons);
		Button_UpgradeCharacter.AddEventListener("selected", onSelectedButtons);
		Button_ImproveRune.SetEnable(true);
		Button_UpgradeCharacter.SetEnable(true);
	}
	
	protected override void dismissStart()
	{
		Button_ImproveRune.RemoveEventListener("selected", onSelectedButtons);
		Button_UpgradeCharacter.RemoveEventListener("selected", onSelectedButtons);
		
		disableUIs();
		
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		Button_ImproveRune.SetEnable(false);
		Button_UpgradeCharacter.SetEnable(false);
		GUIText_GuideRune.SetVisible(false);
		GUIText_GuideCharacter.SetVisible(false);
	}
	
	private void onSelectedButtons( BaseEvent _event )
	{
		Button_ImproveRune.SetEnable(false);
		Button_UpgradeCharacter.SetEnable(false);
		
		// A target that matches neither button dispatches nothing, though both buttons are already
		// disabled.
		var go = _event.GetTarget();
		
		bool isValid = false;
		string eventType = string.Empty;
		if( go == Button_ImproveRune.gameObject )
		{
			isValid = true;
			eventType = "change";
		}
		else if( go == Button_UpgradeCharacter.gameObject )
		{
			isValid = true;
			eventType = "update";
		}
		
		if( isValid )
			DispatchEvent(new BaseEvent(eventType, this.gameObject));
	}
}
