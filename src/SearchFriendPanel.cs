using UnityEngine;
using System.Collections.Generic;
using SelveLin;

/// <summary>
/// The third friend tab: it shows the player's own account number and sends a friend request to
/// the account number typed in. A number already among the friends is answered at once; any
/// other is asked about in the friend warning panel and then requested (tSetRequestFriend), the
/// result shown in the same panel. Like the list tabs it dispatches "start" before the request,
/// "complete" on the reply and "update" after a sent request, so the friend panel reloads.
/// </summary>
public class SearchFriendPanel : BasePanel
{
	private const string API_KEY = "tSetRequestFriend";

	public UITextField Textfield_AccountID;
	public BaseUIButton Button_Request;

	public GUITextDelegator GUIText_MyAccountID;

	public FriendsWarningPanel Panel_Warning;

	private List<AccountFriendInfo> m_friendInfoList = new List<AccountFriendInfo>();
	private List<AccountFriendInfo> m_waitFriendInfoList = new List<AccountFriendInfo>();

	private string m_requestAccountID = string.Empty;
	private bool m_isRequestSent;


//=========================================================
// public functions
//---------------------------------------------------------
	public void SetFriendLists(List<AccountFriendInfo> _friendInfoList, List<AccountFriendInfo> _waitFriendInfoList)
	{
		m_friendInfoList = _friendInfoList ?? new List<AccountFriendInfo>();
		m_waitFriendInfoList = _waitFriendInfoList ?? new List<AccountFriendInfo>();
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		// Found by name before the base setup, like the friend list tabs.
		Panel_Warning = GameObject.Find("Panel_FriendWarning").GetComponent<FriendsWarningPanel>();

		base.initialize();

		disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		GUIText_MyAccountID.SetText("ID : " + UserDataManager.Instance.GetAccountSeq());
		GUIText_MyAccountID.SetVisible(true);

		Button_Request.AddEventListener(GUIEvent.SELECTED, onSelectedRequestButton);

		enableUIs();
	}

