namespace SelveLin
{
	/// <summary>
	/// A row of the player level DB: the exp of the level, the exp accumulated up to it, the
	/// highest rune refine level it allows and its level-up reward.
	/// </summary>
	public struct LevelInfo
	{
		public int Level;
		public int Exp;
		public int AccumulationExp;
		public int Rune_RefineMaxLv;
		public int LevelUPRewardID;
		public int LevelUPRewardCount;

		public LevelInfo(int _level, int _exp, int _accumulationExp, int _runeRefineMaxLv, int _levelUPRewardID, int _levelUPRewardCount)
		{
			Level = _level;
			Exp = _exp;
			AccumulationExp = _accumulationExp;
			Rune_RefineMaxLv = _runeRefineMaxLv;
			LevelUPRewardID = _levelUPRewardID;
			LevelUPRewardCount = _levelUPRewardCount;
		}
	}
}
