namespace SelveLin
{
	/// <summary>
	/// Rune kinds. The values are the DB type codes; runes are sorted by this value.
	/// </summary>
	public enum RuneType
	{
		None = 0,
		Red_Physical = 1,
		Orange_Score = 2,
		Yellow_Speed = 3,
		Green_Time = 4,
		Blue_Defence = 5,
		Purple_Compensation = 6,
		Event = 7,
	}
}
