/*
 * Shows the option tabs with the app version and locks tab switching while a tab is busy. The
 * bringInEnded method subscribes to the "update" and "complete" events of every tab panel. On
 * "update", the selected radio button's collider becomes a trigger, the other tab buttons and the
 * close button are disabled, and the version is hidden; "complete" reverses these changes. When
 * the language is Chinese and the SDK kind is not JSPaySDK, the License tab's button is hidden.
 */
using SelveLin;
using UnityEngine;

/// <summary>
/// Tap panel visual class .
/// </summary>
public class OptionPanel : TabPanel
{
    // Member variables in the unity inspector.
    public GUITextDelegator GUIText_Version;
    
	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/ 

	protected override void initialize()
	{
		base.initialize();
        GUIText_Version.SetText(PreferenceManager.Instance.ProjectVersion);
        disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		foreach (BasePanel panel in TabPanelList)
		{
			panel.AddEventListener("update", new EventListener(onUpdatePanel));
			panel.AddEventListener("complete", new EventListener(onCompletePanel));
		}

        GUIText_Version.SetVisible(true);

        if (PreferenceManager.Instance.AppLanguage == Language.Chinese && ChinaSDKMgr.Instance.SDK_Kind != CHINA_SDK.JSPaySDK)
        {
            // The OptionTab value serves as the index into RadioButtonList, so the two orders must
            // match.
            var licenseButton = RadioButtonList[(int)BaseOption.OptionTab.License];
            licenseButton.SetVisible(false);
        }
	}

	protected override void dismissStart()
	{
		foreach (BasePanel panel in TabPanelList)
		{
			// These removals mirror the subscriptions made in bringInEnded, so a reopened panel
			// does not handle each event twice.
			panel.RemoveEventListener("update", new EventListener(onUpdatePanel));
			panel.RemoveEventListener("complete", new EventListener(onCompletePanel));
		}
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/

	private void disableUIs()
	{
        GUIText_Version.SetVisible(false);
	}

	private void onUpdatePanel(BaseEvent _event)
	{
		foreach (BaseUIButton btn in RadioButtonList)
		{
			if(btn.IsSelected()){
				btn.collider.isTrigger = true;
			}
			else
			{
				btn.SetEnable(false);
			}
		}

        GUIText_Version.SetVisible(false);
        Button_Close.SetEnable(false);
	}

	private void onCompletePanel(BaseEvent _event)
	{
		foreach (BaseUIButton btn in RadioButtonList)
		{
			if(btn.IsSelected()){
				btn.collider.isTrigger = false;
			}
			else
			{
				btn.SetEnable(true);
				btn.Image_Label.SetLabelState(LabelState.Disable);
			}
		}
        GUIText_Version.SetVisible(true);
        Button_Close.SetEnable(true);
	}
}
