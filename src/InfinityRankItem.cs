/*
 * Shows one friend's row in an infinity ranking list: cloth icon, rank, refine grade, name with
 * level, and score. SetFriendRankInfo only stores data. The row is redrawn by updateInfo when
 * SetEnable(true) or SetVisible(true) is called. updateInfo first hides every part, then turns the
 * parts back on only for an entry with a non-empty FriendAccountSeq. Pressing the row's button
 * dispatches SELECTED with this row's gameObject as target, so a listener can tell rows apart.
 */
using UnityEngine;

public class InfinityRankItem : BaseUIObject
{
	//---------------- Variables

	public BaseUIButton Button_Friend;

	public BaseItemImage Image_FriendClothIcon;

	public SpriteText Text_Rank;

	public GUITextDelegator GUIText_FriendName;
	public GUITextDelegator GUIText_FriendScore;
	public GUITextDelegator GUIText_FriendCharGrade;

	private int m_rank;

	private SelveLin.InfinityRankInfo m_friendRankInfo;
	
	//---------------- Override Methods
	
	public override void Awake()
	{
		base.Awake();

		// This placeholder has an empty FriendAccountSeq, so a row enabled before
		// SetFriendRankInfo stays hidden.
		m_friendRankInfo = new SelveLin.InfinityRankInfo(string.Empty, string.Empty, false, 0, 0, 0, 0, 0, SelveLin.RuneGrade.C, 0, 0);
	}

	void Start()
	{

	}

	//---------------- Public Methods

	public void SetFriendRankInfo(SelveLin.InfinityRankInfo _rankInfo, int _rank)
	{
		m_friendRankInfo = _rankInfo;

		m_rank = _rank;
	}

	public override void SetEnable(bool _value)
	{
		if (_value == true)
		{
			updateInfo();
		}
		else
		{
			// Unlike SetVisible(false), disabling leaves the row's gameObject, icon and rank text
			// active. Only the button and the three labels are turned off.
			if(Button_Friend.HasEventListener(BaseEvent.SELECTED, onSelectedButton) == true)
			{
				Button_Friend.RemoveEventListener(BaseEvent.SELECTED, onSelectedButton);
			}

			Button_Friend.SetEnable(_value);

			GUIText_FriendCharGrade.SetVisible(_value);
			GUIText_FriendName.SetVisible(_value);
			GUIText_FriendScore.SetVisible(_value);
		}

		base.SetEnable(_value);
	}

	public override void SetVisible(bool _value)
	{
		if(_value == true)
		{
			updateInfo();
		}
		else
		{
			if(Button_Friend.HasEventListener(BaseEvent.SELECTED, onSelectedButton) == true)
			{
				Button_Friend.RemoveEventListener(BaseEvent.SELECTED, onSelectedButton);
			}

			Button_Friend.SetEnable(_value);

			Image_FriendClothIcon.gameObject.SetActive(_value);
			Text_Rank.gameObject.SetActive(_value);

			GUIText_FriendCharGrade.SetVisible(_value);
			GUIText_FriendName.SetVisible(_value);
			GUIText_FriendScore.SetVisible(_value);

			this.gameObject.SetActive(_value); // 이 방법이 가장 단순!
		}

		base.SetVisible (_value);
	}

	//---------------- Private Methods

	private void updateInfo()
	{
		// 먼저 다 꺼주고
		Button_Friend.SetEnable(false);

		Image_FriendClothIcon.gameObject.SetActive(false);
		Text_Rank.gameObject.SetActive(false);
		
		GUIText_FriendCharGrade.SetVisible(false);
		GUIText_FriendName.SetVisible(false);
		GUIText_FriendScore.SetVisible(false);

		this.gameObject.SetActive(false);  // 이 방법이 가장 단순!

		// 켜야할 것 판단해서 켜주기
		if(m_friendRankInfo.FriendAccountSeq != string.Empty)
		{
			this.gameObject.SetActive(true); // 이 방법이 가장 단순!

			Image_FriendClothIcon.gameObject.SetActive(true);
			Text_Rank.gameObject.SetActive(true);

			// 의상 아이콘
			Image_FriendClothIcon.SetItemID(m_friendRankInfo.ClothID);

			// 랭킹
			string rankText = "-";
			// Ranks 1 to 99 show the number, 100 and above show "...", and 0 or below shows "-".
			if(m_rank > 0 && m_rank < 100)
			{
				rankText = m_rank.ToString();
			}
			else if(m_rank >= 100)
			{
				rankText = "...";
			}

			Text_Rank.Text = rankText;

			//  스코어
			string infinityScoreText = "--";
			if(m_friendRankInfo.Score > 0)
			{
				infinityScoreText = m_friendRankInfo.Score <= 999 ? Mathf.Clamp(m_friendRankInfo.Score, 0, 999).ToString() : string.Format("{0:0,0}", m_friendRankInfo.Score);
			}

			// 등급
			GUIText_FriendCharGrade.SetText(m_friendRankInfo.CharRefineGrade >= 25 ? "M" : m_friendRankInfo.CharRefineGrade.ToString());
			
			// 이름
			GUIText_FriendName.SetText(m_friendRankInfo.Nickname + "(Lv " + m_friendRankInfo.Level + ")");

			GUIText_FriendScore.SetText("Score : " + infinityScoreText);

			// A refine grade of 25 or more was written as M above, so 30 shows M. A grade of 0 or
			// below keeps the grade label hidden.
			GUIText_FriendCharGrade.SetVisible(m_friendRankInfo.CharRefineGrade > 0 ? true : false);
			GUIText_FriendName.SetVisible(true);
			GUIText_FriendScore.SetVisible(true);

			// updateInfo runs on every enable and show, so this check keeps the handler from being
			// registered twice.
			if(Button_Friend.HasEventListener(BaseEvent.SELECTED, onSelectedButton) == false)
			{
				Button_Friend.AddEventListener(BaseEvent.SELECTED, onSelectedButton);

			}
			Button_Friend.SetEnable(true);
		}
	}

	//---------------- Callback Methods

	private void onSelectedButton(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent(BaseEvent.SELECTED, gameObject));
	}
}
