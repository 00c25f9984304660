/*
 * Runs the account tab, which shows the device ID, edits the nickname, fetches a coupon serial,
 * resets the account and links a social sign-in. BasePanel calls initialize, then bringInStart,
 * then bringInEnded, then dismissStart. bringInEnded holds back base.bringInEnded until the coupon
 * serial is settled, and finishBringIn completes it. Most actions disable the controls, dispatch
 * "update", open the loading panel or the shared message popup, and send a WebManager request. The
 * matching handler removes its own listeners, dispatches "complete" and re-enables the controls.
 * m_crossCoupon is the only state kept from one bring-in to the next.
 */
using UnityEngine;

public class AccountTabPanel : BasePanel
{
	public BaseUIButton Button_Nickname_Change;
	public BaseUIButton Button_Nickname_Regist;
	public BaseUIButton Button_InitAccount;
	public BaseUIButton Button_GooglePlus_SignIn;
	public BaseUIButton Button_GooglePlus_Signed;
	public UITextField Textfield_Nickname;
	public UITextField Textfield_CrossCoupon;
	public GUITextDelegator GUIText_DeviceID;
	public GUITextDelegator GUIText_LabelNickname;
	public GUITextDelegator GUIText_LabelCrossCoupon;
	public GUITextDelegator GUIText_Nickname;
	public GUITextDelegator GUIText_CrossCoupon;
	public BasePanel Panel_DataLoading;
	public MessagePopupPanel Panel_MessagePopup;

	/// <summary>
	/// Coupon serial from the server. It stays empty until the first fetch succeeds, and once
	/// filled, later bring-ins show it without asking again.
	/// </summary>
	private string m_crossCoupon;

