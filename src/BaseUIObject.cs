using UnityEngine;

/// <summary>
/// Base of the game's UI components (panels, buttons, labels, indicators). It keeps two flags:
/// enabled (takes input) and visible (shown). Subclasses extend SetEnable / SetVisible to switch
/// their own parts and call the base to keep the flags.
/// </summary>
public class BaseUIObject : DispatcherObject
{
	// A component starts enabled and shown, like the EZ GUI control it usually sits on; panels
	// clear m_isEnable again in their initialize.
	protected bool m_isEnable = true;
	protected bool m_isVisible = true;


//=========================================================
// public functions
//---------------------------------------------------------
	public virtual void SetEnable(bool _value)
	{
		m_isEnable = _value;
	}

	/// <summary>
	/// Showing and hiding switch the object on and off, so a hidden object also stops its
	/// tweens and updates until it is shown again.
	/// </summary>
	public virtual void SetVisible(bool _value)
	{
		m_isVisible = _value;

		gameObject.SetActive(_value);
	}

	public bool IsEnable()
	{
		return m_isEnable;
	}

	public bool IsVisible()
	{
		return m_isVisible;
	}
}
