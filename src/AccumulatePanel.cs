using UnityEngine;

public class AccumulatePanel : BasePanel
{
	public BaseUIButton Button_PrevPage;
	public BaseUIButton Button_NextPage;
	public BaseUIButton Button_GooglePlayAchievements;
	public BaseUIButton Button_GooglePlayLeaderboard;
	public BaseUIButton Button_Everyplay;
	public GUITextDelegator GUIText_Label_1;
	public GUITextDelegator GUIText_Label_2;
	public GUITextDelegator GUIText_Label_3;
	public GUITextDelegator GUIText_Label_4;
	public GUITextDelegator GUIText_Label_5;
	public GUITextDelegator GUIText_Value_1;
	public GUITextDelegator GUIText_Value_2;
	public GUITextDelegator GUIText_Value_3;
	public GUITextDelegator GUIText_Value_4;
	public GUITextDelegator GUIText_Value_5;
	public MessagePopupPanel Panel_MessagePopup;

	private bool m_isStageInfo;

	private SelveLin.UserAccumAchievementInfo m_accumAchievementInfo;

	public void SetAchievementInfo(SelveLin.UserAccumAchievementInfo _accumAchievementInfo)
	{
		m_accumAchievementInfo = _accumAchievementInfo;
	}
		
	protected override void initialize()
	{
		base.initialize();

		Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
		m_isStageInfo = false;
		
		disableUIs();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();

		Button_PrevPage.AddEventListener("selected", onSelectedPagingButtons);
		Button_NextPage.AddEventListener("selected", onSelectedPagingButtons);
		Button_GooglePlayAchievements.AddEventListener("selected", onSelectedLibraryButtons);
		Button_GooglePlayLeaderboard.AddEventListener("selected", onSelectedLibraryButtons);
		Button_Everyplay.AddEventListener("selected", onSelectedLibraryButtons);

		// 중국 언어는 도전과제, 리더보드, 전투방송 기능 지원하지 않음
		bool isAllow = true;
		if(PreferenceManager.Instance.AppLanguage == SelveLin.Language.Chinese)
		{
			isAllow = false;
		}

		Button_GooglePlayAchievements.SetVisible(isAllow);
		Button_GooglePlayLeaderboard.SetVisible(isAllow);
		Button_Everyplay.SetVisible(isAllow);

		Button_GooglePlayAchievements.SetEnable(true);
		Button_GooglePlayLeaderboard.SetEnable(true);

		updateInfo();
	}
	
	protected override void dismissStart()
	{
		Button_PrevPage.RemoveEventListener("selected", onSelectedPagingButtons);
		Button_NextPage.RemoveEventListener("selected", onSelectedPagingButtons);
		Button_GooglePlayAchievements.RemoveEventListener("selected", onSelectedLibraryButtons);
		Button_GooglePlayLeaderboard.RemoveEventListener("selected", onSelectedLibraryButtons);
		Button_Everyplay.RemoveEventListener("selected", onSelectedLibraryButtons);
		disableUIs();
		
		base.dismissStart();
	}
	
	// Utility
	private void disableUIs()
	{
		GUIText_Label_1.SetVisible(false);
		GUIText_Label_2.SetVisible(false);
		GUIText_Label_3.SetVisible(false);
		GUIText_Label_4.SetVisible(false);
		GUIText_Label_5.SetVisible(false);

		GUIText_Value_1.SetVisible(false);
		GUIText_Value_2.SetVisible(false);
		GUIText_Value_3.SetVisible(false);
		GUIText_Value_4.SetVisible(false);
		GUIText_Value_5.SetVisible(false);

		Button_GooglePlayAchievements.SetEnable(false);
		Button_GooglePlayLeaderboard.SetEnable(false);
		Button_Everyplay.SetEnable(false);
		Button_PrevPage.SetEnable(false);
		Button_NextPage.SetEnable(false);
	}

