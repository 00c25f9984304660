using System.Collections;
using UnityEngine;

/// <summary>
/// The character model shown on the world map (CharacterSelector loads it from
/// "UICharacters/&lt;name&gt;"). Its motions play on the main model, so the turns CharacterSelector
/// gives the whole character (drag, turning back) do not cut them off.
/// </summary>
public class UICharacter : BaseCharacter
{
	private const float IDLE_SCALE_RATE = 1.03f;
	private const float IDLE_MOTION_TIME = 1.2f;
	private const float SELECTED_PUNCH_RATE = 0.2f;
	private const float SELECTED_MOTION_TIME = 1.0f;
	private const float UNSELECTED_SHAKE_AMOUNT = 10.0f;
	private const float UNSELECTED_MOTION_TIME = 0.8f;

	private Transform m_modelTransform;
	private Vector3 m_modelScale;
	private Vector3 m_modelPosition;
	private bool m_isIdle;


//=========================================================
// unity event methods
//---------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		m_modelTransform = MainModel.transform;
		m_modelScale = m_modelTransform.localScale;
		m_modelPosition = m_modelTransform.localPosition;
	}

//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The idle motion is a slow breathing that loops until it is turned off; the other motions
	/// go back to it when they end.
	/// </summary>
	public void SetIdleMotion(bool _value)
	{
		m_isIdle = _value;

		stopMotion();

		if (_value)
		{
			playIdleMotion();
		}
	}

	/// <summary>
	/// A joyful bounce (level up).
	/// </summary>
	public void SetSelectedMotion()
	{
		stopMotion();

		iTween.PunchScale(MainModel, m_modelScale * SELECTED_PUNCH_RATE, SELECTED_MOTION_TIME);

		Invoke("onEndMotion", SELECTED_MOTION_TIME);
	}

	/// <summary>
	/// A disappointed shake (failure).
	/// </summary>
	public void SetUnselectedMotion()
	{
		stopMotion();

		iTween.ShakePosition(MainModel, new Vector3(UNSELECTED_SHAKE_AMOUNT, 0.0f, 0.0f), UNSELECTED_MOTION_TIME);

		Invoke("onEndMotion", UNSELECTED_MOTION_TIME);
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void playIdleMotion()
	{
		Vector3 scale = m_modelScale;
		scale.y *= IDLE_SCALE_RATE;

		Hashtable tween = new Hashtable();
		tween.Add("scale", scale);
		tween.Add("islocal", true);
		tween.Add("time", IDLE_MOTION_TIME);
		tween.Add("easetype", iTween.EaseType.easeInOutQuad);
		tween.Add("looptype", iTween.LoopType.pingPong);

		iTween.ScaleTo(MainModel, tween);
	}

	/// <summary>
	/// Stops the running motion and puts the model back where it was made.
	/// </summary>
	private void stopMotion()
	{
		CancelInvoke("onEndMotion");
		iTween.Stop(MainModel);

		m_modelTransform.localScale = m_modelScale;
		m_modelTransform.localPosition = m_modelPosition;
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onEndMotion()
	{
		stopMotion();

		if (m_isIdle)
		{
			playIdleMotion();
		}
	}

	/// <summary>
	/// CharacterSelector turns the character back to face the camera with a ValueTo on the y
	/// angle; the steps arrive here.
	/// </summary>
	private void onUpdateRevertRotate(float _angle)
	{
		Vector3 angles = transform.rotation.eulerAngles;
		angles.y = _angle;
		transform.rotation = Quaternion.Euler(angles);
	}

	/// <summary>
	/// Nothing is left to do: the last step already set the final angle.
	/// </summary>
	private void onCompleteRevertRotate()
	{
	}
}
