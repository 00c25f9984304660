/*
 * Tells the player the network is lost. Once confirmed and dismissed, it quits the app when
 * already on the login scene and loads the login scene otherwise.
 */
using UnityEngine;

public class DiscardNetworkPanel : BasePanel
{
	public BaseUIButton		Button_Confirm;
	public GUITextDelegator	GUIText_Message1;
	public GUITextDelegator GUIText_Message2;
	
	protected override void initialize()
	{
		base.initialize();
		
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		GUIText_Message1.SetText(StringManager.Instance.GetData(141));
		GUIText_Message2.SetText(StringManager.Instance.GetData(142));
		Button_Confirm.AddEventListener("selected", onSelectedConfirmButton);
		Button_Confirm.SetEnable(true);
		GUIText_Message1.SetVisible(true);
		GUIText_Message2.SetVisible(true);
	}
	
	protected override void dismissStart()
	{
		disableUIs();
		
		base.dismissStart();
	}
	
	/// <summary>
	/// Runs after the dismiss animation, so the scene change or quit happens only once the panel is
	/// gone.
	/// </summary>
	protected override void dismissEnded()
	{
		base.dismissEnded();
		
		if( Application.loadedLevelName == "LoginScene" )
			Application.Quit();
		else
			SceneLoader.Instance.LoadLevelAsync("LoginScene");
	}
	
	private void disableUIs()
	{
		Button_Confirm.SetEnable(false);
		GUIText_Message1.SetVisible(false);
		GUIText_Message2.SetVisible(false);
	}
	
	private void onSelectedConfirmButton( BaseEvent _event )
	{
		// Removed first so that a second press cannot dismiss the panel again.
		Button_Confirm.RemoveEventListener("selected", onSelectedConfirmButton);
		Dismiss();
	}
}
