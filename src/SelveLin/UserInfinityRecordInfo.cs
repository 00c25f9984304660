namespace SelveLin
{
	/// <summary>
	/// The player's endless-mode record: high score, rank, and rank as a percent of all players
	/// (0 when unranked).
	/// </summary>
	public struct UserInfinityRecordInfo
	{
		public int Score;
		public int Ranking;
		public float Percent;

		public UserInfinityRecordInfo(int _score, int _ranking, float _percent)
		{
			Score = _score;
			Ranking = _ranking;
			Percent = _percent;
		}
	}
}
