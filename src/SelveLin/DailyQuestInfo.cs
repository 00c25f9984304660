namespace SelveLin
{
	/// <summary>
	/// A row of the daily quest DB: the quest reaches its goal at QuestValue; LimitCharacter is
	/// None when any character may do it.
	/// </summary>
	public struct DailyQuestInfo
	{
		public int Category;
		public int Type;
		public int AccessMinimumLevel;
		public CharacterName LimitCharacter;
		public string Desc;
		public int QuestValue;
		public RewardInfo Reward;

		public DailyQuestInfo(int _category, int _type, int _accessMinimumLevel, CharacterName _limitCharacter, string _desc, int _questValue, int _rewardID, int _rewardCount)
		{
			Category = _category;
			Type = _type;
			AccessMinimumLevel = _accessMinimumLevel;
			LimitCharacter = _limitCharacter;
			Desc = _desc;
			QuestValue = _questValue;
			Reward = new RewardInfo(0.0f, _rewardID, _rewardCount, -1, RuneGrade.C);
		}

		public override string ToString()
		{
			string info = "[<DailyQuestInfo> Category(" + Category + ") Type(" + Type + ") ";
			info += "Level(" + AccessMinimumLevel + ") Character(" + LimitCharacter.ToString() + ") ";
			info += "Value(" + QuestValue + ") Reward(" + Reward.RewardID + " x " + Reward.Count + ") ";
			info += "Desc(" + Desc + ")]";
			return info;
		}
	}
}
