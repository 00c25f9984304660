namespace SelveLin
{
	/// <summary>
	/// Nickname rules: after the first (free) change, a change costs this many diamonds.
	/// </summary>
	public enum NicknameInformation
	{
		Price_Cost_To_Change = 10,
	}
}
