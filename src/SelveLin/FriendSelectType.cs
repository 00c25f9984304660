namespace SelveLin
{
	/// <summary>
	/// How a friend can be taken along into a run. The values are frame numbers of the friend-type
	/// icon sheet (BaseItemImage.SetItemID); None has no icon and hides it.
	/// </summary>
	public enum FriendSelectType
	{
		None = 0,
		Free = 1,
		Gold = 2,
		Diamond = 3,
	}
}
