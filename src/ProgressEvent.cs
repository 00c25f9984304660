using UnityEngine;

/// <summary>
/// Progress of a long job such as a data table parse: current step out of total steps. Parsers
/// send a last 100/100 before "complete".
/// </summary>
public class ProgressEvent : BaseEvent
{
	public const string PROGRESS = "progress";

	private int m_current;
	private int m_total;

	public ProgressEvent(string _type, GameObject _target, int _current, int _total) : base(_type, _target)
	{
		m_current = _current;
		m_total = _total;
	}

	public int GetCurrent()
	{
		return m_current;
	}

	public int GetTotal()
	{
		return m_total;
	}
}
