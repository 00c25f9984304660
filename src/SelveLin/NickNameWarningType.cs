namespace SelveLin
{
	/// <summary>
	/// The outcome of a nickname check (NicknameUtility.CheckValidNickname), or of the server's
	/// answer (Duplicate). Valid and None are one value, "no warning": NicknamePanel accepts a name
	/// checked Valid and AccountTabPanel sends a name checked None.
	/// </summary>
	public enum NickNameWarningType
	{
		Valid = 0,
		None = Valid,
		Empty = 1,
		InvalidWords = 2,
		Duplicate = 3,
	}
}