	protected override void dismissStart()
	{
		Button_Request.RemoveEventListener(GUIEvent.SELECTED, onSelectedRequestButton);

		disableUIs();
		GUIText_MyAccountID.SetVisible(false);

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void enableUIs()
	{
		Textfield_AccountID.controlIsEnabled = true;
		Button_Request.SetEnable(true);
	}

	private void disableUIs()
	{
		Textfield_AccountID.controlIsEnabled = false;
		Button_Request.SetEnable(false);
	}

	private bool containsAccount(List<AccountFriendInfo> _friendInfoList, string _accountID)
	{
		foreach (AccountFriendInfo friendInfo in _friendInfoList)
		{
			if (friendInfo.FriendAccountSeq == _accountID)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Shows a message with Confirm only; onConfirmResult closes it.
	/// </summary>
	private void showResult(string _message)
	{
		disableUIs();

		Panel_Warning.AddEventListener(GUIEvent.CONFIRM, onConfirmResult);
		Panel_Warning.SetWarningInfo(false, _message, m_requestAccountID);
		Panel_Warning.BringIn();
	}

	private void sendRequest()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			showResult(StringManager.Instance.GetData(141));
			return;
		}

		// "start" makes the friend panel show the loading panel and wait for this tab's "complete".
		DispatchEvent(new BaseEvent(GUIEvent.START, gameObject));

		WebManager.Instance.AddEventListener(GUIEvent.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.AddEventListener(GUIEvent.COMPLETE, onCompleteTransferRequestFriend);
		WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRequestFriend(UserDataManager.Instance.GetAccountSeq(),
																			UserDataManager.Instance.GetCertificationKey(),
																			m_requestAccountID, true), false, false);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedRequestButton(BaseEvent _event)
	{
		m_requestAccountID = Textfield_AccountID.Text.Trim();

		if (m_requestAccountID == string.Empty)
		{
			return;
		}

		if (m_requestAccountID == UserDataManager.Instance.GetAccountSeq())
		{
			showResult(StringManager.Instance.GetData((int)NoticeData.NOTICE_DATA_CODE.NOTICE_NOT_EXISTS));
		}
		else if (containsAccount(m_friendInfoList, m_requestAccountID))
		{
			showResult(StringManager.Instance.GetData((int)FriendDefine.FriendText.EXIST_FRIEND));
		}
		else
		{
			disableUIs();

			// A player waiting for this player's answer becomes a friend by the request itself.
			string message = StringManager.Instance.GetData(containsAccount(m_waitFriendInfoList, m_requestAccountID) ?
														(int)FriendDefine.FriendText.ACCEPT : 114);

			Panel_Warning.AddEventListener(GUIEvent.CONFIRM, onSelectedWarningPanel);
			Panel_Warning.AddEventListener(GUIEvent.CANCEL, onSelectedWarningPanel);
			Panel_Warning.SetWarningInfo(true, message, m_requestAccountID);
			Panel_Warning.BringIn();
		}
	}

	private void onSelectedWarningPanel(BaseEvent _event)
	{
		Panel_Warning.RemoveEventListener(GUIEvent.CONFIRM, onSelectedWarningPanel);
		Panel_Warning.RemoveEventListener(GUIEvent.CANCEL, onSelectedWarningPanel);
		Panel_Warning.Dismiss();

		if (_event.GetEventType() == GUIEvent.CONFIRM)
		{
			sendRequest();
		}
		else
		{
			enableUIs();
		}
	}

	/// <summary>
	/// The lost connection is reported in the warning panel too; "complete" ends the friend panel's
	/// wait.
	/// </summary>
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(GUIEvent.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(GUIEvent.COMPLETE, onCompleteTransferRequestFriend);

		DispatchEvent(new BaseEvent(GUIEvent.COMPLETE, gameObject));

		showResult(StringManager.Instance.GetData(141));
	}

	/// <summary>
	/// 0 sent the request (or made the friendship), -2 the other's list is full, -3 asked already,
	/// -4 friends already, -5 no such player, -50 the server's own text; other codes show the error
	/// text with the code. Every result is shown in the warning panel.
	/// </summary>
	private void onCompleteTransferRequestFriend(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener(GUIEvent.NETWORK_ERROR, onErrorNetwork);
		WebManager.Instance.RemoveEventListener(GUIEvent.COMPLETE, onCompleteTransferRequestFriend);

		DispatchEvent(new BaseEvent(GUIEvent.COMPLETE, gameObject));

		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), API_KEY, 0);
		string message = StringManager.Instance.GetData(143).Replace("%v", errorCode.ToString());

		switch (errorCode)
		{
			case 0:
				message = StringManager.Instance.GetData(108);
				m_isRequestSent = true;
				Textfield_AccountID.Text = string.Empty;
				break;
			case -2:
				message = StringManager.Instance.GetData(110);
				break;
			case -3:
				message = StringManager.Instance.GetData(111);
				break;
			case -4:
				message = StringManager.Instance.GetData((int)FriendDefine.FriendText.EXIST_FRIEND);
				break;
			case -5:
				message = StringManager.Instance.GetData((int)NoticeData.NOTICE_DATA_CODE.NOTICE_NOT_EXISTS);
				break;
			case (int)WebErrorCode.MESSAGE:
				message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), API_KEY, 0);
				break;
		}

		showResult(message);
	}

	private void onConfirmResult(BaseEvent _event)
	{
		Panel_Warning.RemoveEventListener(GUIEvent.CONFIRM, onConfirmResult);
		Panel_Warning.Dismiss();

		enableUIs();

		// A sent request may have made a friend, so the friend panel reloads its lists.
		if (m_isRequestSent)
		{
			m_isRequestSent = false;
			DispatchEvent(new BaseEvent(GUIEvent.UPDATE, gameObject));
		}
	}
}
