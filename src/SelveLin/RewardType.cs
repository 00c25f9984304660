namespace SelveLin
{
	/// <summary>
	/// What a reward request claims. Sent by name in tSetRequestReward.
	/// </summary>
	public enum RewardType
	{
		Quest = 0,
	}
}
