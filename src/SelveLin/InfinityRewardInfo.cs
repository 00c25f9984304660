using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the infinity (endless mode) reward DB: the rewards of one rank bracket. Rank is
	/// the bracket as shown text.
	/// </summary>
	public struct InfinityRewardInfo
	{
		public int ID;
		public int Type;
		public string Rank;
		public string Description;
		public List<RewardInfo> RewardList;

		public InfinityRewardInfo(int _id, int _type, string _rank, string _description)
		{
			ID = _id;
			Type = _type;
			Rank = _rank;
			Description = _description;
			RewardList = new List<RewardInfo>();
		}
	}
}
