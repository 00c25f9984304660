using UnityEngine;
using SelveLin;

/// <summary>
/// The character tab of the character info panel: the selected character's grade, and two
/// shortcuts to its outfits ("up", the cloth tab) and its rune ("down", the rune tab).
/// </summary>
public class CharacterPanel : BasePanel
{
	public BaseUIButton Button_Cloth;
	public BaseUIButton Button_Rune;
	public GUITextDelegator GUIText_CharGrade;


//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		disableUIs();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		CharacterName characterName = UserDataManager.Instance.GetSelectedCharacterName();
		int refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(characterName).RefineLevel;

		// Grades from 25 on are the master grade.
		GUIText_CharGrade.SetText(refineLevel >= 25 ? "M" : refineLevel.ToString());
		GUIText_CharGrade.SetVisible(refineLevel > 0);

		Button_Cloth.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_Rune.AddEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_Cloth.SetEnable(true);
		Button_Rune.SetEnable(true);
	}

	protected override void dismissStart()
	{
		Button_Cloth.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);
		Button_Rune.RemoveEventListener(BaseEvent.SELECTED, onSelectedButtons);

		disableUIs();

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void disableUIs()
	{
		Button_Cloth.SetEnable(false);
		Button_Rune.SetEnable(false);
		GUIText_CharGrade.SetVisible(false);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedButtons(BaseEvent _event)
	{
		GameObject target = _event.GetTarget();

		if (target == Button_Cloth.gameObject)
		{
			DispatchEvent(new BaseEvent("up", gameObject));
		}
		else if (target == Button_Rune.gameObject)
		{
			DispatchEvent(new BaseEvent("down", gameObject));
		}
	}
}
