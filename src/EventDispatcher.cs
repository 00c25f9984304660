/*
 * Keeps a flat list of (event type, listener) pairs and calls every listener registered for an
 * event's type. Registration ignores exact duplicates, and removal drops one matching pair.
 * Dispatch walks a copy of the matching entries, so listeners may change registrations
 * mid-dispatch. Lookups are linear scans over the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventDispatcher : IEventDispatcher
{
	/// <summary>
	/// One registration; the same listener may appear under several types.
	/// </summary>
	private struct ListenerStruct
	{
		public string Type;
		public EventListener Listener;
	}


	private List<ListenerStruct> m_eventList;

	public EventDispatcher()
	{
		m_eventList = new List<ListenerStruct>();
	}

	public void AddEventListener(string _type, EventListener _listener)
	{
		// Skips an exact (type, listener) duplicate, so adding twice registers once.
		if (!HasEventListener(_type, _listener))
		{
			ListenerStruct listener = new ListenerStruct();
			listener.Type = _type;
			listener.Listener = _listener;
			m_eventList.Add(listener);
		}
	}
	
	public void RemoveEventListener(string _type, EventListener _listener)
	{
		if (hasEventType(_type))
		{
			foreach (ListenerStruct item in m_eventList)
			{
				if (item.Type == _type && item.Listener == _listener)
				{
					// List.Remove takes the first value-equal entry. The break is required,
					// because changing the list while foreach walks it throws.
					m_eventList.Remove(item);
					break;
				}
			}
		}
	}

	public void RemoveAllEventListener()
	{
		// Takes entries from the front until empty. Remove on a struct matches by value, and with
		// no duplicates that is the front entry.
		while (m_eventList.Count > 0)
		{
			ListenerStruct item = m_eventList[0];
			m_eventList.Remove(item);
		}
	}
	
	public bool DispatchEvent(BaseEvent _event)
	{
		bool isEventInvoked = false;
		
		if (hasEventType(_event.GetEventType()))
		{
			// Iterating a copy means listeners that add or remove registrations during dispatch do
			// not break the loop.
			List<ListenerStruct> observerList = getListenerListByType(_event.GetEventType());
			
			foreach (ListenerStruct item in observerList)
			{
				item.Listener(_event);
			}
			
			// True whenever at least one listener of the type was found and called.
			isEventInvoked = true;
		}
		
		return isEventInvoked;
	}
	
	public bool HasEventListener(string _type, EventListener _listener)
	{
		bool hasEventListener = false;
		
		if (hasEventType(_type))
		{
			foreach (ListenerStruct item in m_eventList)
			{
				// Delegate == compares target and method, so a fresh delegate for the same method
				// and instance still matches.
				if (item.Type == _type && item.Listener == _listener)
				{
					hasEventListener = true;
					break;
				}
			}
		}

		return hasEventListener;
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private bool hasEventType(string _type)
	{
		bool hasType = false;
		
		foreach (ListenerStruct item in m_eventList)
		{
			if (item.Type == _type)
			{
				hasType = true;
				break;
			}
		}

		return hasType;
	}
	
	private List<ListenerStruct> getListenerListByType(string _type)
	{
		List<ListenerStruct> observerList = new List<ListenerStruct>();
		
		if (hasEventType(_type))
		{
			foreach (ListenerStruct item in m_eventList)
			{
				if (item.Type == _type)
				{
					observerList.Add(item);
				}
			}
		}

		return observerList;
	}
}
