using UnityEngine;

/// <summary>
/// An icon of the friend-type sheet (gold, diamond ...), chosen by its frame number
/// (EveryPlayFriendTypeIconSpriteIndex).
/// </summary>
public class FriendTypeImage : BaseItemImage
{
//=========================================================
// public functions
//---------------------------------------------------------
	public override void SetItemID(int _spriteIndex)
	{
		setFrame(_spriteIndex, 1);
	}
}
