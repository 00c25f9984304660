using UnityEngine;

/// <summary>
/// Game flow events: "jump" and "change horizontal" from the input controllers, "game start"
/// and the continue/pause choices from the panels.
/// </summary>
public class GameEvent : BaseEvent
{
	public GameEvent(string _type) : base(_type)
	{
	}

	public GameEvent(string _type, GameObject _target) : base(_type, _target)
	{
	}
}
