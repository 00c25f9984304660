/// <summary>
/// Event types of the friend screens. Each value equals the string that the panels and buttons
/// dispatch (NETWORK_ERROR is WebManager's "network error").
/// </summary>
public static class GUIEvent
{
	public const string OPEN = "open";
	public const string CLOSE = "close";
	public const string SELECTED = "selected";
	public const string CONFIRM = "confirm";
	public const string CANCEL = "cancel";
	public const string ACCEPT = "accept";
	public const string DELETE = "delete";
	public const string START = "start";
	public const string UPDATE = "update";
	public const string COMPLETE = "complete";
	public const string NETWORK_ERROR = "network error";
}
