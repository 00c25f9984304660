using UnityEngine;

/// <summary>
/// 基本のEffectクラス
/// </summary>
public class BaseEffect : DispatcherObject
{
	/// <summary>
	/// エフェクト名.
	/// </summary>
	public string Name;

	public BaseEffect ()
	{

	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		// base.Awake runs first so the parent setup is done before a subclass's initialize.
		base.Awake ();
		initialize ();
	}

	/// <summary>
	/// Plaies the effect.
	/// </summary>
	public virtual void PlayEffect()
	{
		// Every effect announces itself on EVENT.PLAY with its own game object as the target, so
		// one listener can serve many effects.
		DispatchEvent(new BaseEvent(EVENT.PLAY, gameObject));
	}

	public virtual void AddHandlerFinishFunction(GameObject _eventObj, System.Action _function)
	{
		// Listeners on this dispatcher may hear COMPLETE from other objects, so the callback runs
		// only when the event targets this effect's game object.
		AddEventListener (EVENT.COMPLETE, delegate(BaseEvent e)
		{
			if (e.target == this.gameObject)
			{
				_function ();
			}
		});
	}

	/// <summary>
	/// リセット
	/// </summary>
	public virtual void Reset()
	{
		DispatchEvent(new BaseEvent(EVENT.RESET, gameObject));
	}

	/// <summary>
	/// ロールバック
	/// </summary>
	public virtual void RollBack()
	{
		DispatchEvent(new BaseEvent(EVENT.ROLLBACK, gameObject));
	}

	/// <summary>
	/// Determines whether this instance is playing.
	/// </summary>
	/// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
	public virtual bool IsPlaying()
	{
		// Subclasses that play over time must override this; the base always reports not playing.
		return false;
	}

	/// <summary>
	/// エフェクト名を返却.
	/// </summary>
	/// <returns>The name.</returns>
	public string GetName()
	{
		return this.Name;
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected virtual void initialize()
	{

	}
}
