/*
 * Plays a flower tile's particle effect half a second after PlayEffect, through the
 * LegacyParticleEffect on the same object, fetched each time the object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(LegacyParticleEffect))]
public class FlowerTileEffectObject : BaseTileEffectObject
{
	private BaseEffect m_effect;
	
//=========================================================
// protected functions
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		
	}
	
	void OnEnable()
	{
		// Looked up on every enable; show relies on this reference.
		m_effect = GetComponent<LegacyParticleEffect>();
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		base.PlayEffect();
		
		// Delays the particle playback by 0.5s.
		Invoke("show", 0.5f);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void show()
	{
		m_effect.PlayEffect();
	}
}
