using UnityEngine;

/// <summary>
/// A selection carrying an int, e.g. the index of the poster picked on a stage page.
/// </summary>
public class SelectionEvent : BaseEvent
{
	private int m_selectedValue;

	public SelectionEvent(string _type, int _selectedValue, GameObject _target) : base(_type, _target)
	{
		m_selectedValue = _selectedValue;
	}

	public int GetSelectedValue()
	{
		return m_selectedValue;
	}
}
