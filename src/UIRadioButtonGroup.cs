using UnityEngine;

/// <summary>
/// Keeps one of its buttons selected. A tap on a button selects it and, when that changes the
/// selection, dispatches "change". Selecting from code (SetSelectByIndex) dispatches nothing.
/// </summary>
public class UIRadioButtonGroup : BaseUIObject
{
	public BaseUIButton[] RadioButtonList;

	private int m_selectedIndex = -1;


//=========================================================
// unity event methods
//---------------------------------------------------------
	/// <summary>
	/// The buttons are listened to from Start, when all of them are awake. Panels add their own
	/// "selected" listeners later, so those run after the group's and read the new selection.
	/// </summary>
	void Start()
	{
		foreach (BaseUIButton button in RadioButtonList)
		{
			if (button != null)
			{
				button.AddEventListener(BaseEvent.SELECTED, onSelectedButton);
			}
		}
	}

//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// -1 while no button is selected.
	/// </summary>
	public int GetSelectedIndex()
	{
		return m_selectedIndex;
	}

	/// <summary>
	/// An index outside the list (-1) clears the selection.
	/// </summary>
	public void SetSelectByIndex(int _index)
	{
		if (_index < 0 || _index >= RadioButtonList.Length)
		{
			_index = -1;
		}

		m_selectedIndex = _index;

		for (int i = 0; i < RadioButtonList.Length; i++)
		{
			if (RadioButtonList[i] != null)
			{
				RadioButtonList[i].SetSelected(i == _index);
			}
		}
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedButton(BaseEvent _event)
	{
		int index = -1;

		for (int i = 0; i < RadioButtonList.Length; i++)
		{
			if (RadioButtonList[i] != null && RadioButtonList[i].gameObject == _event.GetTarget())
			{
				index = i;
				break;
			}
		}

		if (index >= 0)
		{
			bool isChanged = index != m_selectedIndex;

			// Selecting again also keeps a tapped selected button from turning itself off.
			SetSelectByIndex(index);

			if (isChanged)
			{
				DispatchEvent(new BaseEvent(BaseEvent.CHANGE, gameObject));
			}
		}
	}
}
