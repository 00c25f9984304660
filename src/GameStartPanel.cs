using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameStartPanel : BasePanel {
	public UIRadioButtonGroup FriendRadioButtonGroup;
	public BaseItemImage[] Image_FriendTypeList;
	public BaseItemImage[] Image_ItemList;
	public BaseItemImage[] Image_FriendClothList;
	public EnemyPoster Image_EnemyPoster;
	public SimpleSprite Image_Complete;
	public StageStarIndicator Indicator_Star;
	public BaseUIButton[] Button_ItemList;
	public BaseUIButton[] Button_FriendList;
	public BaseUIButton Button_PrevPage;
	public BaseUIButton Button_NextPage;
	public BaseUIButton Button_GameStart;
	public GUITextDelegator GUIText_EnemyName;
	public GUITextDelegator GUIText_EnemyDesc;
	public GUITextDelegator GUIText_ItemDesc;
	public GUITextDelegator GUIText_RemainFriendCount;
	public GUITextDelegator GUIText_ConsumeStar;
	public GUITextDelegator GUIText_ConsumeDiamond;
	public GUITextDelegator GUIText_ConsumeGold;
	public GUITextDelegator[] GUIText_ItemCountList;
	public GUITextDelegator[] GUIText_FriendNameList;
	public GUITextDelegator[] GUIText_FriendRemainTimeList;
	public GUITextDelegator[] GUIText_FriendCharGradeList;
	public DataLoadingPanel Panel_DataLoading;
	public MessagePopupPanel Panel_MessagePopup;

	private bool m_isTutorial;
	private bool m_isSelectedRandomFriend;
	private int m_stageID;
	private int m_stagePlayGold;
	private int m_selectedItemsGold;
	private int m_stagePlayDiamond;
	private int m_selectedFriendIndex;
	private int m_currentPageIndex;
	private int m_totalPageCount;
	private int m_remainFriendCount;
	private int m_diaCountByUseFriend;
	private SelveLin.AccountFriendInfo m_randomFriendInfo;
	private List<SelveLin.AccountFriendInfo> m_friendInfoList;
	private List<SelveLin.ItemInfo> m_usableItemInfoList;

	public void SetStageInfo(int _stageID, bool _isTutorial = false) {
		m_stageID = _stageID;
		m_isTutorial = _isTutorial; 
		m_stagePlayGold = calcStageConsumeGoods();
		m_stagePlayDiamond = 0;
	}
	
	public void HideText() {
		GUIText_ConsumeStar.SetVisible (false);
		GUIText_ConsumeDiamond.SetVisible (false);
		GUIText_ConsumeGold.SetVisible (false);
		GUIText_EnemyName.SetVisible (false);
		GUIText_EnemyDesc.SetVisible(false);
		GUIText_RemainFriendCount.SetVisible (false);
		foreach(GUITextDelegator text in GUIText_FriendRemainTimeList) text.SetVisible (false);
		foreach(GUITextDelegator text in GUIText_FriendNameList) text.SetVisible (false);
		foreach(GUITextDelegator text in GUIText_FriendCharGradeList) text.SetVisible (false);
	}

	public void ShowText() {
		updateUI ();
	}

	public bool HasRandomFriend() {
		bool hasFriend = false;
		if(!string.IsNullOrEmpty(m_randomFriendInfo.FriendAccountSeq) && m_randomFriendInfo.FriendAccountSeq != string.Empty) {
			hasFriend = true;
		}
		return hasFriend;
	}

	public int GetDiaCountByUseFriend() {
		return m_diaCountByUseFriend;
	}
	
	protected override void initialize() {
		base.initialize();
		m_isSelectedRandomFriend = false;
		m_currentPageIndex = 0;
		m_totalPageCount = 1;
		m_remainFriendCount = 0;
		m_diaCountByUseFriend = 0;
		m_randomFriendInfo = new SelveLin.AccountFriendInfo (string.Empty, 0, string.Empty, SelveLin.CharacterName.None, 0, 0, 0, 0, 0, SelveLin.FriendRelationShipType.None);
		m_friendInfoList = new List<SelveLin.AccountFriendInfo>();
		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
		disableUIs ();
	}

	protected override void bringInStart () {
		base.bringInStart ();
		disableUIs ();
	}

	protected override void bringInEnded () {
		Button_Close.SetEnable(false);
		m_selectedFriendIndex = 0;
		m_isSelectedRandomFriend = false;
		m_stagePlayGold = calcStageConsumeGoods();
		m_selectedItemsGold = 0;
		m_stagePlayDiamond = 0;
		
		Button_GameStart.AddEventListener("selected", onSelectedGameStartButton);

		m_usableItemInfoList = new List<SelveLin.ItemInfo>();
		foreach (SelveLin.ItemInfo itemInfo in DBManager.Instance.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_ALL_MODE)) {
			m_usableItemInfoList.Add(itemInfo);
		}

		foreach (SelveLin.ItemInfo itemInfo in DBManager.Instance.GetItemInfoListByUse(GameVariables.ITEM_USE_TYPE_FOR_STAGE_MODE)) {			
			m_usableItemInfoList.Add(itemInfo);
		}

		m_usableItemInfoList.Sort(new Sort.SortByASCItemID_ItemInfo());
		
		if (UserDataManager.Instance.GetAccountSeq() == "LocalTest") {
			updateUI();
			base.bringInEnded();
		}
		else {
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				Panel_DataLoading.BringIn ();
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteReveivePrepareData);
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetPrepareMode(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), SelveLin.GameMode.Stage), false, false);
			}
			else {
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork ();
			}
		}
	}

	protected override void dismissStart () {	
		m_usableItemInfoList = null;
		disableUIs ();
		base.dismissStart ();
	}

	private void disableUIs () {
		Indicator_Star.SetVisible(false);
		Image_Complete.gameObject.SetActive (false);
		Image_EnemyPoster.gameObject.SetActive (false);

		Button_GameStart.RemoveEventListener("selected", onSelectedGameStartButton);
		Button_GameStart.SetEnable(false);
		
		Button_PrevPage.RemoveEventListener("selected", onSelectedFriendPagingButtons);
		Button_NextPage.RemoveEventListener("selected", onSelectedFriendPagingButtons);
		Button_PrevPage.SetEnable (false);		
		Button_NextPage.SetEnable (false);		

		for(int i=0; i<this.Image_ItemList.Length; ++i) {
			Image_ItemList[i].gameObject.SetActive(false);
			
			Button_ItemList[i].RemoveEventListener("selected", onSelectedItemButtons);
			Button_ItemList[i].SetEnable(false);
			GUIText_ItemCountList[i].SetVisible(false);
		}
		
		for (int i=0; i<this.Button_FriendList.Length; ++i) {
			Button_FriendList[i].RemoveEventListener("selected", onSelectedFriendButtons);
			Button_FriendList[i].SetEnable(false);
			Button_FriendList[i].SetVisible(false);
			Image_FriendClothList[i].gameObject.SetActive(false);
			Image_FriendTypeList[i].gameObject.SetActive(false);
			GUIText_FriendNameList[i].SetVisible(false);
			GUIText_FriendRemainTimeList[i].SetVisible(false);
			GUIText_FriendCharGradeList[i].SetVisible(false);
		}

		GUIText_EnemyName.SetVisible(false);
		GUIText_EnemyDesc.SetVisible(false);
		GUIText_ItemDesc.SetVisible(false);
		GUIText_RemainFriendCount.SetVisible (false);
		GUIText_ConsumeStar.SetVisible(false);
		GUIText_ConsumeDiamond.SetVisible(false);
		GUIText_ConsumeGold.SetVisible(false);
	}

	private void updateUI () {
		if (m_isTutorial == false) {
			Button_Close.SetEnable (true);
		}
		
		if (m_stageID > 0) {
			SelveLin.StageInfo stageInfo = DBManager.Instance.GetStageInfoByID(m_stageID);
			SelveLin.NPCInfo npcInfo =  DBManager.Instance.GetNPCInfoByID(stageInfo.NPC_ID);	
			SelveLin.UserClearStageInfo userClearStageInfo = UserDataManager.Instance.GetClearStageInfo(stageInfo.Zone, stageInfo.Stage);
					
			Image_EnemyPoster.SetStageInfo(stageInfo.Zone, stageInfo.Stage, false, stageInfo.Poster_ImageName);
			Image_EnemyPoster.gameObject.SetActive(true);
			Indicator_Star.SetStarCount (userClearStageInfo.StarCount, DBManager.Instance.GetStageInfoList(stageInfo.Zone, stageInfo.Stage).Count, false);			
			Indicator_Star.SetVisible(true);
			Image_Complete.gameObject.SetActive (false);
						
			if (userClearStageInfo.StarCount >= DBManager.Instance.GetStageInfoList(stageInfo.Zone, stageInfo.Stage).Count) {
				Image_Complete.gameObject.SetActive (true);
			}
					
			GUIText_EnemyName.SetVisible(true);
			GUIText_EnemyDesc.SetVisible(true);
						
			SelveLin.LabelType labelType = SelveLin.LabelType.Title_Stage_Zone_1;
			switch (stageInfo.Zone) {
			case 1: labelType = SelveLin.LabelType.Title_Stage_Zone_1; break;
			case 2: labelType = SelveLin.LabelType.Title_Stage_Zone_2; break;
			case 3: labelType = SelveLin.LabelType.Title_Stage_Zone_3; break;
			case 4: labelType = SelveLin.LabelType.Title_Stage_Zone_4; break;
			case 5: labelType = SelveLin.LabelType.Title_Stage_Zone_5; break;
			case 6: labelType = SelveLin.LabelType.Title_Stage_Zone_6; break;
			}
			
			this.m_labelTitle.SetLabelType(labelType);
			GUIText_EnemyName.SetText(npcInfo.Name);
			GUIText_EnemyDesc.SetText(stageInfo.RuneName);
			
			for(int i=0; i<Image_ItemList.Length; ++i) {
				bool isButtonEnable = false;
				bool isVisibleItem = false;
				int itemCount = 0;
				
				if (i < m_usableItemInfoList.Count) {
					int itemID = m_usableItemInfoList[i].ID;
					itemCount = UserDataManager.Instance.GetItemCountByID(itemID);
					
					Button_ItemList[i].AddEventListener("selected", onSelectedItemButtons);
					Image_ItemList[i].SetItemID (itemID);
					isVisibleItem = true;
					isButtonEnable = true;
				}

				if (Button_ItemList[i].collider.isTrigger) {
					Button_ItemList[i].collider.isTrigger = false;
				}
				Button_ItemList[i].SetEnable (isButtonEnable);
				Image_ItemList[i].gameObject.SetActive(isVisibleItem);
				GUIText_ItemCountList[i].SetText(itemCount.ToString());
				GUIText_ItemCountList[i].SetVisible((itemCount > 0));			
			}			

			foreach (BaseUIButton button in Button_FriendList) {
				if (button.collider.isTrigger) {
					button.collider.isTrigger = false;
				}
				
				button.AddEventListener("selected", onSelectedFriendButtons);
			}
				
			Button_PrevPage.AddEventListener("selected", onSelectedFriendPagingButtons);
			Button_NextPage.AddEventListener("selected", onSelectedFriendPagingButtons);		
		}
		else {
			Button_GameStart.SetEnable(true);
		}

		int consumeGold = calcStageConsumeGoods() + m_selectedItemsGold;		
		
		if (m_isSelectedRandomFriend) {
			int addGold = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
			if (UserDataManager.Instance.GetLevel() <= 10) addGold = Mathf.FloorToInt(addGold * 0.2f);
			else if (UserDataManager.Instance.GetLevel() <= 20) addGold = Mathf.FloorToInt(addGold * 0.5f);
			
			consumeGold += addGold;
		}
		
		int consumeDiamond = 0;
		if (((m_randomFriendInfo.FriendAccountSeq != string.Empty) && m_selectedFriendIndex >= 2) || ((m_randomFriendInfo.FriendAccountSeq == string.Empty) && (m_selectedFriendIndex >= 1))) {
			int selectedFriendIndex = m_selectedFriendIndex - ((m_randomFriendInfo.FriendAccountSeq != string.Empty) ? 2 : 1);
			
			if(selectedFriendIndex >= 0 && DateTime.Compare(DateTime.Now, m_friendInfoList[selectedFriendIndex].UseableDateTime) < 0) {
				consumeDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;
			}
		}
		
		updateStartButton(consumeGold, 0, consumeDiamond);
		updateFriendPage ();
	}
	
	private void updateStartButton(int _consumeGold = 0, int _consumeStar = 0, int _consumeDiamond = 0) {
		string stringConsumeGold = StringManager.Instance.GetData(12);
		string stringConsumeStar = StringManager.Instance.GetData(12);
		string stringConsumeDiamond = StringManager.Instance.GetData(12);
		
		m_stagePlayGold = 0;
		if(_consumeGold > 0) {
			stringConsumeGold = "X " + string.Format("{0:0,0}", _consumeGold);
			m_stagePlayGold = _consumeGold;
		}
		
		if(_consumeStar > 0) {
			stringConsumeStar = "X " + string.Format("{0:0,0}", _consumeStar);
		}
		
		m_stagePlayDiamond = 0;
		if(_consumeDiamond > 0) {
			stringConsumeDiamond = "X " + string.Format("{0:0,0}", _consumeDiamond);
			m_stagePlayDiamond = _consumeDiamond;
		}
		
		GUIText_ConsumeStar.SetVisible(true);
		GUIText_ConsumeStar.SetText(stringConsumeStar);
		GUIText_ConsumeDiamond.SetVisible (true);
		GUIText_ConsumeDiamond.SetText (stringConsumeDiamond);
		GUIText_ConsumeGold.SetVisible (true);
		GUIText_ConsumeGold.SetText (stringConsumeGold);
		
		// VIP 기간 이면 출력하지 않는다. 무료 호출 가능 수가 -1이면 표시 하지 않는다.
		if (UserDataManager.Instance.GetRemainVIPDay() == 0 && m_remainFriendCount != -1) {
			int remainFriendCount = m_remainFriendCount;
			string stringRemainFriendCount = StringManager.Instance.GetData(250).Replace("%v",remainFriendCount.ToString());
			GUIText_RemainFriendCount.SetVisible(true);
			GUIText_RemainFriendCount.SetText(stringRemainFriendCount);
		}
		
		Button_GameStart.SetEnable(true);
	}
	
	private void updateFriendPage () {
		// 이전페이지 버튼 활성화 여부
		Button_PrevPage.SetEnable (false);
		Button_NextPage.SetEnable (false);
		
		if (m_currentPageIndex < m_totalPageCount - 1) {
			Button_NextPage.SetEnable (true);
		}
		
		if (m_currentPageIndex > 0) {
			Button_PrevPage.SetEnable (true);
		}
		
		// 버튼을 리프레쉬 해줄 때 라디오 버튼의 선택을 설정하기 위한 플래그 추가
		// 이 플래그는 실제 설정될 버튼이 유효한지를 판정하여 판단한다.
		int radioButtonSettingFlag = -1;
		
		// 각 버튼에 대한 정보를 갱신한다.
		for (int i=0;i<GUIText_FriendNameList.Length;++i) {
			GUIText_FriendCharGradeList[i].SetVisible (false);
			GUIText_FriendNameList [i].SetVisible (false);
			GUIText_FriendRemainTimeList [i].SetVisible (false);
			Image_FriendClothList [i].gameObject.SetActive (false);
			
			Button_FriendList [i].SetEnable (false);
			Button_FriendList [i].SetVisible (false);
						
			int currentFriendIdx = m_currentPageIndex * Button_FriendList.Length + i;
			
			// 현재 활성화 되기로 설정된 버든의 인덱스와, 이버튼의 인덱스가 같으면 라디오 버튼으로 활성화 하겠끔
			// 플래그 설정을 한다.
			if(m_selectedFriendIndex == currentFriendIdx) radioButtonSettingFlag = i;
			
			SelveLin.FriendSelectType friendSelectType = SelveLin.FriendSelectType.None;
			bool isButtonEnabled = false;
			bool isVisibleImage = false;
			bool isVisibleText = false;
			int clothID = 0;
			int charGrade = 0;
			string friendName = string.Empty;
			string remainTime = string.Empty;
			SelveLin.AccountFriendInfo friendInfo = new SelveLin.AccountFriendInfo (string.Empty, 0, string.Empty, SelveLin.CharacterName.None, 0, 0, 0, 0, 0, SelveLin.FriendRelationShipType.None);
			
			if (m_currentPageIndex == 0) {
				// 첫 번째 위치는 무조건 도전으로.
				if (i == 0) {
					isButtonEnabled = true;
					isVisibleText = true;
					friendName = StringManager.Instance.GetData(16);
					charGrade = -1;
				}
				else if (m_randomFriendInfo.FriendAccountSeq != string.Empty) {
					// 두 번째 위치는 랜덤 친구
					if (i == 1) {
						friendSelectType = SelveLin.FriendSelectType.Gold;
						isButtonEnabled = true;
						isVisibleText = true;
						isVisibleImage = true;
						friendInfo = m_randomFriendInfo;
					}
					// 이 외의 위치는 친구가 있을 경우 설정 (허수 안걸리게 계산 해줘야함)
					else if (currentFriendIdx - 2 < m_friendInfoList.Count) {
						friendSelectType = SelveLin.FriendSelectType.Free;
						isButtonEnabled = true;
						isVisibleText = true;
						isVisibleImage = true;
						friendInfo = m_friendInfoList[currentFriendIdx - 2];
					}
				}
				// 이 외의 위치는 친구가 있을 경우 설정 (허수 안걸리게 계산 해줘야함)
				else if (currentFriendIdx - 1 < m_friendInfoList.Count) {
					friendSelectType = SelveLin.FriendSelectType.Free;
					isButtonEnabled = true;
					isVisibleText = true;
					isVisibleImage = true;
					friendInfo = m_friendInfoList[currentFriendIdx - 1];
				}
			}
			else {
				if (m_randomFriendInfo.FriendAccountSeq != string.Empty) {
					// 허수 안걸리게 계산 해줘야함
					if (currentFriendIdx - 2 < m_friendInfoList.Count && currentFriendIdx - 2 < m_friendInfoList.Count) {
						friendSelectType = SelveLin.FriendSelectType.Free;
						isButtonEnabled = true;
						isVisibleText = true;
						isVisibleImage = true;
						friendInfo = m_friendInfoList[currentFriendIdx - 2];
					}
				}
				// 허수 안걸리게 계산 해줘야함
				else if (currentFriendIdx - 1 < m_friendInfoList.Count) {
					friendSelectType = SelveLin.FriendSelectType.Free;
					isButtonEnabled = true;
					isVisibleText = true;
					isVisibleImage = true;
					friendInfo = m_friendInfoList[currentFriendIdx - 1];
				}
			}
			
			if (friendInfo.FriendAccountSeq != string.Empty) {
				friendName = friendInfo.Nickname;
				clothID = friendInfo.ClothID;
				charGrade = friendInfo.CharRefineGrade;
				
				// 친구 대기 시간 설정
				if(DateTime.Compare(DateTime.Now, friendInfo.UseableDateTime) < 0) {
					isButtonEnabled = true;
					friendSelectType = SelveLin.FriendSelectType.Diamond;
										
					TimeSpan timer = (friendInfo.UseableDateTime - DateTime.Now);
					if(timer.Days > 0) remainTime += timer.Days.ToString() + " " + StringManager.Instance.GetData(6)+ " ";
					if(timer.Hours > 0) remainTime += timer.Hours.ToString() + " " + StringManager.Instance.GetData(7)+ " ";
					if(timer.Days == 0 && timer.Hours == 0 && timer.Minutes > 0) remainTime += timer.Minutes.ToString() + " " + StringManager.Instance.GetData(8);
					remainTime += StringManager.Instance.GetData(11);
				}
			}
			
			GUIText_FriendNameList[i].SetText(friendName);
			GUIText_FriendNameList[i].SetVisible(isVisibleText);
			GUIText_FriendRemainTimeList[i].SetText(remainTime);
			GUIText_FriendRemainTimeList[i].SetVisible(isVisibleText);
			GUIText_FriendCharGradeList[i].SetText((charGrade >= 25) ? "M" : charGrade.ToString());
			GUIText_FriendCharGradeList[i].SetVisible((charGrade <= 0) ? false : isVisibleText);
			Image_FriendClothList[i].SetItemID(clothID);
			Image_FriendClothList[i].gameObject.SetActive(isVisibleImage);
			Image_FriendTypeList[i].SetItemID((int)friendSelectType);
			Image_FriendTypeList[i].gameObject.SetActive(true);
			if(friendSelectType == SelveLin.FriendSelectType.None) Image_FriendTypeList[i].gameObject.SetActive(false);
			Button_FriendList[i].SetEnable(isButtonEnabled);
			Button_FriendList[i].SetVisible(isVisibleText);
		}
		
		// 변경된 버튼에 따라 현재 라디오 버튼을 갱신 시켜준다.
		FriendRadioButtonGroup.SetSelectByIndex(radioButtonSettingFlag);
	}

	private int calcStageConsumeGoods() {
		int startGold = 0;
		startGold = DBManager.Instance.GetStageInfoByID(m_stageID).StartGold;
		
		return startGold;
	}

	private void onSelectedGameStartButton(BaseEvent _event) {
		bool isAvailableGameStart = true;
		
		if (UserDataManager.Instance.GetGoldCount() < m_stagePlayGold) {
			isAvailableGameStart = false;
		}
		else if (UserDataManager.Instance.GetDiamondCount() < m_stagePlayDiamond) {
			isAvailableGameStart = false;
		}
		
		Button_GameStart.SetEnable(false);
		Button_Close.SetEnable(false);

		if (isAvailableGameStart) {
			Button_GameStart.RemoveEventListener("selected", onSelectedGameStartButton);

			int listItemIndex = m_selectedFriendIndex - 1;
			if (m_randomFriendInfo.FriendAccountSeq != string.Empty) {
				listItemIndex -=1;
			}
			
			if (listItemIndex >= -1) {
				SelveLin.AccountFriendInfo useFriend = new SelveLin.AccountFriendInfo (string.Empty, 0, string.Empty, SelveLin.CharacterName.None, 0, 0, 0, 0, 0, SelveLin.FriendRelationShipType.None);

				GameDataManager.Instance.IsRandomFriend = false;
				
				if(listItemIndex == -1) {
					if (m_randomFriendInfo.FriendAccountSeq != string.Empty) {
						GameDataManager.Instance.IsRandomFriend = true;
						useFriend = m_randomFriendInfo;
						
						UserDataManager.Instance.SetRandomFriend(useFriend.FriendAccountSeq, useFriend.Nickname);
					}
				}
				else {
					useFriend = m_friendInfoList[listItemIndex];
				}
				
				if(useFriend.FriendAccountSeq != string.Empty) {
					GameDataManager.Instance.IsUseFriend = false;
					GameDataManager.Instance.FriendAccountSeq = useFriend.FriendAccountSeq;
					GameDataManager.Instance.FriendNickname = useFriend.Nickname;
					GameDataManager.Instance.FriendCharID = CharacterUtility.ConvertCharacterNameToIndex(useFriend.SelectedCharacter);
					GameDataManager.Instance.FriendCharGrade = useFriend.CharRefineGrade;
					GameDataManager.Instance.FriendClothID = useFriend.ClothID;
					GameDataManager.Instance.FriendRuneID = useFriend.RuneID;
					GameDataManager.Instance.FriendRuneRefineLevel = useFriend.FriendRuneLevel;
					GameDataManager.Instance.FriendRuneGrade = useFriend.FriendRuneGrade;
				}
			}
			else {
				GameDataManager.Instance.IsUseFriend = false;
				GameDataManager.Instance.IsRandomFriend = false;
				GameDataManager.Instance.FriendAccountSeq = string.Empty;
				GameDataManager.Instance.FriendNickname = string.Empty;
				GameDataManager.Instance.FriendCharID = 0;
				GameDataManager.Instance.FriendCharGrade = 0;
				GameDataManager.Instance.FriendClothID = 0;
				GameDataManager.Instance.FriendRuneID = 0;
			}
			
			for(int i=0; i<Button_ItemList.Length; ++i) {
				if (Button_ItemList[i].IsSelected()) {
					int itemID = m_usableItemInfoList[i].ID;
					
					if (itemID > 0) {
						GameDataManager.Instance.AddUsingItem(itemID);
						
						// 텝조이 아이템 사용 트래킹
						string itemName = DBManager.Instance.GetItemInfoByID(itemID).Name;
						TapjoyDelegator.TrackEvent("아이템", "사용", GameDataManager.Instance.ZoneNumber.ToString() + "-" + GameDataManager.Instance.StageNumber.ToString(), itemName);
					}
				}
			}
			
			// 친구 호출 상태 갱신
			UserDataManager.Instance.SetUseWaitingFriend((m_stagePlayDiamond > 0));
			
			Button_PrevPage.SetEnable(false);
			Button_NextPage.SetEnable(false);
			
			foreach (BaseUIButton button in Button_FriendList) {				
				if (button.IsSelected()) {
					button.collider.isTrigger = true;
				}
				else {
					button.SetEnable(false);
				}
			}
			
			foreach (BaseUIButton button in Button_ItemList) {				
				if (button.IsSelected()) {
					button.collider.isTrigger = true;
				}
				else {
					button.SetEnable(false);
				}
			}
			
			DispatchEvent(new GameEvent("game start", this.gameObject));
		}
		else {
			DispatchEvent(new BaseEvent("cancel", this.gameObject));
		}
	}

	private void onConfirmMessagePanel(BaseEvent _event) {
		this.Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePanel);
		this.Panel_MessagePopup.Dismiss();
		
		Button_Close.SetEnable(true);
		Button_GameStart.SetEnable(true);
		
		updateUI();
	}

	private void onSelectedFriendButtons(BaseEvent _event) {
		GameObject target = _event.GetTarget();
		int exceptionType = -1;
				
		for (int i=0; i<Button_FriendList.Length; ++i) {
			if (target == Button_FriendList[i].gameObject) {
				exceptionType = m_currentPageIndex * Button_FriendList.Length + i;
				break;
			}
		}
		
		if (exceptionType >= 0) {
			m_selectedFriendIndex = exceptionType;
		
		
			// 비용 갱신
			int consumeGold = calcStageConsumeGoods() + m_selectedItemsGold;
			int consumeDiamond = 0;
			
			m_isSelectedRandomFriend = false;
			if(m_selectedFriendIndex == 1 && m_randomFriendInfo.FriendAccountSeq != string.Empty) {
				int addGold = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
				if (UserDataManager.Instance.GetLevel() <= 10) addGold = Mathf.FloorToInt(addGold * 0.2f);
				else if (UserDataManager.Instance.GetLevel() <= 20) addGold = Mathf.FloorToInt(addGold * 0.5f);
				
				consumeGold += addGold;
				m_isSelectedRandomFriend = true;
			}
			
			if (((m_randomFriendInfo.FriendAccountSeq != string.Empty) && m_selectedFriendIndex >= 2) || ((m_randomFriendInfo.FriendAccountSeq == string.Empty) && (m_selectedFriendIndex >= 1))) {
				int selectedFriendIndex = m_selectedFriendIndex - ((m_randomFriendInfo.FriendAccountSeq != string.Empty) ? 2 : 1);

				// 친구 대기 시간 설정
				if(selectedFriendIndex >= 0 && DateTime.Compare(DateTime.Now, m_friendInfoList[selectedFriendIndex].UseableDateTime) < 0) {					
					consumeDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;
				}
			}
			
			updateFriendPage ();
			updateStartButton(consumeGold, 0, consumeDiamond);
		}	
	}
	
	private void onSelectedFriendPagingButtons(BaseEvent _event) {
		GameObject target = _event.GetTarget();		
		bool doUpdate = false;
				
		if (m_currentPageIndex > 0 && Button_PrevPage.gameObject == target) {
			m_currentPageIndex -= 1;
			doUpdate = true;
		}

		if (m_currentPageIndex < m_totalPageCount - 1 && Button_NextPage.gameObject == target) {
			m_currentPageIndex += 1;
			doUpdate = true;
		}

		if (doUpdate) {
			updateFriendPage();
		}
	}

	private void onSelectedItemButtons(BaseEvent _event) {
		// 아이템 선택하면 클릭한 아이템 사용 여부 체크 하고 보유한 숫자 내림.
		GameObject target = _event.GetTarget();
		
		int itemIndex = -1;
		for (int i=0; i<Button_ItemList.Length; ++i) {
			if (target == Button_ItemList[i].gameObject) {
				itemIndex = i;
				break;
			}
		}
		
		bool doUpdate = true;
		if (itemIndex >= 0) {
			int itemID = m_usableItemInfoList[itemIndex].ID;
			
			SelveLin.ItemInfo itemInfo =  DBManager.Instance.GetItemInfoByID(itemID);
			string costGold = (DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold > 0) ? string.Format("{0:0,0}", DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold) : "0";
			string desc = "<" + itemInfo.Name + "(" + costGold + ")>\n" + itemInfo.Desc;

			// 레이저 아이템을 체크하는 경우.
			if(itemInfo.ID == 10014) {
				int zone = UserDataManager.Instance.GetClearLastZoneNumber();
				if (UserDataManager.Instance.GetClearStageInfo(zone, 3).StarCount == DBManager.Instance.GetStageInfoList(zone, 3).Count) {
					zone += 1;
				}
				
				if(zone - 1 > DBManager.Instance.GetStageInfoByID (m_stageID).Zone) {
					doUpdate = false;
				}
				
				// 체크를 풀어준다.
				if(!doUpdate) {
					Button_ItemList[itemIndex].SetSelected(false);
				}
			}
			
			// 체크된 아이템 가격 갱신
			m_selectedItemsGold = 0;
			
			for(int i=0; i<Button_ItemList.Length; ++i) {
				if (i != itemIndex && Button_ItemList[i].IsSelected()) {
					int tempItemID = m_usableItemInfoList[i].ID;
					
					// 구매한 아이템이 없다면...
					if (UserDataManager.Instance.GetItemCountByID(tempItemID) < 1) {
						m_selectedItemsGold += DBManager.Instance.GetStoreInfoByItemID(tempItemID).CostGold;
					}
				}
			}
			
			// 구매한 아이템이 없다면...
			if (UserDataManager.Instance.GetItemCountByID(itemID) < 1) {
				if(Button_ItemList[itemIndex].IsSelected() == false) {
					m_selectedItemsGold += DBManager.Instance.GetStoreInfoByItemID(itemID).CostGold;
				}
			}
			// 구매한 아이템이 있다면...
			else if (doUpdate) {
				int itemCount = UserDataManager.Instance.GetItemCountByID(itemID);
				
				if(Button_ItemList[itemIndex].IsSelected() == false) {
					itemCount -= 1;
				}
				
				GUIText_ItemCountList[itemIndex].SetText(itemCount.ToString());
			}
				
			int consumeGold = calcStageConsumeGoods() + m_selectedItemsGold;
			
			if (m_isSelectedRandomFriend) {
				int addGold = GameVariables.CONSUME_GOLD_BY_RANDOM_FRIEND;
				if (UserDataManager.Instance.GetLevel() <= 10) addGold = Mathf.FloorToInt(addGold * 0.2f);
				else if (UserDataManager.Instance.GetLevel() <= 20) addGold = Mathf.FloorToInt(addGold * 0.5f);
				
				consumeGold += addGold;
			}
			
			int consumeDiamond = 0;
			if (((m_randomFriendInfo.FriendAccountSeq != string.Empty) && m_selectedFriendIndex >= 2) || ((m_randomFriendInfo.FriendAccountSeq == string.Empty) && (m_selectedFriendIndex >= 1))) {
				int selectedFriendIndex = m_selectedFriendIndex - ((m_randomFriendInfo.FriendAccountSeq != string.Empty) ? 2 : 1);
				
				if(DateTime.Compare(DateTime.Now, m_friendInfoList[selectedFriendIndex].UseableDateTime) < 0) {
					consumeDiamond = GameVariables.CONSUME_DIAMOND_BY_WAITING_FRIEND;
				}
			}
			
			updateStartButton(consumeGold, 0, consumeDiamond);
			
			GUIText_ItemDesc.SetVisible(true);
			GUIText_ItemDesc.SetText(desc);
			
			DispatchEvent(new TutorialEvent("finish scene", this.gameObject, SelveLin.TileType.Normal));
		}
		
		// 구매할 수 없는 아이템을 선택한경우..
		// 잠금 처리만 해준다.
		if(doUpdate == false) {
			Button_GameStart.SetEnable(false);
			Button_Close.SetEnable(false);
			Button_PrevPage.SetEnable(false);
			Button_NextPage.SetEnable(false);
			
			foreach (BaseUIButton button in Button_ItemList) {				
				button.SetEnable(false);
			}
			
			foreach (BaseUIButton button in Button_FriendList) {				
				button.SetEnable(false);
			}
			
			GUIText_ItemDesc.SetVisible(false);
			
			foreach (GUITextDelegator text in GUIText_FriendNameList) {
				text.SetVisible(false);
			}

			foreach (GUITextDelegator text in GUIText_FriendRemainTimeList) {
				text.SetVisible(false);
			}
			
			foreach (GUITextDelegator text in GUIText_FriendCharGradeList) {
				text.SetVisible(false);
			}
			
			string stringMessage = StringManager.Instance.GetData(188);

			this.Panel_MessagePopup.SetMessage(stringMessage, string.Empty, true, false);
			this.Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePanel);
			this.Panel_MessagePopup.BringIn();
		}
	}

	private void onErrorNetwork (BaseEvent _event) {
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork ();
	}
	
	private void onCompleteReveivePrepareData (BaseEvent _event) {
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReveivePrepareData);
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetPrepareMode");
		if ( WebManager.Instance.GetHashtableResultData() == null || errorCode == 0 || errorCode == -1) {				
			ArrayList friends = WebResultFactory.CreatePrepareData (WebManager.Instance.GetHashtableResultData(), SelveLin.GameMode.Stage);
			
			List<SelveLin.AccountFriendInfo> temp = friends[0] as List<SelveLin.AccountFriendInfo>;
			m_randomFriendInfo = new SelveLin.AccountFriendInfo (string.Empty, 0, string.Empty, SelveLin.CharacterName.None, 0, 0, 0, 0, 0, SelveLin.FriendRelationShipType.None);
			if(temp.Count > 0) {
				if(temp[0].FriendAccountSeq != string.Empty) {
					m_randomFriendInfo = temp[0];
				}
			}
			m_friendInfoList = friends[1] as List<SelveLin.AccountFriendInfo>;
			
			if(friends[2] is Dictionary<string, object>) {
				Dictionary<string, object> dic = friends[2] as Dictionary<string, object>;
				m_remainFriendCount = (int)dic["freeremain"];
				m_diaCountByUseFriend = (int)dic["diafriend"];
			}
		}
		else {
			if (errorCode == (int)WebErrorCode.MESSAGE) {
				string errMessage = WebResultFactory.GetErrorMessage (WebManager.Instance.GetHashtableResultData(), "tGetPrepareMode");
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errMessage);
			}
		}
		
		int totalCount = 1;
		if (m_randomFriendInfo.FriendAccountSeq != string.Empty) totalCount += 1;
		totalCount += m_friendInfoList.Count;
		
		m_totalPageCount = Mathf.CeilToInt(totalCount / (float)Button_FriendList.Length);
		
		Panel_DataLoading.Dismiss();
		
		updateUI ();
		base.bringInEnded ();
	}
}
