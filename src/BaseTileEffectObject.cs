/*
 * Base for tile effects, adding PlayEffect and Reset hooks that do nothing until overridden.
 */
using UnityEngine;

public class BaseTileEffectObject : DispatcherObject
{
	public override void Awake()
	{
		base.Awake();
	}

	public virtual void PlayEffect()
	{
	}
	
	public virtual void Reset()
	{
	}
}
