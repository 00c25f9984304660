namespace SelveLin
{
	/// <summary>
	/// A character the player owns and its refine level.
	/// </summary>
	public struct UserCharInfo
	{
		public CharacterName CharName;
		public int RefineLevel;
	}
}
