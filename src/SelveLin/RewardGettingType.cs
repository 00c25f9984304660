namespace SelveLin
{
	/// <summary>
	/// Where a reward came from (ItemUtility.ProcessGettingReward logs it by source).
	/// </summary>
	public enum RewardGettingType
	{
		Gacha = 0,
		DailyReward = 1,
		Letter = 2,
		RandomBox = 3,
	}
}
