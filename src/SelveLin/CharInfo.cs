using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the character DB. UnlockValue is a count or a level depending on UnlockType. The
	/// option dictionaries start empty; IncreaseOptionValueList holds the per-refine-level
	/// increase of each option, keyed by option ID.
	/// </summary>
	public struct CharInfo
	{
		public int ID;
		public CharacterUnlockType UnlockType;
		public int UnlockValue;
		public CharacterGrade Grade;
		public string Name;
		public int HP;
		public int IncreaseHPValue;
		public int RefinePriceByGold;
		public int RefinePriceByDiamond;
		public int RewardID;
		public RuneGrade RewardGrade;
		public int RewardLevel;
		public int MaxRefineLevel;
		public string IconImage;
		public string Desc;

		public Dictionary<int, OptionValueInfo> OptionList;
		public Dictionary<int, float> IncreaseOptionValueList;

		/// <summary>
		/// The parameters follow the column order of the character DB.
		/// </summary>
		public CharInfo(int _id, CharacterUnlockType _unlockType, int _unlockValue, CharacterGrade _grade, string _name, int _hp, int _increaseHPValue, int _refinePriceByGold, int _refinePriceByDiamond, int _rewardID, RuneGrade _rewardGrade, int _rewardLevel, int _maxRefineLevel, string _iconImage, string _desc)
		{
			ID = _id;
			UnlockType = _unlockType;
			UnlockValue = _unlockValue;
			Grade = _grade;
			Name = _name;
			HP = _hp;
			IncreaseHPValue = _increaseHPValue;
			RefinePriceByGold = _refinePriceByGold;
			RefinePriceByDiamond = _refinePriceByDiamond;
			RewardID = _rewardID;
			RewardGrade = _rewardGrade;
			RewardLevel = _rewardLevel;
			MaxRefineLevel = _maxRefineLevel;
			IconImage = _iconImage;
			Desc = _desc;

			OptionList = new Dictionary<int, OptionValueInfo>();
			IncreaseOptionValueList = new Dictionary<int, float>();
		}
	}
}
