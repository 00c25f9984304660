/*
 * Runs a mailbox: when bring-in ends it requests the mail list from the server, shows it in pages
 * of Panel_LetterItemList.Length items, and lets each item's confirm button claim that mail. Each
 * request subscribes handlers on the shared WebManager before sending, and the handler removes
 * them. The close and confirm buttons stay disabled while a request is pending. A claim result may
 * show a warning popup first; syncData then applies the reward when m_isToSync is set and always
 * calls syncServer, so each claim ends with the list being fetched again.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

public class LetterPanel : BasePanel
{
    //-----------------------------------------------------------------
    //member variables..
    public GameObject Selector_Paging;
    public AlarmableUIButton Button_Letter;
    public BaseUIButton Button_PrevPage;
    public BaseUIButton Button_NextPage;
    public BaseUIButton[] Button_ConfirmList;
    public LetterItemPanel[] Panel_LetterItemList;
    public GUITextDelegator GUIText_Description;
    public GUITextDelegator GUIText_Count;
    public GUITextDelegator GUIText_Paging;
    public MessagePopupPanel Panel_MessagePopup;
    public DataLoadingPanel Panel_Loading;
    /// <summary>
    /// Set by onCompleteReceiveMail when the claimed reward should be applied locally; syncData
    /// consumes and clears it.
    /// </summary>
    private bool m_isToSync;
    /// <summary>
    /// While true and mail remains, the close button stays disabled after each list load, so the
    /// player has to claim mail.
    /// </summary>
    private bool m_isTutorial;
    private int m_currentPageIndex;
    /// <summary>
    /// 0 when the list is empty; otherwise the mail count divided by the slot count, rounded up.
    /// </summary>
    private int m_totalPageCount;
    /// <summary>
    /// Absolute index of the mail being claimed; syncData reads it after the server replies and
    /// before the list is fetched again.
    /// </summary>
    private int m_selectedMailIndex;
    /// <summary>
    /// Parsed claim result, kept so syncData can still run after the warning popup is confirmed.
    /// </summary>
    private AccountGoodsInfo m_goodsInfo;
    private List<MailInfo> m_mailInfoList;
    //-----------------------------------------------------------------
    //public methods..
    public void CheckTutorial(bool _isTutorial)
    {
        m_isTutorial = _isTutorial;
    }
    public int GetRemainLetterCount()
    {
        int count = 0;
        // Null and empty lists both give 0.
        if (m_mailInfoList != null && m_mailInfoList.Count > 0)
        {
            count = m_mailInfoList.Count;
        }
        return count;
    }
    public void HideText()
    {
        // Hides item contents without dismissing the item panels, so ShowText can bring them back.
        foreach (LetterItemPanel panel in Panel_LetterItemList)
        {
            panel.DisableUIs();
        }
        GUIText_Paging.SetVisible (false);
        GUIText_Description.SetVisible (false);
    }
    public void ShowText()
    {
        GUIText_Paging.SetVisible (true);
        GUIText_Description.SetVisible (true);

        int count = m_mailInfoList.Count;
        // Only as many slots as there are mails are re-enabled, capped at the slot count and
        // counted from the first slot.
        if (count > Panel_LetterItemList.Length)
        {
            count = Panel_LetterItemList.Length;
        }

        for (int i = 0; i < count; i++)
        {
            Panel_LetterItemList[i].EnableUIs();
        }
    }

    //-----------------------------------------------------------------
    //common methods..
    protected override void initialize()
    {
        base.initialize();

        // Both panels are looked up by scene object name, replacing any inspector assignment.
        Panel_Loading = GameObject.Find ("Panel_DataLoading").GetComponent<DataLoadingPanel>();
        Panel_MessagePopup = GameObject.Find ("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
        
        GUIText_Description.SetText("* " + StringManager.Instance.GetData(57));
        // This placeholder is overwritten with "x N" by updateLetterInfo once the list loads.
        GUIText_Count.SetText("00/30");
        
        m_currentPageIndex = 0;
        m_isTutorial = false;
        m_isToSync = false;
        m_mailInfoList = new List<MailInfo>();

        disableUIs();
        
    }
    protected override void bringInEnded()
    {
        Button_PrevPage.AddEventListener("selected", onSelectedPagingButtons);
        Button_NextPage.AddEventListener("selected", onSelectedPagingButtons);

        // base.bringInEnded is not called here; onCloseDataLoadingPanel calls it after a
        // successful list load.
        syncServer();
    }
    protected override void dismissStart()
    {
        Button_PrevPage.RemoveEventListener("selected", onSelectedPagingButtons);
        Button_NextPage.RemoveEventListener("selected", onSelectedPagingButtons);

        disableUIs();
        
        base.dismissStart();
    }
    //-----------------------------------------------------------------
    //private methods..
    //UI object객체 가리기..
    private void disableUIs()
    {
        foreach (BasePanel panel in Panel_LetterItemList)
        {
            // Dismissing each item runs its own dismissStart, which removes its confirm listener
            // and hides its texts.
            panel.Dismiss ();
        }
        Button_PrevPage.SetEnable (false);
        Button_NextPage.SetEnable (false);
        
        GUIText_Description.SetVisible (false);
        GUIText_Count.SetVisible (false);
        GUIText_Paging.SetVisible (false);
    }
    private void syncServer()
    {
        foreach (LetterItemPanel panel in Panel_LetterItemList)
        {
            // Confirm and close buttons are locked before the request, so no further claim can be
            // sent and the panel cannot be closed while waiting.
            panel.SetEnableConfirmButton (false);
        }
        Button_Close.SetEnable (false);

        // Without connectivity, no request is sent and the loading panel is not shown; the popup
        // manager reports the network failure instead.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Panel_Loading.BringIn();
            // Listeners go on the shared WebManager before sending, and each handler removes its
            // own pair when it runs.
            WebManager.Instance.AddEventListener ("network error", onErrorNetwork);
            WebManager.Instance.AddEventListener ("complete", onCompleteReceiveData);
            WebManager.Instance.SendToWeb (WebPacketFactory.CreateGetMailBoxList(UserDataManager.Instance.GetAccountSeq(), 
                                                                                 UserDataManager.Instance.GetCertificationKey()), false, false);
        }
        else
        {
            WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
    }
    private void updateLetterInfo()
    {
        string count = string.Empty;
        if (m_mailInfoList == null ||
            m_mailInfoList.Count < 1)
        {
            count = "0";
            m_totalPageCount = 0;
        }
        else
        {
            // The "##" custom format prints no digits for zero, which is why an empty list takes
            // the branch above and shows "0" explicitly; 7 mails give "x 7".
            count = string.Format("{0:##}", m_mailInfoList.Count);
        }
        GUIText_Count.SetText ("x " + count);
        
        GUIText_Description.SetVisible (true);
        GUIText_Count.SetVisible (true);
        
        Button_PrevPage.SetEnable (false);
        Button_NextPage.SetEnable (false);
        
        // Prev is enabled only past the first page and next only before the last. Page index 1 of
        // 3 enables both, and an empty list (0 pages) enables neither.
        if (m_currentPageIndex > 0)
        {
            Button_PrevPage.SetEnable (true);
        }
        if (m_currentPageIndex < m_totalPageCount - 1)
        {
            Button_NextPage.SetEnable (true);
        }
        if (!GUIText_Paging.IsVisible ())
        {
            GUIText_Paging.SetVisible (true);
        }
        
        string paging = string.Empty;
        // With no pages, the label is set to empty text.
        if (m_totalPageCount > 0)
        {
            paging = (m_currentPageIndex + 1).ToString () + " / " + m_totalPageCount.ToString ();        
        }
        GUIText_Paging.SetText (paging);
        for (int i = 0; i < Panel_LetterItemList.Length; i++)
        {
            // Slot to list index: with four slots, page index 2 makes slot 1 show mail 9.
            int listIndex = i + Panel_LetterItemList.Length * m_currentPageIndex;
            if (m_mailInfoList.Count <= listIndex)
            {
                // Slots with no mail on this page lose their listener and are dismissed. Filled
                // slots get data, an enabled confirm button, a listener and a bring-in.
                Panel_LetterItemList[i].RemoveEventListener("selected", onSelectedLetterItems);
                Panel_LetterItemList[i].Dismiss();
            }
            else
            {
                Panel_LetterItemList[i].SetData(m_mailInfoList[listIndex]);
                Panel_LetterItemList[i].SetEnableConfirmButton (true);
                Panel_LetterItemList[i].AddEventListener ("selected", onSelectedLetterItems);
                Panel_LetterItemList [i].BringIn ();
            }
        }
    }
    //EVENT METHODS..
    private void onSelectedPagingButtons(BaseEvent _event)
    {
        GameObject target = _event.GetTarget();
        
        bool isNextStep = false;
        // The pressed button is found by comparing the event target with each button's GameObject.
        // A press at either end of the page range changes nothing and skips the refresh.
        if (target == Button_PrevPage.gameObject)
        {
            if (m_currentPageIndex > 0)
            {
                m_currentPageIndex -= 1;
                isNextStep = true;
            }
        }
        else if (target == Button_NextPage.gameObject)
        {
            if (m_currentPageIndex < m_totalPageCount - 1)
            {
                m_currentPageIndex += 1;
                isNextStep = true;
            }
        }
        if (isNextStep)
        {
            updateLetterInfo();        
        }
    }
    private void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener ("network error", onErrorNetwork);
        // RemoveAllEventListener clears every listener on WebManager, including the "complete"
        // handler of whichever request was pending, so no late result is processed.
        WebManager.Instance.RemoveAllEventListener ();
        
        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork ();
    }
	
    private void onCompleteReceiveData(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener ("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener ("complete", onCompleteReceiveData);
        
        // Result data is read under the "tGetMailBoxList" key; a null result or any nonzero code
        // counts as a failure.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetMailBoxList", 0);
        if (WebManager.Instance.GetHashtableResultData() == null || errorCode != 0)
        {
            // A MESSAGE code shows the server's own text as a warning. Any other code shows entry
            // 143 with %v replaced by the code, and confirming that popup quits the application.
            if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string errormessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetMailBoxList", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel (errormessage);
                Panel_Loading.Dismiss ();
            }
            else
            {
                m_isToSync = false;
                Panel_Loading.Dismiss ();
                string errorMessage = StringManager.Instance.GetData (143).Replace ("%v", errorCode.ToString());
                Panel_MessagePopup.AddEventListener ("confirm", onConfirmWarningMessageToQuit);
                Panel_MessagePopup.SetMessage (errorMessage, string.Empty, true, false);
                Panel_MessagePopup.BringIn ();
            }
        }
        else 
        {
            // Each successful load replaces the list, recomputes the page count rounding up (9
            // mails over 4 slots give 3) and returns to the first page.
            m_mailInfoList = WebResultFactory.CreateMailBoxInfoList (WebManager.Instance.GetHashtableResultData());
            
            //총 페이지 수..
            m_totalPageCount = Mathf.CeilToInt ((float)m_mailInfoList.Count / (float)Panel_LetterItemList.Length);
            //현재 페이지 수..
            m_currentPageIndex = 0;
            // Any remaining mail turns on the alarm on both this panel's letter button and the
            // world map's letter button; an empty list turns both off.
            bool isAlarm = false;
            if (m_mailInfoList.Count > 0)
            {
                isAlarm = true;
            }
            Button_Letter.SetAlram (isAlarm, true);
            WorldMapGUIManager.Instance.SetLetterButtonAlarm (isAlarm);
            
            // The close listener is attached before Dismiss, so the deferred base bring-in in
            // onCloseDataLoadingPanel follows the loading panel's close.
            Panel_Loading.AddEventListener ("close", onCloseDataLoadingPanel);
            Panel_Loading.Dismiss ();

            updateLetterInfo();
        }
        // "update" is dispatched after success and failure alike.
        DispatchEvent (new BaseEvent ("update", this.gameObject));
    }
    private void onCloseDataLoadingPanel(BaseEvent _event)
    {
        Panel_Loading.RemoveEventListener ("close", onCloseDataLoadingPanel);

        base.bringInEnded();
        Button_Close.SetEnable (true);
        
        // In tutorial mode the close button is locked again while any mail remains.
        if(m_isTutorial && m_mailInfoList.Count > 0)
        {
            Button_Close.SetEnable (false);
        }       
    }
    private void onSelectedLetterItems(BaseEvent _event)
    {
        GameObject target = _event.GetTarget();
        int index = -1;
        // Finds the slot that raised "selected" and converts it to an absolute index; a target
        // matching no slot leaves -1, and nothing happens.
        for (int i = 0; i < Panel_LetterItemList.Length; ++i)
        {
            if (Panel_LetterItemList[i].gameObject == target)
            {
                index = i + Panel_LetterItemList.Length * m_currentPageIndex;
                break;
            }
        }
        if (index >= 0)
        {
            foreach (LetterItemPanel panel in Panel_LetterItemList)
            {
                panel.SetEnableConfirmButton (false);
            }
            Button_Close.SetEnable (false);
            
            Panel_Loading.BringIn();
            // Stored before sending so syncData knows which mail was claimed once the reply
            // arrives.
            m_selectedMailIndex = index;
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                WebManager.Instance.AddEventListener ("network error", onErrorNetwork);
                WebManager.Instance.AddEventListener ("complete", onCompleteReceiveMail);
                // The request names the mail by its Seq from the list as currently loaded.
                WebManager.Instance.SendToWeb (WebPacketFactory.CreateGetReceiveMail(UserDataManager.Instance.GetAccountSeq(), 
                                                                                     UserDataManager.Instance.GetCertificationKey(), 
                                                                                     m_mailInfoList[index].Seq), false, false);
            }
            else
            {
                WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
    }
    private void onCompleteReceiveMail(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener ("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener ("complete", onCompleteReceiveMail);
        
        
        
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetReceiveMail", 0);
        // && binds tighter than ||, so this reads as: no result, or a code other than 0, -1, -2
        // and -3. Those four codes are handled below as outcomes rather than failures.
        if (WebManager.Instance.GetHashtableResultData() == null || errorCode != 0 && errorCode != -1 && errorCode != -2 && errorCode != -3)
        {
            // Failure handling mirrors onCompleteReceiveData, including quitting the application
            // after the generic error popup.
            if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string errormessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetReceiveMail", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel (errormessage);
                Panel_Loading.Dismiss ();
            }
            else
            {
                Panel_Loading.Dismiss ();
                string errorMessage = StringManager.Instance.GetData (143).Replace ("%v", errorCode.ToString());
                Panel_MessagePopup.AddEventListener ("confirm", onConfirmWarningMessageToQuit);
                Panel_MessagePopup.SetMessage (errorMessage, string.Empty, true, false);
                Panel_MessagePopup.BringIn ();
            }
        }
        else
        {
            // Goods are parsed for every handled code, because the RewardID of a refused claim can
            // still change the message shown.
            m_goodsInfo = WebResultFactory.CreateAccountInfoList (WebManager.Instance.GetHashtableResultData(), "tGetReceiveMail");
            
            string warningMessage = string.Empty;
            // For -1 and -2, the list UI is torn down and entry 171 is shown. Two specific
            // RewardIDs instead show entry 193, filled with the item name and a GameVariables cap,
            // and set m_isToSync so the reward is still applied after confirmation.
            if (errorCode == -1 || errorCode == -2)
            {
                //Seq가 -1이면 보상을 받을 수 없다고 표시..
                //Seq가 -2이면 이미 수령했다고 표시..
                m_isToSync = false;
                Panel_Loading.Dismiss ();
                disableUIs ();
                Button_Close.SetEnable (false);
                
                warningMessage = StringManager.Instance.GetData (171);
                if(m_goodsInfo.RewardID == 10003)
                {
                    int resultValue = GameVariables.MAX_STAR_COUNT;       
                    warningMessage = StringManager.Instance.GetData(193).Replace("%v1", DBManager.Instance.GetItemInfoByID(m_goodsInfo.RewardID).Name).Replace("%v2", resultValue.ToString());
                    m_isToSync = true;
                }
                else if(m_goodsInfo.RewardID == 10004)
                {
                    int resultValue = GameVariables.MAX_FRIEND_POINT;                                    
                    warningMessage = StringManager.Instance.GetData(193).Replace("%v1", DBManager.Instance.GetItemInfoByID(m_goodsInfo.RewardID).Name).Replace("%v2", resultValue.ToString());
                    m_isToSync = true;
                }
                
            }
            else if (errorCode == -3)
            {
                //Seq가 -3이면 여유 Inventory 부족을 표시..
                m_isToSync = false;
                Panel_Loading.Dismiss ();
                disableUIs ();
                Button_Close.SetEnable (false);
                
                // Entry 190 is shown and m_isToSync stays false, so confirming only fetches the
                // list again.
                warningMessage = StringManager.Instance.GetData (190);
            }
            else if (errorCode == 0)
            {
                // A clean claim shows no popup and goes straight to syncData.
                m_isToSync = true;
            }
            
            
            // With a message pending, syncData waits for the popup's confirm; either way the flow
            // ends in syncServer.
            if (warningMessage != string.Empty)
            {
                Panel_MessagePopup.SetMessage (warningMessage, string.Empty, true, false);
                Panel_MessagePopup.AddEventListener ("confirm", onConfirmWarningMessage);
                Panel_MessagePopup.BringIn ();
            }
            else
            {
                syncData(m_goodsInfo);
            }
        }
    }
    private void syncData(AccountGoodsInfo _goodsInfo)
    {
        if (m_isToSync)
        {
            // Read first, because syncServer below replaces the list and the stored index would no
            // longer match it.
            MailInfo mailInfo = m_mailInfoList [m_selectedMailIndex];
            
            while (m_mailInfoList.Count < 0)
            {
                m_mailInfoList.RemoveAt (0);
            }
            
            // Server-reported gold, diamond and star values of zero or less fall back to the
            // locally stored counts.
            int currentGold = _goodsInfo.Gold;
            if (currentGold <= 0)
            {
                currentGold = UserDataManager.Instance.GetGoldCount();
            }
            
            int currentDiamond = _goodsInfo.Diamond;
            if (currentDiamond <= 0)
            {
                currentDiamond = UserDataManager.Instance.GetDiamondCount();
            }
            
            int currentStar = _goodsInfo.Star;
            if (currentStar <= 0)
            {
                currentStar = UserDataManager.Instance.GetStarCount();
            }
            
            int changingGold = 0;
            int changingDiamond = 0;
            int changingStar = 0;
            
            int rewardID = _goodsInfo.RewardID;
            // A RewardID of zero or less falls back to the mail's own ItemID.
            if (rewardID <= 0)
            {
                rewardID = mailInfo.ItemID;
            }
            
            //아이템의 종류..
            ItemCategory itemCategory = ItemUtility.GetItemCategoryByItemID(rewardID);
            // 보상받아야할 RewardInfo..
            RewardInfo rewardInfo = new RewardInfo(0f, -1, 0, -1, RuneGrade.C);
            rewardInfo.RewardID = rewardID;
            rewardInfo.Count = mailInfo.Count;
            // Count defaults to the mail's count, but runes take count, grade and Seq from the
            // server result instead.
            if(itemCategory == ItemCategory.Rune)
            {
                rewardInfo.Count = _goodsInfo.RewardCount;	
                rewardInfo.Grade = _goodsInfo.RuneClass;	
                rewardInfo.Seq = _goodsInfo.Seq;
            }
            // The mail title is passed along with the Letter getting type.
            ItemUtility.ProcessGettingReward(rewardInfo, RewardGettingType.Letter, mailInfo.Title);
            
            if (currentStar > GameVariables.MAX_STAR_COUNT)
            {
                changingStar -= (currentStar - GameVariables.MAX_STAR_COUNT);
                currentStar = GameVariables.MAX_STAR_COUNT;
            }
            
            // Locally stored counts are overwritten with the values computed above.
            UserDataManager.Instance.SetGoldCount(currentGold - changingGold);
            UserDataManager.Instance.SetDiamondCount(currentDiamond - changingDiamond);
            UserDataManager.Instance.SetStarCount(currentStar - changingStar);
            
            if (changingGold > 0)
            {
                WorldMapGUIManager.Instance.ChangeGold (changingGold);
            }
            else if (changingDiamond > 0)
            {
                WorldMapGUIManager.Instance.ChangeDiamond (changingDiamond);
            }
            else if (changingStar > 0)
            {
                WorldMapGUIManager.Instance.ChangeStar (changingStar);
            }
            // Cleared so that a later syncData call without a new claim result applies nothing.
            m_isToSync = false;
        }
        // Runs whether or not a reward was applied, so the mailbox is always fetched again after a
        // claim.
        syncServer();
    }
    private void onConfirmWarningMessage(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener ("confirm", onConfirmWarningMessage);
        Panel_MessagePopup.Dismiss ();
        syncData (m_goodsInfo);
    }
    private void onConfirmWarningMessageToQuit(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener ("confirm", onConfirmWarningMessageToQuit);
        Panel_MessagePopup.Dismiss ();
        
        // Reached only from the generic error popups, so those errors end the application.
        Application.Quit();
    }
    
    private void onCompleteTransferAchievements(bool _isSuccess)
    {
        Debug.Log ("***** Achievement Transfer " + _isSuccess);
    }
}
