/*
 * Holds the player's accumulated stage and endless-mode records as plain int fields, set one for
 * one by the constructor, so a copy shares nothing with the original.
 */
namespace SelveLin
{
	/// <summary>
	/// The accumulated records shown on the achievement panel.
	/// </summary>
	public struct UserAccumAchievementInfo
	{
		public int StageMaxGold;
		public int StageAccumGold;
		public int StagePlayCount;
		public int InfinityHighScore;
		public int InfinityMaxGold;
		public int InfinityMaxWave;
		public int InfinityPlayCount;
		public int InfinityAccumGold;

		/// <summary>
		/// Parameters follow field order; all eight are ints, so arguments passed out of order
		/// still compile.
		/// </summary>
		public UserAccumAchievementInfo(int _stageMaxGold, int _stageAccumGold, int _stagePlayCount, int _infinityHighScore, int _infinityMaxGold, int _infinityMaxWave, int _infinityPlayCount, int _infinityAccumGold)
		{
			StageMaxGold = _stageMaxGold;
			StageAccumGold = _stageAccumGold;
			StagePlayCount = _stagePlayCount;
			InfinityHighScore = _infinityHighScore;
			InfinityMaxGold = _infinityMaxGold;
			InfinityMaxWave = _infinityMaxWave;
			InfinityPlayCount = _infinityPlayCount;
			InfinityAccumGold = _infinityAccumGold;
		}
	}
}
