namespace SelveLin
{
	/// <summary>
	/// A reward: item ID and count, the rune grade when the reward is a rune, and the server
	/// sequence number of the reward (-1 when it has none). Rate is the chance the reward was
	/// drawn with, where one applies.
	/// </summary>
	public struct RewardInfo
	{
		public float Rate;
		public int RewardID;
		public int Count;
		public int Seq;
		public RuneGrade Grade;

		public RewardInfo(float _rate, int _rewardID, int _count, int _seq, RuneGrade _grade)
		{
			Rate = _rate;
			RewardID = _rewardID;
			Count = _count;
			Seq = _seq;
			Grade = _grade;
		}
	}
}
