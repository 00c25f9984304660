/*
 * Drives the infinity stage-selection panel: stage buttons, each with a name text, a lock image
 * and five star images, plus a compensation guide button and score and ranking texts. Start wires
 * every stage button to one handler. That handler stores the pressed button's index and forwards
 * SELECTED with the button as target. The guide button raises OPEN. Callers fill each stage
 * through SetTextByIndex and SetButtonEnableByIndex, and read the choice back with
 * GetSelectedIndex.
 */
using UnityEngine;

public class InfinitySelector : BaseUIObject
{
	//---------------- Constant Variables

	public const int STAR_COUNT_PER_STAGE = 5;

	//---------------- Variables

	public BaseUIButton[] Button_StageList;
	public BaseUIButton	Button_CompensationGuide;

	public GameObject[] Image_LockerList;
	public GameObject[] Image_StarList;

	public SimpleSprite Image_InfinityMode;

	public GUITextDelegator[] Text_StageNameList;

	public GUITextDelegator GUIText_Score;
	public GUITextDelegator GUIText_Ranking;

	private int m_selectedIndex;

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
		
	//---------------- Public Methods

	public override void SetEnable(bool _value)
	{
		foreach (BaseUIButton button in Button_StageList)
		{
			button.SetEnable(_value);
		}

		foreach (GUITextDelegator text in Text_StageNameList)
		{
			text.SetEnable(_value);
		}

		Button_CompensationGuide.SetEnable(_value);

		Image_InfinityMode.gameObject.SetActive(_value);

		GUIText_Score.SetVisible(_value);
		GUIText_Ranking.SetVisible(_value);

		base.SetEnable(_value);
	}

	public override void SetVisible(bool _value)
	{
		foreach (BaseUIButton button in Button_StageList)
		{
			button.SetVisible(_value);
		}

		foreach (GUITextDelegator text in Text_StageNameList)
		{
			text.SetVisible(_value);
		}

		Button_CompensationGuide.SetVisible(_value);

		Image_InfinityMode.gameObject.SetActive(_value);

		GUIText_Score.SetVisible(_value);
		GUIText_Ranking.SetVisible(_value);

		base.SetVisible (_value);
	}

	public void SetTextByIndex(string _stageName, int _index)
	{
		// The bound is checked against Button_StageList, so Text_StageNameList must be at least as
		// long.
		if(_index < Button_StageList.Length)
		{
			Text_StageNameList[_index].SetText(_stageName);
		}
	}

	public void SetRanking(int _score, int _ranking, float _percent)
	{
		string scoreText = "--";
		string rankingText = "--등";
		string rankingPercent = "-.--%";

		// With no score, every part keeps its dash placeholder. Otherwise, score 12345, ranking 7
		// and percent 3.5 give 12,345 and 7등 (3.50%). A ranking or percent of 0 keeps only that
		// part's dashes.
		if(_score > 0)
		{
			scoreText = string.Format("{0:0,0}", _score);
			
			if(_ranking > 0)
			{
				rankingText = _ranking + "등";
			}
			
			if(_percent > 0)
			{
				rankingPercent = string.Format("{0:0.00}", _percent) + "%";
			}
		}

		GUIText_Score.SetText(scoreText);
		GUIText_Ranking.SetText(rankingText + " (" + rankingPercent + ")");
	}

	public void SetButtonEnableByIndex(bool _isEnable, int _index, int _starCount = 0)
	{
		if(_index < Button_StageList.Length)
		{
			Button_StageList[_index].SetEnable(_isEnable);

			Image_LockerList[_index].SetActive(!_isEnable);

			for(int starIdx = 0; starIdx < STAR_COUNT_PER_STAGE; starIdx++)
			{
				// Image_StarList is flat, with five entries per stage, so stage 2 owns elements 10
				// to 14. With _starCount 3, elements 10, 11 and 12 turn on and 13 and 14 turn off.
				int starListIdx = STAR_COUNT_PER_STAGE * _index + starIdx;

				bool isStarActive = false;
				if(starIdx < _starCount)
				{
					isStarActive = true;
				}

				Image_StarList[starListIdx].SetActive(isStarActive);
			}
		}
	}

	public int GetSelectedIndex() { return m_selectedIndex; }

	//---------------- Private Methods

	private void initialize()
	{
		m_selectedIndex = 0;

		for(int i = 0; i < Button_StageList.Length ; i++)
		{
			Button_StageList[i].AddEventListener(BaseEvent.SELECTED, onSelectedStageButtons);

			// Image_LockerList is indexed alongside Button_StageList, so it must be at least as
			// long. Every lock starts hidden.
			Image_LockerList[i].SetActive(false);
		}

		Button_CompensationGuide.AddEventListener(BaseEvent.SELECTED, onSelectedCompensationGuide);
	}

	//---------------- Callback Methods

	private void onSelectedStageButtons(BaseEvent _event)
	{
		GameObject targetObj =  _event.GetTarget();

		// If the target matches no stage button, m_selectedIndex keeps its previous value, but the
		// event is still forwarded.
		for(int i = 0; i < Button_StageList.Length; i++)
		{
			if(targetObj == Button_StageList[i].gameObject)
			{
				m_selectedIndex = i;
				break;
			}
		}

		DispatchEvent(new BaseEvent(BaseEvent.SELECTED, targetObj));
	}

	private void onSelectedCompensationGuide(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent(BaseEvent.OPEN));
	}

}
