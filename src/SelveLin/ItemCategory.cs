namespace SelveLin
{
	/// <summary>
	/// The kind of an item id (ItemUtility.GetItemCategoryByItemID): runes 501-1000, clothes
	/// 1101-9999, items 10001-99999; None for any other id.
	/// </summary>
	public enum ItemCategory
	{
		None = 0,
		Item = 1,
		Cloth = 2,
		Rune = 3,
	}
}
