/*
 * Shows the title screen's stage-start, infinity-start and rank-guide buttons, plus the player's
 * best Diamond-difficulty infinity score and ranking. Start registers one shared handler on all
 * three buttons. That handler records the chosen game mode on WorldMapGUIManager and dispatches
 * SELECTED or START to this object's listeners. SetEnable(true) and SetVisible(true) both reread
 * the stored record, so the texts are current whenever the panel is turned on.
 */
using UnityEngine;

public class GameSelector : BaseUIObject
{
	//---------------- Const Variables

	private const float RANK_UI_SHOW_POS_Y = -20.0f;

	//---------------- Variables

	public BaseUIButton Button_StageStart;
	public BaseUIButton Button_InfinityStart;
	public AlarmableUIButton Button_RankGuide;

	public SimpleSprite Image_RankBackground;

	public BaseLabel Label_Score;
	public BaseLabel Label_Rank;
	public GUITextDelegator GUIText_InfinityHighScore;
	public GUITextDelegator GUIText_InfinityRanking;

	//---------------- Override Methods

	public override void Awake()
	{
		base.Awake();
	}

	void Start()
	{
		initialize();
	}

	void Update()
	{

	}

	void Destroy()
	{
		Button_StageStart.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_InfinityStart.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_RankGuide.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
	}

	//---------------- Public Methods

	public void InitializeUI()
	{
		// Changes only the Y of the rank background and keeps its X and Z. Enabling at the end
		// also fills the score and rank texts.
		Vector3 imagePos = Image_RankBackground.transform.localPosition;
		imagePos.y = RANK_UI_SHOW_POS_Y;
		Image_RankBackground.transform.localPosition = imagePos;

		Label_Score.SetLabelType(SelveLin.LabelType.Title_Main_Score);
		Label_Rank.SetLabelType(SelveLin.LabelType.Title_Main_Rank);

		SetEnable(true);
	}

	public void AlarmRankButton()
	{
		Button_RankGuide.SetAlram(true, true);
	}

	public override void SetEnable(bool _value)
	{
		Button_StageStart.SetEnable(_value);

		// The ranking texts follow _value. Only enabling refreshes their contents; disabling hides
		// the last text as it was.
		bool rankingVisibility = _value;
		if (_value == true)
		{
			rankingVisibility = true;

			updateScoreAndRank();
		}

		GUIText_InfinityHighScore.SetVisible(rankingVisibility);
		GUIText_InfinityRanking.SetVisible(rankingVisibility);

		Button_InfinityStart.SetEnable(_value);

		Button_RankGuide.SetVisible(_value);

		base.SetEnable(_value);
	}

	public override void SetVisible(bool _value)
	{
		Button_StageStart.SetVisible(_value);
		Button_InfinityStart.SetVisible(_value);
		Button_RankGuide.SetVisible(_value);

		bool rankingVisibility = false;

		Image_RankBackground.gameObject.SetActive(_value);
		if (_value == true)
		{
			Button_RankGuide.SetVisible(_value);

			Image_RankBackground.gameObject.SetActive(_value);

			updateScoreAndRank();

			rankingVisibility = true;
		}

		GUIText_InfinityHighScore.SetVisible(rankingVisibility);
		GUIText_InfinityRanking.SetVisible(rankingVisibility);

		base.SetVisible (_value);
	}

	//---------------- Private Methods

	private void initialize()
	{
		Button_StageStart.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_InfinityStart.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_RankGuide.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
	}

	private void updateScoreAndRank()
	{
		string scoreText = "--";
		string rankText = "--";

		// Only the Diamond difficulty record is read. A score of 0 or below keeps both texts at
		// "--".
		SelveLin.UserInfinityRecordInfo recordInfo = UserDataManager.Instance.GetInfinityRecordByDifficulty(SelveLin.GameDifficulty.Diamond);
		if (recordInfo.Score > 0)
		{
			// Values up to 999 use plain ToString, so 5 shows as 5 instead of the 05 that the
			// two-digit 0,0 pattern would give. Larger values are grouped, so 1234 becomes 1,234.
			scoreText = recordInfo.Score <= 999 ? Mathf.Clamp(recordInfo.Score, 0, 999).ToString() : string.Format("{0:0,0}", recordInfo.Score);
			// String 60 is a template whose %v is replaced by the ranking, formatted the same way
			// as the score.
			rankText = StringManager.Instance.GetData(60).Replace("%v", recordInfo.Ranking <= 999 ? Mathf.Clamp(recordInfo.Ranking, 0, 999).ToString() : string.Format("{0:0,0}", recordInfo.Ranking));
		}

		GUIText_InfinityHighScore.SetText(scoreText);
		GUIText_InfinityRanking.SetText(rankText);
	}
	
	//---------------- Callback Methods

	private void onSelectedButtons(BaseEvent _event)
	{
		GameObject targetObj = _event.GetTarget();
		string targetEventType = string.Empty;
		// The rank guide button also reaches this handler but matches neither branch, so
		// targetEventType stays empty and nothing is dispatched.
		if (targetObj == Button_StageStart.gameObject)
		{
			WorldMapGUIManager.Instance.SetSelectedMode(SelveLin.GameMode.Stage);
			targetEventType = BaseEvent.SELECTED;
		}
		else if (targetObj == Button_InfinityStart.gameObject)
		{
			WorldMapGUIManager.Instance.SetSelectedMode(SelveLin.GameMode.Infinite);
			targetEventType = BaseEvent.START;
		}

		if (targetEventType != string.Empty)
		{
			DispatchEvent(new BaseEvent(targetEventType));
		}
	}
}
