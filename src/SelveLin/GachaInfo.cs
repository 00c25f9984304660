namespace SelveLin
{
	/// <summary>
	/// A row of the gacha DB: one possible reward of a gacha type, its rate, and its count as a
	/// fixed value or a min to max range.
	/// </summary>
	public struct GachaInfo
	{
		public int Type;
		public int ZoneID;
		public float Rate;
		public int Reward;
		public int FixValue;
		public int MinValue;
		public int MaxValue;

		public GachaInfo(int _type, int _zoneID, float _rate, int _reward, int _fixValue, int _minValue, int _maxValue)
		{
			Type = _type;
			ZoneID = _zoneID;
			Rate = _rate;
			Reward = _reward;
			FixValue = _fixValue;
			MinValue = _minValue;
			MaxValue = _maxValue;
		}
	}
}
