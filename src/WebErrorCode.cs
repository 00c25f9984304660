/// <summary>
/// Result codes every request shares: SUCCESS, and MESSAGE when the server sends a text to show.
/// </summary>
public enum WebErrorCode
{
	SUCCESS = 0,
	MESSAGE = -50,
}
