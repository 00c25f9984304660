/*
 * Wraps a Shuriken ParticleSystem as an effect: initialize caches it with auto-play off,
 * PlayEffect starts it, and a non-looping system reports 'complete' after its duration.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ShurikenParticleEffect : BaseEffect
{
	private ParticleSystem m_particleSystem;

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		base.PlayEffect();

		m_particleSystem.Play();

		if (!m_particleSystem.loop)
		{
			// Only a non-looping system gets a 'complete' event, after its configured duration; a
			// looping one never reports completion here.
			Invoke("onCompleteParticleEmission", m_particleSystem.duration);
		}
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		m_particleSystem = gameObject.GetComponent<ParticleSystem>();
		// Keeps the system from starting by itself, so PlayEffect controls playback.
		m_particleSystem.playOnAwake = false;
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void onCompleteParticleEmission()
	{
		DispatchEvent(new BaseEvent("complete", gameObject));
	}
}
