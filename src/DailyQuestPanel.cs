/*
 * Shows one slot per reward button for the player's daily quests, fetched from the server each
 * time the panel finishes coming in. bringInEnded wires the reward buttons and calls
 * requestDailyQuestInfoList. Its "complete" handler stores the quest dictionary and server time.
 * Then updateUIs fills the slots and updateRemainTime starts a once-per-second countdown to the
 * next server midnight. Pressing an enabled reward button asks the server for that slot's reward,
 * and a success popup's confirm fetches the list again. Slot i maps to the i-th key of the
 * dictionary's enumeration, both when drawing and when a button is pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using SelveLin;

public class DailyQuestPanel : BasePanel
{
	/// <summary>
	/// Period, in seconds, of the countdown's Invoke loop, and the step added to the stored server
	/// time on each tick.
	/// </summary>
	private const float UPDATE_SEC = 1f;
	
	/// <summary>
	/// These are parallel per-slot arrays. Every loop indexes them with i below
	/// Button_RequestRewardList.Length, so each must have at least that many elements.
	/// </summary>
	public ProgressBar[] 		Progress_QuestValueList;
	public BaseUIButton[] 		Button_RequestRewardList;
	public BaseLabel[] 			Label_CompleteCompensateList;
	public SimpleSprite[] 		Image_CompleteCompensateList;
	public SimpleSprite[] 		Image_GoldCompensationList;
	public SimpleSprite[] 		Image_DiamondCompensationList;
	public SimpleSprite[] 		Image_SandglassCompensationList;
	public SimpleSprite[] 		Image_FriendPointCompensationList;
	public SpriteText[]			Text_RewardValueList;
	public GUITextDelegator 	GUIText_Desc;
	public GUITextDelegator 	GUIText_RemainTimeDesc;
	public GUITextDelegator 	GUIText_RemainTime;
	public GUITextDelegator[] 	GUIText_QuestDescList;
	public GUITextDelegator[] 	GUIText_QuestValueList;
	
	public DataLoadingPanel 	Panel_DataLoading;
	public MessagePopupPanel 	Panel_MessagePopup;
	
	/// <summary>
	/// Server time from the last quest-list reply. Each countdown tick advances it locally by
	/// UPDATE_SEC instead of reading it again from the server.
	/// </summary>
	private DateTime 								m_serverTime;
	/// <summary>
	/// Maps quest ID to the player's progress on it, as returned by the server. It is null from
	/// dismissStart until the next successful reply replaces it.
	/// </summary>
	private Dictionary<int, UserDailyQuestInfo>		m_userDailyQuestInfoList;
	
	protected override void initialize()
	{
		base.initialize();
		
		Type_Label = LabelType.Title_DailyQuest;
		
		Panel_DataLoading 	= GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
		Panel_MessagePopup 	= GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		m_userDailyQuestInfoList = new Dictionary<int, UserDailyQuestInfo>();
		
		// Starts with every slot hidden and no countdown running, so nothing shows before the
		// first reply.
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
		{
			// Listeners are added here and removed in dismissStart, so each showing has one
			// listener per button.
			Button_RequestRewardList[i].AddEventListener("selected", onSelectedRequestReward);
			Label_CompleteCompensateList[i].SetLabelType(LabelType.Title_CompleteCompensate);
		}
		
		requestDailyQuestInfoList();
	}
	
	protected override void dismissStart()
	{
		disableUIs();
		
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
		{
			Button_RequestRewardList[i].RemoveEventListener("selected", onSelectedRequestReward);
		}
		// Cleared and dropped so a later showing cannot draw from a stale list; the next reply
		// supplies a fresh dictionary.
		if( m_userDailyQuestInfoList != null )
			m_userDailyQuestInfoList.Clear();
		m_userDailyQuestInfoList = null;
		
		base.dismissStart();
	}
	
	private void disableUIs()
	{
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
		{
			Label_CompleteCompensateList[i].gameObject.SetActive(false);
			Image_CompleteCompensateList[i].gameObject.SetActive(false);
			Image_GoldCompensationList[i].gameObject.SetActive(false);
			Image_DiamondCompensationList[i].gameObject.SetActive(false);
			Image_SandglassCompensationList[i].gameObject.SetActive(false);
			Image_FriendPointCompensationList[i].gameObject.SetActive(false);
			Button_RequestRewardList[i].SetVisible(false);
			Text_RewardValueList[i].gameObject.SetActive(false);
			GUIText_QuestDescList[i].SetVisible(false);
			GUIText_QuestValueList[i].SetVisible(false);
			Progress_QuestValueList[i].SetPercent(0f);
		}
		
		GUIText_Desc.SetVisible(false);
		GUIText_RemainTimeDesc.SetVisible(false);
		GUIText_RemainTime.SetVisible(false);
		
		// Stops the countdown, which only keeps running because updateRemainTime re-invokes
		// itself.
		CancelInvoke("updateRemainTime");
	}
	
	/// <summary>
	/// Needs m_userDailyQuestInfoList to be set, which onCompleteReceiveDailyQuestInfo does just
	/// before calling this.
	/// </summary>
	private void updateUIs()
	{
		disableUIs();
		
		var stringBuilder = new StringBuilder();
		
		// Keys are copied in enumeration order so slot i shows the i-th quest.
		// onSelectedRequestReward rebuilds the same list to map a pressed button back to its quest
		// ID.
		var indexList = new List<int>();
		foreach( int index in m_userDailyQuestInfoList.Keys )
			indexList.Add(index);
		
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
		{
			var questDescBuilder = new StringBuilder();
			var questValueBuilder = new StringBuilder();
			var rewardValueBuilder = new StringBuilder();
			
			// Slots beyond the number of quests keep this freshly constructed info, a zero percent
			// and empty texts.
			var userDailyQuestInfo = new UserDailyQuestInfo();
			bool isSuccessQuest = false;
			float successPercent = 0f;
			
			Image_GoldCompensationList[i].gameObject.SetActive(false);
			Image_DiamondCompensationList[i].gameObject.SetActive(false);
			Image_SandglassCompensationList[i].gameObject.SetActive(false);
			Image_FriendPointCompensationList[i].gameObject.SetActive(false);
			
			if( i < indexList.Count )
			{
				var index = indexList[i];
				userDailyQuestInfo = m_userDailyQuestInfoList[index];
				var dailyQuestInfo = DBManager.Instance.GetDailyQuestInfoByID(index);
				// Success is decided before the clamp below, so progress past the target still
				// counts. The clamp only keeps the shown "progress / target" and the bar from
				// going past it; for example, 5 of 4 shows "4 / 4".
				isSuccessQuest = userDailyQuestInfo.ProgressingValue >= dailyQuestInfo.QuestValue;
				if( userDailyQuestInfo.ProgressingValue > dailyQuestInfo.QuestValue )
					userDailyQuestInfo.ProgressingValue = dailyQuestInfo.QuestValue;
				
				questDescBuilder.Append(dailyQuestInfo.Desc.Replace("NN", "\n"));
				questValueBuilder.Append(userDailyQuestInfo.ProgressingValue);
				questValueBuilder.Append(" / ");
				questValueBuilder.Append(dailyQuestInfo.QuestValue);
				
				// Gives a whole-number percent from 0 to 100; for example, 3 of 4 gives 0.75 × 100
				// = 75.
				successPercent = Mathf.RoundToInt(((float)userDailyQuestInfo.ProgressingValue / (float)dailyQuestInfo.QuestValue) * 100f);
				
				// The reward icon and amount appear only while the reward is unclaimed and the
				// quest defines a positive reward ID and count.
				if( userDailyQuestInfo.IsReceipted == false &&
					dailyQuestInfo.Reward.RewardID > 0 && dailyQuestInfo.Reward.Count > 0 )
				{
					// Each of the four listed reward IDs turns on one icon. Any other ID shows the
					// amount with no icon.
					switch( dailyQuestInfo.Reward.RewardID )
					{
					case 10001: Image_GoldCompensationList[i].gameObject.SetActive(true); break;
					case 10002: Image_DiamondCompensationList[i].gameObject.SetActive(true); break;
					case 10003: Image_SandglassCompensationList[i].gameObject.SetActive(true); break;
					case 10004: Image_FriendPointCompensationList[i].gameObject.SetActive(true); break;
					}
					// Groups thousands with commas; for example, 1234567 becomes "1,234,567".
					rewardValueBuilder.Append(string.Format("{0:###,###,###}", dailyQuestInfo.Reward.Count));
				}
			}
			
			if( GUIText_QuestDescList[i].IsVisible() == false )
				GUIText_QuestDescList[i].SetVisible(false);
			
			if( GUIText_QuestValueList[i].IsVisible() == false )
				GUIText_QuestValueList[i].SetVisible(false);
			
			// A claimed quest shows the completion image and label in place of the button and the
			// amount.
			Image_CompleteCompensateList[i].gameObject.SetActive(userDailyQuestInfo.IsReceipted);
			Label_CompleteCompensateList[i].gameObject.SetActive(userDailyQuestInfo.IsReceipted);
			Button_RequestRewardList[i].SetVisible(userDailyQuestInfo.IsReceipted == false);
			// Enabled only for a real quest (ID above zero) whose target is reached.
			// requestDailyQuestInfoList disabled every button before the request.
			Button_RequestRewardList[i].SetEnable(userDailyQuestInfo.ID > 0 && isSuccessQuest);
			
			Text_RewardValueList[i].gameObject.SetActive( userDailyQuestInfo.IsReceipted == false );
			
			if( GUIText_QuestDescList[i].IsVisible() == false )
				GUIText_QuestDescList[i].SetVisible(true);
			
			if( GUIText_QuestValueList[i].IsVisible() == false )
				GUIText_QuestValueList[i].SetVisible(true);
			
			Progress_QuestValueList[i].SetPercent(successPercent);
			Text_RewardValueList[i].Text = rewardValueBuilder.ToString();
			GUIText_QuestDescList[i].SetText(questDescBuilder.ToString());
			GUIText_QuestValueList[i].SetText(questValueBuilder.ToString());
		}
		
		stringBuilder.Append(StringManager.Instance.GetData(222));
		
		if( GUIText_Desc.IsVisible() == false )
			GUIText_Desc.SetVisible(true);
		
		GUIText_Desc.SetText(stringBuilder.ToString());
	}
	
	/// <summary>
	/// Shows the hours and minutes left until the next midnight of the stored server time, then
	/// schedules itself again after UPDATE_SEC until disableUIs cancels it. For example, at
	/// 22:30:15 the next midnight is 1:29:45 away, shown as "01" and "29" with the unit strings
	/// after each.
	/// </summary>
	private void updateRemainTime()
	{
		StringBuilder descBuilder = new StringBuilder();
		StringBuilder remainTimeBuilder = new StringBuilder();
		
		if( GUIText_RemainTimeDesc.IsVisible() == false )
			GUIText_RemainTimeDesc.SetVisible(true);
		
		if( GUIText_RemainTime.IsVisible() == false )
			GUIText_RemainTime.SetVisible(true);
		
		// Takes midnight at the start of the server day, then moves it one day forward to the next
		// midnight.
		var datetime = new DateTime( m_serverTime.Year, m_serverTime.Month, m_serverTime.Day, 0, 0, 0 );
		datetime = datetime.AddDays(1d);
		
		// The span is taken before the clock is advanced, so each tick shows the time left at the
		// start of that tick.
		TimeSpan dateTimeSpan = datetime - m_serverTime;
		m_serverTime = m_serverTime.AddSeconds(UPDATE_SEC);
		
		descBuilder.Append(StringManager.Instance.GetData(223));
		
		// Uses the advanced clock's seconds: even seconds show blanks and odd seconds show " : ",
		// so the separator blinks as the ticks alternate.
		if( m_serverTime.Second % 2 == 0 )
			descBuilder.Append("   ");
		else
			descBuilder.Append(" : ");
		
		remainTimeBuilder.Append(string.Format("{0:00}", Mathf.Abs(dateTimeSpan.Hours)));
		remainTimeBuilder.Append(StringManager.Instance.GetData(7));
		remainTimeBuilder.Append(" ");
		remainTimeBuilder.Append(string.Format("{0:00}", Mathf.Abs(dateTimeSpan.Minutes)));
		remainTimeBuilder.Append(StringManager.Instance.GetData(8));
		
		GUIText_RemainTimeDesc.SetText(descBuilder.ToString());
		GUIText_RemainTime.SetText(remainTimeBuilder.ToString());
		
		Invoke("updateRemainTime", UPDATE_SEC);
	}
	
	/// <summary>
	/// Shows the loading panel and locks the close and reward buttons until a reply arrives. With
	/// no network it opens the discard-network popup instead of sending.
	/// </summary>
	private void requestDailyQuestInfoList()
	{
		Panel_DataLoading.BringIn();
		Button_Close.SetEnable(false);
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
			Button_RequestRewardList[i].SetEnable(false);
		
		if( Application.internetReachability != NetworkReachability.NotReachable )
		{
			// Whichever handler fires first removes both listeners, so each request has a single
			// pair of listeners.
			WebManager.Instance.AddEventListener("network error", onErrorNetwork);
			WebManager.Instance.AddEventListener("complete", onCompleteReceiveDailyQuestInfo);
			WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetDailyQuest(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey()), false, false);
		}
		else
		{
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
	}
	
	/// <summary>
	/// The web "complete" event is shared by every request, so this handler unhooks itself before
	/// reading the result data.
	/// </summary>
	private void onCompleteReceiveDailyQuestInfo( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveDailyQuestInfo);
		
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetDailyQuest", 0);
		Panel_DataLoading.Dismiss();
		
		// SUCCESS, INVALID_PACKET and SYSTEM_ERROR all take the display path, and LOGICAL_ERROR
		// shows the server's message. Any other code only dismisses the loading panel.
		if( WebManager.Instance.GetHashtableResultData() != null &&
			( errorCode == (int)WebManager.ResultCode.SUCCESS ||
			errorCode == (int)WebManager.ResultCode.INVALID_PACKET ||
			errorCode == (int)WebManager.ResultCode.SYSTEM_ERROR ) ) {
			
			var accountDailyQuestInfo = WebResultFactory.CreateAccountDailyQuestInfo(WebManager.Instance.GetHashtableResultData());
			m_serverTime = accountDailyQuestInfo.NowTime;
			m_userDailyQuestInfoList = accountDailyQuestInfo.UserDailyQuestInfoList;
			
			Button_Close.SetEnable(true);
			// updateUIs must run before updateRemainTime, because updateUIs calls disableUIs,
			// which cancels the pending countdown invoke and hides the time texts.
			updateUIs();
			updateRemainTime();
		}
		else if( errorCode == (int)WebManager.ResultCode.LOGICAL_ERROR )
		{
			string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetDailyQuest", 0);
			WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
		}
	}
	
	/// <summary>
	/// Runs when the reward popup is confirmed. It turns on the letter button alarm and fetches the
	/// quest list again, which redraws the slots with the claimed state.
	/// </summary>
	private void onConfirmMessagePopupPanel(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePopupPanel);
		Panel_MessagePopup.Dismiss();
		
		WorldMapGUIManager.Instance.SetLetterButtonAlarm(true);
		
		requestDailyQuestInfoList();
	}
	
	/// <summary>
	/// Clears every WebManager listener, not only this panel's, then hands the player to the
	/// discard-network popup.
	/// </summary>
	private void onErrorNetwork( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveAllEventListener();
		
		Panel_DataLoading.Dismiss();
		
		WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
	}
	
	/// <summary>
	/// Finds the pressed button by matching the event target against each button's GameObject. A
	/// target that matches none leaves destIndex at -1, and nothing is sent.
	/// </summary>
	private void onSelectedRequestReward( BaseEvent _event )
	{
		var go = _event.GetTarget();
		int destIndex = -1;
		for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
		{
			if( go == Button_RequestRewardList[i].gameObject )
			{
				destIndex = i;
				break;
			}
		}
		
		if( destIndex > -1 && destIndex < Button_RequestRewardList.Length )
		{
			// Rebuilt from the same dictionary as in updateUIs, so destIndex maps to the quest ID
			// drawn in that slot.
			var indexList = new List<int>();
			foreach( int index in m_userDailyQuestInfoList.Keys )
				indexList.Add(index);
			
			for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
				Button_RequestRewardList[i].SetEnable(false);
			Button_Close.SetEnable(false);
			
			if( Application.internetReachability != NetworkReachability.NotReachable )
			{
				WebManager.Instance.AddEventListener("network error", onErrorNetwork);
				WebManager.Instance.AddEventListener("complete", onCompleteReceiveRequestReward);
				// The request carries the quest ID of the chosen slot as the reward to claim.
				WebManager.Instance.SendToWeb(
					WebPacketFactory.CreateSetRequestReward(
						UserDataManager.Instance.GetAccountSeq(),
						UserDataManager.Instance.GetCertificationKey(),
						RewardType.Quest,
						indexList[destIndex]), false, false);
			}
			else
			{
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}
		}
	}
	
	/// <summary>
	/// On a successful reply the quest texts are hidden and a popup is shown. Its confirm, handled
	/// in onConfirmMessagePopupPanel, fetches the list again.
	/// </summary>
	private void onCompleteReceiveRequestReward( BaseEvent _event )
	{
		WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
		WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveRequestReward);
		
		Panel_DataLoading.Dismiss();
		int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRequestReward", 0);
		
		if( WebManager.Instance.GetHashtableResultData() != null &&
			( errorCode == (int)WebManager.ResultCode.SUCCESS ||
			errorCode == (int)WebManager.ResultCode.INVALID_PACKET ||
			errorCode == (int)WebManager.ResultCode.SYSTEM_ERROR ) ) {
			
			GUIText_Desc.SetVisible(false);
			for( int i = 0 ; i < Button_RequestRewardList.Length ; i++ )
			{
				GUIText_QuestDescList[i].SetVisible(false);
				GUIText_QuestValueList[i].SetVisible(false);
			}
			
			Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(224), string.Empty, true, false);
			Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePopupPanel);
			Panel_MessagePopup.BringIn();
		}
		else if( errorCode == (int)WebManager.ResultCode.LOGICAL_ERROR )
		{
			string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRequestReward", 0);
			WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
		}
	}
}
