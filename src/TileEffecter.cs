/*
 * Plays its assigned tile effect whenever enabled. On Reset it either sends a 'close' event or
 * destroys itself, depending on the object's name.
 */
using UnityEngine;

public class TileEffecter : DispatcherObject
{
	public BaseTileEffectObject EffectObj;

//=========================================================
// public functions
//---------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable()
	{
		// Plays the effect every time this object is enabled; EffectObj must be assigned.
		EffectObj.PlayEffect();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public void Reset()
	{
		iTween.Stop(gameObject);

		// Objects with exactly these names send a 'close' event for listeners to handle; any other
		// name is destroyed here.
		if (name == "Prefab_GoldStar" ||
		    name == "Prefab_SilverStar" ||
		    name == "Prefab_RainbowStar" ||
		    name == "Prefab_RandomBox" ||
		    name == "Prefab_TrapBomb" ||
		    name == "Prefab_TrapCylinder" ||
		    name == "Prefab_TrapGears" ||
		    name == "Prefab_TrapSpears" ||
		    name == "Prefab_TrapStone")
		{
			DispatchEvent(new BaseEvent("close", gameObject));
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
