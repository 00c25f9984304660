/*
 * Gives a MonoBehaviour an event dispatcher by creating an EventDispatcher in Awake and forwarding
 * each listener and dispatch call to it.
 */
using UnityEngine;

public class DispatcherObject : MonoBehaviour, IEventDispatcher
{
	private EventDispatcher m_eventDispatcher;
	

//=========================================================
// public functions
//---------------------------------------------------------
	public virtual void Awake()
	{
		// Subclasses overriding Awake must call base.Awake; otherwise every forwarding method
		// below hits a null dispatcher.
		m_eventDispatcher = new EventDispatcher();
	}
	
	/// <summary>
	/// Drops all listeners when the object is destroyed; overrides should call base too.
	/// </summary>
	public virtual void OnDestroy()
	{
		m_eventDispatcher.RemoveAllEventListener();
	}

	public void AddEventListener(string _type, EventListener _listener)
	{
		m_eventDispatcher.AddEventListener(_type, _listener);
	}
	
	public void RemoveEventListener(string _type, EventListener _listener)
	{
		m_eventDispatcher.RemoveEventListener(_type, _listener);
	}
	
	public void RemoveAllEventListener()
	{
		m_eventDispatcher.RemoveAllEventListener();
	}
	
	public bool DispatchEvent(BaseEvent _event)
	{
		return m_eventDispatcher.DispatchEvent(_event);
	}
	
	public bool HasEventListener(string _type, EventListener _listener)
	{
		return m_eventDispatcher.HasEventListener(_type, _listener);
	}
}
