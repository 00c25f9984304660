/*
 * Floating combat number on a SpriteText. SetDamage and SetRecharge write a signed amount in red
 * or green. onUpdateEffect takes a 0 to 1 progress value to fade the text and slide it downward,
 * and onCompleteEffect pins it at the end height and dispatches "complete" with this gameObject.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class DamageEffectText : DispatcherObject
{
	private const float EFFECT_POS_Y_DEST		= -40.0f;
	private const float EFFECT_POS_Y_ORIGIN		= -15.0f;
	
	//
	//-------------------------------------------------------------
	
	private SpriteText	m_spriteText = null;
	private Transform	m_transform = null;
	
	//
	//-------------------------------------------------------------

	public DamageEffectText()
		:base(){}
	
	//
	//-------------------------------------------------------------
	
	override public void Awake()
	{
		base.Awake();
	
		//
		m_transform = gameObject.transform;
		
		//
		m_spriteText = GetComponent<SpriteText>();
	}
	
	//
	//-------------------------------------------------------------

	public void SetDamage(int _damage)
	{
		// A damage of 25 displays as "- 25".
		m_spriteText.Text = "- " + _damage.ToString();
		
		//
		m_spriteText.SetColor(new Color(242.0f/255.0f, 12.0f/255.0f, 40.0f/255.0f));
	}

	public void SetRecharge(int _rechargeHP)
	{
		m_spriteText.Text = "+ " + _rechargeHP.ToString();
		
		//
		m_spriteText.SetColor(new Color(12.0f/255.0f, 242.0f/255.0f, 40.0f/255.0f));
	}
	
	//
	//-------------------------------------------------------------
	
	private void onUpdateEffect(float _value)
	{
		Color color = m_spriteText.Color;
		// Alpha falls from 1.0 at progress 0 to 0.6 at progress 1; only alpha changes, so the red
		// or green from SetDamage or SetRecharge is kept.
		color.a = 0.6f + (1.0f-_value)*0.4f;
		m_spriteText.SetColor(color);
		
		//
		Vector3 position	= m_transform.localPosition;
		// distance is 40 - 15 = 25, so progress 0.5 gives y = -15 - 12.5 = -27.5, and progress 1
		// reaches the -40 destination.
		float distance		= Mathf.Abs(EFFECT_POS_Y_DEST) - Mathf.Abs(EFFECT_POS_Y_ORIGIN);
		position.y			= EFFECT_POS_Y_ORIGIN - distance*_value;
		m_transform.localPosition = position;
	}
	
	private void onCompleteEffect()
	{
		Vector3 position	= m_transform.localPosition;
		position.y			= EFFECT_POS_Y_DEST;
		m_transform.localPosition = position;
		
		//
		DispatchEvent(new BaseEvent("complete", gameObject));
	}
}
