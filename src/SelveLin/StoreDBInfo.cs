namespace SelveLin
{
	/// <summary>
	/// A row of the store DB. TapID is the shop tab; Bonus is the bonus ratio; PaybackItemID and
	/// PaybackCount are the extra item given with the purchase.
	/// </summary>
	public struct StoreDBInfo
	{
		public int TapID;
		public int Lock;
		public int ItemID;
		public string Name;
		public int Amount;
		public float Bonus;
		public int CostGold;
		public int CostDia;
		public int CostCash;
		public int PaybackItemID;
		public int PaybackCount;

		/// <summary>
		/// The parameters follow the column order of the store DB.
		/// </summary>
		public StoreDBInfo(int _tapID, int _lock, int _itemID, string _name, int _amount, float _bonus, int _costGold, int _costDia, int _costCash, int _paybackItemID, int _paybackCount)
		{
			TapID = _tapID;
			Lock = _lock;
			ItemID = _itemID;
			Name = _name;
			Amount = _amount;
			Bonus = _bonus;
			CostGold = _costGold;
			CostDia = _costDia;
			CostCash = _costCash;
			PaybackItemID = _paybackItemID;
			PaybackCount = _paybackCount;
		}
	}
}
