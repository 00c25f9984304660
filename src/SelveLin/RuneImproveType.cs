namespace SelveLin
{
	/// <summary>
	/// The tSetRune action. The equip call passes a literal 0 (EQUIP); improve and upgrade both
	/// pass IMPROVE and differ by the material rune (improve has one, upgrade has 0).
	/// </summary>
	public enum RuneImproveType
	{
		EQUIP = 0,
		IMPROVE = 1,
	}
}
