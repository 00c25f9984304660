/// <summary>
/// The listener API shared by EventDispatcher (plain objects) and DispatcherObject (components).
/// </summary>
public interface IEventDispatcher
{
	void AddEventListener(string _type, EventListener _listener);
	void RemoveEventListener(string _type, EventListener _listener);
	void RemoveAllEventListener();
	bool DispatchEvent(BaseEvent _event);
	bool HasEventListener(string _type, EventListener _listener);
}
