/// <summary>
/// Event types of BaseEffect. COMPLETE is the same "complete" that effect listeners register
/// with BaseEvent.COMPLETE.
/// </summary>
public static class EVENT
{
	public const string PLAY = "play";
	public const string COMPLETE = "complete";
	public const string RESET = "reset";
	public const string ROLLBACK = "rollback";
}
