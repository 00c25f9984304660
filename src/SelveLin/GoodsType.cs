namespace SelveLin
{
	/// <summary>
	/// What a price is paid with (or which counter a goods indicator shows). Sent by name in the
	/// character and cloth-material packets; stored by number in prefabs.
	/// </summary>
	public enum GoodsType
	{
		Gold = 0,
		Diamond = 1,
		Star = 2,
		ETC = 3,
	}
}
