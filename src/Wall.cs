/*
 * Lays out a row of Tile objects and reads or writes their types as a group. InitializeWall must
 * run first: it fixes m_rowCount, activates and centers that many tiles and hides the rest. Every
 * other method except HideWall works only on those first m_rowCount tiles.
 */
using UnityEngine;

using SelveLin;

public class Wall : DispatcherObject 
{
	//--------------------------------------------
	// 변수 선언
	//--------------------------------------------
	private bool m_isShow;
	private int m_rowCount;

	public Tile[] TileList;

	//--------------------------------------------
	// 메소드 선언
	//--------------------------------------------
	public override void Awake()
	{
		base.Awake ();

		m_isShow = false;
	}

	void OnEnable()
	{
		DispatchEvent (new BaseEvent ("initialize", gameObject));
	}

	public void InitializeWall(int _rowCount)
	{
		m_rowCount = _rowCount;

		// The count is clamped to 1..TileList.Length, so 0 becomes 1, and 10 with 7 tiles becomes
		// 7.
		if(m_rowCount > TileList.Length)
		{
			m_rowCount = TileList.Length;
		}
		else if(m_rowCount < 1)
		{
			m_rowCount = 1;
		}

		for(int i = 0;i < TileList.Length;i++)
		{
			if(i < m_rowCount)
			{
				Tile tile = TileList[i];
				
				float tileSizeZ = tile.transform.localScale.z;
				
				// Only newly activated tiles are reset to Normal; tiles that are already active
				// keep their type.
				if(tile.gameObject.activeInHierarchy == false)
				{
					tile.gameObject.SetActive(true);
					
					tile.SetTileType(TileType.Normal);
				}
				
				Vector3 position;
				position = new Vector3();
				
				// Centers unit-spaced tiles on x = 0; with 4 tiles, x is -1.5, -0.5, 0.5 and 1.5.
				position.x = (m_rowCount / -2.0f) + 0.5f + i;
				
				// 타일에서 부머랑이 날아가야 할 방향으로 생성되는 오브젝트는
				// 타일의 크기 만큼, 아랫쪽으로 Pivot되 상태로 기획되었다.
				if(tileSizeZ > 0.001f)
				{
					position.y = tileSizeZ * -0.5f; 
				}
				
				tile.transform.localPosition = position;
				tile.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
			}
			else
			{
				if(TileList[i].gameObject.activeInHierarchy)
				{
					TileList[i].gameObject.SetActive(false);
				}
			}
		}
		
		m_isShow = true;
	}

	public void HideWall()
	{
		foreach(Tile tile in TileList) 
		{
			tile.gameObject.SetActive(false);
		}
		
		// m_rowCount is kept, so EffectOn and the getters still cover those tiles while they are
		// hidden.
		m_isShow = false;
	}

	public void EffectOn()
	{
		for(int i = 0;i < m_rowCount;++i) 
		{
			TileList[i].EffectOn();
		}
	}
	
	public void CompositionWall(TileType[] _data, bool _isClear)
	{
		// Data beyond m_rowCount is ignored, and tiles beyond the data keep their types.
		int count = m_rowCount;

		if(m_rowCount > _data.Length)
		{
			count = _data.Length;
		}

		for(int i = 0;i < count;i++)
		{
			Tile tile = TileList[i];

			if(tile != null)
			{
				// Collision is reset first, because switching to Start sets the flag inside
				// SetTileType, and the reverse order would clear it.
				tile.ResetCollision();
				tile.SetTileType(_data[i], _isClear);
			}
		}
	}

	public TileType[] GetWallData()
	{
		// Before InitializeWall runs, m_rowCount is 0 and the array is empty.
		TileType[] dataList = new TileType[m_rowCount];

		for(int i = 0;i < m_rowCount;i++)
		{
			dataList[i] = TileList[i].GetTileType();
		}

		return dataList;
	}
	
	public int GetHoleCount()
	{
		int result = 0;

		for(int i = 0;i < m_rowCount;i++)
		{
			Tile tile = TileList[i];

			// GetTileType returns m_type, so a tile that is mid-tween is counted by its old type.
			if(tile.GetTileType() == TileType.Hole)
			{
				result ++;
			}
		}

		return result;
	}

	public bool IsShow()
	{
		return m_isShow;
	}
}
