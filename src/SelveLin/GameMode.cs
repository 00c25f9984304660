namespace SelveLin
{
	/// <summary>
	/// The two ways to play. Sent by name in the prepare and game-start packets.
	/// </summary>
	public enum GameMode
	{
		Stage = 0,
		Infinite = 1,
	}
}