	protected override void initialize()
	{
		base.initialize();

		// Both panels are looked up by scene object name, so any inspector value is overwritten.
		// The message popup is the same object AccumulatePanel finds, which is why every handler
		// below removes its own listener before dismissing it.
		Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<BasePanel>();
		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		m_crossCoupon = string.Empty;

		GUIText_LabelNickname.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.NICKNAME_SET));
		GUIText_LabelCrossCoupon.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.ACCOUNT_COUPON_SERIAL));
		GUIText_DeviceID.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.ACCOUNT_DEVICE_ID) + " : " + UserDataManager.Instance.GetDeviceID());
		GUIText_Nickname.SetText(string.Empty);
		GUIText_CrossCoupon.SetText(string.Empty);

		// Labels start hidden and buttons disabled; finishBringIn is what reveals them.
		disableUIs();
	}

	protected override void bringInStart()
	{
		base.bringInStart();

		Button_Nickname_Change.SetVisible(true);
		Button_Nickname_Regist.SetVisible(false);
		Button_InitAccount.SetVisible(true);
		// The nickname field stays read-only until the Change button switches to edit mode in
		// appliedUIsForChangeNickname.
		Textfield_Nickname.controlIsEnabled = false;
		Textfield_Nickname.Text = UserDataManager.Instance.GetNickName();
		GUIText_Nickname.SetText(UserDataManager.Instance.GetNickName());

		// These listeners are removed in dismissStart, so each bring-in/dismiss cycle adds and
		// removes them once.
		Button_Nickname_Change.AddEventListener("selected", onSelectedButtons);
		Button_Nickname_Regist.AddEventListener("selected", onSelectedButtons);
		Button_InitAccount.AddEventListener("selected", onSelectedButtons);
		Button_GooglePlus_SignIn.AddEventListener("selected", onSelectedGooglePlus);
		Button_GooglePlus_Signed.AddEventListener("selected", onSelectedGooglePlus);
		// The social buttons are hidden here and again in finishBringIn and completeLoading, so no
		// path in this class shows them.
		Button_GooglePlus_Signed.SetVisible(false);
		Button_GooglePlus_SignIn.SetVisible(false);
	}

	/// <summary>
	/// Overrides the end of the bring-in without calling the base. base.bringInEnded runs inside
	/// finishBringIn, either immediately or after onCompleteReceiveCouponSerial stores the serial.
	/// </summary>
	protected override void bringInEnded()
	{
		Textfield_CrossCoupon.controlIsEnabled = false;

		// With the Chinese language the coupon request is skipped entirely and the serial label
		// stays empty.
		if(PreferenceManager.Instance.AppLanguage == SelveLin.Language.Chinese)
		{
			finishBringIn();
		}
		else if(m_crossCoupon != string.Empty)
		{
			// A serial cached by an earlier bring-in is reused without a second request.
			finishBringIn();
		}
		else if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			disableUIs();

			Panel_DataLoading.BringIn();
			DispatchEvent(new BaseEvent("update", this.gameObject));

			// Both listeners are removed in onCompleteReceiveCouponSerial. On a network error,
			// onErrorNetwork clears every WebManager listener instead.
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteReceiveCouponSerial);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetCouponSerial(UserDataManager.Instance.GetAccountSeq(),
			                                                                     UserDataManager.Instance.GetCertificationKey()), false, false);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}

	protected override void dismissStart()
	{
		// Button listeners are removed before base.dismissStart. The nickname delegate is removed
		// after it.
		Button_Nickname_Change.RemoveEventListener("selected", onSelectedButtons);
		Button_Nickname_Regist.RemoveEventListener("selected", onSelectedButtons);
		Button_InitAccount.RemoveEventListener("selected", onSelectedButtons);
		Button_GooglePlus_SignIn.RemoveEventListener("selected", onSelectedGooglePlus);
		Button_GooglePlus_Signed.RemoveEventListener("selected", onSelectedGooglePlus);

		disableUIs();

		base.dismissStart();

		// Pairs with AddValueChangedDelegate in finishBringIn, so the delegate is attached at most
		// once per bring-in.
		Textfield_Nickname.RemoveValueChangedDelegate(onChangeNickname);
		Textfield_Nickname.controlIsEnabled = false;
	}

	/// <summary>
	/// Disables every button and hides every text label, but leaves button visibility alone. It is
	/// called before each popup or request so a second action cannot start, and enableUIs undoes
	/// it.
	/// </summary>
	private void disableUIs()
	{
		Button_Nickname_Regist.SetEnable(false);
		Button_Nickname_Change.SetEnable(false);
		Button_InitAccount.SetEnable(false);
		Button_GooglePlus_SignIn.SetEnable(false);
		Button_GooglePlus_Signed.SetEnable(false);

		GUIText_DeviceID.SetVisible(false);
		GUIText_LabelNickname.SetVisible(false);
		GUIText_LabelCrossCoupon.SetVisible(false);
		GUIText_Nickname.SetVisible(false);
		GUIText_CrossCoupon.SetVisible(false);
	}

	private void enableUIs()
	{
		Button_Nickname_Regist.SetEnable(true);
		Button_Nickname_Change.SetEnable(true);
		Button_InitAccount.SetEnable(true);
		Button_GooglePlus_SignIn.SetEnable(true);
		Button_GooglePlus_Signed.SetEnable(true);

		GUIText_DeviceID.SetVisible(true);
		GUIText_LabelNickname.SetVisible(true);
		GUIText_LabelCrossCoupon.SetVisible(true);
		GUIText_Nickname.SetVisible(true);
		GUIText_CrossCoupon.SetVisible(true);
	}
	
	/// <summary>
	/// Completes the deferred bring-in: it runs the base hook, starts mirroring the nickname field,
	/// and enables the controls.
	/// </summary>
	private void finishBringIn()
	{
		base.bringInEnded();
		Button_GooglePlus_Signed.SetVisible(false);
		Button_GooglePlus_SignIn.SetVisible(false);
		
		Textfield_Nickname.AddValueChangedDelegate(onChangeNickname);
		enableUIs();
	}
	
	// Utility -------------------------------------------------/
	private void appliedUIsForChangeNickname()
	{
		// Switches to edit mode. Change is swapped for Regist, the field is cleared and made
		// editable, and the mirrored label is blanked.
		Button_Nickname_Change.SetVisible(false);
		Button_Nickname_Regist.SetVisible(true);
		Button_Nickname_Regist.SetEnable(true);
		Textfield_Nickname.controlIsEnabled = true;
		Textfield_Nickname.Text = string.Empty;
		
		GUIText_Nickname.SetText(string.Empty);

		UIManager.instance.FocusObject = Textfield_Nickname;
	}
	
	/// <summary>
	/// Leaves edit mode. The label shows the stored nickname, which is already the new one after a
	/// successful change.
	/// </summary>
	private void appliedUIsForRegistNickname()
	{
		Button_Nickname_Regist.SetVisible(false);
		Button_Nickname_Change.SetVisible(true);
		Button_Nickname_Change.SetEnable(true);
		Textfield_Nickname.controlIsEnabled = false;
		Textfield_Nickname.Text = string.Empty;
		
		GUIText_Nickname.SetText(UserDataManager.Instance.GetNickName());
	}
	
	private void checkValidateChangingNickname()
	{
		// Empty is the default, so an empty field is rejected without a server call.
		SelveLin.NickNameWarningType warningType = SelveLin.NickNameWarningType.Empty;
		
		if(Textfield_Nickname.Text != string.Empty)
		{
			// Typing the current nickname counts as a duplicate without contacting the server.
			if(UserDataManager.Instance.GetNickName() == Textfield_Nickname.Text)
			{
				warningType = SelveLin.NickNameWarningType.Duplicate;
			}
			else
			{
				warningType = NicknameUtility.CheckValidNickname(Textfield_Nickname.Text);
			}
		}

		// "update" is dispatched and the controls disabled on every path, before either the
		// request or the warning popup.
		DispatchEvent(new BaseEvent("update", this.gameObject));

		disableUIs();

		// Only NickNameWarningType.None sends the change request. Every other result opens a
		// warning popup that onWarningChangeNickname closes.
		if(warningType == SelveLin.NickNameWarningType.None)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				Panel_DataLoading.BringIn();
				
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteTransferChangeNickname);
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetChangeNickname(UserDataManager.Instance.GetAccountSeq(),
				                                                                       UserDataManager.Instance.GetCertificationKey(),
				                                                                       Textfield_Nickname.Text), false, false);
			}
			else
			{
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
		}
		else
		{
			Panel_MessagePopup.SetMessage(NicknameUtility.CreateWarningText(warningType, true), string.Empty, true, false);
			Panel_MessagePopup.AddEventListener("confirm", onWarningChangeNickname);
			Panel_MessagePopup.BringIn();
		}
	}

	private void completeLoading()
	{
		Panel_DataLoading.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		Button_GooglePlus_Signed.SetVisible(false);
		Button_GooglePlus_SignIn.SetVisible(false);

		enableUIs();
	}

	// Event ---------------------------------------------------/
	private void onChangeNickname(IUIObject _uiObj)
	{
		GUIText_Nickname.SetText(Textfield_Nickname.Text);
	}

	/// <summary>
	/// Tells the three buttons apart by the event's target object.
	/// </summary>
	private void onSelectedButtons(BaseEvent _event)
	{
		GameObject obj = _event.GetTarget();

		if(obj == Button_Nickname_Change.gameObject)
		{
			appliedUIsForChangeNickname();
		}
		else if(obj == Button_Nickname_Regist.gameObject)
		{
			string requestMessage = StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_NICKNAME_CHANGING);
			string warningMessage = StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_NICKNAME_WARNING);
			
			// Once the free change is used, the prompt gets TERM_BLANK_FOURCHARS in front. The
			// warning line becomes the EVENT_BUY_DIAMOND text, a space, the Price_Cost_To_Change
			// number and the CURRENCY_DIAMOND text.
			if(!UserDataManager.Instance.IsFreeChangeNickname())
			{
				requestMessage = StringManager.Instance.GetData((int)SelveLin.TermTextType.TERM_BLANK_FOURCHARS) + requestMessage;

				warningMessage = StringManager.Instance.GetData((int)SelveLin.TermTextType.EVENT_BUY_DIAMOND) +
					" " +
						((int)SelveLin.NicknameInformation.Price_Cost_To_Change).ToString() +
						StringManager.Instance.GetData((int)SelveLin.TermTextType.CURRENCY_DIAMOND);
			}

			disableUIs();
			DispatchEvent(new BaseEvent("update", this.gameObject));

			Panel_MessagePopup.SetMessage(requestMessage, warningMessage, false, false);			
			// The same handler takes confirm and cancel and tells them apart by event type.
			Panel_MessagePopup.AddEventListener("confirm", onEventChangingNickname);
			Panel_MessagePopup.AddEventListener("cancel", onEventChangingNickname);
			Panel_MessagePopup.BringIn();
		}
		else if(obj == Button_InitAccount.gameObject)
		{
			disableUIs();
			DispatchEvent(new BaseEvent("update", this.gameObject));
			
			string message = StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_INIT_ACCOUNT);

			Panel_MessagePopup.AddEventListener("confirm", onEventInitAccount);
			Panel_MessagePopup.AddEventListener("cancel", onEventInitAccount);
			Panel_MessagePopup.SetMessage(message, string.Empty, false, false);
			Panel_MessagePopup.BringIn();
		}
	}

	private void onConfirmInitAccountAD(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmInitAccountAD);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		enableUIs();
		
		Application.OpenURL("https://game.example/dizzyrun/help");
	}

	/// <summary>
	/// On confirm, no "complete" is dispatched here. The loading panel stays up until
	/// onCompleteInitAccount, which dispatches "complete" on its error paths or leaves the scene.
	/// </summary>
	private void onEventInitAccount(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onEventInitAccount);
		Panel_MessagePopup.RemoveEventListener("cancel", onEventInitAccount);
		Panel_MessagePopup.Dismiss();

		if(_event.GetEventType() == "confirm")
		{
			Panel_DataLoading.BringIn();

			WebManager.Instance.AddEventListener("complete", onCompleteInitAccount);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetInitAccount(UserDataManager.Instance.GetAccountSeq(),
			                                                               UserDataManager.Instance.GetCertificationKey(),
			                                                               UserDataManager.Instance.GetDeviceID()), false, false);
		}
		else
		{
			DispatchEvent(new BaseEvent("complete", this.gameObject));
			enableUIs();
		}
	}
	
	private void onCompleteInitAccount(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("complete", onCompleteInitAccount);
		
		// The error code is read before the loading panel closes. Index 0 selects the first entry
		// for the "tSetInitAccount" key.
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetInitAccount", 0);	

		Panel_DataLoading.Dismiss();
		
		// A null result, like an OK code, takes the else branch and loads the login scene.
		if(WebManager.Instance.GetHashtableResultData() != null &&
		   errorCode != (int)SelveLin.Errors.OK)
		{	
			// Only DEVICE_NOT_EQUAL and NOT_LOGIN get a popup. Other error codes dismiss the
			// loading panel and restore the controls.
			if(errorCode == (int)SelveLin.Errors.DEVICE_NOT_EQUAL)
			{			
				DispatchEvent(new BaseEvent("complete", this.gameObject));
				enableUIs();
				string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetInitAccount", 0);
				
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
			}
			else if(errorCode == (int)SelveLin.Errors.NOT_LOGIN)
			{
				Panel_MessagePopup.SetMessage(StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_NOT_LOGIN),
				                              string.Empty, true, false);				
				Panel_MessagePopup.AddEventListener("confirm", onConfirmFromInitAccountError);
				Panel_MessagePopup.BringIn();
			}
			else
			{
				DispatchEvent(new BaseEvent("complete", this.gameObject));
				enableUIs();
			}
		}
		else
		{
			// Every WebManager listener is cleared before the scene changes, so no handler on this
			// panel can run afterwards.
			WebManager.Instance.RemoveAllEventListener();
			Panel_DataLoading.Dismiss();

			SceneLoader.Instance.LoadLevelAsync("LoginScene");
		}
	}
	
	/// <summary>
	/// Closes the NOT_LOGIN popup and returns the tab to its usable state.
	/// </summary>
	private void onConfirmFromInitAccountError(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmFromInitAccountError);
		Panel_MessagePopup.Dismiss();
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		enableUIs();
	}

	/// <summary>
	/// Ends the coupon fetch started in bringInEnded. The "complete" here pairs with the "update"
	/// dispatched there.
	/// </summary>
	private void onCompleteReceiveCouponSerial(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveCouponSerial);

		Panel_DataLoading.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		// Cached so that later bring-ins take the m_crossCoupon branch in bringInEnded.
		m_crossCoupon = WebResultFactory.CreateGetCouponSerial(WebManager.Instance.GetHashtableResultData());

		GUIText_CrossCoupon.SetText(m_crossCoupon);

		finishBringIn();
	}

	/// <summary>
	/// "complete" is dispatched and the controls enabled first. On confirm,
	/// checkValidateChangingNickname disables them again and dispatches a new "update", which keeps
	/// update and complete paired. Cancel leaves edit mode.
	/// </summary>
	private void onEventChangingNickname(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onEventChangingNickname);
		Panel_MessagePopup.RemoveEventListener("cancel", onEventChangingNickname);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		enableUIs();

		if(_event.GetEventType() == "confirm")
		{
			checkValidateChangingNickname();
		}
		else
		{
			appliedUIsForRegistNickname();
		}
	}
	
	/// <summary>
	/// Closes the validation warning and leaves edit mode, discarding the typed text.
	/// </summary>
	private void onWarningChangeNickname(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onWarningChangeNickname);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		enableUIs();

		appliedUIsForRegistNickname();
	}

	/// <summary>
	/// Closes the result popup opened at the end of onCompleteTransferChangeNickname and leaves
	/// edit mode.
	/// </summary>
	private void onConfirmMessagePanel(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePanel);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		enableUIs();
		
		appliedUIsForRegistNickname();
	}

	private void onCompleteTransferChangeNickname(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferChangeNickname);		

		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetChangeNickName", 0);	

		Panel_DataLoading.Dismiss();
		// This "complete" answers the "update" from checkValidateChangingNickname. A fresh pair
		// wraps the result popup below.
		DispatchEvent(new BaseEvent("complete", this.gameObject));
		
		// The server codes are split into bands. Codes above 0 or below INVALID_WORD end the
		// handler after restoring the controls, and only DB_CONN_ERROR_ETC shows the server's message. 0 and the codes
		// from INVALID_WORD up to 0 fall through to the result popup below.
		if(WebManager.Instance.GetHashtableResultData() != null &&
		   (errorCode > 0 || errorCode < (int)SelveLin.Errors.INVALID_WORD))
		{
			if(errorCode == (int)SelveLin.Errors.DB_CONN_ERROR_ETC)
			{
				string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetChangeNickName", 0);

				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
			}
			enableUIs();
			appliedUIsForRegistNickname();
			return;
		}
		
		// The field is cleared for every code that falls through, whether it succeeded or not.
		Textfield_Nickname.Text = string.Empty;
		
		string message2 = StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_NICKNAME_CHANGED);
		
		if(errorCode == (int)SelveLin.Errors.NICK_EXIST)
		{
			message2 = NicknameUtility.CreateWarningText(SelveLin.NickNameWarningType.Duplicate, false);
		}
		else if(errorCode == (int)SelveLin.Errors.NOT_ENOUGH_DIA)
		{
			message2 = StringManager.Instance.GetData((int)SelveLin.TermTextType.EVENT_BUY_DIAMOND) +
						StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_LACK_OF_DIA);
		}
		else if(errorCode == (int)SelveLin.Errors.INVALID_WORD)
		{
			message2 = NicknameUtility.CreateWarningText(SelveLin.NickNameWarningType.InvalidWords, false);
		}
		else
		{
			// Any other fall-through code, OK included, is handled as success, and the new
			// nickname and diamond count are read from the result.
			SelveLin.AccountGameInfo playData = WebResultFactory.CreateChangedNicknameInfo(WebManager.Instance.GetHashtableResultData());
			
			int newDia = playData.LevelInfo.Diamond;
			bool isFreeChange = false;
			
			// The free change is consumed by the first successful change, so later ones take the
			// paid branch.
			if(UserDataManager.Instance.IsFreeChangeNickname())
			{
				UserDataManager.Instance.SetFreeChangeNickname(false);
				isFreeChange = true;
			}
			else
			{
				// For example, if the result reports 90 diamonds and the cost is C, then 90 + C is
				// stored, and ChangeDiamond below receives -C.
				newDia += (int)SelveLin.NicknameInformation.Price_Cost_To_Change;
			}

			UserDataManager.Instance.SetDiamondCount(newDia);
			
			if(isFreeChange == false)
			{
				WorldMapGUIManager.Instance.ChangeDiamond(-(int)SelveLin.NicknameInformation.Price_Cost_To_Change);
			}
			
			UserDataManager.Instance.SetNickName(playData.Nickname);
			WorldMapGUIManager.Instance.Indicator_User.SetNickname(UserDataManager.Instance.GetNickName());
		}

		// 닉네임 변경 완료 및 경고문에 대한 팝업
		DispatchEvent(new BaseEvent("update", this.gameObject));

		// Disables the controls while the result popup is open; onConfirmMessagePanel dispatches
		// the matching "complete".
		disableUIs();
		
		Panel_MessagePopup.SetMessage(message2, string.Empty, true, false);
		Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePanel);
		Panel_MessagePopup.BringIn();
	}
	
	/// <summary>
	/// Both social buttons share this handler. The loading panel opens before either branch and is
	/// closed by completeLoading or onCompleteLogoutGooglePlus.
	/// </summary>
	private void onSelectedGooglePlus(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent("update", this.gameObject));
		disableUIs();

		Panel_DataLoading.BringIn();
		
		GameObject obj = _event.GetTarget();
		
		if(obj == Button_GooglePlus_Signed.gameObject)
		{
			// Invoke looks the method up by its string name, so renaming
			// onCompleteLogoutGooglePlus breaks this call silently. The 0.45 second delay is the
			// only step of this path, and no request is sent.
			Invoke("onCompleteLogoutGooglePlus", 0.45f);
		}
		else if(obj == Button_GooglePlus_SignIn.gameObject)
		{
			// The callback receives true or false and continues in onCompleteAuthenticate.
			Social.localUser.Authenticate(onCompleteAuthenticate);
		}
	}
	
	private void onCompleteLogoutGooglePlus()
	{
		Panel_DataLoading.Dismiss();
		
		// 로그아웃 완료 팝업 노출
		Panel_MessagePopup.SetMessage(StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_LOGOUT),
		                              string.Empty, true, false);
		Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePanelForLogout);
		Panel_MessagePopup.BringIn();
	}
	
	/// <summary>
	/// Closes the logout popup, then completeLoading dismisses the loading panel, dispatches
	/// "complete" and restores the controls.
	/// </summary>
	private void onConfirmMessagePanelForLogout(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePanelForLogout);
		Panel_MessagePopup.Dismiss();
		completeLoading();
	}
	
	private void onCompleteAuthenticate(bool _isSuccess)
	{
		if(_isSuccess)
		{
			Debug.Log("<<Social(Google+) ID : " + Social.localUser.id + ">>");

			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteTransferGooglePlusInfo);
				// Links Social.localUser.id to this account; the reply goes to
				// onCompleteTransferGooglePlusInfo.
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetGooglePlusAccountInfo(UserDataManager.Instance.GetAccountSeq(),
				                                                                              UserDataManager.Instance.GetCertificationKey(),
				                                                                              Social.localUser.id), false, false);
			}
			else
			{
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
		}
		else
		{
			// A failed sign-in only closes the loading panel and restores the controls, with no
			// message.
			completeLoading();
		}
	}
	
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		// RemoveAllEventListener drops every WebManager listener, including the pending "complete"
		// handler, so the request's result handler does not run after this.
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	private void onCompleteTransferGooglePlusInfo(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferGooglePlusInfo);
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetGAccInfo", 0);	
		// DUPLICATED_ACCOUNT is accepted the same as OK and ends the flow normally. A null result
		// or any other code opens the network popup.
		if(WebManager.Instance.GetHashtableResultData() != null &&
		   (errorCode == (int)SelveLin.Errors.OK || errorCode == (int)SelveLin.Errors.DUPLICATED_ACCOUNT))
		{
			// 완료함
			completeLoading();
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
}
