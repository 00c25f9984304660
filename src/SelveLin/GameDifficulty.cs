namespace SelveLin
{
	/// <summary>
	/// Endless-mode difficulty; only Diamond is played, so it is the one record kept.
	/// </summary>
	public enum GameDifficulty
	{
		Normal = 0,
		Diamond = 1,
	}
}
