/// <summary>
/// Frame numbers of the friend-type icon sheet (FriendTypeImage.SetItemID), the same sheet and
/// numbers as SelveLin.FriendSelectType; the reward guides use its gold and diamond icons.
/// </summary>
public enum EveryPlayFriendTypeIconSpriteIndex
{
	None = 0,
	Free = 1,
	Gold = 2,
	Diamond = 3,
}
