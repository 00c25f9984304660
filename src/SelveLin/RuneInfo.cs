using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the rune DB. OptionIncreaseValueList holds the option increase per refine level
	/// for each grade.
	/// </summary>
	public struct RuneInfo
	{
		public int ID;
		public RuneType Type;
		public string Name;
		public int MaxRefineLevel;
		public string DropNPC;
		public string Description;
		public string ImageName;

		public Dictionary<int, OptionValueInfo> OptionList;
		public Dictionary<RuneGrade, float> OptionIncreaseValueList;

		public RuneInfo(int _id, RuneType _type, string _name, int _maxRefineLevel, string _dropNPC, string _description, string _imageName)
		{
			ID = _id;
			Type = _type;
			Name = _name;
			MaxRefineLevel = _maxRefineLevel;
			DropNPC = _dropNPC;
			Description = _description;
			ImageName = _imageName;

			OptionList = new Dictionary<int, OptionValueInfo>();
			OptionIncreaseValueList = new Dictionary<RuneGrade, float>();
		}
	}
}
