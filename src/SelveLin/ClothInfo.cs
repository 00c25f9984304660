using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the cloth (costume) DB. Char is the character index, ImageID the costume texture
	/// ID (the cloth ID minus 1000), FebricItemID the item ID of the crafting material.
	/// </summary>
	public struct ClothInfo
	{
		public int ID;
		public int Char;
		public int ImageID;
		public string Name;
		public int OpenLevel;
		public int FebricItemID;
		public int NeededMaterialCount;
		public int NeededGoldCount;
		public string ImageName;

		public Dictionary<int, OptionValueInfo> OptionList;

		public ClothInfo(int _id, int _char, int _imageID, string _name, int _openLevel, int _febricItemID, int _neededMaterialCount, int _neededGoldCount, string _imageName)
		{
			ID = _id;
			Char = _char;
			ImageID = _imageID;
			Name = _name;
			OpenLevel = _openLevel;
			FebricItemID = _febricItemID;
			NeededMaterialCount = _neededMaterialCount;
			NeededGoldCount = _neededGoldCount;
			ImageName = _imageName;

			OptionList = new Dictionary<int, OptionValueInfo>();
		}
	}
}
