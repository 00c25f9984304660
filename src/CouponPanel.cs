/*
 * Coupon redemption panel. On its first bring-in it fetches a list of numbered name/description
 * messages from the server and caches it in m_messageList; later bring-ins reuse that cache.
 * Server replies arrive through WebManager "complete" events, and each handler removes its own
 * listeners before reading the shared result data. initUIs registers the input and button
 * callbacks that dismissStart removes, while updateUIs and disableUIs switch every control and
 * label between usable and hidden. Submitting a code disables the panel, sends the code, and shows
 * the outcome in the message popup, whose confirm handler clears the input and re-enables the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CouponPanel : BasePanel
{
    #region (const ints)

    /// <summary>
    /// Number of name/description label pairs cleared and toggled; both label arrays must hold at
    /// least this many entries.
    /// </summary>
    const int COUNT_PER_PAGE = 4;

    #endregion

    #region (variables)

    //////////////////////////////////////////////////////////////////////////
    public BaseUIButton Button_Coupon_Regist;
    public UITextField Textfield_Coupon;
    public GUITextDelegator GUIText_LabelCoupon;
    public GUITextDelegator GUIText_Coupon;
    public GUITextDelegator GUIText_Title;

    public GUITextDelegator[] GUIText_NameList;
    public GUITextDelegator[] GUIText_DescList;
    //////////////////////////////////////////////////////////////////////////
    public BasePanel Panel_DataLoading;
    public MessagePopupPanel Panel_MessagePopup;
    //////////////////////////////////////////////////////////////////////////


    //////////////////////////////////////////////////////////////////////////
    Dictionary<int, string> m_messageList;

    #endregion

    /********************************************************************/
    #region ((public methods))

    //--------------------------------------------------------------------
    protected override void initialize()
    {
        base.initialize();
        
        // Looks both panels up by scene object name, replacing any inspector assignment. Find
        // returns null when no object has that name, and calling GetComponent on null throws.
        Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<BasePanel>();
        Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();

        m_messageList = new Dictionary<int, string>();

        Textfield_Coupon.Text = string.Empty;
        GUIText_Coupon.SetText(string.Empty);

        GUIText_LabelCoupon.SetText("请输入礼包兑换码");

        GUIText_Title.SetText(string.Empty);

        for (int i = 0; i < COUNT_PER_PAGE; i++)
        {
            GUIText_NameList[i].SetText(string.Empty);
            GUIText_DescList[i].SetText(string.Empty);
        }

        disableUIs();
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    protected override void bringInEnded()
    {
        base.bringInEnded();

        Textfield_Coupon.Text = string.Empty;
        GUIText_Coupon.SetText(string.Empty);

        // Both buttons stay disabled until initUIs runs, either straight from the cache below or
        // after the server reply.
        Button_Coupon_Regist.SetEnable(false);
        Button_Close.SetEnable(false);

        // A non-empty cache skips the request entirely.
        if (m_messageList.Count > 0)
        {
            initUIs();
        }
        else
        {
            Panel_DataLoading.BringIn();

            // Maps the active SDK kind to the index sent with the request: three specific kinds
            // get 2, 3 and 4, and any other kind gets 1.
            int SDKIndex = 1;
            switch (ChinaSDKMgr.Instance.SDK_Kind)
            {
                case CHINA_SDK.IdongjugerjiSDK:
                    SDKIndex = 2;
                    break;
                case CHINA_SDK.MMPaySDK:
                    SDKIndex = 3;
                    break;
                case CHINA_SDK.JSPaySDK:
                    SDKIndex = 4;
                    break;
                default:
                    SDKIndex = 1;
                    break;
            }

            // Listeners are added before SendToWeb so the reply has a handler waiting. Without a
            // connection no request is sent and the network popup opens instead, so initUIs is not
            // reached on this path.
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                WebManager.Instance.AddEventListener("network error", onErrorNetwork);
                WebManager.Instance.AddEventListener("complete", onCompleteGetCouponMessage);
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetCouponMessage(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), SDKIndex), false, false);
            }
            else
            {
                WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    protected override void dismissStart()
    {
        Textfield_Coupon.RemoveValueChangedDelegate(onChangeCoupon);
        Button_Coupon_Regist.RemoveEventListener("selected", onSelectedCouponButton);

        disableUIs();

        base.dismissStart();
    }
    //--------------------------------------------------------------------

    #endregion

    /********************************************************************/
    #region ((private methods))

	private void updateUIs()
	{
		Textfield_Coupon.controlIsEnabled = true;
		Button_Coupon_Regist.SetEnable(true);
		Button_Close.SetEnable(true);

		GUIText_Title.SetText("礼包兑换活动");

		// name and desc
		for (int i = 0; i < (GUIText_NameList.Length * 2); i++)
		{
			// The loop walks keys 1 up to twice the name-label count, and i/2 rounded down picks
			// the label pair. For example, i = 6 reads key 7 into name 3, and i = 7 reads key 8
			// into description 3. A missing key blanks its label.
			int index = Mathf.FloorToInt(i / 2f);
			string description = m_messageList.ContainsKey(i + 1) ? m_messageList[i + 1] : string.Empty;

			if(((i + 1) % 2) == 1)	// name
			{
				GUIText_NameList[index].SetText(description);
			}
			else	// desc
			{
				GUIText_DescList[index].SetText(description);
			}
		}

		GUIText_LabelCoupon.SetVisible(true);
		GUIText_Coupon.SetVisible(true);

		GUIText_Title.SetVisible(true);

		for (int i = 0; i < COUNT_PER_PAGE; i++)
		{
			GUIText_NameList[i].SetVisible(true);
			GUIText_DescList[i].SetVisible(true);
		}
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
    private void disableUIs()
    {
		// Only hides labels and blocks input and leaves their texts alone, so updateUIs can show
		// them again without refetching.
		Textfield_Coupon.controlIsEnabled = false;
        Button_Coupon_Regist.SetEnable(false);
        Button_Close.SetEnable(false);

        GUIText_LabelCoupon.SetVisible(false);
        GUIText_Coupon.SetVisible(false);
        GUIText_Title.SetVisible(false);

        for (int i = 0; i < COUNT_PER_PAGE; i++)
        {
            GUIText_NameList[i].SetVisible(false);
            GUIText_DescList[i].SetVisible(false);
        }
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void initUIs()
    {
        // dismissStart removes exactly these two callbacks, so they are registered once per
        // showing as long as initUIs runs once per bring-in.
        Textfield_Coupon.AddValueChangedDelegate(onChangeCoupon);
        Button_Coupon_Regist.AddEventListener("selected", onSelectedCouponButton);

        Button_Coupon_Regist.SetEnable(true);
        Button_Close.SetEnable(true);
		
		updateUIs();
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onChangeCoupon(IUIObject _uiObj)
    {
        // Mirrors the field's text into a separate label on every edit.
        GUIText_Coupon.SetText(Textfield_Coupon.Text);
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onCompleteGetCouponMessage(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteGetCouponMessage);

        // Reads the error code of the first "tGetCouponMSG" entry in the shared result data.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetCouponMSG", 0);

        Panel_DataLoading.Dismiss();

        // Only a non-null result with a nonzero code counts as an error, and only the MESSAGE code
        // shows the server's text; other error codes show nothing. In every other case the list is
        // rebuilt from the result.
        if (WebManager.Instance.GetHashtableResultData() != null && errorCode != 0)
        {
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string _errorMsg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetCouponMSG", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(_errorMsg);
            }
        }

        else
        {
            m_messageList = WebResultFactory.CreateCouponMessageList(WebManager.Instance.GetHashtableResultData());
        }

        // Runs on success and error alike, so the panel becomes usable even with an empty list.
        // The list then stays empty, and the next bring-in asks the server again.
        initUIs();
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onSelectedCouponButton(BaseEvent _event)
    {
        // Locks the panel first, so the button can't be pressed again while the request or popup
        // is pending.
        disableUIs();

        string couponString = Textfield_Coupon.Text;
        // An empty code never reaches the server; string 104 is shown in the popup instead.
        if (couponString != string.Empty)
        {
            Panel_DataLoading.BringIn();

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                WebManager.Instance.AddEventListener("network error", onErrorNetwork);
                WebManager.Instance.AddEventListener("complete", onCompleteTransferUseCoupon);
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetCoupon(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), couponString), false, false);
            }
            else
            {
                WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
        else
        {
            Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(104), string.Empty, true, false);
            Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePanelCoupon);
            Panel_MessagePopup.BringIn();
        }
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onCompleteTransferUseCoupon(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferUseCoupon);

        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetCoupon", 0);

        Panel_DataLoading.Dismiss();

        // Codes -3 to 0 are expected outcomes handled below. Any other code from a non-null result
        // only restores the panel and keeps the typed code.
        if (WebManager.Instance.GetHashtableResultData() != null && (errorCode <= -4 || errorCode >= 1))
        {
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string _errorMsg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetCoupon", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(_errorMsg);
            }
            updateUIs();
        }
        else
        {
            string resultMessage = string.Empty;
            // 0 is a successful redemption and also sets the letter button alarm; -1, -2 and -3
            // each pick their own string. Any other code reaching this branch leaves the popup
            // message empty.
            if (errorCode == 0)
            {
                resultMessage = StringManager.Instance.GetData(132);
                WorldMapGUIManager.Instance.SetLetterButtonAlarm(true);
            }
            else if (errorCode == -1)
                resultMessage = StringManager.Instance.GetData(133);
            else if (errorCode == -2)
                resultMessage = StringManager.Instance.GetData(134);
            else if (errorCode == -3)
                resultMessage = StringManager.Instance.GetData(135);

            Panel_MessagePopup.SetMessage(resultMessage, string.Empty, true, false);
            // The confirm listener is added before each popup and removed in
            // onConfirmMessagePanelCoupon, which keeps a single registration at a time.
            Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePanelCoupon);
            Panel_MessagePopup.BringIn();
        }
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onConfirmMessagePanelCoupon(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePanelCoupon);
        Panel_MessagePopup.Dismiss();

        // Clearing both the field and its mirror label readies the panel for a new code.
        Textfield_Coupon.Text = string.Empty;
        GUIText_Coupon.SetText(string.Empty);
        updateUIs();
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // Clears the web manager's listeners, including whichever completion handler the pending
        // request added.
        WebManager.Instance.RemoveAllEventListener();

        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }
    //--------------------------------------------------------------------

    #endregion
}
