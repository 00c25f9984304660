using UnityEngine;
using SelveLin;

/// <summary>
/// A caption (panel title, button caption). It shows the string-table text of its LabelType on
/// the SpriteText of its object, and colours it by LabelState.
/// </summary>
[RequireComponent(typeof(SpriteText))]
public class BaseLabel : BaseUIObject
{
	private static readonly Color COLOR_NORMAL = Color.white;
	private static readonly Color COLOR_TAP = new Color(1.0f, 0.85f, 0.25f, 1.0f);
	private static readonly Color COLOR_DISABLE = new Color(0.5f, 0.5f, 0.5f, 1.0f);

	private SpriteText m_text;
	private LabelType m_labelType = LabelType.None;


//=========================================================
// public functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_text = GetComponent<SpriteText>();
	}

	/// <summary>
	/// None clears the text. The text is read when the type is set, so the string table must be
	/// loaded by then.
	/// </summary>
	public void SetLabelType(LabelType _type)
	{
		m_labelType = _type;

		string text = string.Empty;

		if (_type != LabelType.None && StringManager.Instance != null)
		{
			text = StringManager.Instance.GetData((int)_type);
		}

		getText().Text = text;
	}

	public LabelType GetLabelType()
	{
		return m_labelType;
	}

	public void SetLabelState(LabelState _state)
	{
		Color color = COLOR_NORMAL;

		switch (_state)
		{
			case LabelState.Tap:
				color = COLOR_TAP;
				break;

			case LabelState.Disable:
				color = COLOR_DISABLE;
				break;
		}

		getText().SetColor(color);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	/// <summary>
	/// A label may be set before its object was first activated (and so before Awake).
	/// </summary>
	private SpriteText getText()
	{
		if (m_text == null)
		{
			m_text = GetComponent<SpriteText>();
		}

		return m_text;
	}
}
