namespace SelveLin
{
	/// <summary>
	/// Server codes of the account requests (nickname change, account reset, Google+ link).
	/// DB_CONN_ERROR_ETC is the server's general "show my message" code.
	/// </summary>
	public enum Errors
	{
		OK = 0,
		NICK_EXIST = -1,
		NOT_ENOUGH_DIA = -2,
		INVALID_WORD = -3,
		DEVICE_NOT_EQUAL = -4,
		NOT_LOGIN = -5,
		DUPLICATED_ACCOUNT = -6,
		DB_CONN_ERROR_ETC = -50,
	}
}
