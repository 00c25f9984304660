namespace SelveLin
{
	/// <summary>
	/// One entry of an infinity (endless mode) ranking: the account, its character, cloth and
	/// rune, and its score. A class, since panels hold "no entry" as null.
	/// </summary>
	public class InfinityRankInfo
	{
		public string FriendAccountSeq;
		public string Nickname;
		public bool IsFriend;
		public int Level;
		public int CharRefineGrade;
		public int ClothID;
		public int ClothRefineGrade;
		public int RuneID;
		public RuneGrade Grade;
		public int RuneRefineLevel;
		public int Score;

		public InfinityRankInfo(string _friendAccountSeq, string _nickname, bool _isFriend, int _level, int _charRefineGrade, int _clothID, int _clothRefineGrade, int _runeID, RuneGrade _grade, int _runeRefineLevel, int _score)
		{
			FriendAccountSeq = _friendAccountSeq;
			Nickname = _nickname;
			IsFriend = _isFriend;
			Level = _level;
			CharRefineGrade = _charRefineGrade;
			ClothID = _clothID;
			ClothRefineGrade = _clothRefineGrade;
			RuneID = _runeID;
			Grade = _grade;
			RuneRefineLevel = _runeRefineLevel;
			Score = _score;
		}
	}
}
