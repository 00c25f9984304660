namespace SelveLin
{
	/// <summary>
	/// An option (buff) of a character, cloth, item, NPC or rune: option ID, value, and how long
	/// it lasts and how long it cools down once used.
	/// </summary>
	public struct OptionValueInfo
	{
		public int ID;
		public float Value;
		public float DurationTime;
		public float CoolTime;

		public OptionValueInfo(int _id, float _value, float _durationTime, float _coolTime)
		{
			ID = _id;
			Value = _value;
			DurationTime = _durationTime;
			CoolTime = _coolTime;
		}
	}
}
