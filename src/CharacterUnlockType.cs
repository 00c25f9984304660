/// <summary>
/// How a character is unlocked; the values are the DB lock codes. CharInfo.UnlockValue is a
/// count or a level depending on the type.
/// </summary>
public enum CharacterUnlockType
{
	None = 0,
	ZoneClear = 1,
	MinimunLevel = 2,
	RuneCount = 3,
	CharacterCount = 4,
	RuneRefineCount = 5,
}
