/*
 * Runs a gacha draw screen where the player spends friend points or diamonds for random rewards.
 * When the panel comes in, it asks the web for the current currency balances, unless the account
 * is the "LocalTest" one. The reply handler then calls initializeUIs, which shows the balances,
 * wires the three buttons and finishes the base bring-in. Pressing a button checks the balance,
 * locks the UI and sends a gacha request. A successful reply starts processGachaAnimation, which
 * shows the spending and plays the GachaMon animation; onCompleteAnimation then grants each reward
 * and restores the UI. The fields m_useDiamond, m_useDiamondCount and m_rewardInfoList carry the
 * chosen draw from the button handler through the web reply to the animation handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GachaPanel : BasePanel
{
	// Public변수
    public GachaMon Animation_GachaMon;

    public SimpleSprite Image_FriendPointBackground;
    public SimpleSprite Image_DiamondBackground;
    
    public BaseUIButton Button_Normal;
    public BaseUIButton Button_Premium;
    public BaseUIButton Button_PremiumX5;
    public GUITextDelegator GUIText_FriendPoint;
    public GUITextDelegator GUIText_Diamond;
    
    public SpriteText Text_NormalButton;
    public SpriteText Text_PremiumButton;
    public SpriteText Text_PremiumX5Button;
    
    public DataLoadingPanel Panel_DataLoading;
    public MessagePopupPanel Panel_MessagePopup;
    
    // 소비 재화.
    private const int GACHA_FRIEND_POINT = 100;
    /// <summary>
    /// A single diamond draw costs 5, but the five-draw costs 20 rather than 5 x 5 = 25.
    /// </summary>
    private const int GACHA_DIAMOND = 5;
    private const int GACHA_DIAMOND_X5 = 20;
    
    // Private변수
    private bool m_useDiamond;
    /// <summary>
    /// Number of draws in the current request, either 1 or 5; friend point draws are always 1. It
    /// also selects the diamond cost in processGachaAnimation and the reward label in
    /// onCompleteAnimation.
    /// </summary>
    private int m_useDiamondCount;
    /// <summary>
    /// Rewards of the current draw, replaced by the server result or appended to in LocalTest mode,
    /// and reset to empty in initializeUIs.
    /// </summary>
    private List<SelveLin.RewardInfo> m_rewardInfoList;
        
    protected override void initialize()
    {
        base.initialize();
        
        // Both references are looked up by object name and override any inspector value, so the
        // scene needs objects named exactly like this.
        this.Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
        this.Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
        
        // 변수 설정.
        m_useDiamond = false;
        // Defaults to one draw until a button sets the count.
        m_useDiamondCount = 1;
        m_rewardInfoList = new List<SelveLin.RewardInfo>();
        
        // The button labels show the cost, e.g. "100 P" for the friend point draw and "20" for the
        // five-draw.
        Text_NormalButton.Text = GACHA_FRIEND_POINT.ToString() + " P";
        Text_PremiumButton.Text = GACHA_DIAMOND.ToString();
        Text_PremiumX5Button.Text = GACHA_DIAMOND_X5.ToString();
        
        // Everything stays disabled and hidden until currency data arrives and initializeUIs runs.
        disableUIs();
    }
    
    protected override void bringInStart()
    {        
        base.bringInStart();
    }
    
    /// <summary>
    /// base.bringInEnded is not called here; initializeUIs calls it once the balances are known, so
    /// the panel finishes opening only after loading. With no network, the UI stays disabled behind
    /// the discard popup.
    /// </summary>
    protected override void bringInEnded()
    {
        // 닫기 버튼 비활성화.
        Button_Close.SetEnable(false);
        
        // 계정 정보 가져오기.
        if(UserDataManager.Instance.GetAccountSeq() == "LocalTest") this.initializeUIs();
        else if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // 데이터로딩 이펙트.
            Panel_DataLoading.BringIn();
            // 네트워크 이벤트 등록.
            WebManager.Instance.AddEventListener("network error", onErrorNetwork);
            // Both listeners are removed again in the reply handlers, so a later WebManager
            // "complete" does not reach this handler.
            WebManager.Instance.AddEventListener("complete", onCompleteReceiveGoodsData);
            // 웹 요청 보내기.
            WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetCurrency(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey()));
        }
        else WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }
    
    /// <summary>
    /// Removes the button listeners added in initializeUIs, so reopening the panel does not stack
    /// duplicate handlers.
    /// </summary>
    protected override void dismissStart()
    {
        // 리소스 릴리즈 이벤트 등록 해제.
        Button_Normal.RemoveEventListener("selected", onSelectedButtons);
        Button_Premium.RemoveEventListener("selected", onSelectedButtons);
        Button_PremiumX5.RemoveEventListener("selected", onSelectedButtons);
        
        // UI 비활성화.
        disableUIs();
        
        base.dismissStart();
    }
    
	///////////////////////////////////////////////////////////////////////
    // UI 켜고 끄기.
    ///////////////////////////////////////////////////////////////////////
    private void disableUIs()
	{
        // Only disables the buttons without hiding them; processGachaAnimation is what hides them
        // during the animation.
        Button_Normal.SetEnable(false);
        Button_Premium.SetEnable(false);
        Button_PremiumX5.SetEnable(false);
        
        GUIText_FriendPoint.SetVisible(false);
        GUIText_Diamond.SetVisible(false);
        
        Text_NormalButton.gameObject.SetActive(false);
        Text_PremiumButton.gameObject.SetActive(false);
        Text_PremiumX5Button.gameObject.SetActive(false);
    }
    /// <summary>
    /// Called after the currency reply and after an error popup closes. It clears the old rewards,
    /// shows fresh balances and ends by completing the deferred base bring-in.
    /// </summary>
    private void initializeUIs()
    {
        // 보상 정보 리스트 초기화.
        m_rewardInfoList = new List<SelveLin.RewardInfo>();
        
        // 게임 정보.
        GUIText_FriendPoint.SetText(StringManager.Instance.GetData(22) + " : " + UserDataManager.Instance.GetFriendPoint());
        // Text ID 22 is paired with the friend point balance and ID 20 with the diamond balance
        // throughout this class.
        GUIText_Diamond.SetText(StringManager.Instance.GetData(20) + " : " + UserDataManager.Instance.GetDiamondCount());
        
        // 버튼 이벤트.
        Button_Normal.AddEventListener("selected", onSelectedButtons);
        Button_Premium.AddEventListener("selected", onSelectedButtons);
        Button_PremiumX5.AddEventListener("selected", onSelectedButtons);
        
        GUIText_FriendPoint.SetVisible(true);
        GUIText_Diamond.SetVisible(true);
        
        Text_NormalButton.gameObject.SetActive(true);
        Text_PremiumButton.gameObject.SetActive(true);
        Text_PremiumX5Button.gameObject.SetActive(true);

        // 가챠 버튼.
        this.updateButtons();
        
        // Completes the bring-in that bringInEnded deferred until the data was loaded.
        base.bringInEnded();
    }
    
    ///////////////////////////////////////////////////////////////////////
    // 게임 로직.
    ///////////////////////////////////////////////////////////////////////
    private void processGachaAnimation()
    {
        // 재화 변경.
        if(m_useDiamond)
		{
            // Picks the diamond cost from the draw count: 1 gives 5 and 5 gives 20. Any other
            // count would deduct 0.
            int decreaseDiamondCount = 0;
            if(m_useDiamondCount == 1) decreaseDiamondCount = GACHA_DIAMOND;
            else if(m_useDiamondCount == 5) decreaseDiamondCount = GACHA_DIAMOND_X5;
            
            // The label is computed from the stored balance minus the cost, e.g. 30 diamonds on a
            // five-draw shows 10. The stored balance itself is changed through ChangeDiamond.
            GUIText_Diamond.SetText(StringManager.Instance.GetData(20) + " : " + (UserDataManager.Instance.GetDiamondCount() - decreaseDiamondCount));
            WorldMapGUIManager.Instance.ChangeDiamond(decreaseDiamondCount * -1);
        }
        else
        {
            // Friend points are counted down visually by an iTween value tween from 0 to 1 over
            // 0.55 seconds. iTween calls the handlers by their string names, so the method names
            // must match these strings exactly.
            Hashtable hash = new Hashtable();
            hash.Add("from", 0);
            hash.Add("to", 1);
            hash.Add("time", 0.55f);
            hash.Add("onupdate", "onUpdateComsumeFriendPoint");
            hash.Add("oncomplete", "onCompleteComsumeFriendPoint");
            
            iTween.ValueTo(this.gameObject, hash);
        }
        
        // Hides the whole currency UI so only the animation is visible until onCompleteAnimation
        // shows it again.
        Button_Normal.SetVisible(false);
        Button_Premium.SetVisible(false);
        Button_PremiumX5.SetVisible(false);
        GUIText_Diamond.SetVisible(false);
        GUIText_FriendPoint.SetVisible(false);
        Image_FriendPointBackground.gameObject.SetActive(false);
        Image_DiamondBackground.gameObject.SetActive(false);
        
        Text_NormalButton.gameObject.SetActive(false);
        Text_PremiumButton.gameObject.SetActive(false);
        Text_PremiumX5Button.gameObject.SetActive(false);
        
        // 애니메이션 시작.
        Animation_GachaMon.SetRewardInfo(m_rewardInfoList);
        // The animation receives the currency kind and the number of rewards, e.g. true and 5 for
        // a diamond five-draw.
        Animation_GachaMon.SetQuality(m_useDiamond, m_rewardInfoList.Count);
        // Removed in onCompleteAnimation, so each draw registers the listener exactly once.
        Animation_GachaMon.AddEventListener("complete", onCompleteAnimation);
        Animation_GachaMon.StartAnimation();
    }
    /// <summary>
    /// Enables the friend point button only when the balance covers 100 points. The diamond buttons
    /// are enabled unconditionally because their balance is checked when they are pressed. It also
    /// signals the tutorial that this scene step is finished.
    /// </summary>
    private void updateButtons()
    {
        // 버튼 활성화.
        Button_Normal.SetEnable(UserDataManager.Instance.GetFriendPoint() >= GACHA_FRIEND_POINT);
        Button_Premium.SetEnable(true);
        Button_PremiumX5.SetEnable(true);
        
        DispatchEvent(new TutorialEvent("finish scene", this.gameObject));
    }
    
	///////////////////////////////////////////////////////////////////////
    // 이벤트 핸들러.
    ///////////////////////////////////////////////////////////////////////
    // 버튼 이벤트.
    private void onSelectedButtons(BaseEvent _event)
    {        
        // Identifies which of the three buttons fired by comparing game objects.
        GameObject target = _event.GetTarget();
        
        // isUseCount becomes true only when the balance covers the chosen draw; isUseDiamond marks
        // a diamond button even when its balance is short.
        bool isUseCount = false;
        bool isUseDiamond = false;
        string errorMessage = string.Empty;
        
        if(target == Button_Normal.gameObject)
        {
            if(UserDataManager.Instance.GetFriendPoint() >= GACHA_FRIEND_POINT)
            {
                isUseCount = true;
                m_useDiamondCount = 1;
            }
            else
            {
                // The error text joins the currency label with text 130; it is shown in a popup
                // further down.
                errorMessage = StringManager.Instance.GetData(22) + StringManager.Instance.GetData(130);
            }
        }
        else if(target == Button_Premium.gameObject)
        {
            isUseDiamond = true;
            
            if(UserDataManager.Instance.GetDiamondCount() >= GACHA_DIAMOND)
            {
                isUseCount = true;
                m_useDiamondCount = 1;
            }
            else
            {
                errorMessage = StringManager.Instance.GetData(20) + StringManager.Instance.GetData(130);
            }
        }
        else if(target == Button_PremiumX5.gameObject)
        {
            isUseDiamond = true;
            
            if(UserDataManager.Instance.GetDiamondCount() >= GACHA_DIAMOND_X5)
            {
                isUseCount = true;
                m_useDiamondCount = 5;
            }
            else
            {
                errorMessage = StringManager.Instance.GetData(20) + StringManager.Instance.GetData(130);
            }
        }
        
        // All buttons are disabled whatever the outcome. The reply handlers, the animation end or
        // the popup close path enable them again.
        Button_Normal.SetEnable(false);
        Button_Premium.SetEnable(false);
        Button_PremiumX5.SetEnable(false);
        
        // 닫기 버튼 비활성화.
        Button_Close.SetEnable(false);
        
        // 재화를 소비하면 가챠 실행.
        if(isUseCount)
        {
            // 재화 종류 체크.
            m_useDiamond = isUseDiamond;
            
            // 계정 정보 가져오기.
            if(UserDataManager.Instance.GetAccountSeq() == "LocalTest")
            {
                // In LocalTest mode, one fixed reward is added locally and the animation runs
                // without any server round trip.
                m_rewardInfoList.Add(new SelveLin.RewardInfo(0, 10001, 1, -1, SelveLin.RuneGrade.C));
                this.processGachaAnimation();
            }
            else if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                // 데이터로딩 이펙트.
                Panel_DataLoading.BringIn();
                // 네트워크 이벤트 등록.
                WebManager.Instance.AddEventListener("network error", onErrorNetwork);
                // The request carries the draw count, and a different mode value is sent for
                // diamond draws than for friend point draws.
                WebManager.Instance.AddEventListener("complete", onCompleteReceiveGachaData);
                // 웹 요청 보내기.
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetGachaResult(
                    UserDataManager.Instance.GetAccountSeq(), 
                    UserDataManager.Instance.GetCertificationKey(), 
                    (m_useDiamond) ? 6 : 5, 
                    m_useDiamondCount));
            }
            else WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
        else
        {
            // A diamond shortage raises a "cancel" event for listeners outside this panel. A
            // friend point shortage opens the message popup instead.
            if(isUseDiamond) DispatchEvent(new BaseEvent("cancel", this.gameObject));
            else
            {
                // 메시지 팝업 설정.
                Panel_MessagePopup.SetMessage(errorMessage, string.Empty, true, false);
                // 메시지 팝업 이벤트 핸들러 연결.
                Panel_MessagePopup.AddEventListener("confirm", onComfirmMessagePanel);
                
                // 메시지 팝업 열기.
                Panel_MessagePopup.BringIn();
            }
        }
    }
    
	// 계정 정보 WebAPI 패킷 관련 핸들러.
    private void onCompleteReceiveGoodsData(BaseEvent _event)
    {
        // 네트워크 이벤트 등록 해제.
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // Unregisters before reading the result, so this handler runs only once per request.
        WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveGoodsData);

        Panel_DataLoading.Dismiss();

        // A null result and codes 0, -1 and -10 are treated as a usable currency reply. Any other
        // code either shows the server message or is ignored.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetCurrency");
        if(WebManager.Instance.GetHashtableResultData() == null || 
            errorCode == 0 || 
            errorCode == -1 || 
            errorCode == -10)
        {
            SelveLin.AccountGoodsInfo accountInfo = WebResultFactory.CreateAccountInfoList(WebManager.Instance.GetHashtableResultData(), "tGetCurrency");
    
            // Negative values are skipped. The store and the world map counter are only touched
            // when the server value differs.
            if(accountInfo.Diamond >= 0 && UserDataManager.Instance.GetDiamondCount() != accountInfo.Diamond)
            {
                UserDataManager.Instance.SetDiamondCount(accountInfo.Diamond);
                WorldMapGUIManager.Instance.Counter_Diamond.SetGoods(accountInfo.Diamond);
            }
            if(accountInfo.FriendPoint >= 0 && UserDataManager.Instance.GetFriendPoint() != accountInfo.FriendPoint)
            {
                // Friend points are only changed through AddFriendPoint, so the balance is set by
                // zeroing and re-adding. For example, 40 stored and 130 from the server gives
                // +(-40) = 0, then +130 = 130.
                UserDataManager.Instance.AddFriendPoint(UserDataManager.Instance.GetFriendPoint() * -1);
                UserDataManager.Instance.AddFriendPoint(accountInfo.FriendPoint);
            }
        }
        else if(errorCode == (int)WebErrorCode.MESSAGE)
        {
            string message = WebResultFactory.GetErrorMessage(
                WebManager.Instance.GetHashtableResultData(), 
                "tGetCurrency");
            
            WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
        }
        
        // Runs on every path, so the panel becomes usable even after an error.
        initializeUIs();
    }
    
    // 가챠 실행 관련 핸들러.
    private void onCompleteAnimation(BaseEvent _event)
    {
        // 이벤트 해제.
        Animation_GachaMon.RemoveEventListener("complete", onCompleteAnimation);
        
        // 닫기 버튼 활성화.
        Button_Close.SetEnable(true);
        
        // Restores everything that processGachaAnimation hid.
        Button_Normal.SetVisible(true);
        Button_Premium.SetVisible(true);
        Button_PremiumX5.SetVisible(true);
        GUIText_Diamond.SetVisible(true);
        GUIText_FriendPoint.SetVisible(true);
        Image_FriendPointBackground.gameObject.SetActive(true);
        Image_DiamondBackground.gameObject.SetActive(true);
        
        Text_NormalButton.gameObject.SetActive(true);
        Text_PremiumButton.gameObject.SetActive(true);
        Text_PremiumX5Button.gameObject.SetActive(true);
        
		// 보상 정보만큼 보상 처리.
        foreach (SelveLin.RewardInfo info in m_rewardInfoList) 
        {
            // 보상 타입핸들러.
            string rewardName = ItemUtility.GetItemNameByID(info.RewardID);
            // The label depends on the draw kind: single diamond, diamond five-draw or friend
            // point. It is passed both to reward processing and to the tracking event.
            string rewardType = string.Empty;
            if(m_useDiamond)
			{
                if(m_useDiamondCount == 1) rewardType = "다이아";
                else if(m_useDiamondCount == 5) rewardType = "다이아x20";
            }
            else rewardType = "우정포인트";
            // 보상 처리.
            ItemUtility.ProcessGettingReward(info, SelveLin.RewardGettingType.Gacha, rewardType);
            
            // 보상 로그.
            TapjoyDelegator.TrackEvent("가챠", rewardType, rewardName, Mathf.Abs(info.Count).ToString(), 0L);
            
			// 우정포인트 갯수 기록.
			GUIText_FriendPoint.SetText(StringManager.Instance.GetData(22) + " : " + UserDataManager.Instance.GetFriendPoint());
        }
        
        // 버튼 갱신.
        this.updateButtons();  
    }
    
	// 가챠 실행 WebAPI 패킷 관련 핸들러.
    private void onErrorNetwork(BaseEvent _event)
    {
        // RemoveAllEventListener clears every WebManager listener, including whichever "complete"
        // handler is pending.
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveAllEventListener();

        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }
    private void onCompleteReceiveGachaData(BaseEvent _event)
    {
        // 네트워크 이벤트 등록 해제.
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveGachaData);

        Panel_DataLoading.Dismiss();

        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetGachaResult");
        // Any code outside the listed ones means the draw did not happen. Because
        // processGachaAnimation is skipped, no currency is deducted; the UI is unlocked and a
        // server message is shown when one is provided.
        if(WebManager.Instance.GetHashtableResultData() != null &&
            errorCode != 0 &&
            errorCode != -1 &&
            errorCode != -2 &&
            errorCode != -3 &&
            errorCode != -4 &&
            errorCode != -5 &&
            errorCode != -9 &&
            errorCode != -10)
        {
            if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string message = WebResultFactory.GetErrorMessage(
                    WebManager.Instance.GetHashtableResultData(), 
                    "tGetGachaResult");
                
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
            }
            
            // 닫기 버튼 활성화.
            Button_Close.SetEnable(true);
            // 버튼 갱신.
            this.updateButtons();
        }
        else if(errorCode == 0 || 
                errorCode == -1)
        {
            // 보상 정보 데이터 핸들러 및 컨텐츠 표출.
            m_rewardInfoList = WebResultFactory.CreateGachaResultInfo(WebManager.Instance.GetHashtableResultData());

            // 가챠 애니메이션 출력.
            this.processGachaAnimation();
        }
        else
        {
            // Codes -2 to -5 join a currency label with text 130, and -9 inserts the code into
            // text 143. A code that matches no case leaves the message empty.
            string errorMessage = string.Empty;
            switch(errorCode)
            {
                case -2: errorMessage = StringManager.Instance.GetData(22) + StringManager.Instance.GetData(130); break;
                case -3: errorMessage = StringManager.Instance.GetData(20) + StringManager.Instance.GetData(130); break;
                case -4: errorMessage = StringManager.Instance.GetData(21) + StringManager.Instance.GetData(130); break;
                case -5: errorMessage = StringManager.Instance.GetData(23) + StringManager.Instance.GetData(130); break;
                // For example, "%v" becomes "-9".
                case -9: errorMessage = StringManager.Instance.GetData(143).Replace("%v", errorCode.ToString()); break;
            }
            
            // 메시지 팝업 설정.
            Panel_MessagePopup.SetMessage(errorMessage, string.Empty, true, false);
            // 메시지 팝업 이벤트 핸들러 연결.
            Panel_MessagePopup.AddEventListener("confirm", onComfirmMessagePanel);
            
            // 메시지 팝업 열기.
            Panel_MessagePopup.BringIn();
        }
    }
    
	// 오류 메시지 팝업 관련 핸들러.
    private void onComfirmMessagePanel(BaseEvent _event)
    {
        // 이벤트 해제.
        Panel_MessagePopup.RemoveEventListener("confirm", onComfirmMessagePanel);
        // Confirm dismisses the popup, and the "close" event that follows calls initializeUIs. The
        // listeners are swapped so that each fires once.
        Panel_MessagePopup.AddEventListener("close", onCloseMessagePopupPanel);
        
        // 패널 닫기.
        Panel_MessagePopup.Dismiss();
    }
    /// <summary>
    /// Rebuilds the UI after the popup closes, which re-enables the buttons through updateButtons.
    /// </summary>
    private void onCloseMessagePopupPanel(BaseEvent _event)
    {
        // 이벤트 해제.
        Panel_MessagePopup.RemoveEventListener("close", onCloseMessagePopupPanel);

        // 데이터 초기화.
        this.initializeUIs();
    }
    
    // 우정포인트 소비 이펙트 관련 핸들러.
    private void onUpdateComsumeFriendPoint(float _value)
    {
        // Shows the balance counting down without changing it. For example, 250 points at a value
        // of 0.4 shows round(250 - 40) = 210.
        GUIText_FriendPoint.SetText(StringManager.Instance.GetData(22) + " : " + 
            Mathf.RoundToInt(UserDataManager.Instance.GetFriendPoint() - (GACHA_FRIEND_POINT * _value)));
    }
    private void onCompleteComsumeFriendPoint()
    {
        // The real deduction happens only when the tween ends, e.g. 250 becomes 150.
        UserDataManager.Instance.AddFriendPoint(GACHA_FRIEND_POINT * -1);
        GUIText_FriendPoint.SetText(StringManager.Instance.GetData(22) + " : " + UserDataManager.Instance.GetFriendPoint());
    }
    
    // 업적 동기화 핸들러.
    private void onCompleteTransferAchievements(bool _isSuccess)
    {
        // Only logs the result of the achievement transfer.
        Debug.Log("***** Achievement Transfer " + _isSuccess);
    }
}
