/*
 * Shows the event shop as pages, one per store tab with items among tabs 5 to 7, built from a
 * prefab on first bring-in and paged by buttons or drag gestures. Selecting an item locks the
 * controls and starts a cash payment through the pay SDK. A completed payment is sent to the
 * server. A cancel, a close or a successful server reply shows a message popup whose confirm
 * unlocks the panel. Buying the ten-pack item records the purchase and removes the ten-pack page.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

public class EventShopPanel : BasePanel
{
	/// <summary>
	/// Width passed to each page in SetStoreInfoList.
	/// </summary>
	public int				Contents_Width;
	public DragableArea		Area_Dragable;
	public BaseUIButton		Button_PrevPage;
	public BaseUIButton		Button_NextPage;
	public GUITextDelegator	GUIText_Paging;
	public EventShopMentLabels[]	MentsLabelsList;
	
	public DataLoadingPanel		Panel_DataLoading;
	public MessagePopupPanel	Panel_MessagePopup;
	
	/// <summary>
	/// Set on the first page build, so pages are created once per panel instance and not on each
	/// showing.
	/// </summary>
	private bool	m_isInitialized;	
	/// <summary>
	/// Read only in bringInEnded and dismissStart; after initialize it is never changed.
	/// </summary>
	private bool 	m_isEnableSlide;
	/// <summary>
	/// When false, initiailizePages skips the ten-pack tab. DisableTenPackPage clears it.
	/// </summary>
	private bool	m_isVisibleTenPackPage;
	private int 	m_currentPageIndex;
	/// <summary>
	/// initiailizePages raises a count of zero to one, so an empty shop reads "1 / 1".
	/// </summary>
	private int 	m_totalPageCount;
	private int		m_selectedItemIndex;
	/// <summary>
	/// Last drag direction seen. The "complete" gesture event consumes and resets it.
	/// </summary>
	private string	m_pagingEvent;
	private string	m_selectedItemID;
	private List<EventShopPage>	m_pageList;
	
	private const string	KEY_ORDER_ID			= "orderId";
	private const string	KEY_PURCHASE_TOKEN		= "purchaseToken";
	private const int		TEN_PACK_TAP_ID			= 7;
	
	/// <summary>
	/// Can be called before the pages exist; clearing the flag then makes the first build skip the
	/// ten-pack tab. Once pages are built, the first page with the ten-pack tab is removed from the
	/// list, stripped of listeners and destroyed, and the page count shrinks to match.
	/// </summary>
	public void DisableTenPackPage()
	{
		m_isVisibleTenPackPage = false;
		if( m_pageList.Count > 0 )
		{
			EventShopPage removePage = null;
			foreach(var page in m_pageList)
			{
				if( page.GetTapID() == TEN_PACK_TAP_ID )
				{
					removePage = page;
					break;
				}
			}
			
			if( removePage != null )
			{
				m_pageList.Remove(removePage);
				removePage.RemoveAllEventListener();
				Destroy(removePage.gameObject);
				
				m_totalPageCount = m_pageList.Count;
			}
		}
	}
	
	/// <summary>
	/// Sets the page shown next. Only the first page build clamps it to the page range, so later
	/// calls need an index from 0 to the page count minus one.
	/// </summary>
	public void SetPage( int _index )
	{
		m_currentPageIndex = _index;
	}
	
	protected override void initialize()
	{
		m_isInitialized = false;
		m_isEnableSlide = true;
		m_isVisibleTenPackPage = true;
		m_currentPageIndex = 0;
		m_totalPageCount = 1;
		
		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
		
		m_pageList = new List<EventShopPage>();
		
		disableUIs();
		
		base.initialize();
	}
	
	protected override void bringInStart()
	{
		base.bringInStart();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		// Pages are built here rather than in initialize, so a DisableTenPackPage or SetPage call
		// made before the first showing still takes effect.
		if( m_isInitialized == false )
			initiailizePages();
		
		Button_PrevPage.AddEventListener("selected", onSelectedPagingButtons);
		Button_NextPage.AddEventListener("selected", onSelectedPagingButtons);
		
		if( m_isEnableSlide )
		{
			Area_Dragable.AddEventListener("left", onEventSlide);
			Area_Dragable.AddEventListener("right", onEventSlide);
			Area_Dragable.AddEventListener("complete", onEventSlide);
		}
		// disableUIs removed every drag listener on dismissal, so they are added again on each
		// showing.
		Area_Dragable.SetEnable(true);
		
		updatePaging();
	}
	
	protected override void dismissStart()
	{
		Button_PrevPage.RemoveEventListener("selected", onSelectedPagingButtons);
		Button_NextPage.RemoveEventListener("selected", onSelectedPagingButtons);
		
		if( m_isEnableSlide )
		{
			Area_Dragable.RemoveEventListener("left", onEventSlide);
			Area_Dragable.RemoveEventListener("right", onEventSlide);
			Area_Dragable.RemoveEventListener("complete", onEventSlide);
		}
		
		disableUIs();
		
		base.dismissStart();
	}
	
	/// <summary>
	/// Also clears all listeners on the drag area, which bringInEnded adds again.
	/// </summary>
	private void disableUIs()
	{
		GUIText_Paging.SetVisible(false);
		Button_PrevPage.SetEnable(false);
		Button_NextPage.SetEnable(false);
		Area_Dragable.SetEnable(false);
		Area_Dragable.RemoveAllEventListener();
		
		foreach(var mentLabels in MentsLabelsList)
			mentLabels.SetVisible(false);
	}
	
	private void initiailizePages()
	{
		m_isInitialized = true;
		// Tabs 5, 6 and 7 are tried in order. A tab with no store entries gets no page, so page
		// index and tab ID need not line up.
		int tapIdData = 5;
		m_totalPageCount = 0;
		
		for( int i = 0 ; i < 3 ; i++ )
		{
			int tabID = tapIdData + i;
			List<StoreDBInfo> storeInfos = DBManager.Instance.GetStoreInfoByTabID(tabID);
			if( storeInfos.Count > 0 )
			{
				// The ten-pack tab is built only while the ten-pack page is allowed.
				if( tabID != TEN_PACK_TAP_ID || 
					( tabID == TEN_PACK_TAP_ID && m_isVisibleTenPackPage ) )
				{
					var eventShopPage = ((GameObject)Instantiate(Resources.Load("Prefabs/Prefab_EventShopPage"))).GetComponent<EventShopPage>();
					if( eventShopPage != null )
					{
						eventShopPage.transform.parent = this.transform;
						Vector3 localPos = eventShopPage.transform.localPosition;
						// Applies the same fixed local offset to every page under the panel.
						localPos.y = 5f;
						localPos.z = -5f;
						eventShopPage.transform.localPosition = localPos;
						eventShopPage.SetStoreInfoList(tabID, storeInfos, Contents_Width);
						eventShopPage.SetVisible(false);
						
						m_pageList.Add(eventShopPage);
						m_totalPageCount++;
					}
				}
			}
		}
		
		// Zero pages still count as one, and the starting index is pulled into 0 to count minus
		// one; for example, index 4 with 2 pages becomes 1.
		if( m_totalPageCount == 0 )
			m_totalPageCount = 1;
		
		if( m_currentPageIndex >= m_totalPageCount )
			m_currentPageIndex = m_totalPageCount - 1;
		
		if( m_currentPageIndex < 0 )
			m_currentPageIndex = 0;
	}
	
	/// <summary>
	/// Shows only the current page and gives only that page the item listener, so a selection
	/// always comes from m_pageList[m_currentPageIndex]. The listener is left off while the app
	/// language is Chinese.
	/// </summary>
	private void updatePaging()
	{
		if( m_pageList.Count > 0 )
		{
			for( int i = 0 ; i < m_pageList.Count ; i++ )
			{
				bool isVisible = false;
				
				if( i == m_currentPageIndex )
					isVisible = true;
				
				m_pageList[i].SetVisible(isVisible);
				
				if( isVisible )
				{
					if( m_pageList[i].HasEventListener("selected", onSelectedItemFromPage) == false &&
						PreferenceManager.Instance.AppLanguage != Language.Chinese )
						m_pageList[i].AddEventListener("selected", onSelectedItemFromPage);
				}
				else
				{
					if( m_pageList[i].HasEventListener("selected", onSelectedItemFromPage) )
						m_pageList[i].RemoveEventListener("selected", onSelectedItemFromPage);
				}
			}
			
			// Ment labels carry their own page index and show only on the matching page.
			foreach(var mentLabels in MentsLabelsList)
			{
				if( mentLabels.PageIndex == m_currentPageIndex )
					mentLabels.SetVisible(true);
				else if( mentLabels.IsVisible() )
					mentLabels.SetVisible(false);
			}
		}
		
		if( GUIText_Paging.IsVisible() == false )
			GUIText_Paging.SetVisible(true);
		// Uses one-based display; for example, index 0 of 3 pages reads "1 / 3".
		GUIText_Paging.SetText((m_currentPageIndex + 1).ToString() + " / " + m_totalPageCount.ToString());
		
		bool isEnablePrev = false;
		bool isEnableNext = false;
		
		if( m_currentPageIndex > 0 )
			isEnablePrev = true;
		
		// Prev is disabled on the first page and next on the last.
		if( m_currentPageIndex < m_totalPageCount - 1 )
			isEnableNext = true;
		
		Button_PrevPage.SetEnable(isEnablePrev);
		Button_NextPage.SetEnable(isEnableNext);
	}
	
	private void onSelectedPagingButtons( BaseEvent _event )
	{
		var go = _event.GetTarget();
		bool isSuccess = false;
		
		if( go == Button_PrevPage.gameObject && m_currentPageIndex > 0 )
		{
			m_currentPageIndex--;
			isSuccess = true;
		}
		else if( go == Button_NextPage.gameObject && m_currentPageIndex < m_totalPageCount - 1 )
		{
			m_currentPageIndex++;
			isSuccess = true;
		}
		
		if( isSuccess )
			updatePaging();
	}
	
	/// <summary>
	/// Locks the page, close, drag and paging controls for the whole purchase. onConfirmMessage
	/// unlocks them.
	/// </summary>
	private void onSelectedItemFromPage(BaseEvent _event)
	{
		m_pageList[m_currentPageIndex].SetEnable(false);
		
		Button_Close.SetEnable(false);
		Area_Dragable.SetEnable(false);
		Button_PrevPage.SetEnable(false);
		Button_NextPage.SetEnable(false);
		
		// Paid in cash as in the goods shop: through the pay SDK ChinaSDKMgr selected.
		EventShopPage page = m_pageList[m_currentPageIndex];
		StoreDBInfo storeInfo = page.GetSelectedItemInfo();
		// Finds the chosen item's position within its tab's store list, which is passed to the pay
		// SDK. FindIndex gives -1 if the item is not in that list.
		m_selectedItemIndex = DBManager.Instance.GetStoreInfoByTabID(page.GetTapID()).FindIndex(info => info.ItemID == storeInfo.ItemID);
		
		Panel_DataLoading.BringIn();
		Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(251), string.Empty, false, true);	// Processing the payment...
		Panel_MessagePopup.BringIn();
		
		DispatcherObject paySDK = ChinaSDKMgr.Instance.Pay(m_selectedItemIndex, storeInfo);
		// All three outcomes go to one handler, which tells them apart by event type.
		paySDK.AddEventListener("complete", onEventPaySDK);
		paySDK.AddEventListener("close", onEventPaySDK);
		paySDK.AddEventListener("cancel", onEventPaySDK);
	}
	
	/// <summary>
	/// Paid: the purchase goes to the server. Closed (253) or cancelled (174): a message, whose
	/// confirm unlocks the panel.
	/// </summary>
	private void onEventPaySDK(BaseEvent _event)
	{
		DispatcherObject paySDK = _event.GetTarget().GetComponent<DispatcherObject>();
		paySDK.RemoveEventListener("complete", onEventPaySDK);
		paySDK.RemoveEventListener("close", onEventPaySDK);
		paySDK.RemoveEventListener("cancel", onEventPaySDK);
		
		Panel_MessagePopup.Dismiss();
		if( _event.GetEventType() == "complete" )
		{
			if( Application.internetReachability != NetworkReachability.NotReachable )
			{
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompletePurchaseTransferToServer);
				// The item ID is read again from the current page's selection.
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetBuyStoreItem(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(),
					m_pageList[m_currentPageIndex].GetSelectedItemInfo().ItemID, PurchaseDBType.Cash), false, false);
			}
			else
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
		else
		{
			Panel_DataLoading.Dismiss();
			
			Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(_event.GetEventType() == "cancel" ? 174 : 253), string.Empty, true, false);
			Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
			Panel_MessagePopup.BringIn();
		}
	}

	/// <summary>
	/// Drag events arrive as a direction followed by "complete", and only that pair moves a page. A
	/// right swipe goes to the previous page and a left swipe to the next. A swipe past either end,
	/// or a "complete" with no stored direction, changes nothing.
	/// </summary>
	private void onEventSlide( BaseEvent _event )
	{
		string eventType = _event.GetEventType();
		bool isBreak = false;
		
		switch( eventType )
		{
		case "left":
		case "right":
			m_pagingEvent = eventType;
			break;
		
		case "complete":
			if( m_pagingEvent != string.Empty )
				isBreak = true;
			break;
		}
		
		if( isBreak )
		{
			if( m_pagingEvent == "right" && m_currentPageIndex > 0 )
				m_currentPageIndex--;
			else if( m_pagingEvent == "left" && m_currentPageIndex < m_totalPageCount - 1 )
				m_currentPageIndex++;
			else
				isBreak = false;
			
			if( isBreak )
				updatePaging();
			
			// Reset so that a later "complete" without a new direction does nothing.
			m_pagingEvent = string.Empty;
		}
	}
	
	private void onConfirmMessage(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessage);
		Panel_MessagePopup.Dismiss();
		
		Button_Close.SetEnable(true);
		Area_Dragable.SetEnable(true);
		Button_PrevPage.SetEnable(true);
		Button_NextPage.SetEnable(true);
		// The ten-pack buy may have removed the only page.
		if( m_pageList.Count > 0 )
			m_pageList[m_currentPageIndex].SetEnable(true);
		
		// Recomputes the paging buttons, since the lines above enabled both regardless of the
		// current page.
		updatePaging();
	}
	
	/// <summary>
	/// The panel dispatches its own "complete" as soon as the reply arrives, before the result code
	/// is checked.
	/// </summary>
	private void onCompletePurchaseTransferToServer(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompletePurchaseTransferToServer);
		Panel_DataLoading.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetBuyStoreItem", 0);
		
		if( WebManager.Instance.GetHashtableResultData() != null &&
			errorCode == (int)WebManager.ResultCode.SUCCESS )
		{
			string message = string.Empty;
			
			var storeInfo = m_pageList[m_currentPageIndex].GetSelectedItemInfo();
			// When the bought item has this ID, the code records the ten-pack purchase, returns to
			// the first page and removes the ten-pack page, so onConfirmMessage shows page 0.
			if( storeInfo.ItemID == 20022 )
			{
				UserDataManager.Instance.SetTenPackPurchased(true);
				m_currentPageIndex = 0;
				
				DisableTenPackPage();
			}
			
			message = StringManager.Instance.GetData(172);
			
			// TapJoy 과금 유저 Cash 추적 코드
			TapjoyDelegator.TrackPurchase(storeInfo.Name, "KRW", storeInfo.CostCash, null);
			
			// Turns on the letter button alarm, as the daily quest reward does.
			WorldMapGUIManager.Instance.SetLetterButtonAlarm(true);
			
			Panel_MessagePopup.SetMessage(message, string.Empty, true, false);
			Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
			Panel_MessagePopup.BringIn();
		}
		else if( errorCode == (int)WebManager.ResultCode.LOGICAL_ERROR )
		{
			// Only LOGICAL_ERROR shows a warning, carrying the server's message.
			string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetBuyStoreItem", 0);
			WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
		}
	}
	
	/// <summary>
	/// Clears every WebManager listener and opens the discard-network popup, which leads back to
	/// the login scene.
	/// </summary>
	private void onErrorNetwork( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
}
