/*
 * Runs the pre-game screen for infinite mode, where the player picks usable items and an optional
 * helper friend, sees the star, gold and diamond cost, and starts a run. On bring-in it gathers
 * the usable items, then (except for the "LocalTest" account) chains two web requests: prepare
 * data first, then the player's infinity rank. Only after that does it finish the bring-in and
 * enable the UI. The selection handlers share the friend list, random friend, selected index and
 * page index, and write the current cost into m_playGold and m_playDiamond. The start handler
 * checks those costs against the player's balance, copies the chosen friend and items into
 * GameDataManager, and dispatches "game start" or "cancel".
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelveLin;

public class InfinityGameStartPanel : BasePanel
{
	public UIRadioButtonGroup RankRadioButtonGroup;
	public UIRadioButtonGroup FriendRadioButtonGroup;
	
	/// <summary>
	/// Per-slot badge for the friend's selection type; its item ID is set from the FriendSelectType
	/// value and it is hidden for None.
	/// </summary>
	public BaseItemImage[] Image_FriendTypeList;
	/// <summary>
	/// Item slot i shows m_usableItemInfoList[i]; slots past the end of that list stay hidden and
	/// disabled.
	/// </summary>
	public BaseItemImage[] Image_ItemList;
	public BaseItemImage[] Image_FriendClothList;
	
	public BaseUIButton[] Button_ItemList;
	/// <summary>
	/// The friend slot arrays (buttons, type, cloth, name, remaining-time and grade texts) are
	/// indexed together, so they must all have the same length; that length is also the page size.
	/// </summary>
	public BaseUIButton[] Button_FriendList;
	public BaseUIButton Button_FriendRank;
	public BaseUIButton Button_TopRank;
	public BaseUIButton Button_FriendPrevPage;
	public BaseUIButton Button_FriendNextPage;
	
	public BaseUIButton Button_GameStart;
	
	public GUITextDelegator GUIText_ItemDesc;

	public GUITextDelegator GUIText_RemainFriendCount;
	
	public GUITextDelegator GUIText_ConsumeStar;
	public GUITextDelegator GUIText_ConsumeGold;
	public GUITextDelegator GUIText_ConsumeDiamond;
	
	public GUITextDelegator[] GUIText_ItemCountList;
	public GUITextDelegator[] GUIText_FriendNameList;
	public GUITextDelegator[] GUIText_FriendRemainTimeList;
	public GUITextDelegator[] GUIText_FriendCharGradeList;
	
	public InfinityFriendRankPanel Panel_FriendRank;
	public InfinityTopRankPanel Panel_TopRank;
	public FriendInfoPanel Panel_FriendInfo;
	
	public DataLoadingPanel Panel_DataLoading;
	public MessagePopupPanel Panel_MessagePopup;
	
	/// <summary>
	/// True while the random friend (global index 1) is chosen, so that later cost recalculations
	/// keep adding the random-friend gold fee.
	/// </summary>
	private bool m_isSelectedRandomFriend;
	
	/// <summary>
	/// The diamond and gold cost last shown by updateStartButton; onSelectedGameStartButton
	/// compares these against the player's balance.
	/// </summary>
	private int m_playDiamond;
	private int m_playGold;

	/// <summary>
	/// Gold for selected items the player owns none of, so each one must be bought; random-friend
	/// gold is added on top of this separately.
	/// </summary>
	private int m_selectedItemsGold;
	
	/// <summary>
	/// Global friend entry index across all pages (page * slots per page + slot): 0 is the fixed
	/// first entry, 1 is the random friend when one exists, and the listed friends follow.
	/// </summary>
	private int m_selectedFriendIndex;
	private int m_currentPageIndex;
	private int m_totalPageCount;
	
	private int m_selectedRankTabIndex;
	
	/// <summary>
	/// Value from the server field "freeremain"; -1 keeps the remaining-friend text hidden.
	/// </summary>
	private int m_remainFriendCount;
	/// <summary>
	/// Value from the server field "diafriend"; it is only stored here and read back through
	/// GetDiaCountByUseFriend.
	/// </summary>
	private int m_diaCountByUseFriend;
	
	/// <summary>
	/// An empty FriendAccountSeq means there is no random friend, and every index offset in this
	/// class switches from 2 to 1.
	/// </summary>
	private AccountFriendInfo m_randomFriendInfo;
	private List<AccountFriendInfo> m_friendInfoList;
	private List<ItemInfo> m_usableItemInfoList;
	
	/// <summary>
	/// Hides the cost, friend and remaining-count labels and closes both rank panels, but leaves
	/// the item count labels and buttons as they are.
	/// </summary>
	public void HideText()
	{
		GUIText_ConsumeStar.SetVisible(false);
		GUIText_ConsumeGold.SetVisible(false);
		GUIText_ConsumeDiamond.SetVisible(false);
		GUIText_RemainFriendCount.SetVisible(false);
	
		foreach (GUITextDelegator guiTextFriendRemainTimeText in GUIText_FriendRemainTimeList)
		{
			guiTextFriendRemainTimeText.SetVisible(false);
		}
			
		foreach (GUITextDelegator guiTextFriendNameText in GUIText_FriendNameList)
		{
			guiTextFriendNameText.SetVisible(false);
		}
		
		foreach (GUITextDelegator guiTextFriendCharGradeText in GUIText_FriendCharGradeList)
		{
			guiTextFriendCharGradeText.SetVisible(false);
		}
		
		Panel_FriendRank.Dismiss();
		Panel_TopRank.Dismiss();
	}
	
	/// <summary>
	/// Showing again does not restore the previous visibility; it rebuilds everything through
	/// updateInfo.
	/// </summary>
	public void ShowText()
	{
		updateInfo();
	}
	
	public int GetDiaCountByUseFriend()
	{
		return m_diaCountByUseFriend;
	}
	
	/// <summary>
	/// Starts with no random friend and an empty friend list, so the page math and index offsets
	/// are valid before any server data arrives.
	/// </summary>
	protected override void initialize()
	{
		base.initialize();
		
		m_isSelectedRandomFriend = false;
		
		m_playDiamond = 0;
		m_currentPageIndex = 0;
		m_totalPageCount = 1;
		m_selectedRankTabIndex = 0;
		m_remainFriendCount = 0;
		
		m_diaCountByUseFriend = 0;
		
		m_randomFriendInfo = new AccountFriendInfo(string.Empty, 0, string.Empty, CharacterName.None, 0, 0, 0, 0, 0, FriendRelationShipType.None);
		m_friendInfoList = new List<AccountFriendInfo>();
		
		// The info, popup and loading panels are looked up by scene object name, so objects with
		// exactly these names must exist when the panel initializes.
		Panel_FriendInfo = GameObject.Find("Panel_FriendInfo").GetComponent<FriendInfoPanel>();
		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
				
		Panel_FriendRank.Dismiss();
		Panel_TopRank.Dismiss();
		Panel_FriendInfo.Dismiss();
		
		disableUIs();
	}
	
	/// <summary>
	/// The UI stays disabled during the bring-in animation; updateInfo enables it once the data is
	/// ready.
	/// </summary>
	protected override void bringInStart()
	{
		base.bringInStart();
		
		disableUIs();
	}
	
	/// <summary>
	/// base.bringInEnded is deferred until the data is loaded (at once for the local test account,
	/// otherwise at the end of onCompleteGetInfinityRankInfo), and Close stays disabled until
	/// updateInfo runs.
	/// </summary>
	protected override void bringInEnded()
	{
		Button_Close.SetEnable(false);
		
		m_selectedFriendIndex = 0;
		m_isSelectedRandomFriend = false;
		
		m_selectedItemsGold = 0;
		
		Panel_FriendRank.AddEventListener("update", onEventRankPanel);
		Panel_FriendRank.AddEventListener("complete", onEventRankPanel);
		
		Panel_TopRank.AddEventListener("update", onEventRankPanel);
		Panel_TopRank.AddEventListener("complete", onEventRankPanel);

		Button_GameStart.AddEventListener("selected", onSelectedGameStartButton);
		
		// The list is rebuilt on every bring-in from the items for all modes plus the
		// infinite-mode items, sorted by ascending ID, so the button slot order follows item ID.
		m_usableItemInfoList = new List<ItemInfo>();
				
		foreach (ItemInfo _itemInfo in DBManager.Instance.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_ALL_MODE))
		{
			m_usableItemInfoList.Add(_itemInfo);
		}
		
		foreach (ItemInfo _itemInfo in DBManager.Instance.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_INFINITY_MODE))
		{
			m_usableItemInfoList.Add(_itemInfo);
		}
		
		m_usableItemInfoList.Sort(new Sort.SortByASCItemID_ItemInfo());
		
		// The "LocalTest" account skips the server and builds the UI from the data already held.
		if (UserDataManager.Instance.GetAccountSeq() == "LocalTest")
		{
			updateInfo();
			
			base.bringInEnded();
		}
		else if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			// The loading panel is dismissed only in onCompleteGetInfinityRankInfo, the second
			// step of the request chain.
			Panel_DataLoading.BringIn();
			
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteReveivePrepareData);
					
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetPrepareMode(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), GameMode.Infinite));
		}
		else
		{
			// With no connection, neither request is sent and the bring-in is not completed.
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
	
	/// <summary>
	/// Unsubscribes from the rank panels and strips every button listener through disableUIs, so no
	/// handler fires while the panel is away.
	/// </summary>
	protected override void dismissStart ()
	{
		base.dismissStart ();
		
		Panel_FriendRank.RemoveEventListener("update", onEventRankPanel);
		Panel_FriendRank.RemoveEventListener("complete", onEventRankPanel);
		
		Panel_TopRank.RemoveEventListener("update", onEventRankPanel);
		Panel_TopRank.RemoveEventListener("complete", onEventRankPanel);
		
		Panel_FriendRank.Dismiss();
		Panel_TopRank.Dismiss();
		
		disableUIs();
	}
	
	/// <summary>
	/// Undoes what updateInfo wires up: it removes the listeners updateInfo adds and hides or
	/// disables every item and friend slot and every cost label.
	/// </summary>
	private void disableUIs()
	{
		Button_GameStart.RemoveEventListener("selected", onSelectedGameStartButton);
		Button_GameStart.SetEnable(false);
		
		Button_FriendRank.RemoveEventListener("selected", onSelectedRankTabButtons);
		Button_TopRank.RemoveEventListener("selected", onSelectedRankTabButtons);
		
		Button_FriendRank.SetEnable(false);
		Button_TopRank.SetEnable(false);
		
		Button_FriendPrevPage.RemoveEventListener("selected", onSelectedFriendPagingButtons);
		Button_FriendNextPage.RemoveEventListener("selected", onSelectedFriendPagingButtons);
		
		Button_FriendPrevPage.SetEnable(false);
		Button_FriendNextPage.SetEnable(false);
		
		for (int i = 0; i < Image_ItemList.Length; i++)
		{
			Image_ItemList[i].gameObject.SetActive(false);
			
			Button_ItemList[i].RemoveEventListener("selected", onSelectedItemButtons);
			Button_ItemList[i].SetEnable(false);
			
			GUIText_ItemCountList[i].SetVisible(false);
		}
		
		for (int i = 0; i < Button_FriendList.Length; i++)
		{
			Button_FriendList[i].RemoveEventListener("selected", onSelectedFriendButtons);
			
			Button_FriendList[i].SetEnable(false);
			Button_FriendList[i].SetVisible(false);
			
			Image_FriendClothList[i].gameObject.SetActive(false);
			Image_FriendTypeList[i].gameObject.SetActive(false);
			
			GUIText_FriendNameList[i].SetVisible(false);
			GUIText_FriendRemainTimeList[i].SetVisible(false);
			GUIText_FriendCharGradeList[i].SetVisible(false);
		}
		
		GUIText_ItemDesc.SetVisible(false);
		GUIText_RemainFriendCount.SetVisible(false);
			
		GUIText_ConsumeStar.SetVisible(false);
		GUIText_ConsumeGold.SetVisible(false);
		GUIText_ConsumeDiamond.SetVisible(false);
	}
	
	/// <summary>
	/// Rebuilds the whole screen from the current state: it fills the item slots, reattaches the
	/// button listeners, redraws the friend page and recomputes the cost from the stored selection.
	/// </summary>
	private void updateInfo()
	{
		Button_Close.SetEnable(true);
		
		for (int i = 0; i < Image_ItemList.Length; i++)
		{
			bool _visible = false;
			bool _hasItem = false;
			int _count = 0;
			
			// Slots past the usable item list keep a count of 0, so their count text is hidden and
			// their button disabled.
			if (i < m_usableItemInfoList.Count)
			{
				int _itemID = m_usableItemInfoList[i].ID;
				_count = UserDataManager.Instance.GetItemCountByID(_itemID);
							
				Button_ItemList[i].AddEventListener("selected", onSelectedItemButtons);
				
				Image_ItemList[i].SetItemID(_itemID);
				
				_hasItem = true;
				_visible = true;
			}
			
			// Clears the trigger flag that onSelectedGameStartButton sets on the chosen buttons,
			// so they respond normally again.
			if (Button_ItemList[i].collider.isTrigger == true)
			{
				Button_ItemList[i].collider.isTrigger = false;	
			}
			
			Button_ItemList[i].SetEnable(_visible);

			Image_ItemList[i].gameObject.SetActive(_hasItem);
			GUIText_ItemCountList[i].SetText(_count.ToString());
			GUIText_ItemCountList[i].SetVisible(_count > 0 ? true : false);
		}
	
		foreach (BaseUIButton buttonFriend in Button_FriendList)
		{
			if (buttonFriend.collider.isTrigger == true)
			{
				buttonFriend.collider.isTrigger = false;	
			}
			
			buttonFriend.AddEventListener("selected", onSelectedFriendButtons);
		}
		
		Button_FriendRank.AddEventListener("selected", onSelectedRankTabButtons);
		Button_TopRank.AddEventListener("selected", onSelectedRankTabButtons);
		
		Button_FriendRank.SetEnable(true);
		Button_TopRank.SetEnable(true);

		Button_FriendPrevPage.AddEventListener("selected", onSelectedFriendPagingButtons);
		Button_FriendNextPage.AddEventListener("selected", onSelectedFriendPagingButtons);
		
		updateFriendPage();
		
		// The random-friend fee is scaled by player level and floored: a base of 1000 would become
		// 200 at level 10 or below, 500 at levels 11–20, and stay 1000 above that. The same
		// calculation appears in the friend and item handlers.
		int playGold = m_selectedItemsGold;
		
		if (m_isSelectedRandomFriend == true)
		{
			int _startGoldByRandomFriend = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
			
			if (UserDataManager.Instance.GetLevel() <= 10)
			{
				_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.2f);
			}
			else if (UserDataManager.Instance.GetLevel() <= 20)
			{
				_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.5f);
			}
				
			playGold += _startGoldByRandomFriend;
		}
		
		int playDiamond = 0;
	
		// Diamond cost applies only when the selected friend is a listed friend, not the "none" entry
		// (index 0) or the random friend (index 1 when one exists), whichever page is shown.
		if (m_randomFriendInfo.FriendAccountSeq != string.Empty && m_selectedFriendIndex >= 2 || m_randomFriendInfo.FriendAccountSeq == string.Empty && m_selectedFriendIndex >= 1)
		{
			// Maps the selected entry back to an index in m_friendInfoList, past the "none" and
			// random-friend entries.
			int selectedIndex = m_selectedFriendIndex - (m_randomFriendInfo.FriendAccountSeq != string.Empty ? 2 : 1);
			
			// With a random friend, index 1 gives -1 here, but the outer condition already
			// excludes it, so this check only guards against negative indices.
			if (selectedIndex >= 0)
			{
				if ( DateTime.Compare(System.DateTime.Now, m_friendInfoList[selectedIndex].UseableDateTime) < 0)
				{
					playDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;	
				}
			}
		}
		
		// The star cost is always 5, matching the star check in onSelectedGameStartButton.
		updateStartButton(playGold, 5, playDiamond);
	}

	/// <summary>
	/// Each label starts as string table entry 12 and is replaced by "X " plus the amount only when
	/// that amount is positive. The custom "0,0" format pads to two digits: 5 stars show "X 05",
	/// 1500 gold shows "X 1,500".
	/// </summary>
	private void updateStartButton (int _consumeGold = 0, int _consumeStar = 0, int _consumeDiamond = 0)
	{
        string sConsumeGold = StringManager.Instance.GetData(12);
        string sConsumeStar = StringManager.Instance.GetData(12);
        string sConsumeDiamond = StringManager.Instance.GetData(12);

        // Both stored costs are reset before the positive amounts are written back, so a zero
        // argument also clears the previous cost.
        m_playGold = 0;

        if (_consumeGold > 0)
        {
            sConsumeGold = "X " + string.Format("{0:0,0}", _consumeGold);
			
			m_playGold = _consumeGold;
        }

		if (_consumeStar > 0)
		{
			sConsumeStar = "X " + string.Format("{0:0,0}", _consumeStar);    
		}

        m_playDiamond = 0;

        if (_consumeDiamond > 0)
        {
            sConsumeDiamond = "X " + string.Format("{0:0,0}", _consumeDiamond);
			
			m_playDiamond = _consumeDiamond;
        }
			
		GUIText_ConsumeStar.SetVisible(true);
		GUIText_ConsumeStar.SetText(sConsumeStar);
		
        GUIText_ConsumeGold.SetVisible(true);
        GUIText_ConsumeGold.SetText(sConsumeGold);
		
        GUIText_ConsumeDiamond.SetVisible(true);
        GUIText_ConsumeDiamond.SetText(sConsumeDiamond);
		
		// The remaining-friend count is shown only when the player has no VIP days left and the
		// server sent a count other than -1; the "%v" in the template is replaced with that count.
		if (UserDataManager.Instance.GetRemainVIPDay() == 0 && m_remainFriendCount != -1)
		{
			int remainFriendCount = (m_remainFriendCount);
			
			string remainFriendCountString = StringManager.Instance.GetData(250).Replace("%v", remainFriendCount.ToString());
			
			GUIText_RemainFriendCount.SetVisible(true);
			GUIText_RemainFriendCount.SetText(remainFriendCountString);
		}
		
		// Enabling Start here means any cost recalculation makes the button usable again, even
		// after a rank-panel update disabled it.
		Button_GameStart.SetEnable(true);
	}
	
	/// <summary>
	/// Tab 0 shows the friend rank panel and tab 1 the top rank panel; each panel is dismissed or
	/// brought in only if it is not already in that state.
	/// </summary>
	private void updateRankTab()
	{
		switch (m_selectedRankTabIndex)
		{
		case 0:
			
			if (Panel_TopRank.IsEnable() == true)
			{
				Panel_TopRank.Dismiss();
			}
			
			if (Panel_FriendRank.IsEnable() == false)
			{
				Panel_FriendRank.BringIn();
			}
			
			break;
		case 1:
			
			if (Panel_FriendRank.IsEnable() == true)
			{
				Panel_FriendRank.Dismiss();
			}
			
			if (Panel_TopRank.IsEnable() == false)
			{
				Panel_TopRank.BringIn();
			}
			
			break;
		}
	}
	
	/// <summary>
	/// Every slot is cleared first and then filled from the global index page * slots + slot. For
	/// example, with 5 slots, a random friend and 7 friends there are 9 entries on 2 pages, and
	/// page 1 slot 2 is global index 7, which is m_friendInfoList[5].
	/// </summary>
	private void updateFriendPage()
	{
		Button_FriendPrevPage.SetEnable(false);
		Button_FriendNextPage.SetEnable(false);
		
		// Next is enabled only before the last page and Prev only after the first, so the paging
		// handler never moves out of range.
		if (m_currentPageIndex < m_totalPageCount - 1)
		{
			Button_FriendNextPage.SetEnable(true);
		}
		
		if (m_currentPageIndex > 0)
		{
			Button_FriendPrevPage.SetEnable(true);
		}
		
		// Stays -1 when the selected entry is on another page, so the radio group shows no
		// selection on this page.
		int selectedFriendIndex = -1;
		
		for (int i = 0; i < GUIText_FriendNameList.Length; i++)
		{
			GUIText_FriendNameList[i].SetVisible(false);
			GUIText_FriendRemainTimeList[i].SetVisible(false);
			GUIText_FriendCharGradeList[i].SetVisible(false);
			Image_FriendClothList[i].gameObject.SetActive(false);
			Button_FriendList[i].SetEnable(false);
			Button_FriendList[i].SetVisible(false);
			
			int friendIndex = m_currentPageIndex * Button_FriendList.Length + i;
			
			if (m_selectedFriendIndex == friendIndex)
			{
				selectedFriendIndex = i;
			}
			
			FriendSelectType friendType			= FriendSelectType.None;
			
			bool visibleType 					= false;
			bool visibleCloth 					= false;
			bool visibleNameAndCharGradeText 	= false;
			
			int clothID 						= 0;
			string nickname 					= string.Empty;
			string remainTimeString 			= string.Empty;
			int charGrade						= 0;
		
			AccountFriendInfo friendInfo 		= new AccountFriendInfo(string.Empty, 0, string.Empty, CharacterName.None, 0, 0, 0, 0, 0, FriendRelationShipType.None);	
					
			if (m_currentPageIndex == 0)
			{
				// The first entry on page 0 has no friend data: it takes its name from string
				// table entry 16, and charGrade -1 hides its grade text.
				if (i == 0)
				{
					visibleType = true;
					visibleNameAndCharGradeText = true;
					nickname = StringManager.Instance.GetData(16);
					charGrade = -1;
				}
				else
				{
					if (m_randomFriendInfo.FriendAccountSeq != string.Empty)
					{
						if (i == 1)
						{
							// The random friend is marked with the Gold type, matching the gold
							// fee charged when it is picked.
							friendType = FriendSelectType.Gold;
							visibleType = true;
							visibleNameAndCharGradeText = true;
							visibleCloth = true;
							
							friendInfo = m_randomFriendInfo;
						}
						else
						{
							if (friendIndex - 2 < m_friendInfoList.Count)
							{
								friendType = FriendSelectType.Free;
								visibleType = true;
								visibleNameAndCharGradeText = true;
								visibleCloth = true;
								
								friendInfo = m_friendInfoList[friendIndex - 2];
							}
						}
					}
					else
					{
						if (friendIndex - 1 < m_friendInfoList.Count)
						{
							friendType = FriendSelectType.Free;
							visibleType = true;
							visibleNameAndCharGradeText = true;
							visibleCloth = true;
							
							friendInfo = m_friendInfoList[friendIndex - 1];
						}
					}
				}
			}
			else
			{
				if (m_randomFriendInfo.FriendAccountSeq != string.Empty)
				{
					if (friendIndex - 2 < m_friendInfoList.Count)
					{
						if (friendIndex - 2 < m_friendInfoList.Count)
						{
							friendType = FriendSelectType.Free;
							visibleType = true;
							visibleNameAndCharGradeText = true;
							visibleCloth = true;
							
							friendInfo = m_friendInfoList[friendIndex - 2];
						}
					}
				}
				else
				{
					if (friendIndex - 1 < m_friendInfoList.Count)
					{
						friendType = FriendSelectType.Free;
						visibleType = true;
						visibleNameAndCharGradeText = true;
						visibleCloth = true;
						
						friendInfo = m_friendInfoList[friendIndex - 1];
					}
				}
			}
			
			// An empty account sequence marks a blank slot or the first entry, which keeps the
			// defaults set above.
			if (friendInfo.FriendAccountSeq != string.Empty)
			{
				nickname = friendInfo.Nickname;
				clothID = friendInfo.ClothID;
				charGrade = friendInfo.CharRefineGrade;
				
				// A friend whose UseableDateTime is still in the future is switched to the Diamond
				// type and given a remaining-time text; choosing it adds the waiting-friend
				// diamond cost.
				if (DateTime.Compare(System.DateTime.Now, friendInfo.UseableDateTime) < 0)
				{
					visibleType 		= true;
					friendType 			= FriendSelectType.Diamond;
					
					TimeSpan timeSpan = friendInfo.UseableDateTime - System.DateTime.Now;
					
					// Days and hours appear when they are non-zero, minutes only when both are
					// zero, and string table entry 11 is appended last. For example, 1 day 3 hours
					// 20 minutes shows days and hours; 0 days 0 hours 45 minutes shows only "45"
					// with the minute unit.
					if (timeSpan.Days > 0)
					{
						remainTimeString += timeSpan.Days.ToString() + " " + StringManager.Instance.GetData(6) + " ";
					}
					
					if (timeSpan.Hours > 0)
					{
						remainTimeString += timeSpan.Hours.ToString() + " " + StringManager.Instance.GetData(7) + " ";
					}
					
					if (timeSpan.Days == 0 && timeSpan.Hours == 0 && timeSpan.Minutes > 0)
					{
						remainTimeString += timeSpan.Minutes.ToString() + " " + StringManager.Instance.GetData(8);
					}
					
					remainTimeString += StringManager.Instance.GetData(11);
				}
			}
			
			GUIText_FriendNameList[i].SetText(nickname);
			GUIText_FriendNameList[i].SetVisible(visibleNameAndCharGradeText);
			
			GUIText_FriendRemainTimeList[i].SetText(remainTimeString);
			GUIText_FriendRemainTimeList[i].SetVisible(visibleNameAndCharGradeText);
			
			// Grades of 25 or more are shown as "M"; negative grades keep the text hidden.
			GUIText_FriendCharGradeList[i].SetText(charGrade >= 25 ? "M" : charGrade.ToString());
			GUIText_FriendCharGradeList[i].SetVisible(charGrade < 0 ? false : visibleNameAndCharGradeText);
			
			Image_FriendClothList[i].SetItemID(clothID);
			Image_FriendClothList[i].gameObject.SetActive(visibleCloth);
			
			Image_FriendTypeList[i].SetItemID((int)friendType);
			Image_FriendTypeList[i].gameObject.SetActive(true);
			
			if (friendType == FriendSelectType.None)
			{
				Image_FriendTypeList[i].gameObject.SetActive(false);	
			}
			
			// The button is enabled for entries that have a type and shown for entries that have a
			// name, so blank slots past the end of the list stay hidden and inactive.
			Button_FriendList[i].SetEnable(visibleType);	
			Button_FriendList[i].SetVisible(visibleNameAndCharGradeText);	
		}
		
		FriendRadioButtonGroup.SetSelectByIndex(selectedFriendIndex);
	}
	
	/// <summary>
	/// Disables every input and hides the per-slot texts while a rank panel is busy; the "complete"
	/// event brings them back through updateInfo.
	/// </summary>
	private void disableUIsForPopup()
	{
		Button_Close.SetEnable(false);
		
		Button_GameStart.SetEnable(false);
		
		Button_FriendPrevPage.SetEnable(false);
		Button_FriendNextPage.SetEnable(false);
		
		Button_FriendRank.SetEnable(false);
		Button_TopRank.SetEnable(false);
		
		foreach (BaseUIButton buttonFriend in Button_FriendList)
		{
			buttonFriend.SetEnable(false);
		}
		
		foreach (BaseUIButton buttonItem in Button_ItemList)
		{
			buttonItem.SetEnable(false);
		}
		
		foreach (GUITextDelegator guiTextItemCountText in GUIText_ItemCountList)
		{
			guiTextItemCountText.SetVisible(false);
		}
		
		foreach (GUITextDelegator guiTextFriendRemainTimeText in GUIText_FriendRemainTimeList)
		{
			guiTextFriendRemainTimeText.SetVisible(false);
		}
		
		foreach (GUITextDelegator guiTextFriendNameText in GUIText_FriendNameList)
		{
			guiTextFriendNameText.SetVisible(false);
		}	
		
		GUIText_RemainFriendCount.SetVisible(false);
		
		GUIText_ItemDesc.SetVisible(false);
	}
	
	/// <summary>
	/// Requires at least 5 stars and enough gold and diamonds for the last computed m_playGold and
	/// m_playDiamond. Close and Start are disabled whether or not the check passes.
	/// </summary>
	private void onSelectedGameStartButton(BaseEvent _event)
	{
		bool _isPass = true;
		
		if (UserDataManager.Instance.GetStarCount() < 5)
		{
			_isPass = false;
		}

		if (UserDataManager.Instance.GetGoldCount() < m_playGold)
		{
			_isPass = false;
		}

		if (UserDataManager.Instance.GetDiamondCount() < m_playDiamond)
		{
			_isPass = false;
		}
		
		Button_Close.SetEnable(false);
		Button_GameStart.SetEnable(false);
		
		if (_isPass)
		{
			// Removing the listener keeps a second tap from starting twice; updateInfo only adds
			// it again through bringInEnded on a later bring-in.
			Button_GameStart.RemoveEventListener("selected", onSelectedGameStartButton);
			
			int indexOffset = (m_randomFriendInfo.FriendAccountSeq != string.Empty ? 1 : 0);
			
			// Maps the global index to a friend list index. With a random friend, index 0 gives -2
			// (friend data cleared), 1 gives -1 (random friend) and 2 gives 0. Without one, index
			// 0 gives -1, which leaves the friend fields untouched apart from IsRandomFriend.
			int checkedIndex = m_selectedFriendIndex - 1 - indexOffset;
			
			if (checkedIndex >= -1)
			{	
				AccountFriendInfo selectedFriendInfo = new AccountFriendInfo(string.Empty, 0, string.Empty, CharacterName.None, 0, 0, 0, 0, 0, FriendRelationShipType.None);
			
				GameDataManager.Instance.IsRandomFriend = false;
			
				if (checkedIndex == -1)
				{
					if (m_randomFriendInfo.FriendAccountSeq != string.Empty)
					{
						GameDataManager.Instance.IsRandomFriend = true;
						
						selectedFriendInfo = m_randomFriendInfo;
						
						UserDataManager.Instance.SetRandomFriend(selectedFriendInfo.FriendAccountSeq, selectedFriendInfo.Nickname);
					}
				}
				else
				{
					selectedFriendInfo = m_friendInfoList[checkedIndex];
				}
				
				if (selectedFriendInfo.FriendAccountSeq != string.Empty)
				{					
					GameDataManager.Instance.IsUseFriend = false; 
					GameDataManager.Instance.FriendAccountSeq = selectedFriendInfo.FriendAccountSeq;
					GameDataManager.Instance.FriendNickname = selectedFriendInfo.Nickname;
					GameDataManager.Instance.FriendCharID = CharacterUtility.ConvertCharacterNameToIndex(selectedFriendInfo.SelectedCharacter);
					GameDataManager.Instance.FriendCharGrade = selectedFriendInfo.CharRefineGrade;
					GameDataManager.Instance.FriendClothID = selectedFriendInfo.ClothID;
					GameDataManager.Instance.FriendRuneID = selectedFriendInfo.RuneID;
					GameDataManager.Instance.FriendRuneRefineLevel = selectedFriendInfo.FriendRuneLevel; 
					GameDataManager.Instance.FriendRuneGrade = selectedFriendInfo.FriendRuneGrade;
				}
			}
			else
			{
				GameDataManager.Instance.IsUseFriend = false; 
				GameDataManager.Instance.IsRandomFriend = false;
				GameDataManager.Instance.FriendAccountSeq = string.Empty;
				GameDataManager.Instance.FriendNickname = string.Empty;
				GameDataManager.Instance.FriendCharID = 0;
				GameDataManager.Instance.FriendCharGrade = 0;
				GameDataManager.Instance.FriendClothID = 0;
				GameDataManager.Instance.FriendRuneID = 0;
			}
			
			// Item slot i maps to m_usableItemInfoList[i]; each selected item is added to
			// GameDataManager and reported through TapjoyDelegator with the item name.
			for (int i = 0; i < Button_ItemList.Length; i++)
			{
				if (Button_ItemList[i].IsSelected())
				{
					int itemID = m_usableItemInfoList[i].ID;
					
					if (itemID > 0)
					{
						GameDataManager.Instance.AddUsingItem(itemID);
						
						string _itemName = DBManager.Instance.GetItemInfoByID(itemID).Name;
                        TapjoyDelegator.TrackEvent("아이템",
                                                   "사용",
                                                   "무한모드",
                                                   _itemName, 
                                                   0L);
					}
				}
			}
			
			// Paying diamonds marks the run as using a friend who is still waiting for their
			// cooldown.
			UserDataManager.Instance.SetUseWaitingFriend(m_playDiamond > 0 ? true : false);
			
			Button_FriendPrevPage.SetEnable(false);
			Button_FriendNextPage.SetEnable(false);
			
			// Selected buttons stay enabled with their collider set as a trigger, and every other
			// button is disabled, so the chosen setup stays on screen while the game starts.
			// updateInfo clears the trigger flag.
			foreach (BaseUIButton buttonFriend in Button_FriendList)
			{
				if (buttonFriend.IsSelected())
				{
					buttonFriend.collider.isTrigger = true;
				}
				else
				{
					buttonFriend.SetEnable(false);
				}
			}
			
			foreach (BaseUIButton buttonItem in Button_ItemList)
			{
				if (buttonItem.IsSelected())
				{
					buttonItem.collider.isTrigger = true;	
				}
				else
				{
					buttonItem.SetEnable(false);
				}
			}
			
			// Only the active rank tab keeps its button, and the panel under it is disabled.
			if (Button_TopRank.IsSelected() == true)
			{
				Button_TopRank.collider.isTrigger = true;
				
				Button_FriendRank.SetEnable(false);
				Panel_TopRank.SetEnable(false);
			}
			else
			{
				Button_FriendRank.collider.isTrigger = true;
				
				Button_TopRank.SetEnable(false);
				Panel_FriendRank.SetEnable(false);
			}
			
			DispatchEvent(new GameEvent("game start", gameObject));
		}
		else
		{
			// On a shortfall Close and Start stay disabled; the listener of "cancel" is expected
			// to restore them.
			DispatchEvent(new BaseEvent("cancel", gameObject));
		}
	}
	
	/// <summary>
	/// Closes the message popup, resets the item gold and rebuilds the screen and the rank tab;
	/// ShowText already calls updateInfo, so updateInfo runs twice.
	/// </summary>
	private void onConfirmMessagePanel(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePanel);
		Panel_MessagePopup.Dismiss();
		
		Button_Close.SetEnable(true);	
		Button_GameStart.SetEnable(true);
		
		ShowText();
		
		m_selectedItemsGold = 0;
		
		updateInfo();	
		updateRankTab();
	}
	
	private void onSelectedFriendButtons(BaseEvent _event)
	{
		GameObject _target = _event.GetTarget();
		
		int selectedIndex = -1;
		
		// Converts the tapped slot into a global index using the current page; a target that is
		// not a friend button leaves -1 and changes nothing.
		for (int i = 0; i < Button_FriendList.Length; i++)
		{
			if (_target == Button_FriendList[i].gameObject)
			{
				selectedIndex = m_currentPageIndex * Button_FriendList.Length + i;
				break;
			}
		}
		
		if (selectedIndex >= 0)
		{
			m_selectedFriendIndex = selectedIndex;
		
			int playGold = 0;
			int playDiamond = 0;
			
			m_isSelectedRandomFriend = false;
				
			playGold = m_selectedItemsGold;
			
			// The random-friend fee applies only at global index 1 and only when a random friend
			// exists; m_isSelectedRandomFriend records this for later item and refresh
			// recalculations.
			if (m_selectedFriendIndex == 1 && m_randomFriendInfo.FriendAccountSeq != string.Empty)
			{
				int _startGoldByRandomFriend = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
				
				if (UserDataManager.Instance.GetLevel() <= 10)
				{
					_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.2f);
				}
				else if (UserDataManager.Instance.GetLevel() <= 20)
				{
					_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.5f);
				}
				
				playGold += _startGoldByRandomFriend;
				
				m_isSelectedRandomFriend = true;
			}		
				
			if (m_randomFriendInfo.FriendAccountSeq != string.Empty && m_selectedFriendIndex >= 2 || m_randomFriendInfo.FriendAccountSeq == string.Empty && m_selectedFriendIndex >= 1)
			{
				int selectedFriendIndex = m_selectedFriendIndex - (m_randomFriendInfo.FriendAccountSeq != string.Empty ? 2 : 1);
				
				if (DateTime.Compare(System.DateTime.Now, m_friendInfoList[selectedFriendIndex].UseableDateTime) < 0)
				{
					playDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;
				}
			}
			
			updateFriendPage();
			updateStartButton(playGold, 5, playDiamond);
		}
	}
	
	/// <summary>
	/// Moves one page if the tapped button allows it and redraws; the selected friend and the costs
	/// are not changed.
	/// </summary>
	private void onSelectedFriendPagingButtons(BaseEvent _event)
	{
		GameObject _target = _event.GetTarget();
		
		bool _isPageChanged = false;
		
		if (m_currentPageIndex > 0 && Button_FriendPrevPage.gameObject == _target)
		{
			m_currentPageIndex--;
			
			_isPageChanged = true;
		}
		else if (m_currentPageIndex < m_totalPageCount - 1 && Button_FriendNextPage.gameObject == _target)
		{
			m_currentPageIndex++;
			
			_isPageChanged = true;
		}
		
		if (_isPageChanged)
		{
			updateFriendPage();
		}
	}
	
	/// <summary>
	/// Recomputes the item gold from scratch on each tap, then adds the random-friend fee and any
	/// diamond cost, and shows the tapped item's name, price and description.
	/// </summary>
	private void onSelectedItemButtons(BaseEvent _event)
	{
		GameObject _target = _event.GetTarget();
		
		int selectedIndex = -1;
		
		for (int i = 0; i < Button_ItemList.Length; i++)
		{
			if (_target == Button_ItemList[i].gameObject)
			{
				selectedIndex = i;
				break;
			}
		}
		
		if (selectedIndex >= 0)
		{
			int itemID = m_usableItemInfoList[selectedIndex].ID;
			ItemInfo itemInfo = DBManager.Instance.GetItemInfoByID(itemID);
			// A store price of 0 or less is shown as "0", because the "0,0" format would otherwise
			// pad it to "00".
			string itemPrice = DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold > 0 ? string.Format("{0:0,0}", DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold) : "0";
			
			string itemDesc = "<" + itemInfo.Name + "(" + itemPrice + ")>" + "\n" + itemInfo.Desc;
			
			m_selectedItemsGold = 0;
			
			// Only other selected items the player owns none of add their store gold; owned items
			// cost nothing.
			for (int i = 0; i < Button_ItemList.Length; i++)
			{
				if (i != selectedIndex)
				{
					if (Button_ItemList[i].IsSelected())
					{
						int _itemID = m_usableItemInfoList[i].ID;
						
						if (UserDataManager.Instance.GetItemCountByID(_itemID) < 1)
						{
							m_selectedItemsGold += DBManager.Instance.GetStoreInfoByItemID(_itemID).CostGold;
						}
					}
				}
			}
			
			// The tapped item's cost is added only while its button does not report selected, and
			// in the owned case its count text drops by one: an owned count of 3 shows 2.
			if (UserDataManager.Instance.GetItemCountByID(itemID) < 1)
			{
				if (Button_ItemList[selectedIndex].IsSelected() == false)
				{
					m_selectedItemsGold += DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold;
				}
			}
			else
			{
				int _count = UserDataManager.Instance.GetItemCountByID(itemID);
				
				if (Button_ItemList[selectedIndex].IsSelected() == false)
				{
					_count--;
				}

				GUIText_ItemCountList[selectedIndex].SetText(_count.ToString());
			}
			
			int playGold = m_selectedItemsGold;
			
			if (m_isSelectedRandomFriend == true)
			{
				int _startGoldByRandomFriend = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
				
				if (UserDataManager.Instance.GetLevel() <= 10)
				{
					_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.2f);
				}
				else if (UserDataManager.Instance.GetLevel() <= 20)
				{
					_startGoldByRandomFriend = Mathf.FloorToInt(_startGoldByRandomFriend * 0.5f);
				}
				
				playGold += _startGoldByRandomFriend;
			}
			
			int playDiamond = 0;
					
			if (m_randomFriendInfo.FriendAccountSeq != string.Empty && m_selectedFriendIndex >= 2 || m_randomFriendInfo.FriendAccountSeq == string.Empty && m_selectedFriendIndex >= 1)
			{
				// Uses the stored global index rather than the radio group's page slot, which is -1
				// when the selected friend is on another page.
				int selectedFriendIndex = m_selectedFriendIndex - (m_randomFriendInfo.FriendAccountSeq != string.Empty ? 2 : 1);
				
				if (selectedFriendIndex >= 0)
				{
					if ( DateTime.Compare(System.DateTime.Now, m_friendInfoList[selectedFriendIndex].UseableDateTime) < 0)
					{
						playDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;	
					}
				}
			}
			
			updateStartButton(playGold, 5, playDiamond);
			
			GUIText_ItemDesc.SetVisible(true);
			GUIText_ItemDesc.SetText(itemDesc);
		}
	}
	
	/// <summary>
	/// Switches tabs only when the tapped button belongs to the tab that is not current, so tapping
	/// the active tab does nothing.
	/// </summary>
	private void onSelectedRankTabButtons(BaseEvent _event)
	{
		GameObject _target = _event.GetTarget();
		
		bool changed = false;
		
		if (_target == Button_FriendRank.gameObject && m_selectedRankTabIndex == 1 || _target == Button_TopRank.gameObject && m_selectedRankTabIndex == 0)
		{
			changed = true;
			m_selectedRankTabIndex = (m_selectedRankTabIndex == 0 ? 1 : 0);
		}
		
		if (changed)
		{
			updateRankTab();
		}
	}
	
	/// <summary>
	/// First step of the bring-in request chain. It unsubscribes before parsing so a later
	/// "complete" event does not land here, and error codes 0 and -1 both go to the parse path.
	/// </summary>
	private void onCompleteReveivePrepareData(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReveivePrepareData);
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetPrepareMode");
		
		if (WebManager.Instance.GetHashtableResultData() != null && errorCode != 0 && errorCode != -1)
		{
			// Only the MESSAGE error code shows a warning; other codes fall through to the page
			// count and the second request with the previous friend data.
			if (errorCode == (int)WebErrorCode.MESSAGE)
			{
				string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetPrepareMode");
				
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
			}
		}
		else
		{
			// The result array holds the random friend list at [0], the friend list at [1], the
			// free-count dictionary at [2], the friend rank list at [3] and the server rank list
			// at [4].
			ArrayList _array = WebResultFactory.CreatePrepareData(WebManager.Instance.GetHashtableResultData(), SelveLin.GameMode.Infinite);
			
			List<AccountFriendInfo> listRandomFriendInfo = _array[0] as List<AccountFriendInfo>;
			
			// Reset first so a response without a usable random friend leaves none set, which
			// shifts every friend index offset back to 1.
			m_randomFriendInfo = new AccountFriendInfo(string.Empty, 0, string.Empty, CharacterName.None, 0, 0, 0, 0, 0, FriendRelationShipType.None);
			if (listRandomFriendInfo.Count > 0)
			{
				if (listRandomFriendInfo[0].FriendAccountSeq != string.Empty)
				{
					m_randomFriendInfo = listRandomFriendInfo[0];
				}
			}
			
			m_friendInfoList = _array[1] as List<AccountFriendInfo>;
			
			if (_array[2] is Dictionary<string, object>)
			{
				Dictionary<string, object> _UserFreeFriendCount = _array[2] as Dictionary<string, object>; 
				
				m_remainFriendCount = (int)_UserFreeFriendCount["freeremain"];
				m_diaCountByUseFriend = (int)_UserFreeFriendCount["diafriend"];
			}
			
			List<InfinityRankInfo> _listFriendRankInfo 		= new List<InfinityRankInfo>();
			List<InfinityRankInfo> _listServerRankInfo 		= _array[4] as List<InfinityRankInfo>;
			List<InfinityRankInfo> _listFriendRankInfoByWeb = _array[3] as List<InfinityRankInfo>;
			
			int _myScore = 0;
			
			// Friend rank entries are copied with the friend flag set to true, and the entry
			// matching the player's own account gives _myScore.
			foreach (InfinityRankInfo _rankInfo in _listFriendRankInfoByWeb)
			{
				InfinityRankInfo	_friendRankInfo = new InfinityRankInfo(_rankInfo.FriendAccountSeq, _rankInfo.Nickname, true, 
																		   _rankInfo.Level, _rankInfo.CharRefineGrade,
																		   _rankInfo.ClothID, _rankInfo.ClothRefineGrade,
																		   _rankInfo.RuneID, _rankInfo.Grade,
																		   _rankInfo.RuneRefineLevel, _rankInfo.Score);
					
				_listFriendRankInfo.Add(_friendRankInfo);
				
				if (_friendRankInfo.FriendAccountSeq == UserDataManager.Instance.GetAccountSeq())
				{
					_myScore = _friendRankInfo.Score;
				}
			}
				
			Panel_FriendRank.SetRankInfoList(_listFriendRankInfo);
			
			// Collects the friend scores above the player's score and keeps the largest: for
			// scores 100, 300 and 500 with the player at 100, the list [300, 500] gives 500. If no
			// score is higher, the value is -1.
			List<int> _upperScoreList 		= new List<int>();
			
			foreach (InfinityRankInfo _rankInfo in _listFriendRankInfo)
			{
				if (_rankInfo.Score > _myScore)
				{
					_upperScoreList.Add(_rankInfo.Score);
				}
			}
			
			int	_upperScore 		= -1;
			
			if (_upperScoreList.Count > 0)
			{
				_upperScoreList.Sort();
				
				_upperScore = _upperScoreList[_upperScoreList.Count - 1];
			}
			
			GameDataManager.Instance.FriendUpperScore = _upperScore;
			GameDataManager.Instance.FriendRankScoreList = _listFriendRankInfo.ConvertAll(_rankInfo => _rankInfo.Score);

			List<InfinityRankInfo> _listRankInfo 			= new List<InfinityRankInfo>();
			
			// Server rank entries are marked as friends when their account is in the friend list
			// or is the player's own account.
			foreach (InfinityRankInfo _info in _listServerRankInfo)
			{
				bool _isFriend = false;
				
				foreach (AccountFriendInfo _friendInfo in m_friendInfoList)
				{
					if (_info.FriendAccountSeq == _friendInfo.FriendAccountSeq)
					{
						_isFriend = true;
						break;
					}
				}
				
				if (_isFriend == false)
				{
					if (_info.FriendAccountSeq == UserDataManager.Instance.GetAccountSeq())
					{
						_isFriend = true;
					}
				}
					
				InfinityRankInfo _rankInfo = new InfinityRankInfo(_info.FriendAccountSeq, _info.Nickname, _isFriend,
																		   _info.Level, _info.CharRefineGrade,
																		   _info.ClothID, _info.ClothRefineGrade,
																		   _info.RuneID, _info.Grade,
																		   _info.RuneRefineLevel, _info.Score);
					
				_listRankInfo.Add(_rankInfo);
			}
			
			Panel_TopRank.SetRankInfoList(_listRankInfo);
		}
				
		// Counts the first entry, the optional random friend and every listed friend: 1 + 1 + 7 =
		// 9 entries over 5 slots gives ceil(1.8) = 2 pages.
		int _totalFriendUIElementCount = 1;

		if (m_randomFriendInfo.FriendAccountSeq != string.Empty)
		{
			_totalFriendUIElementCount += 1;
		}
		
		_totalFriendUIElementCount += m_friendInfoList.Count;
		
		m_totalPageCount = Mathf.CeilToInt((float)_totalFriendUIElementCount / (float)Button_FriendList.Length);
		
		// Second step: requests the player's own infinity rank; its handler completes the
		// bring-in.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteGetInfinityRankInfo);
		
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetInfinityRank(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey()));
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
	
	/// <summary>
	/// Stores the accumulated score, high score, rank, rank percentage and max gold when the
	/// request succeeds. On any outcome it then dismisses the loader, builds the UI and calls the
	/// deferred base.bringInEnded.
	/// </summary>
	private void onCompleteGetInfinityRankInfo(BaseEvent _event)
	{	
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteGetInfinityRankInfo);
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetInfinityRank");
		
		if (WebManager.Instance.GetHashtableResultData() == null || errorCode != 0)
		{
			if (errorCode == (int)WebErrorCode.MESSAGE)
			{
				string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetInfinityRank");
				
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
			}
		}
		else
		{
			AccountInfinityRankInfo userRankInfo = WebResultFactory.CreateUserInfinityRankInfo(WebManager.Instance.GetHashtableResultData());
				
			UserDataManager.Instance.SetAccumulateScoreByInfinity(userRankInfo.AccumulateScore);
			UserDataManager.Instance.RecordingInfinityInfo(GameDifficulty.Diamond, userRankInfo.HighScore, userRankInfo.Rank, userRankInfo.RankPerPercent);
			UserDataManager.Instance.SetInfinityMaxGold(userRankInfo.MaxGold);
		}
	
		Panel_DataLoading.Dismiss();
		
		updateInfo();
		updateRankTab();
		
		base.bringInEnded();
	}
	
	/// <summary>
	/// Clears every listener on the shared WebManager, so neither step of the chain continues, and
	/// opens the network popup.
	/// </summary>
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
	
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	/// <summary>
	/// While a rank panel is updating, all inputs are locked and the gold and star labels are
	/// hidden; on "complete" Close is re-enabled and updateInfo rebuilds the screen, costs
	/// included.
	/// </summary>
	private void onEventRankPanel(BaseEvent _event)
	{
		string eventType = _event.GetEventType();
		
		switch (eventType)
		{
		case "update":
			disableUIsForPopup();
			
			GUIText_ConsumeGold.SetVisible(false);
			GUIText_ConsumeStar.SetVisible(false);
			
			break;
		case "complete":
			Button_Close.SetEnable(true);
			
			updateInfo();
			
			break;
		}
	}
}
