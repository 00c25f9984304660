/*
 * Holds one row of the item DB; the constructor copies each column into its field and starts
 * OptionList as a new empty dictionary.
 */
using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the item DB.
	/// </summary>
	public struct ItemInfo
	{
		public int ID;
		public int Type;
		public string Name;
		public int UseType;
		public int Accum;
		public string Desc;
		public string ImageName;

		/// <summary>
		/// Null in default(ItemInfo); every copy of the struct shares one dictionary.
		/// </summary>
		public Dictionary<int, OptionValueInfo> OptionList;

		public ItemInfo(int _id, int _type, string _name, int _useType, int _accum, string _desc, string _imageName)
		{
			ID = _id;
			Type = _type;
			Name = _name;
			UseType = _useType;
			Accum = _accum;
			Desc = _desc;
			ImageName = _imageName;

			OptionList = new Dictionary<int, OptionValueInfo>();
		}
	}
}
