using UnityEngine;
using SelveLin;

/// <summary>
/// A row of the friend lists: the friend's outfit icon, nickname with level, and character grade.
/// A tap on the row dispatches "selected" (BaseUIButton); on a request waiting for an answer
/// (Accepting) the accept button is shown and dispatches "accept", both with the row as target.
/// A row with no friend (None) or a disabled row shows nothing.
/// </summary>
public class FriendListItemButton : BaseUIButton
{
	public BaseItemImage Image_ClothIcon;
	public BaseUIButton Button_Accept;

	public GUITextDelegator GUIText_Nickname;
	public GUITextDelegator GUIText_CharGrade;

	private FriendRelationShipType m_relationType = FriendRelationShipType.None;
	private int m_refineGrade;


//=========================================================
// unity event methods
//---------------------------------------------------------
	/// <summary>
	/// The accept button is listened to from Start, when it is awake.
	/// </summary>
	void Start()
	{
		Button_Accept.AddEventListener(GUIEvent.SELECTED, onSelectedAcceptButton);

		updateContents();
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public void SetFriendInfo(FriendRelationShipType _relationType, int _clothID, string _nickname, int _level, int _refineGrade)
	{
		m_relationType = _relationType;
		m_refineGrade = _refineGrade;

		Image_ClothIcon.SetItemID(_clothID);
		GUIText_Nickname.SetText(_nickname + "(Lv " + _level + ")");
		// Grades from 25 on are the master grade.
		GUIText_CharGrade.SetText(_refineGrade >= 25 ? "M" : _refineGrade.ToString());

		updateContents();
	}

	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);

		updateContents();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void updateContents()
	{
		bool hasFriend = m_isEnable && m_relationType != FriendRelationShipType.None;
		bool isWaiting = hasFriend && m_relationType == FriendRelationShipType.Accepting;

		Image_ClothIcon.gameObject.SetActive(hasFriend);

		GUIText_Nickname.SetVisible(hasFriend);
		GUIText_CharGrade.SetVisible(hasFriend && m_refineGrade > 0);

		Button_Accept.gameObject.SetActive(isWaiting);
		Button_Accept.SetEnable(isWaiting);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedAcceptButton(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent(GUIEvent.ACCEPT, gameObject));
	}
}
