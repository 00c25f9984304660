using UnityEngine;
using System.Collections;

/// <summary>
/// A control scheme of the runner (buttons, console pad, slide). The game feeds it the touches of
/// each frame; it dispatches GameEvents ("jump", "change horizontal") and reports the horizontal
/// input through the ref values.
/// </summary>
public interface IUXController : IEventDispatcher
{
	void Initialize();
	void ProcessUpdate();
	void ProcessNonTouch();
	void ProcessTouchBegan(int _touchIndex, Vector2 _touchPos);
	void ProcessTouchStationary(int _touchIndex, Vector2 _touchPos, ref float _horizontalValue);
	void ProcessTouchMoved(int _touchIndex, Vector2 _touchPos, ref float _horizontalValue);
	void ProcessTouchEnded(int _touchIndex, Vector2 _touchPos, IEnumerator _revertRoutine);
	float GetKeySensitivity();
}
