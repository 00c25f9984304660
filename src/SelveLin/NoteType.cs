namespace SelveLin
{
	/// <summary>
	/// Notes shown for a tile group; the values are the note DB codes (0 is an empty slot).
	/// </summary>
	public enum NoteType
	{
		None = 0,
		ColorTile = 1,
		Jump = 2,
		DoubleJump = 3,
		RollCave = 4,
	}
}
