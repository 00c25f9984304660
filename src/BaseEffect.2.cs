using UnityEngine;

public class BaseEffect : DispatcherObject
{
	public override void Awake()
	{
		base.Awake();

		initialize();
	}

	// Use this for initialization
	protected virtual void initialize ()
	{
	}
	
//=========================================================
// public functions
//---------------------------------------------------------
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

	public virtual void Reset()
	{
		DispatchEvent(new BaseEvent(EVENT.RESET, gameObject));
	}

    /// <summary>
    /// The base has no playback state and always reports not playing.
    /// </summary>
    public virtual bool IsPlaying()
    {
        return false;
    }

    public virtual void RollBack()
    {
        DispatchEvent(new BaseEvent(EVENT.ROLLBACK, gameObject));
    }
}
