/// <summary>
/// A listener registered with AddEventListener; it receives the dispatched event.
/// </summary>
public delegate void EventListener(BaseEvent _event);
