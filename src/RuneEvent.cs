using UnityEngine;

/// <summary>
/// Rune screen requests ("rune improve" and the other rune actions).
/// </summary>
public class RuneEvent : BaseEvent
{
	public RuneEvent(string _type, GameObject _target) : base(_type, _target)
	{
	}
}
