namespace SelveLin
{
	/// <summary>
	/// How a run ended: cleared, out of time, fell off the track, or knocked out. The finish panels
	/// pick their title from it; only Success counts as a clear.
	/// </summary>
	public enum EndType
	{
		Success = 0,
		TimeUp = 1,
		Fall = 2,
		Die = 3,
	}
}
