namespace SelveLin
{
	/// <summary>
	/// The reply to a store purchase: the balances after it.
	/// </summary>
	public struct UserPurchaseInfo
	{
		public AccountGoodsInfo GoodsInfo;

		public UserPurchaseInfo(AccountGoodsInfo _goodsInfo)
		{
			GoodsInfo = _goodsInfo;
		}
	}
}
