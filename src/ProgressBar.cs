/*
 * Wraps the required UIProgressBar and exposes its size, its color, and its value both raw and as
 * a percentage.
 */
using UnityEngine;

[RequireComponent(typeof(UIProgressBar))]
public class ProgressBar : DispatcherObject
{
	private UIProgressBar m_progressBar;

	// Functions
	public override void Awake()
	{
        base.Awake();

		// initialize compoenents
		m_progressBar = gameObject.GetComponent<UIProgressBar>();
	}

	public float GetWidth()
	{
		return m_progressBar.width;
	}
	
	public float GetHeight()
	{
		return m_progressBar.height;
	}

	public void SetValue( float _value )
	{
		m_progressBar.Value = _value;
	}

	public float GetValue()
	{
		return m_progressBar.Value;
	}

	public void SetPercent( float _percent )
	{
		// Percent maps to Value by 0.01, so 100 becomes 1.0 and 25 becomes 0.25; GetPercent
		// reverses this.
		m_progressBar.Value = _percent * 0.01f;
	}

	public float GetPercent()
	{
		return m_progressBar.Value * 100.0f;
	}

	public void SetColor( Color _color )
	{
		m_progressBar.SetColor(_color);
	}

	public Color GetColor()
	{
		return m_progressBar.Color;
	}
}
