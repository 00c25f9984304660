namespace SelveLin
{
	/// <summary>
	/// Relation of another account to the player: not a friend, a friend, or a request that is
	/// waiting to be accepted.
	/// </summary>
	public enum FriendRelationShipType
	{
		None = 0,
		NotRelation = 1,
		Friend = 2,
		Accepting = 3,
	}
}
