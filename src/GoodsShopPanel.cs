/*
 * Shows one store tab with up to five item slots, fills them from store DB rows, and runs a
 * purchase when a slot is tapped. The panel's title label sets the tab index, which picks the
 * rows. Diamond-priced items go straight to the web server. Cash-priced items first go through the
 * payment SDK that ChinaSDKMgr reports, and that SDK's completion calls transferPurchaseInfo. The
 * server reply updates local goods and builds text in m_resultMessage, then a VIP-expiry request
 * follows, and only that reply shows the text; confirming it re-runs updatePaging, which
 * re-enables the slots disabled at selection.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class GoodsShopPanel : BasePanel
{
	#region CONSTANTS
	/// <summary>
	/// Tab ID for the gold, diamond and hourglass tabs. Those three tabs share one list, sliced
	/// into five rows per tab.
	/// </summary>
	private const int INDEX_OF_STORE_DB				= 3;
	/// <summary>
	/// Tab ID for the package tab, whose list is indexed from zero with no slicing.
	/// </summary>
	private const int INDEX_OF_STORE_DB_BY_PACKAGE	= 4;
	
	private const string KEY_ORDER_ID = "orderId";
	private const string KEY_PURCHASE_TOKEN = "purchaseToken";
	
	/// <summary>
	/// Slots per page. It is also the stride for slicing the shared list (tab 2 reads rows 10–14)
	/// and sets the extra spacing (5 - shown) * 10 in updatePaging.
	/// </summary>
	private const int ITEM_COUNT = 5;
	/// <summary>
	/// Base horizontal spacing, in local units, between non-package slots.
	/// </summary>
	private const float GAP = 150f;
	#endregion

	#region MEMBERS
	public BaseShopItemController[] ItemList;
	public MessagePopupPanel Panel_MessagePopup;
	public DataLoadingPanel Panel_DataLoading;
	
	/// <summary>
	/// Tab index 0–3, set in bringInEnded. It selects the list and the slice in updatePaging,
	/// onSelectedItems, transferPurchaseInfo and the server reply handler.
	/// </summary>
	private int m_shopIndex;
	/// <summary>
	/// Index into the tab's store list, not the slot index. It is set at selection and read again
	/// when the server replies, so it must stay unchanged while a purchase is pending.
	/// </summary>
	private int m_selectedItemIndex;
	private string m_selectedItemID;
	
	/// <summary>
	/// Result text built from the purchase reply and held until the VIP-expiry reply displays it.
	/// </summary>
	private string m_resultMessage;
	#endregion

	#region MONO FUNCTIONS
	public override void Awake()
	{
		base.Awake();
	}
	public override void Start()
	{
		base.Start();
	}
	private void Update()
	{
	}
	#endregion 
	
	#region PROPERTIES
	/// <summary>
	/// Enabling or disabling the panel cascades to every slot.
	/// </summary>
	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);
		foreach(BaseShopItemController uiItem in ItemList)
			uiItem.SetEnable(_value);
	}
	#endregion
	
	#region PRIVATE FUNCTIONS
	/// <summary>
	/// Finds the popup and loading panels by scene object name, so both objects must exist under
	/// those names before this runs. Slots start hidden.
	/// </summary>
	protected override void initialize()
	{
		m_shopIndex = 0;
		
		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent< MessagePopupPanel >();
		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent< DataLoadingPanel >();
		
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
		
		// Labels other than the four shop titles leave m_shopIndex at its previous value.
		switch(Type_Label)
		{
		case SelveLin.LabelType.Title_GoldShop:		m_shopIndex = 0;	break;
		case SelveLin.LabelType.Title_DiamondShop:	m_shopIndex = 1;	break;
		case SelveLin.LabelType.Title_HourglassShop:	m_shopIndex = 2;	break;
		case SelveLin.LabelType.Title_PackageShop:	m_shopIndex = 3;	break;
		}
		
		// The title label object is destroyed and the reference cleared, so later bring-ins skip
		// this block.
		if(m_labelTitle != null)
        {
			Destroy(m_labelTitle.gameObject);
			m_labelTitle = null;
		}
		
		// Slot listeners are added on every bring-in and removed in dismissStart, which keeps one
		// registration per opening.
		foreach(BaseShopItemController uiItem in ItemList)
			uiItem.AddEventListener("selected", onSelectedItems);
		updatePaging();
	}
	protected override void dismissStart()
	{
		foreach(BaseShopItemController uiItem in ItemList)
			uiItem.RemoveEventListener("selected", onSelectedItems);
		disableUIs();
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		foreach(BaseShopItemController uiItem in ItemList)
			uiItem.SetVisible(false);
	}
	/// <summary>
	/// Fills the five slots for the current tab and centers the enabled ones. Rows past the end of
	/// the list fall back to an entry with item ID 0, which leaves that slot disabled.
	/// </summary>
	private void updatePaging()
	{
		List<SelveLin.StoreDBInfo> storeInfoList = new List<SelveLin.StoreDBInfo>();
		if(m_shopIndex == 3)
		{
			storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB_BY_PACKAGE);
			// A package list of exactly three rows gets a fourth row with item ID 99999. Its
			// positive ID counts it as an enabled slot, so four slots are laid out.
			if(storeInfoList.Count == 3)
			{
				SelveLin.StoreDBInfo emptyStoreInfo = new SelveLin.StoreDBInfo(INDEX_OF_STORE_DB_BY_PACKAGE, 1, 99999, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
				storeInfoList.Add(emptyStoreInfo);
			}
		}
		else
			storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB);
		
		int enableShopItemCount = 0;
		
		if(0 <= m_shopIndex && m_shopIndex < 4)
		{
			for(int nItemIndex = 0; nItemIndex < ITEM_COUNT; nItemIndex++)
			{
				// Example: in the diamond tab (1), slot 3 reads row 8 of the shared list; in the
				// package tab, slot 3 reads row 3.
				int nIndexInList = m_shopIndex * ITEM_COUNT + nItemIndex;
				if(m_shopIndex == 3)
					nIndexInList = nItemIndex;
				
				SelveLin.StoreDBInfo storeInfo = new SelveLin.StoreDBInfo(0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
				if(nIndexInList < storeInfoList.Count)
					storeInfo = storeInfoList[nIndexInList];
				
				bool hasItem = false;
				if(storeInfo.ItemID > 0)
				{
					enableShopItemCount++;
					hasItem = true;
				}
				
				ItemList[nItemIndex].SetItemInfo(storeInfo);
				ItemList[nItemIndex].SetEnable(hasItem);
				ItemList[nItemIndex].SetVisible(false);
			}
			
			// Only the first enableShopItemCount slots are positioned and shown, whichever slots
			// hold items. The layout therefore matches the contents when the items fill the
			// leading rows.
			for(int nShowIndex = 0; nShowIndex < enableShopItemCount; nShowIndex++)
			{
				Vector3 vPos = ItemList[nShowIndex].transform.localPosition;
				
				if(ItemList[nShowIndex] is PackageShopItemController)
				{
					// Spacing s = width + (5 - n) * 10 and x = -0.5 * s * (n - 1) + s * i center
					// the row on zero. For n = 4 package slots, s = 186 and x = -279, -93, 93,
					// 279.
					float fOriginWidth = 176f;
					// 적당한 여백...
					vPos.x = ((fOriginWidth + (ITEM_COUNT - enableShopItemCount) * 10) * -0.5f) * (enableShopItemCount - 1)
							+ (fOriginWidth + (ITEM_COUNT - enableShopItemCount) * 10) * nShowIndex;
				}
				else
				{
					// The same centering using GAP: n = 3 gives s = 170 and x = -170, 0, 170; n =
					// 5 gives s = 150.
					vPos.x = ((GAP + (ITEM_COUNT - enableShopItemCount) * 10) * -0.5f) * (enableShopItemCount - 1)
							+ (GAP + (ITEM_COUNT - enableShopItemCount) * 10) * nShowIndex;
				}
				
				ItemList[nShowIndex].transform.localPosition = vPos;
				ItemList[nShowIndex].SetVisible(true);
			}
		}
	}
	
	/** Notification : Purchase data transfer to server !!! */
	private void transferPurchaseInfo()
	{
		// Sends the selected row to the server as a cash purchase. It is called by the default SDK
		// branch and by each SDK's "complete" callback. The row is looked up again from
		// m_selectedItemIndex, so that field must still hold the selection.
		List<SelveLin.StoreDBInfo> storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB);
		if(m_shopIndex == 3)
			storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB_BY_PACKAGE);
		SelveLin.StoreDBInfo storeInfo = storeInfoList[m_selectedItemIndex];
		Debug.Log("xxx itemid =" + storeInfo.ItemID);
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
            Debug.Log("xxx transferPurchaseInfo");
			// Both web listeners are removed in onCompletePurchaseTransferToServer or in
			// onErrorNetwork.
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompletePurchaseTransferToServer);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetBuyStoreItem( UserDataManager.Instance.GetAccountSeq(),
																					UserDataManager.Instance.GetCertificationKey(),
																					storeInfo.ItemID,
																					SelveLin.PurchaseDBType.Cash), false, false);
		}
		else
        {
            Debug.Log("xxx not transferPurchaseInfo");
            WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
	}
	#endregion
	
	#region EVENT HANDLERS
	/// <summary>
	/// Handles a slot tap. It finds the slot by comparing the event target with each slot's
	/// GameObject, disables every slot so a second purchase cannot start, then routes by price.
	/// Diamond prices are checked locally and sent to the server; cash prices go through the SDK
	/// that ChinaSDKMgr selects.
	/// </summary>
	private void onSelectedItems(BaseEvent _event)
	{
		GameObject target = _event.GetTarget();
		
		int selectedIndex = -1;
		for(int nItemIndex = 0; nItemIndex < ItemList.Length; nItemIndex++)
		{
            if(target == ItemList[nItemIndex].gameObject)
			{
				selectedIndex = nItemIndex;
				break;
			}
		}
	 
		if(selectedIndex >= 0 && m_shopIndex >= 0)
		{
			SelveLin.StoreDBInfo storeInfo = new SelveLin.StoreDBInfo(0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
			foreach(BaseShopItemController uiItem in ItemList)
                uiItem.SetEnable(false);

			// Tabs 0–2 map into the shared list by stride, so tab 1 slot 2 is row 7. The package
			// tab uses the slot index directly.
			if(m_shopIndex < 3)
			{
				m_selectedItemIndex = m_shopIndex * ITEM_COUNT + selectedIndex;
				List<SelveLin.StoreDBInfo> storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB);
                storeInfo = storeInfoList[m_selectedItemIndex];
            }
			else
			{
				m_selectedItemIndex = selectedIndex;
				List<SelveLin.StoreDBInfo> storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB_BY_PACKAGE);
                storeInfo = storeInfoList[m_selectedItemIndex];
            }

            DispatchEvent(new BaseEvent("change", gameObject));
			
			if(storeInfo.CostDia > 0)
			{
				// True means the purchase may proceed. It becomes false when diamonds are short or
				// the gold cap would be exceeded.
				bool isNotEnoughGoods = true;
				string sUsingResultMessage = string.Empty;
				
				if(UserDataManager.Instance.GetDiamondCount() < storeInfo.CostDia)
					isNotEnoughGoods = false;
				else
				{
					// These IDs are the ones whose reply adds gold, so the check adds Amount to
					// current gold. With a cap of 10,000, holding 9,000 and buying 2,000 is
					// refused.
					if(storeInfo.ItemID == 20001 || storeInfo.ItemID == 20002 || 
					   storeInfo.ItemID == 20003 || storeInfo.ItemID == 20004 || 
					   storeInfo.ItemID == 20005)
					{
						if((UserDataManager.Instance.GetGoldCount() + storeInfo.Amount) > GameVariables.MAX_GOLD_COUNT)
						{
							isNotEnoughGoods = false;
							sUsingResultMessage = StringManager.Instance.GetData(145);	// 보유 가능 골드를 초과하는 구매는 할 수 없습니다.
						}
					}
				}
					
				if(!isNotEnoughGoods)
				{
					// Only the gold-cap case has a message. A shortage of diamonds dispatches
					// "cancel" and shows nothing here.
					if(sUsingResultMessage != string.Empty)
					{
						DispatchEvent(new BaseEvent("update", gameObject));
						Panel_MessagePopup.SetMessage(sUsingResultMessage, string.Empty);
						Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
						Panel_MessagePopup.BringIn();
					}
					else
						DispatchEvent(new BaseEvent("cancel", gameObject));
				}
				else
				{
					if(Application.internetReachability != NetworkReachability.NotReachable)
					{
						WebManager.Instance.AddEventListener("network error", onErrorNetwork);
						WebManager.Instance.AddEventListener("complete", onCompletePurchaseTransferToServer);
						WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetBuyStoreItem( UserDataManager.Instance.GetAccountSeq(),
																								UserDataManager.Instance.GetCertificationKey(),
																								storeInfo.ItemID,
																								SelveLin.PurchaseDBType.Diamond), false, false);
					}
					else
						WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
				}
			}
            else if (storeInfo.CostCash > 0)
            {
				int index = m_selectedItemIndex;

				// The selected row is stored in ChinaSDKMgr before payment. Three SDK branches
				// pass the row minus 4 (row 7 becomes 3), while JSPaySDK receives the item ID and
				// cash cost instead.
				ChinaSDKMgr.Instance.SetIndex(m_selectedItemIndex);
				string strpackagenum= (index - 4).ToString();
				Debug.Log("xxx m_index_china" + ChinaSDKMgr.Instance.GetIndex());
				Debug.Log("xxx tempindex" + strpackagenum);

				// The loading panel and a processing message with no confirm appear before the SDK
				// call. Each SDK callback dismisses the message; only on "complete" does the
				// loading panel stay up, until the server reply handler dismisses it.
				Panel_DataLoading.BringIn();
				string sMessage = StringManager.Instance.GetData(251);	// 결제처리 중입니다.
				Panel_MessagePopup.SetMessage(sMessage, string.Empty, false, true);
				Panel_MessagePopup.BringIn();

				switch (ChinaSDKMgr.Instance.SDK_Kind)
				{
					case CHINA_SDK.IdongjugerjiSDK:
						{
							index = m_selectedItemIndex - 4;
							IdongjugerjiSDK.Instance.AddEventListener("complete", onEventIdongjugerjiSDK);
							IdongjugerjiSDK.Instance.AddEventListener("close", onEventIdongjugerjiSDK);
							IdongjugerjiSDK.Instance.AddEventListener("cancel", onEventIdongjugerjiSDK);
							IdongjugerjiSDK.Instance.Pay(index);
						}
						break;
					case CHINA_SDK.MMPaySDK:
						{
							int ChargCode = m_selectedItemIndex -4;
							MMPaySDK.Instance.AddEventListener("complete", onEventMMSDK);
							MMPaySDK.Instance.AddEventListener("close", onEventMMSDK);
							MMPaySDK.Instance.AddEventListener("cancel", onEventMMSDK);
							MMPaySDK.Instance.Pay("YOUR_MM_PAYCODE_PREFIX"+ChargCode);
						}
						break;
					case CHINA_SDK.YTPaySDK:
						{
							int ChargCode = m_selectedItemIndex - 4;
							YTPaySDK.Instance.AddEventListener("complete", onEventYTSDK);
							YTPaySDK.Instance.AddEventListener("close", onEventYTSDK);
							YTPaySDK.Instance.AddEventListener("cancel", onEventYTSDK);
							YTPaySDK.Instance.Pay(ChargCode);
						}
						break;
					case CHINA_SDK.JSPaySDK:
						{
							JSPaySDK.Instance.AddEventListener("complete", onEventJSSDK);
							JSPaySDK.Instance.AddEventListener("close", onEventJSSDK);
							JSPaySDK.Instance.AddEventListener("cancel", onEventJSSDK);
							JSPaySDK.Instance.Pay(storeInfo.ItemID, storeInfo.CostCash);
						}
						break;

					// When no SDK kind matches, the processing message closes and the server
					// request is sent at once.
					default:
						Panel_MessagePopup.Dismiss();
						transferPurchaseInfo();
						break;

				}
            }
		}
	}
	
	/// <summary>
	/// Every SDK callback follows this shape. All three listeners are removed first, so each
	/// payment yields one callback. "complete" forwards to the server, while "close" and "cancel"
	/// show a message whose confirm returns through onConfirmMessage and re-enables the slots.
	/// </summary>
	private void onEventIdongjugerjiSDK(BaseEvent _event)
	{
		IdongjugerjiSDK.Instance.RemoveEventListener("complete", onEventIdongjugerjiSDK);
		IdongjugerjiSDK.Instance.RemoveEventListener("close", onEventIdongjugerjiSDK);
		IdongjugerjiSDK.Instance.RemoveEventListener("cancel", onEventIdongjugerjiSDK);

		Panel_MessagePopup.Dismiss();
		switch(_event.GetEventType())
		{
			case "complete":
				{
					transferPurchaseInfo();
				}
				break;
			case "close":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(253);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
			case "cancel":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(174);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
		}
		
	}
	
	/// <summary>
	/// Same flow as onEventIdongjugerjiSDK, for MMPaySDK.
	/// </summary>
	private void onEventMMSDK(BaseEvent _event)
	{
		MMPaySDK.Instance.RemoveEventListener("complete", onEventMMSDK);
		MMPaySDK.Instance.RemoveEventListener("close", onEventMMSDK);
		MMPaySDK.Instance.RemoveEventListener("cancel", onEventMMSDK);

		Panel_MessagePopup.Dismiss();
		switch(_event.GetEventType())
		{
			case "complete":
				{
					transferPurchaseInfo();
				}
				break;
			case "close":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(253);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
			case "cancel":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(174);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
		}
	}
	
	/// <summary>
	/// Same flow as onEventIdongjugerjiSDK, for YTPaySDK.
	/// </summary>
	private void onEventYTSDK(BaseEvent _event)
	{
		YTPaySDK.Instance.RemoveEventListener("complete", onEventYTSDK);
		YTPaySDK.Instance.RemoveEventListener("close", onEventYTSDK);
		YTPaySDK.Instance.RemoveEventListener("cancel", onEventYTSDK);


		Panel_MessagePopup.Dismiss();
		switch(_event.GetEventType())
		{
			case "complete":
				{
					transferPurchaseInfo();
				}
				break;
			case "close":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(253);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
			case "cancel":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(174);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
		}
	}

	/// <summary>
	/// Same flow as onEventIdongjugerjiSDK, for JSPaySDK.
	/// </summary>
	private void onEventJSSDK(BaseEvent _event)
	{
		JSPaySDK.Instance.RemoveEventListener("complete", onEventJSSDK);
		JSPaySDK.Instance.RemoveEventListener("close", onEventJSSDK);
		JSPaySDK.Instance.RemoveEventListener("cancel", onEventJSSDK);

		Panel_MessagePopup.Dismiss();
		switch(_event.GetEventType())
		{
			case "complete":
				{
					transferPurchaseInfo();
				}
				break;
			case "close":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(253);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
			case "cancel":
				{
					Panel_DataLoading.Dismiss();

					string sMessage = StringManager.Instance.GetData(174);
					Panel_MessagePopup.SetMessage(sMessage, string.Empty);
					Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
					Panel_MessagePopup.BringIn();
				}
				break;
		}
	}
	#endregion

	#region NETWORK HANDLERS
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		// RemoveAllEventListener clears every WebManager listener, including the "complete"
		// handler of the pending request.
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	/// <summary>
	/// On result code 0, updates local counts from the reply, builds m_resultMessage, then requests
	/// VIP expiry. On WebErrorCode.MESSAGE, shows the server's text. The loading panel closes first
	/// in both cases.
	/// </summary>
	private void onCompletePurchaseTransferToServer(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompletePurchaseTransferToServer);
		
		Panel_DataLoading.Dismiss();
		
		int nResultCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetBuyStoreItem", 0);
		m_resultMessage = string.Empty;
		if(WebManager.Instance.GetHashtableResultData() != null && nResultCode == 0)
		{
			SelveLin.UserPurchaseInfo userPurchaseInfo = WebResultFactory.CreatePurchaseInfo(WebManager.Instance.GetHashtableResultData());
			List<SelveLin.StoreDBInfo> storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB);
			SelveLin.StoreDBInfo storeInfo = new SelveLin.StoreDBInfo(0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
			
			// This must be the same list used at selection, because m_selectedItemIndex indexes
			// it.
			if(m_shopIndex == 3)
				storeInfoList = DBManager.Instance.GetStoreInfoByTabID(INDEX_OF_STORE_DB_BY_PACKAGE);
			storeInfo = storeInfoList[m_selectedItemIndex];
			
			if(storeInfo.CostDia > 0)
			{
				if(userPurchaseInfo.GoodsInfo.Diamond >= 0)
				{
					// Sets the local count to the server balance plus the cost, which is the
					// pre-purchase total, before ChangeDiamond receives -CostDia. Example: server
					// 40, cost 10 and local 45 make local 50.
					if(UserDataManager.Instance.GetDiamondCount() != userPurchaseInfo.GoodsInfo.Diamond + storeInfo.CostDia)
					{
						UserDataManager.Instance.SetDiamondCount(userPurchaseInfo.GoodsInfo.Diamond + storeInfo.CostDia);
					}
				}
				WorldMapGUIManager.Instance.ChangeDiamond(-storeInfo.CostDia);
			}
			
			string sChangeForm		= string.Empty;
			int nChangeCount		= 0;
			switch(storeInfo.ItemID)
			{
			case 20001:
			case 20002:
			case 20003:
			case 20004:
			case 20005:
				{
					// The gain is server gold minus local gold, read before ChangeGold applies it.
					nChangeCount = userPurchaseInfo.GoodsInfo.Gold - UserDataManager.Instance.GetGoldCount();
					// Counts above 99 use "0,0" for a thousands separator, so 1500 shows as
					// "1,500". Smaller counts use plain ToString, avoiding the padding "0,0" would
					// add (5 would show as "05").
					sChangeForm = (nChangeCount <= 0) ? "0" : (nChangeCount > 99) ? string.Format("{0:0,0}", nChangeCount) : nChangeCount.ToString();
					m_resultMessage = StringManager.Instance.GetData(21) + sChangeForm + StringManager.Instance.GetData(146);
					WorldMapGUIManager.Instance.ChangeGold(nChangeCount);
				}
				break;
			case 20006:
			case 20007:
			case 20008:
			case 20009:
			case 20010:
				{
					nChangeCount = userPurchaseInfo.GoodsInfo.Diamond - UserDataManager.Instance.GetDiamondCount();
					sChangeForm = (nChangeCount <= 0) ? "0" : (nChangeCount > 99) ? string.Format("{0:0,0}", nChangeCount) : nChangeCount.ToString();
					m_resultMessage = StringManager.Instance.GetData(20) + sChangeForm + StringManager.Instance.GetData(146);
					WorldMapGUIManager.Instance.ChangeDiamond(nChangeCount);
					
					// Diamond items also mark IAP use and report the store row's name to Adbrix.
					UserDataManager.Instance.CheckUsedIAP();//Required cash activation
					string iapId = DBManager.Instance.GetStoreInfoByItemID(storeInfo.ItemID).Name;
					IgaworksUnityPluginAOS.Adbrix.buy(iapId);
				}
				break;
			case 20011:
			case 20012:
			case 20013:
			case 20014:
				{
					nChangeCount = userPurchaseInfo.GoodsInfo.Star - UserDataManager.Instance.GetStarCount();
					sChangeForm = (nChangeCount <= 0) ? "0" : (nChangeCount > 99) ? string.Format("{0:0,0}", nChangeCount) : nChangeCount.ToString();
					m_resultMessage = StringManager.Instance.GetData(23) + sChangeForm + StringManager.Instance.GetData(146);
					WorldMapGUIManager.Instance.ChangeStar(nChangeCount);
				}
				break;
			case 20023:
			case 20024:
			case 20025:
				{
					m_resultMessage = StringManager.Instance.GetData(172);
					WorldMapGUIManager.Instance.SetLetterButtonAlarm(true);
				}
				break;
			}
			
			// Payback text goes on a new line only when a result message exists. IDs 10003 and
			// 10004 add the same text, but only 10003 calls ChangeStar; the item IDs use
			// DBManager's item name and flag the letter button.
			if(m_resultMessage != string.Empty && storeInfo.PaybackItemID > 0)
			{
				string sPaybackForm = "(" + StringManager.Instance.GetData(13) + " : ";
				string sPaybackCount = (storeInfo.PaybackCount <= 0) ? "0" : (storeInfo.PaybackCount > 99) ? string.Format("{0:0,0}", storeInfo.PaybackCount) : storeInfo.PaybackCount.ToString();
				switch(storeInfo.PaybackItemID)
				{
				case 10001:
					break;
				case 10002:
					break;
				case 10003:
					sPaybackForm += StringManager.Instance.GetData(22) + " +" + sPaybackCount;
					WorldMapGUIManager.Instance.ChangeStar(storeInfo.PaybackCount);
					break;
				case 10004:
					sPaybackForm += StringManager.Instance.GetData(22) + " +" + sPaybackCount;
					break;
				case 10011:
				case 10012:
				case 10013:
				case 10014:
				case 10015:
				case 10021:
				case 10022:
					sPaybackForm += DBManager.Instance.GetItemInfoByID(storeInfo.PaybackItemID).Name + " X" + sPaybackCount;
					WorldMapGUIManager.Instance.SetLetterButtonAlarm(true);
					break;
				
				}
				sPaybackForm += ")";
				
				m_resultMessage = m_resultMessage + "\n" + sPaybackForm;
				
			}
			#region NETWORK QUERY
			// The result message waits for this second request, and its reply shows the message.
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteReceiveVIPExpire);
				
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetVIPExpire(UserDataManager.Instance.GetAccountSeq(),
																					UserDataManager.Instance.GetCertificationKey()),
												false, false);
			}
			else
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			#endregion
		}
		else if(nResultCode == (int)WebErrorCode.MESSAGE)
		{
			string sErrorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetBuyStoreItem", 0);
			WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(sErrorMessage);
		}
	}
	
	/// <summary>
	/// Result codes 0, -1 and 1 all count as success. The VIP time is then updated, "update" is
	/// dispatched, and m_resultMessage is shown with a confirm.
	/// </summary>
	private void onCompleteReceiveVIPExpire(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveVIPExpire);
		
		int nResultCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetVIPExpire", 0);
		if(WebManager.Instance.GetHashtableResultData() != null && (nResultCode == 0 || nResultCode == -1 || nResultCode == 1))
		{
			WorldMapGUIManager.Instance.UpdateVIPExpire(WebResultFactory.CreateVIPExpireDayPerSec(WebManager.Instance.GetHashtableResultData()));
			
			DispatchEvent(new BaseEvent("update", gameObject));
			Panel_MessagePopup.SetMessage(m_resultMessage, string.Empty);
			Panel_MessagePopup.AddEventListener("confirm", onConfirmMessage);
			Panel_MessagePopup.BringIn();
		}
		else if(nResultCode == (int)WebErrorCode.MESSAGE)
		{
			string sErrorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetDailyQuest", 0);
			WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(sErrorMessage);
		}
	}
	#endregion
	
	#region UTILITY FUNCTIONS
	/// <summary>
	/// Ends a purchase flow: removes the confirm listener, dispatches "complete", and refreshes the
	/// page, which re-enables the slots disabled at selection.
	/// </summary>
	private void onConfirmMessage(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm",	onConfirmMessage);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", gameObject));
		
		updatePaging();
	}
	#endregion
}
