using System.Collections;

/// <summary>
/// A data table parser. Parse starts the work on a coroutine; the parser dispatches
/// ProgressEvent.PROGRESS events and then "complete", after which GetData returns the result.
/// </summary>
public interface IParser : IEventDispatcher
{
	void Parse();
	ICollection GetData();
}
