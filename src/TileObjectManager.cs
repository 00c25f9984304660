using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of the tile objects of GameScene (stars, random box, the enemies' traps): each Get* hands
/// out a pooled copy of Resources/Prefabs/&lt;name&gt;, named exactly as Tile and TileEffecter look for
/// it; the object comes back to its pool on its TileEffecter's "close".
/// </summary>
public class TileObjectManager : DispatcherObject
{
	public static TileObjectManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<TileObjectManager>();
			}
			return m_instance;
		}
		private set { }
	}
	private static TileObjectManager m_instance;

	private const string PATH_PREFABS = "Prefabs/";

	private Dictionary<string, Queue<GameObject>> m_poolList = new Dictionary<string, Queue<GameObject>>();

//=========================================================
// public functions
//---------------------------------------------------------
	public GameObject GetGoldStarObj() { return getObj("Prefab_GoldStar"); }
	public GameObject GetSilverStarObj() { return getObj("Prefab_SilverStar"); }
	public GameObject GetRainbowStarObj() { return getObj("Prefab_RainbowStar"); }
	public GameObject GetRandomBoxObj() { return getObj("Prefab_RandomBox"); }
	public GameObject GetTrapBombObj() { return getObj("Prefab_TrapBomb"); }
	public GameObject GetTrapCylinderObj() { return getObj("Prefab_TrapCylinder"); }
	public GameObject GetTrapGearObj() { return getObj("Prefab_TrapGears"); }
	public GameObject GetTrapSpearObj() { return getObj("Prefab_TrapSpears"); }
	public GameObject GetTrapStoneObj() { return getObj("Prefab_TrapStone"); }

//=========================================================
// private functions
//---------------------------------------------------------
	private GameObject getObj(string _name)
	{
		Queue<GameObject> pool;
		if (m_poolList.TryGetValue(_name, out pool) && pool.Count > 0)
		{
			return pool.Dequeue();
		}

		GameObject obj = Instantiate(Resources.Load(PATH_PREFABS + _name)) as GameObject;
		obj.name = _name;
		obj.GetComponent<TileEffecter>().AddEventListener("close", onCloseObj);
		return obj;
	}

	private void onCloseObj(BaseEvent _event)
	{
		GameObject obj = _event.GetTarget();
		obj.SetActive(false);
		obj.transform.parent = transform;

		if (!m_poolList.ContainsKey(obj.name))
		{
			m_poolList[obj.name] = new Queue<GameObject>();
		}
		m_poolList[obj.name].Enqueue(obj);
	}
}
