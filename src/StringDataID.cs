/// <summary>
/// Texts named by the panels; each value is the index of its text in the string table.
/// </summary>
public enum StringDataID
{
	CHARACTER_COMPENSATION_GIVE = 450,
}
