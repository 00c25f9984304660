/*
 * Drives a legacy particle emitter and its child animations as one effect, with a start, a timed
 * end and a 'complete' event. initialize caches the emitter with emission off. PlayEffect switches
 * emission and children on and, for a non-negative EmitTime, schedules the shutdown in two Invoke
 * steps. Reset and RollBack switch everything off at once, and RollBack also sends 'complete'.
 * IsPlaying reports a flag that is set on play and cleared on reset or completion.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleRenderer))]
[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(ParticleEmitter))]
public class LegacyParticleEffect : BaseEffect
{
	/// <summary>
	/// Total duration in seconds; a negative value keeps emitting until Reset or RollBack.
	/// </summary>
	public float EmitTime;
	/// <summary>
	/// Children whose sprite, curve or particle animation follows the main emitter on and off.
	/// </summary>
	public GameObject[] ChildrenObjectList;
	
	private bool m_isPlaying;
	private ParticleEmitter m_particleEmitter;
	

//=========================================================
// public functions
//---------------------------------------------------------
	public override void PlayEffect()
	{
		base.PlayEffect();
		
		m_isPlaying = true;
		m_particleEmitter.emit = true;
		
		setActiveChildrenObjects(true);
		// Emission stops at 90% of EmitTime and 'complete' follows after the remaining 10%: an
		// EmitTime of 2 stops at 1.8s and completes at 2.0s.
		if (EmitTime >= 0)
		{
			Invoke("onFinishParticleEmission", EmitTime * 0.9f);
		}
	}
	
	public override void Reset()
	{
		base.Reset();
		
		m_isPlaying = false;
		m_particleEmitter.emit = false;
		
		setActiveChildrenObjects(false);
	}
	
	public override bool IsPlaying()
	{
		return m_isPlaying;
	}
	
	/// <summary>
	/// Resets, then sends 'complete' at once so listeners treat the effect as finished.
	/// </summary>
	public override void RollBack()
	{
		base.RollBack();
		
		Reset();
		
		DispatchEvent(new BaseEvent("complete", gameObject));
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();
		
		m_isPlaying = false;
		
		// Emission starts off so nothing appears until PlayEffect; the 'initialize' event is sent
		// once the emitter is cached.
		m_particleEmitter = gameObject.GetComponent<ParticleEmitter>();
		m_particleEmitter.emit = false;
		
		DispatchEvent(new BaseEvent("initialize", gameObject));
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void setActiveChildrenObjects(bool _isActive)
	{
		for (int n = 0; n < ChildrenObjectList.Length; ++ n)
		{
			// Each child is handled by the first of three component kinds found, in this order; a
			// child with none of them is left alone.
			NcSpriteAnimation ncSpriteAnimation = ChildrenObjectList[n].GetComponent<NcSpriteAnimation>();
			if (ncSpriteAnimation != null)
			{
				if (_isActive)
				{
					ncSpriteAnimation.ResumeAnimation();
				}
				else
				{
					ncSpriteAnimation.PauseAnimation();
					ncSpriteAnimation.ResetAnimation();
				}
				continue;
			}
			
			NcCurveAnimation ncCurveAnimation = ChildrenObjectList[n].GetComponent<NcCurveAnimation>();
			if (ncCurveAnimation != null)
			{
				if (_isActive)
				{
					ncCurveAnimation.ResumeAnimation();
				}
				else
				{
					ncCurveAnimation.PauseAnimation();
					ncCurveAnimation.ResetAnimation();
				}
				continue;
			}
			
			ParticleEmitter particleEmitter = ChildrenObjectList[n].GetComponent<ParticleEmitter>();
			if (particleEmitter != null)
			{
				if (!_isActive)
				{
					// Clears live particles when switching off, so none linger on screen.
					particleEmitter.ClearParticles();
				}
				particleEmitter.emit = _isActive;
				continue;
			}
		}
	}

	private void onFinishParticleEmission()
	{
		m_particleEmitter.emit = false;
		
		setActiveChildrenObjects(false);
		
		Invoke("onCompleteParticleEmission", EmitTime * 0.1f);
	}

	private void onCompleteParticleEmission()
	{
		m_isPlaying = false;
		DispatchEvent(new BaseEvent("complete", gameObject));
	}
}
