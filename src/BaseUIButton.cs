using UnityEngine;
using SelveLin;

/// <summary>
/// Button on the EZ GUI control of its object: a UIButton (added when the object has none) or the
/// UIRadioBtn a subclass requires. A tap dispatches "selected" with this gameObject as target.
/// It also keeps a selection state, the caption (Image_Label showing Type_Label) and takes no taps
/// while disabled or while its collider is a trigger.
/// </summary>
public class BaseUIButton : BaseUIObject
{
	public LabelType Type_Label = LabelType.None;
	public BaseLabel Image_Label;

	protected UIButton m_button;
	protected UIRadioBtn m_radioBtn;

	private bool m_isSelected;
	private bool m_isDispatching;
	private bool m_isSelectionSet;


//=========================================================
// public functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		initialize();
	}

	/// <summary>
	/// Also switches the EZ control and gives the caption its enabled or disabled look. A disabled
	/// button is no longer selected; panels keep a selection while they lock a button by making
	/// its collider a trigger instead.
	/// </summary>
	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);

		if (_value == false)
		{
			SetSelected(false);
		}

		if (m_button != null)
		{
			m_button.controlIsEnabled = _value;
		}
		else if (m_radioBtn != null)
		{
			m_radioBtn.controlIsEnabled = _value;
		}

		if (Image_Label != null)
		{
			updateLabel();
			Image_Label.SetLabelState(_value ? LabelState.Normal : LabelState.Disable);
		}
	}

	public override void SetVisible(bool _value)
	{
		base.SetVisible(_value);

		if (_value && Image_Label != null)
		{
			updateLabel();
		}
	}

	/// <summary>
	/// A radio button's selection is its control's Value. A plain button's selection flips on
	/// each tap after the "selected" listeners ran, so they still see the state from before the
	/// tap; a listener that sets the selection itself keeps what it set.
	/// </summary>
	public bool IsSelected()
	{
		if (m_radioBtn != null)
		{
			return m_radioBtn.Value;
		}

		return m_isSelected;
	}

	public void SetSelected(bool _value)
	{
		if (m_radioBtn != null)
		{
			m_radioBtn.Value = _value;
		}
		else
		{
			m_isSelected = _value;
		}

		if (m_isDispatching)
		{
			m_isSelectionSet = true;
		}
	}

	public float GetWidth()
	{
		return m_button != null ? m_button.width : 0.0f;
	}

	public float GetHeight()
	{
		return m_button != null ? m_button.height : 0.0f;
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	/// <summary>
	/// Called from Awake; subclasses that override it call the base first.
	/// </summary>
	protected virtual void initialize()
	{
		m_radioBtn = findControl<UIRadioBtn>();

		if (m_radioBtn == null)
		{
			m_button = findControl<UIButton>();

			if (m_button == null)
			{
				m_button = gameObject.AddComponent<UIButton>();
			}

			m_button.AddInputDelegate(onInput);
			m_button.controlIsEnabled = m_isEnable;
		}
		else
		{
			m_radioBtn.AddInputDelegate(onInput);
			m_radioBtn.controlIsEnabled = m_isEnable;
		}

		if (Image_Label != null)
		{
			updateLabel();
		}
	}

//=========================================================
// private functions
//---------------------------------------------------------
	/// <summary>
	/// The control of type T on this object itself, or null. The components are searched instead
	/// of asking GetComponent, which on an object made from a prefab adds the type asked for.
	/// </summary>
	private T findControl<T>() where T : Component
	{
		foreach (T control in gameObject.GetComponentsInChildren<T>(true))
		{
			if (control.gameObject == gameObject)
			{
				return control;
			}
		}

		return null;
	}

	/// <summary>
	/// Type_Label may be changed in code before the button is enabled or shown; None keeps the
	/// caption the label already has.
	/// </summary>
	private void updateLabel()
	{
		if (Type_Label != LabelType.None && Image_Label.GetLabelType() != Type_Label)
		{
			Image_Label.SetLabelType(Type_Label);
		}
	}

	private void onTap()
	{
		// Callers make the collider a trigger to keep a button enabled but untappable.
		if (m_isEnable == false || (collider != null && collider.isTrigger))
		{
			return;
		}

		bool wasSelected = IsSelected();

		m_isDispatching = true;
		m_isSelectionSet = false;

		try
		{
			DispatchEvent(new BaseEvent(BaseEvent.SELECTED, gameObject));
		}
		finally
		{
			m_isDispatching = false;
		}

		// A radio button is turned on by its control after the tap.
		if (m_radioBtn == null && m_isSelectionSet == false)
		{
			m_isSelected = !wasSelected;
		}
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onInput(ref POINTER_INFO _pointerInfo)
	{
		switch (_pointerInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
				onTap();
				break;
		}
	}
}
