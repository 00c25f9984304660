using UnityEngine;

/// <summary>
/// The event object that EventDispatcher and DispatcherObject hand to their listeners: an event
/// type string and the GameObject that sent it.
/// </summary>
public class BaseEvent
{
	//=========================================================
	// event types
	//---------------------------------------------------------
	// The values equal the literal strings other code dispatches and listens to (for example
	// buttons dispatch "selected" and listeners register BaseEvent.SELECTED), so both forms must
	// stay the same text.
	public const string COMPLETE = "complete";
	public const string SELECTED = "selected";
	public const string CLOSE = "close";
	public const string CANCEL = "cancel";
	public const string CONFIRM = "confirm";
	public const string CHANGE = "change";
	public const string LEFT = "left";
	public const string RIGHT = "right";
	public const string OPEN = "open";
	public const string START = "start";

	private string m_type;
	private GameObject m_target;

	//=========================================================
	// constructors
	//---------------------------------------------------------
	public BaseEvent(string _type) : this(_type, (GameObject)null)
	{
	}

	public BaseEvent(string _type, GameObject _target)
	{
		m_type = _type;
		m_target = _target;
	}

	/// <summary>
	/// Plain dispatchers (the XML parsers pass themselves) are not GameObjects; the target is
	/// then null, so GetTarget always returns a GameObject or null.
	/// </summary>
	public BaseEvent(string _type, object _target) : this(_type, _target as GameObject)
	{
	}

	//=========================================================
	// public functions
	//---------------------------------------------------------
	/// <summary>
	/// The GameObject that sent the event, or null.
	/// </summary>
	public GameObject target
	{
		get { return m_target; }
	}

	public string GetEventType()
	{
		return m_type;
	}

	public GameObject GetTarget()
	{
		return m_target;
	}
}
