/*
 * Shows a character's tooltip text, with an optional highlight sprite that pulses through a
 * looping pair of iTween value tweens. SetText with the highlight flag starts the loop, and
 * processHighLight and onCompleteFadeIn hand off to each other through their oncomplete callbacks.
 * StopHighLight ends the loop by stopping every tween on this object.
 */
using UnityEngine;
using System.Collections;

public class CharacterTooltipIndicator : BaseUIObject
{
	public SimpleSprite Image_HighLight = null;
	public GUITextDelegator GUIText_ToolTip = null;

    public override void Awake( ) {
        base.Awake();
    }

	void Start () {
	
	}

	void Update () {
	
	}

	public override void SetEnable( bool _value )
	{
		base.SetEnable(_value);
		GUIText_ToolTip.SetEnable(_value);
	}

	/// <summary>
	/// When becoming visible, the highlight is shown again only if an iTween component is on this
	/// object, which is the case while the pulse runs.
	/// </summary>
	public override void SetVisible( bool _value )
	{
		base.SetVisible( _value );

		GUIText_ToolTip.SetVisible( _value );
		Image_HighLight.gameObject.SetActive( false );

		if( _value && GetComponent<iTween>() != null )
		{
			Image_HighLight.gameObject.SetActive( true );
		}
	}

	public void SetText( string _text, bool _isHighLight = false )
	{
		GUIText_ToolTip.SetText( _text );

		if( _isHighLight == true )
		{
			Image_HighLight.gameObject.SetActive( true );
			processHighLight();
		}
	}

	public void StopHighLight()
	{
		iTween.Stop( gameObject );
		Image_HighLight.gameObject.SetActive( false );
	}

	private void processHighLight()
	{
		Hashtable valueHash = new Hashtable();
		valueHash.Add("from", 0);
		valueHash.Add("to", 1);
		valueHash.Add("time", 0.35f);
		valueHash.Add("easetype", iTween.EaseType.easeOutCubic );
		valueHash.Add("onupdate", "onUpdateTween");
		valueHash.Add("oncomplete", "onCompleteFadeIn");
		
		iTween.ValueTo( gameObject, valueHash );
	}

	/// <summary>
	/// Maps the tween value 0..1 to alpha 0.15..1, so the sprite never fully vanishes; a value of
	/// 0.5 gives 0.575.
	/// </summary>
	private void onUpdateTween( float _value )
	{
		Color color = Image_HighLight.Color;
		color.a = _value * 0.85f + 0.15f;

		Image_HighLight.SetColor( color );
	}

	/// <summary>
	/// The fade-out waits 0.25 seconds, then runs from 1 to 0 over 0.35 seconds, and its completion
	/// restarts the fade-in.
	/// </summary>
	private void onCompleteFadeIn()
	{
		Hashtable valueHash = new Hashtable();
		valueHash.Add("from", 1);
		valueHash.Add("to", 0);
		valueHash.Add("time", 0.35f);
		valueHash.Add("delay", 0.25f );
		valueHash.Add("easetype", iTween.EaseType.easeInQuad );
		valueHash.Add("onupdate", "onUpdateTween");
		valueHash.Add("oncomplete", "onCompleteFadeOut");
		
		iTween.ValueTo( gameObject, valueHash );
	}

	private void onCompleteFadeOut()
	{
		processHighLight();
	}
}
