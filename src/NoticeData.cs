/// <summary>
/// Definitions of the notices.
/// </summary>
public class NoticeData
{
	/// <summary>
	/// Notice texts; each value is the index of its text in the string table.
	/// </summary>
	public enum NOTICE_DATA_CODE
	{
		NOTICE_NOT_EXISTS = 460,
	}
}
