namespace SelveLin
{
	/// <summary>
	/// Cloth crafting materials (items 10101 to 10104 in that order). The names are sent as item
	/// names to analytics.
	/// </summary>
	public enum ClothMaterialType
	{
		None = 0,
		RedFebric = 1,
		BlueFebric = 2,
		GreenFebric = 3,
		PurpleFebric = 4,
	}
}
