namespace SelveLin
{
	/// <summary>
	/// How a store item is bought: with money (after the pay SDK reported it paid) or with
	/// diamonds. Sent by name in tSetBuyStoreItem.
	/// </summary>
	public enum PurchaseDBType
	{
		Cash = 0,
		Diamond = 1,
	}
}
