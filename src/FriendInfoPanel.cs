/*
 * Shows one ranked player's profile (nickname, level, cloth and rune icons, score and rank) and
 * lets the user send that player a friend request. SetFriendRankInfo must run before the panel is
 * brought in, because bringInEnded reads the stored info without a null check. The add-friend
 * button opens a confirmation in the friend warning panel, and confirming sends the request while
 * a loading panel shows. The reply's error code picks the text for a second warning, and
 * confirming that warning restores the controls.
 */
using UnityEngine;
using SelveLin;

public class FriendInfoPanel : BasePanel
{
	public BaseItemImage Image_ClothIcon;
	public RuneImage Image_RuneIcon;
	public BaseUIButton Button_AddFriend;
	public GUITextDelegator GUIText_CharGrade;
	public GUITextDelegator GUIText_RuneRefineLevel;
	public GUITextDelegator GUIText_Nickname;
	public GUITextDelegator GUIText_Score;
	public GUITextDelegator GUIText_Rank;
	public GUITextDelegator GUIText_OptionLabel;
	public GUITextDelegator GUIText_Option;	
	public FriendsWarningPanel Panel_FriendWarning;
	public DataLoadingPanel Panel_DataLoading;

	private int m_rank;
	private InfinityRankInfo m_friendRankInfo = null;
	
	/// <summary>
	/// _isFriend hides the add-friend button; pass false to offer a request.
	/// </summary>
	public void SetFriendRankInfo(InfinityRankInfo _friendRankInfo, int _rank, bool _isFriend = true)
	{
		m_friendRankInfo = _friendRankInfo;
		m_rank = _rank;
		Button_AddFriend.SetVisible(!_isFriend);
	}
	
	protected override void initialize()
	{
		base.initialize();
		GUIText_CharGrade.SetText(string.Empty);
		GUIText_RuneRefineLevel.SetText(string.Empty);
		GUIText_Nickname.SetText(string.Empty);
		GUIText_Score.SetText(string.Empty);
		GUIText_Rank.SetText(string.Empty);
		GUIText_OptionLabel.SetText(string.Empty);
		GUIText_Option.SetText(string.Empty);
		disableUIs();
	}
	
	protected override void bringInStart()
	{
		base.bringInStart();
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		string prefixScore = StringManager.Instance.GetData(4) + " : ";
		string prefixRank = StringManager.Instance.GetData(5) + " : ";

		// An empty account sequence, such as the blank entry dismissStart stores, skips the
		// profile fields, so score and rank show only their prefixes unless negative.
		if(m_friendRankInfo.FriendAccountSeq != string.Empty)
		{
			string optionStr = string.Empty;
			GUIText_Nickname.SetText(m_friendRankInfo.Nickname + " (Lv " + m_friendRankInfo.Level.ToString() + ")");				
			// Grades of 25 and above show as "M", and 0 or less hides the grade. A cloth ID above
			// 0 makes it visible again, so grade 0 with a cloth shows "0"; the rune level works
			// the same way with RuneID.
			GUIText_CharGrade.SetText(m_friendRankInfo.CharRefineGrade >= 25 ? "M" : m_friendRankInfo.CharRefineGrade.ToString());
			GUIText_CharGrade.SetVisible(m_friendRankInfo.CharRefineGrade <= 0 ? false : true);
			
			GUIText_RuneRefineLevel.SetText(m_friendRankInfo.RuneRefineLevel.ToString());
			GUIText_RuneRefineLevel.SetVisible(m_friendRankInfo.RuneRefineLevel <= 0 ? false : true);
			
			GUIText_Nickname.SetVisible(true);
			
			if(m_friendRankInfo.ClothID > 0)
			{
				GUIText_CharGrade.SetVisible(true);
				Image_ClothIcon.SetItemID(m_friendRankInfo.ClothID);
				Image_ClothIcon.gameObject.SetActive(true);
			}
			
			if(m_friendRankInfo.RuneID > 0)
			{
				GUIText_RuneRefineLevel.SetVisible(true);
				Image_RuneIcon.SetRuneInfo(m_friendRankInfo.RuneID, m_friendRankInfo.Grade);
				Image_RuneIcon.gameObject.SetActive(true);
			}

			if(optionStr != string.Empty)
			{
				GUIText_Option.SetText(optionStr);
				GUIText_Option.SetVisible(true);
			}

			// A score of 0 or less shows "--", otherwise grouped (1234 gives "1,234"). A rank of 0
			// or less shows "--", otherwise string 60 with "%v" replaced by the rank. A negative
			// score or rank blanks its whole line below.
			prefixScore += (m_friendRankInfo.Score <= 0 ? "--" : string.Format("{0:0,0}", m_friendRankInfo.Score));
			prefixRank += (m_rank <= 0 ? "--" : StringManager.Instance.GetData(60).Replace("%v", m_rank.ToString()));
		}
		
		GUIText_Score.SetText(m_friendRankInfo.Score < 0 ? string.Empty : prefixScore);
		GUIText_Rank.SetText(m_rank < 0 ? string.Empty : prefixRank);
		
		GUIText_Score.SetVisible(true);
		GUIText_Rank.SetVisible(true);
		Button_AddFriend.AddEventListener("selected", onSelectedAddFriend);
		Button_AddFriend.SetEnable(true);
		
		base.bringInEnded();
	}
	
