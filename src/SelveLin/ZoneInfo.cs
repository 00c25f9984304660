namespace SelveLin
{
	/// <summary>
	/// A row of the zone DB: its stage range, the clear condition, and three rewards with their
	/// values (Reward[i] goes with Value[i]).
	/// </summary>
	public struct ZoneInfo
	{
		private const int REWARD_COUNT = 3;

		public int ID;
		public string Name;
		public int StartStage;
		public int EndStage;
		public int Condition;
		public int[] Reward;
		public int[] Value;

		public ZoneInfo(int _id, string _name, int _startStage, int _endStage, int _condition)
		{
			ID = _id;
			Name = _name;
			StartStage = _startStage;
			EndStage = _endStage;
			Condition = _condition;

			Reward = new int[REWARD_COUNT];
			Value = new int[REWARD_COUNT];
		}
	}
}
