using UnityEngine;

/// <summary>
/// Web page panel. It shows the address given to SetURL and, once in, opens the page with
/// Application.OpenURL; Close (or the back key) dismisses it and dispatches "close".
/// </summary>
public class WebViewPanel : BasePanel
{
	// Member variables in the unity inspector.
	public GUITextDelegator GUIText_URL;

	// It's stored all member variables in the code
	private string m_url = string.Empty;

	/**********************************************************************
     * Public method : Control method
     **********************************************************************/
	/// <summary>
	/// Kept for the next opening; the page is opened when the panel has come in.
	/// </summary>
	public void SetURL(string _url)
	{
		m_url = _url ?? string.Empty;
	}

	/**********************************************************************
     * Family method : Basic execution routine
     **********************************************************************/
	protected override void initialize()
	{
		base.initialize();
		GUIText_URL.SetVisible(false);
	}

	protected override void bringInStart()
	{
		base.bringInStart();
		GUIText_URL.SetText(m_url);
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		GUIText_URL.SetVisible(true);

		if (m_url != string.Empty)
		{
			Application.OpenURL(m_url);
		}
	}

	protected override void dismissStart()
	{
		GUIText_URL.SetVisible(false);
		base.dismissStart();
	}
}
