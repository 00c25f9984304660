/// <summary>
/// Definitions of the friend screens.
/// </summary>
public class FriendDefine
{
	/// <summary>
	/// Texts of the friend list; each value is the index of its text in the string table (the 400
	/// block).
	/// </summary>
	public enum FriendText
	{
		DAYS = 400,
		HOURS = 401,
		FIVE = 402,
		MINUTES = 403,
		AGO = 404,
		NOW = 405,
		LAST_ACCESS = 406,
		DELETE = 407,
		DENIED = 408,
		ACCEPT = 409,
		SUCCESS_REQUEST = 410,
		SUCCESS_CANCEL = 411,
		SUCCESS_ACCEPT = 412,
		SUCCESS_DENIEDE = 413,
		EXIST_FRIEND = 414,
	}
}
