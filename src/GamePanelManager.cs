/*
 * Keeps at most one modal panel open at a time and re-dispatches that panel's events from this
 * manager to its own listeners. Each public Open method is ignored while a panel is open;
 * otherwise it sets up the target panel and calls openPanel, which records it, listens for its
 * "close" and "opened" events, brings it in and dispatches "open". When the panel raises "close",
 * onClosePanel clears the state and hides the blind image. It then opens a queued warning or
 * discard-network panel, or dispatches "close" if none is queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePanelManager : DispatcherObject
{
	public SimpleSprite Image_PanelBlind;

	public BasePanel Panel_Blind;
	public BasePanel Panel_Loading;
	public BasePanel Panel_Pause;
	public BasePanel Panel_CountDown;
	public BasePanel Panel_Finish;
	public BasePanel Panel_InfinityFinish;
	public BasePanel Panel_Compensation;
	public BasePanel Panel_DataLoading;
	public BasePanel Panel_DiscardNetwork;

	public WarningPanel Panel_Warning;
	public ContinuePanel Panel_Continue;
	public TutorialMessagePanel Panel_TutorialMessage;
	public MessagePopupPanel Panel_MessagePopup;

	/// <summary>
	/// Set to true in openPanel and back to false only in onClosePanel, so it stays true while the
	/// open panel is still playing its dismiss.
	/// </summary>
	private bool m_hasOpenedPanel;
	/// <summary>
	/// Queue flags read once in onClosePanel; if both are set, the warning is handled first.
	/// </summary>
	private bool m_isOpeningWarning;
	private bool m_isOpeningDiscardNetwork;

	/// <summary>
	/// Holds the panel passed to the last openPanel call; only reliable while m_hasOpenedPanel is
	/// true.
	/// </summary>
	private BasePanel m_openedPanel;

	public override void Awake()
	{
		base.Awake();

		// Runs in Awake so the panels exist and are active before any Start or public Open call.
		initialize();
	}

	void Start()
	{
	}
	
	void Update()
	{
	}
	
	// **************************************************
	// Public
	// **************************************************
	public void ClosePanel()
	{
		// Dismiss only starts closing the panel; the state is cleared once the panel raises
		// "close" and onClosePanel runs.
		if(m_hasOpenedPanel) m_openedPanel.Dismiss ();
	}

	public bool HasOpenedPanel()
	{
		return m_hasOpenedPanel;
	}
	
	public void OpenLoadingPanel()
	{
		if(!m_hasOpenedPanel) openPanel(Panel_Loading);
	}
	
	public void OpenBlindPanel()
	{
		if(!m_hasOpenedPanel) openPanel(Panel_Blind);
	}
	
	public void OpenCountDownPanel()
	{
		if(!m_hasOpenedPanel) openPanel(Panel_CountDown);
	}
	
	public void OpenFinishPanel(SelveLin.EndType _endType, bool _isRight, bool _isHighScore,
		Dictionary<int, SelveLin.RuneGrade> _itemIDListForGold, Dictionary<int, SelveLin.RuneGrade> _itemIDListForExp)
	{
		if(!m_hasOpenedPanel)
		{
			(Panel_Finish as FinishPanel).SetItemIDList(_itemIDListForGold, _itemIDListForExp);
			(Panel_Finish as FinishPanel).SetEndType(_endType, _isHighScore);
			(Panel_Finish as FinishPanel).SetDirection(_isRight);
			// onEvent forwards the panel's "start" event and then removes this listener.
			Panel_Finish.AddEventListener("start", onEvent);

			openPanel(Panel_Finish);
		}
	}
	
	public void OpenInfinityFinishPanel(SelveLin.EndType _endType, bool _isRight, bool _isHighScore,
		Dictionary<int, SelveLin.RuneGrade> _itemIDListForGold, Dictionary<int, SelveLin.RuneGrade> _itemIDListForExp)
	{
		if(!m_hasOpenedPanel)
		{
			(Panel_InfinityFinish as InfinityFinishPanel).SetItemIDList(_itemIDListForGold, _itemIDListForExp);
			(Panel_InfinityFinish as InfinityFinishPanel).SetEndType(_endType, _isHighScore);
			(Panel_InfinityFinish as InfinityFinishPanel).SetDirection(_isRight);

			openPanel(Panel_InfinityFinish);
		}
	}
	
	public void OpenCompensationPanel()
	{
		if(!m_hasOpenedPanel)
		{
			// The blind image stays up until onClosePanel calls closeBlind, so it covers only this
			// panel's lifetime.
			openBlind();
			openPanel(Panel_Compensation);
		}
	}
	
	public void OpenPausePanel()
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Pause.AddEventListener("continue", onEvent);
			Panel_Pause.AddEventListener("quit", onEvent);
			
			openPanel(Panel_Pause);
		}
	}
	
	public void OpenDataLoadingPanel()
	{
		if(!m_hasOpenedPanel)
		{
			openBlind();
			openPanel(Panel_DataLoading);
		}
	}
	
	public void OpenDiscardNetwork()
	{
		if(!m_hasOpenedPanel)
		{
			openBlind();
			openPanel(Panel_DiscardNetwork);
		}
		else
		{
			// If a panel is already open, this sets the flag and dismisses that panel;
			// onClosePanel then calls this method again with m_hasOpenedPanel false, so the panel
			// opens next.
			m_isOpeningDiscardNetwork = true;
			m_openedPanel.Dismiss();
		}
	}
	
	public void OpenWarningPanel(string _message = "")
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Warning.SetAddedMessage(_message);
			openPanel(Panel_Warning);
		}
		else
		{
			// Same queueing as the discard-network path, but the panel is reopened from
			// onClosePanel with an empty message.
			m_isOpeningWarning = true;
			m_openedPanel.Dismiss();
		}
	}
	
	public void OpenContinuePanel(bool _isFree)
	{
		if(!m_hasOpenedPanel)
		{
			Panel_Continue.AddEventListener("continue diamond", onEvent);
			Panel_Continue.AddEventListener("continue free", onEvent);
			Panel_Continue.SetEnableFree(_isFree);

			openPanel(Panel_Continue);
		}
	}
	
	public void SetCountDown(int _count)
	{
		// Ignored unless the countdown panel is the one currently open.
		if(m_hasOpenedPanel && m_openedPanel == Panel_CountDown)
		{
			(m_openedPanel as CountDownPanel).SetCount(_count);
		}
	}
	
	public void SetLoadingPercent(float _percent)
	{
		if(m_hasOpenedPanel && m_openedPanel == Panel_Loading)
		{
			(m_openedPanel as LoadingPanel).SetPercent(_percent);
		}
	}

	// **************************************************
	// Private
	// **************************************************
	private void initialize()
	{
		m_hasOpenedPanel = false;
		m_isOpeningWarning = false;
		m_isOpeningDiscardNetwork = false;

		if(Panel_Loading == null)
		{
			// Loads the prefab from Resources only when no panel is assigned, parents it here and
			// adds this object's world y to its local y; for example, a prefab at local y 0 under
			// a manager at world y 2 ends at local y 2.
			Panel_Loading = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Loading")) as GameObject).GetComponent<BasePanel>();
			Panel_Loading.transform.parent = gameObject.transform;
			Vector3 LocalPos = Panel_Loading.transform.localPosition;
			LocalPos.y += transform.position.y;
			Panel_Loading.transform.localPosition = LocalPos;
		}

		if(Panel_Finish == null)
		{
			Panel_Finish = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Finish")) as GameObject).GetComponent<BasePanel>();
			Panel_Finish.transform.parent = gameObject.transform;
			Vector3 LocalPos = Panel_Finish.transform.localPosition;
			LocalPos.y += transform.position.y;
			// The later fallbacks also force local z to 0; the loading panel keeps its prefab z.
			LocalPos.z = 0.0f;
			Panel_Finish.transform.localPosition = LocalPos;
		}

		if(Panel_InfinityFinish == null)
		{
			Panel_InfinityFinish = (Instantiate(Resources.Load("Prefabs/Panels/Panel_InfinityFinish")) as GameObject).GetComponent<BasePanel>();
			Panel_InfinityFinish.transform.parent = gameObject.transform;
			Vector3 LocalPos = Panel_InfinityFinish.transform.localPosition;
			LocalPos.y += transform.position.y;
			LocalPos.z = 0.0f;
			Panel_InfinityFinish.transform.localPosition = LocalPos;
		}

		if(Panel_Compensation == null)
		{
			Panel_Compensation = (Instantiate(Resources.Load("Prefabs/Panels/Panel_Compensation")) as GameObject).GetComponent<BasePanel>();
			Panel_Compensation.transform.parent = gameObject.transform;
			Vector3 LocalPos = Panel_Compensation.transform.localPosition;
			LocalPos.y += transform.position.y;
			LocalPos.z = 0.0f;
			Panel_Compensation.transform.localPosition = LocalPos;
		}

		// Every panel field other than the four loaded above must already be assigned, because it
		// is dereferenced here without a check.
		Panel_Blind.gameObject.SetActive(true);
		Panel_Loading.gameObject.SetActive(true);
		Panel_Pause.gameObject.SetActive(true);
		Panel_CountDown.gameObject.SetActive(true);
		Panel_Finish.gameObject.SetActive(true);
		Panel_InfinityFinish.gameObject.SetActive(true);
		Panel_Compensation.gameObject.SetActive(true);
		Panel_DataLoading.gameObject.SetActive(true);
		Panel_DiscardNetwork.gameObject.SetActive(true);
		Panel_Warning.gameObject.SetActive(true);
		Panel_Continue.gameObject.SetActive(true);
		Panel_TutorialMessage.gameObject.SetActive(true);
		Panel_MessagePopup.gameObject.SetActive(true);
	}
	
	private void openBlind()
	{
		if(!Image_PanelBlind.gameObject.activeInHierarchy)
		{
			Image_PanelBlind.gameObject.SetActive(true);
		}
	}
	
	private void closeBlind()
	{
		if(Image_PanelBlind.gameObject.activeInHierarchy)
		{
			Image_PanelBlind.gameObject.SetActive(false);
		}
	}
	
	private void openPanel(BasePanel _panel)
	{
		// State is set before BringIn and the "open" dispatch, so any handler run from those calls
		// already sees this panel as open.
		m_hasOpenedPanel = true;
		m_openedPanel = _panel;

		m_openedPanel.AddEventListener("close", onClosePanel);
		m_openedPanel.AddEventListener("opened", onEvent);
		
		m_openedPanel.BringIn();

		DispatchEvent(new BaseEvent("open", gameObject));
	}
	
	private void onClosePanel(BaseEvent _event)
	{
		// Removed on each close because openPanel adds it again on every open.
		m_openedPanel.RemoveEventListener("close", onClosePanel);

		if(m_openedPanel == Panel_Pause)
		{
			Panel_Pause.RemoveEventListener("game pause", onEvent);
			Panel_Pause.RemoveEventListener("continue", onEvent);
		}
		else if(m_openedPanel == Panel_Continue)
		{
			Panel_Continue.RemoveEventListener("continue diamond", onEvent);
			Panel_Continue.RemoveEventListener("continue free", onEvent);
		}
		
		// Cleared before the queued reopen, because the Open methods only act when no panel is
		// marked open.
		m_hasOpenedPanel = false;
		
		closeBlind();
		
		if(m_isOpeningWarning)
		{
			m_isOpeningWarning = false;
			OpenWarningPanel(string.Empty);
		}
		else if(m_isOpeningDiscardNetwork)
		{
			m_isOpeningDiscardNetwork = false;
			OpenDiscardNetwork();
		}
		else
		{
			// "close" is dispatched only when no queued panel opens in its place.
			DispatchEvent(new BaseEvent("close", gameObject));
		}
	}
	
	private void onEvent(BaseEvent _event)
	{
		// Each forwarded listener fires once: it removes itself for that event type from the
		// current panel, then the same event object is dispatched from this manager.
		m_openedPanel.RemoveEventListener(_event.GetEventType(), onEvent);
		DispatchEvent(_event);
	}
}
