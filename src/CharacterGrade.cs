/// <summary>
/// Character rarity. The values are the DB grade codes (the XML character DB casts them).
/// </summary>
public enum CharacterGrade
{
	C = 1,
	B = 2,
	A = 3,
}