	private void updateInfo()
	{
		Button_PrevPage.SetVisible(false);
		Button_NextPage.SetVisible(false);
		Button_PrevPage.SetEnable(false);
		Button_NextPage.SetEnable(false);
		GUIText_Label_1.SetVisible(false);
		GUIText_Label_2.SetVisible(false);
		GUIText_Label_3.SetVisible(false);
		GUIText_Label_4.SetVisible(false);
		GUIText_Label_5.SetVisible(false);
		GUIText_Value_1.SetVisible(false);
		GUIText_Value_2.SetVisible(false);
		GUIText_Value_3.SetVisible(false);
		GUIText_Value_4.SetVisible(false);
		GUIText_Value_5.SetVisible(false);

		SelveLin.LabelType type = SelveLin.LabelType.Title_Achievement_Stage;

		if(m_isStageInfo == true)
		{
			Button_NextPage.SetEnable(true);
			Button_NextPage.SetVisible(true);
			GUIText_Label_1.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_1));
			GUIText_Label_2.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_2));
			GUIText_Label_3.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_3));
			GUIText_Label_4.SetText(string.Empty);
			GUIText_Label_5.SetText(string.Empty);

			string zoneStage = " : Zone " +
				UserDataManager.Instance.GetLastClearZoneNumber().ToString() +
					" - Stage " +
						UserDataManager.Instance.GetLastClearStageNumber().ToString();
			string hightScore = " : " +
				(m_accumAchievementInfo.StageMaxGold <= 0 ? "--" : string.Format("{0:0,0}", m_accumAchievementInfo.StageMaxGold));
			string accumGold = " : " +
				(m_accumAchievementInfo.StageAccumGold <= 0 ? "--" : string.Format("{0:0,0}", m_accumAchievementInfo.StageAccumGold));

			GUIText_Value_1.SetText(zoneStage);
			GUIText_Value_2.SetText(hightScore);
			GUIText_Value_3.SetText(accumGold);
			GUIText_Value_4.SetText(string.Empty);
			GUIText_Value_5.SetText(string.Empty);

			// BaseUIDelegator iOS Filtering
			GUIText_Label_1.SetVisible(true);
			GUIText_Label_2.SetVisible(true);
			GUIText_Label_3.SetVisible(true);
			GUIText_Label_4.SetVisible(true);
			GUIText_Label_5.SetVisible(true);
			
			GUIText_Value_1.SetVisible(true);
			GUIText_Value_2.SetVisible(true);
			GUIText_Value_3.SetVisible(true);
			GUIText_Value_4.SetVisible(true);
			GUIText_Value_5.SetVisible(true);
		}
		else
		{
			Button_PrevPage.SetEnable(true);
			Button_PrevPage.SetVisible(true);
			type = SelveLin.LabelType.Title_Achievement_Infinity;
			GUIText_Label_1.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_4));
			GUIText_Label_2.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_2));
			GUIText_Label_3.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_5));
			GUIText_Label_4.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_6));
			GUIText_Label_5.SetText(StringManager.Instance.GetData((int)SelveLin.TermTextType.UI_ACCUM_INFO_3));
			
			appliedHighScore(m_accumAchievementInfo.InfinityHighScore);
			appliedMaximumGold(m_accumAchievementInfo.InfinityMaxGold);
			appliedMaxWave(m_accumAchievementInfo.InfinityMaxWave);
			appliedAccumulateCount(m_accumAchievementInfo.InfinityPlayCount);
			appliedAccumulateGold(m_accumAchievementInfo.InfinityAccumGold);

			// BaseUIDelegator iOS Filtering
			GUIText_Label_1.SetVisible(true);
			GUIText_Label_2.SetVisible(true);
			GUIText_Label_3.SetVisible(true);
			GUIText_Label_4.SetVisible(true);
			GUIText_Label_5.SetVisible(true);
			
			GUIText_Value_1.SetVisible(true);
			GUIText_Value_2.SetVisible(true);
			GUIText_Value_3.SetVisible(true);
			GUIText_Value_4.SetVisible(true);
			GUIText_Value_5.SetVisible(true);
		}
		
		m_labelTitle.SetLabelType(type);
	}

	// Applied --------------------------------------------------/
	private void appliedHighScore(long _score)
	{
		string result = string.Empty;
		
		if(_score <= 0)
		{
			result = ": --";
		}
		else
		{
			result = ": " + string.Format("{0:0,0}", _score);
		}
		
		GUIText_Value_1.SetText(result);
	}

	private void appliedMaximumGold(long _gold)
	{
		GUIText_Value_2.SetText(": " + _gold.ToString());
	}

	private void appliedHighScoreStage(int _zone, int _stage)
	{
		string result = string.Empty;
		
		if(_zone <= 0 || _stage <= 0)
		{
			result = ": --";
		}
		else
		{
			result = ": Zone " + _zone.ToString() + " - Stage " + _stage.ToString();
		}
		
		GUIText_Value_3.SetText(result);
	}
	
	private void appliedMaxWave(long _maxWave)
	{
		string result = string.Empty;
		
		if(_maxWave <= 0)
		{
			result = ": --";
		}
		else
		{
			result = ": " + _maxWave.ToString() + " Wave";

		}
		
		GUIText_Value_3.SetText(result);
	}
	
	private void appliedAccumulateCount(long _count)
	{
		GUIText_Value_4.SetText(": " + _count.ToString());
	}

	private void appliedAccumulateGold(long _count)
	{
		GUIText_Value_5.SetText(": " + _count.ToString());
	}
	
	// Event
	private void openMessagePopupForGooglePlusSignIn()
	{
		DispatchEvent(new BaseEvent("update", this.gameObject));
		disableUIs();
		
		Panel_MessagePopup.SetMessage(StringManager.Instance.GetData((int)SelveLin.TermTextType.POPUP_GOOGLEPLUS_SIGN_IN),
		                              string.Empty, true, false);
		Panel_MessagePopup.AddEventListener("confirm", onConfirmMessagePopup);
		Panel_MessagePopup.BringIn();
	}
	
	private void onSelectedPagingButtons(BaseEvent _event)
	{
		GameObject obj = _event.GetTarget();
		bool isUpdate = false;
		
		if(obj == Button_NextPage.gameObject)
		{
			if(m_isStageInfo == true)
			{
				m_isStageInfo = false;
				isUpdate = true;
			}
		}
		else if(obj == Button_PrevPage.gameObject)
		{
			if(m_isStageInfo == false)
			{
				m_isStageInfo = true;
				isUpdate = true;
			}
		}
		
		if(isUpdate == true)
		{
			updateInfo();
		}
	}
	
	// SNS,LIBRARY 버튼 이벤트
	private void onSelectedLibraryButtons(BaseEvent _event)
	{
		GameObject obj = _event.GetTarget();
		
		if(obj == Button_GooglePlayAchievements.gameObject)
		{
			#if UNITY_EDITOR

			#else
			if(Social.Active.localUser.authenticated == true)
			{
				Social.ShowAchievementsUI();
			}
			else
			{
				openMessagePopupForGooglePlusSignIn();
			}
			#endif
		}
		else if(obj == Button_GooglePlayLeaderboard.gameObject)
		{
			#if UNITY_EDITOR
			
			#else
			if(Social.Active.localUser.authenticated == true)
			{
				Social.ShowLeaderboardUI();
			}
			else
			{
				openMessagePopupForGooglePlusSignIn();
			}
			#endif
		}
		else if(obj == Button_Everyplay.gameObject)
		{
			
		}
	}
	
	// MessagePopup
	private void onConfirmMessagePopup(BaseEvent _event)
	{
		Panel_MessagePopup.RemoveEventListener("confirm", onConfirmMessagePopup);
		Panel_MessagePopup.Dismiss();
		DispatchEvent(new BaseEvent("complete", this.gameObject));

		updateInfo();
	}

	private void onCloseLibrary()
	{
		DispatchEvent(new BaseEvent("complete", this.gameObject));
	}
}
