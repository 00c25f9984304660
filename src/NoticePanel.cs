/*
 * Shows a notice message with one confirm button. Confirm either dismisses at once or, when
 * SetMessage was given a URL, opens the web view panel with that URL and dismisses only after that
 * panel sends "close".
 */
using UnityEngine;

public class NoticePanel : BasePanel
{
    // Member variables in the unity inspector.
    public BaseUIButton Button_Confirm;
    public GUITextDelegator GUIText_Message;
	public WebViewPanel Panel_WebView;

	// It's stored all member variables in the code
    private string m_url;

    public void SetMessage(string _message, string _url = "")
    {
        GUIText_Message.SetText(_message);
        // The default empty URL makes confirm close the notice directly.
        m_url = _url;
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
        GUIText_Message.SetVisible(true);
        Button_Confirm.AddEventListener("selected", new EventListener(onSelectedConfirm));
        Button_Confirm.SetEnable(true);
	}

	protected override void dismissStart()
	{
		disableUIs();
		base.dismissStart();
	}

	/**********************************************************************
     * Private method : Business logics - inspection
     **********************************************************************/

	private void disableUIs()
	{
        Button_Confirm.SetEnable(false);
        GUIText_Message.SetVisible(false);
	}

    private void onSelectedConfirm(BaseEvent _event)
    {
        // The listener is removed on the first press, so later presses do nothing until the next
        // bringInEnded registers it again.
        Button_Confirm.RemoveEventListener("selected", new EventListener(onSelectedConfirm));
        if(m_url == string.Empty)
        {
            Dismiss();
        }
        else
        {
            Panel_WebView.SetURL(m_url);
            Panel_WebView.AddEventListener("close", new EventListener(onCloseWebViewPanel));
            Panel_WebView.BringIn();

            // Both buttons stay disabled while the web view is open, until onCloseWebViewPanel
            // dismisses this panel.
            Button_Confirm.SetEnable(false);
            Button_Close.SetEnable(false);
        }
    }

    private void onCloseWebViewPanel(BaseEvent _event)
    {
        Panel_WebView.RemoveEventListener("close", new EventListener(onCloseWebViewPanel));
        Dismiss();
    }
}
