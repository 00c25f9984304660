namespace SelveLin
{
	/// <summary>
	/// The cost and odds of refining a rune of one grade and refine level: gold and upgrade material
	/// spent, the base success rate (0 to 1), the rate added per failed try, and the friend points
	/// an extraction gives.
	/// </summary>
	public struct RuneRefineInfo
	{
		public int NeededGold;
		public int NeededMaterial;
		public float BaseRate;
		public float FailFixRate;
		public int ExtractedFriendPoint;

		public RuneRefineInfo(int _neededGold, int _neededMaterial, float _baseRate, float _failFixRate, int _extractedFriendPoint)
		{
			NeededGold = _neededGold;
			NeededMaterial = _neededMaterial;
			BaseRate = _baseRate;
			FailFixRate = _failFixRate;
			ExtractedFriendPoint = _extractedFriendPoint;
		}
	}
}
