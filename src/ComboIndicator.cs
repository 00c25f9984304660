/*
 * Shows the running combo as a number in a sprite font, plus a progress bar that counts down the
 * time left before the combo breaks. SetComboCount updates the number, pops the bar with a
 * two-stage scale tween and spawns a one-shot effect. SetRemainTime fills the bar and shakes it
 * when time runs low. The font turns red once the count passes the highest value given to
 * SetMaxComboCount. Initialize hides both parts and resets the font to green.
 */
using UnityEngine;
using System.Collections;

public class ComboIndicator : DispatcherObject
{
	public ProgressBar ProgressBar_Combo = null;
	
	public SpriteText Text_ComboCount = null;
	
	public Texture2D Image_RedFont = null;
	public Texture2D Image_GreenFont = null;
	
	/// <summary>
	/// True while the low-time shake runs; SetRemainTime uses it to start the shake once and to
	/// stop it when time leaves the low band.
	/// </summary>
	private bool m_isEffecting;
	private bool m_isGreen;
	
	/// <summary>
	/// Only SetMaxComboCount raises this value, and it never lowers it. At 0 there is no record, so
	/// the font stays green.
	/// </summary>
	private int m_maxCombo = 0;
	
	public override void Awake( ) {
        base.Awake();

		m_maxCombo = 0;
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void Initialize()
	{
		ProgressBar_Combo.gameObject.SetActive( false );
		Text_ComboCount.gameObject.SetActive( false );
		
		Text_ComboCount.renderer.material.SetTexture(0, Image_GreenFont);
		
		m_isEffecting = false;
		m_isGreen = true;
	}
	
	public void SetMaxComboCount( int _maxCombo )
	{
		if( m_maxCombo < _maxCombo )
		{
			m_maxCombo = _maxCombo;
		}
	}

	public void SetComboCount( int _count )
	{
		if( _count > 0 && Text_ComboCount.gameObject.activeInHierarchy == false )
		{
			Text_ComboCount.gameObject.SetActive( true );
		}
		
		if( _count == 0 )
		{
			Text_ComboCount.gameObject.SetActive( false );
		}
		
		// Work happens only when the count differs from the number already shown. The effect is
		// created only if no copy from an earlier change is still in the scene.
		if( int.Parse( Text_ComboCount.Text ) != _count )
		{
			if( GameObject.Find("25132(Clone)") == null )
			{
				BaseEffect effect = EffectManager.Instance.CreateEffect("25132");
				
				if( effect != null )
				{
					effect.transform.parent = this.ProgressBar_Combo.transform;
					effect.transform.localPosition = new Vector3( 0f, -20f, 10f );
					effect.AddEventListener( "complete", onCompleteEffect );
					effect.PlayEffect();	
				}
			}

			
			// With a record of 20, a count of 21 switches to the red font, and a count of 20 or
			// less uses green.
			if( m_maxCombo > 0 && _count > m_maxCombo && m_isGreen == true )
			{
				Text_ComboCount.renderer.material.SetTexture(0, Image_RedFont);
			}
			else
			{
				Text_ComboCount.renderer.material.SetTexture(0, Image_GreenFont);
			}

			// The bar is reset to unit scale and origin before each pop, so repeated changes do
			// not stack scale or leftover shake offset.
			iTween.Stop( ProgressBar_Combo.gameObject );
			ProgressBar_Combo.transform.localScale = new Vector3( 1f, 1f, 1f );
			ProgressBar_Combo.transform.localPosition = new Vector3( 0f, 0f, 0f );

			Hashtable valueHash = new Hashtable();
			valueHash.Add( "scale", new Vector3( 1.3f, 1.3f, 1f ) );
			valueHash.Add( "time", 0.1f );
			valueHash.Add( "easetype", iTween.EaseType.easeOutBack );
			valueHash.Add( "oncompletetarget", gameObject );
			valueHash.Add( "oncomplete", "onCompleteCombo" );

			iTween.ScaleTo( ProgressBar_Combo.gameObject, valueHash );

			Text_ComboCount.Text = _count.ToString();
		}
	}
	
	public void SetRemainTime( float _time )
	{
		if( _time == 0f )
		{
			iTween.Stop( ProgressBar_Combo.gameObject );
			m_isEffecting = false;
			ProgressBar_Combo.gameObject.SetActive(false);
			Text_ComboCount.gameObject.SetActive( false );
		}
		else
		{
			if( _time > 0f && ProgressBar_Combo.gameObject.activeInHierarchy == false )
			{
				ProgressBar_Combo.gameObject.SetActive(true);
			}
			
			// Percent of the combo window left, rounded to a whole number; the window is 2 seconds
			// plus the extra time. With no extra time, 0.5 seconds gives 25, which is inside the
			// 33 band that starts the shake.
			float percent = Mathf.RoundToInt( _time / (2f + GameManager.Instance.GetExtraComboRemainTime()) * 100f );

			if( percent <= 33f )
			{
				if( m_isEffecting == false )
				{
					m_isEffecting = true;
					iTween.ShakePosition( ProgressBar_Combo.gameObject, new Vector3( 15f, 0f, 0f ), 1f );
				}
				else if( percent < 0.9f )
				{
					// Percent is a whole number, so this runs only once it rounds to 0 while the
					// shake is already on; it then hides the bar and the count.
					iTween.Stop( ProgressBar_Combo.gameObject );
					m_isEffecting = false;
					ProgressBar_Combo.gameObject.SetActive(false);
					Text_ComboCount.gameObject.SetActive( false );
				}
			}
			else if( m_isEffecting == true )
			{
				m_isEffecting = false;
				iTween.Stop( ProgressBar_Combo.gameObject );
			}
			
			ProgressBar_Combo.SetPercent( percent );
		}
	}

	/// <summary>
	/// Second half of the pop: the bar shrinks back to unit scale in 0.025 seconds, then
	/// onCompleteComboBack sets the scale exactly.
	/// </summary>
	private void onCompleteCombo()
	{
		Hashtable valueHash = new Hashtable();
		valueHash.Add( "scale", new Vector3( 1f, 1f, 1f ) );
		valueHash.Add( "time", 0.025f );
		valueHash.Add( "easetype", iTween.EaseType.linear );
		valueHash.Add( "oncompletetarget", gameObject );
		valueHash.Add( "oncomplete", "onCompleteComboBack" );
		
		iTween.ScaleTo( ProgressBar_Combo.gameObject, valueHash );
	}

	private void onCompleteComboBack()
	{
		ProgressBar_Combo.transform.localScale = new Vector3( 1f, 1f, 1f );
	}

	private void onCompleteEffect( BaseEvent _event )
	{
		DispatcherObject target = _event.GetTarget().GetComponent<DispatcherObject>();
		target.RemoveEventListener( "complete", onCompleteEffect );
		Destroy( target.gameObject );
	}
}
