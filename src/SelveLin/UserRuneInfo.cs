using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A rune the player owns (UserDataManager keys them by seq). SubOptionInfoList holds the rolled
	/// sub option (at most one); a copy shares the list.
	/// </summary>
	public struct UserRuneInfo
	{
		public int ID;
		public RuneGrade Grade;
		public int RefineLevel;
		public bool IsNew;
		public List<OptionValueInfo> SubOptionInfoList;

		public UserRuneInfo(int _id, RuneGrade _grade, int _refineLevel, bool _isNew)
		{
			ID = _id;
			Grade = _grade;
			RefineLevel = _refineLevel;
			IsNew = _isNew;
			SubOptionInfoList = new List<OptionValueInfo>();
		}
	}
}
