namespace SelveLin
{
	/// <summary>
	/// Rune grades, C lowest. The values are the DB class codes; the names are shown in rune
	/// names and logs.
	/// </summary>
	public enum RuneGrade
	{
		C = 1,
		B = 2,
		A = 3,
	}
}