	/// <summary>
	/// Storing a blank entry means a later showing without a fresh SetFriendRankInfo skips the
	/// profile fields.
	/// </summary>
	protected override void dismissStart()
	{
		m_friendRankInfo = new InfinityRankInfo(string.Empty, string.Empty, false, 0, 0, 0, 0, 0, SelveLin.RuneGrade.C, 0, 0);
		disableUIs();
		base.dismissStart();
	}	
	
	private void disableUIs()
	{
		Button_AddFriend.SetEnable(false);
		Image_ClothIcon.gameObject.SetActive(false);
		Image_RuneIcon.gameObject.SetActive(false);
		GUIText_CharGrade.SetVisible(false);
		GUIText_RuneRefineLevel.SetVisible(false);
		GUIText_Nickname.SetVisible(false);
		GUIText_Score.SetVisible(false);
		GUIText_Rank.SetVisible(false);
		GUIText_OptionLabel.SetVisible(false);
		GUIText_Option.SetVisible(false);
	}

	/// <summary>
	/// Unlike disableUIs, it leaves the icons and the add-friend button alone, so callers re-enable
	/// that button themselves.
	/// </summary>
	private void enableUIs()
	{
		Button_Close.SetEnable(true);
		GUIText_CharGrade.SetVisible(true);
		GUIText_RuneRefineLevel.SetVisible(true);
		GUIText_Nickname.SetVisible(true);
		GUIText_Score.SetVisible(true);
		GUIText_Rank.SetVisible(true);
		GUIText_OptionLabel.SetVisible(true);
		GUIText_Option.SetVisible(true);
	}

	/// <summary>
	/// Hides the profile while the confirmation is up; the warning gets string 114 and the friend's
	/// nickname.
	/// </summary>
	private void onSelectedAddFriend(BaseEvent _event)
	{
		Button_AddFriend.SetEnable(false);
		Button_Close.SetEnable(false);
		GUIText_CharGrade.SetVisible(false);
		GUIText_RuneRefineLevel.SetVisible(false);
		GUIText_Nickname.SetVisible(false);
		GUIText_Score.SetVisible(false);
		GUIText_Rank.SetVisible(false);
		GUIText_OptionLabel.SetVisible(false);
		GUIText_Option.SetVisible(false);

		string str = StringManager.Instance.GetData(114);
		Panel_FriendWarning.SetWarningInfo(true, str, m_friendRankInfo.Nickname);
		// Both events route to one handler, which drops both subscriptions so they do not stack on
		// repeated clicks.
		Panel_FriendWarning.AddEventListener("confirm", onEventFriendWarningPanel);
		Panel_FriendWarning.AddEventListener("cancel", onEventFriendWarningPanel);
		Panel_FriendWarning.BringIn();
	}

	private void onEventFriendWarningPanel(BaseEvent _event)
	{
		Panel_FriendWarning.RemoveEventListener("confirm", onEventFriendWarningPanel);
		Panel_FriendWarning.RemoveEventListener("cancel", onEventFriendWarningPanel);
		Panel_FriendWarning.Dismiss();

		string type = _event.GetEventType();
			
		// When offline, the discard popup opens and the profile stays hidden with its buttons
		// disabled.
		if(type == "confirm")
		{		
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{				
				Panel_DataLoading.BringIn();
				
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteTransferRelatedFriend);
				WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRequestFriend(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), m_friendRankInfo.FriendAccountSeq, true), false, false);
			}
			else
			{
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
		}
		else
		{
			Button_AddFriend.SetEnable(true);
			enableUIs();
		}
	}

	/// <summary>
	/// Clears the WebManager listeners and opens the discard popup.
	/// </summary>
	private void onErrorNetwork(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	private void onCompleteTransferRelatedFriend(BaseEvent _event)
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteTransferRelatedFriend);
		
		Panel_DataLoading.Dismiss();
		
		int errCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRequestFriend");		
		// Codes from -1 to -5 and 0 lead to a message. Positive codes and those below -5 end
		// silently, except -50, which shows the server's message. On that early return the loading
		// panel is closed and the buttons are re-enabled.
		if(WebManager.Instance.GetHashtableResultData() != null && (errCode > 0 || errCode < -5))
		{
			if(errCode == (int)WebErrorCode.MESSAGE)
			{
				string errMsg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRequestFriend");
				WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errMsg);
			}
			
			Button_AddFriend.SetEnable(true);
			enableUIs();
			return;
		}		

		// String 108 is the default and is kept for codes 0, -1 and -3; codes -2, -4 and -5 pick
		// strings 110, 111 and 187.
		string msg = StringManager.Instance.GetData(108);

		switch(errCode)
		{
		case -1:
			break;
		case -2:
			msg = StringManager.Instance.GetData(110);
			break;
		case -3:
			break;
		case -4:
			msg = StringManager.Instance.GetData(111);
			break;
		case -5:
			msg = StringManager.Instance.GetData(187);
			break;
		}

		// Only a confirm listener is added; onConfirmWarningPanel removes it and restores the
		// buttons and texts.
		Panel_FriendWarning.AddEventListener("confirm", onConfirmWarningPanel);
		Panel_FriendWarning.SetWarningInfo(false, msg, m_friendRankInfo.Nickname);
		Panel_FriendWarning.BringIn();
	}
	
	private void onConfirmWarningPanel(BaseEvent _event)
	{	
		Panel_FriendWarning.RemoveEventListener("confirm", onConfirmWarningPanel);
		Panel_FriendWarning.Dismiss();
		
		Button_AddFriend.SetEnable(true);
		enableUIs();
	}
}
