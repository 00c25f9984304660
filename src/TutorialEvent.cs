using UnityEngine;
using SelveLin;

/// <summary>
/// Tutorial progress ("finish scene" when a screen becomes usable), with the tile type the
/// tutorial step is about (Normal when not given).
/// </summary>
public class TutorialEvent : BaseEvent
{
	private TileType m_tileType;

	public TutorialEvent(string _type, GameObject _target) : this(_type, _target, TileType.Normal)
	{
	}

	public TutorialEvent(string _type, GameObject _target, TileType _tileType) : base(_type, _target)
	{
		m_tileType = _tileType;
	}

	public TileType GetTileType()
	{
		return m_tileType;
	}
}
