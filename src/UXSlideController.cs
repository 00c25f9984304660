using UnityEngine;
using System.Collections;
using SelveLin;

/// <summary>
/// ゲーム内スライド操作オブジェクトクラス.
/// </summary>
public class UXSlideController : EventDispatcher, IUXController
{
	#region Constancs
	private const float KEY_SENSITIVITY = 3f;
	/// <summary>
	/// A swipe must travel at least 15 units from touch-down before it is read as a direction.
	/// </summary>
	private const float MINIMUM_DISTANCE = 15f;
	private const float TRAIL_POS_Z = 99f;
	#endregion

	#region Variables
	private bool m_isActive;
	private bool m_isJumpDown;
	private float m_stationaryTime;
	private Vector2 m_touchDownPos;

	private Transform m_trailTransform;
	private GameObject m_trailEffect;
	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="UXSlideController"/> class.
	/// </summary>
	/// <param name="_trailEffectObj">Trail effect object.</param>
	public UXSlideController(GameObject _trailEffectObj)
	{
		m_trailEffect = _trailEffectObj;
		m_isActive = false;
		m_isJumpDown = false;
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_trailEffect.SetActive(true);
		m_trailTransform = m_trailEffect.transform;
		m_touchDownPos = new Vector2(0f, 0f);
		m_trailEffect.SetActive(false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void ProcessUpdate()
	{
		if (m_isActive)
		{
			m_stationaryTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// タッチがされていないときの処理
	/// </summary>
	public void ProcessNonTouch()
	{

	}

	/// <summary>
	/// タッチ入力を開始した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	public void ProcessTouchBegan(int _touchIndex, Vector2 _touchPos)
	{
		// While the jump button is held down, new touches do not start a swipe.
		if (!m_isJumpDown)
		{
			m_trailEffect.SetActive(true);
			m_trailTransform.localPosition = new Vector3(_touchPos.x, _touchPos.y, TRAIL_POS_Z);
			m_stationaryTime = 0f;
			m_isActive = true;
			m_touchDownPos = _touchPos;
		}
	}

	/// <summary>
	/// タッチ入力中の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_horizontalValue">Horizontal value.</param>
	public void ProcessTouchStationary(int _touchIndex, Vector2 _touchPos, ref float _horizontalValue)
	{
		m_trailTransform.localPosition = new Vector3(_touchPos.x, _touchPos.y, TRAIL_POS_Z);
	}

	/// <summary>
	/// タッチ入力が変化した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_horizontalValue">横方向を変更するのに使用.</param>
	public void ProcessTouchMoved(int _touchIndex, Vector2 _touchPos, ref float _horizontalValue)
	{
		if (m_isActive)
		{
			// Straight-line distance from touch-down, so diagonal swipes reach the threshold as
			// well.
			float dist = Mathf.Sqrt(Mathf.Pow(_touchPos.x - m_touchDownPos.x, 2) + Mathf.Pow(_touchPos.y - m_touchDownPos.y, 2));
			if (dist >= MINIMUM_DISTANCE)
			{
				// x / y
				float x = _touchPos.x - m_touchDownPos.x;
				float y = _touchPos.y - m_touchDownPos.y;
				float deg = MathUtility.Rad2Deg(Mathf.Atan2(y, x));

				// 0未満だったら補正
				if (deg < 0f)
				{
					// Atan2 returns -180 to 180; shifting negatives gives 0 to 360. For example,
					// -45 becomes 315.
					deg += 360f;
				}

				// 移動方向から、角度制限があるので、その範囲にいれば近い移動方向へ向く
				if (deg >= 60 && deg < 120f)
				{
					DispatchEvent(new GameEvent("jump"));
				}

				if ((deg >= 0f && deg < 60f) || (deg >= 305f && deg <= 360f))
				{
					_horizontalValue = 1f;
					DispatchEvent(new GameEvent("change horizontal"));
				}
				else if (deg >= 120f && deg < 235f)
				{
					_horizontalValue = -1f;
					DispatchEvent(new GameEvent("change horizontal"));
				}

				// One swipe yields at most one action. The touch must end and begin again before
				// another is read.
				m_isActive = false;
			}
		}

		m_trailTransform.localPosition = new Vector3(_touchPos.x, _touchPos.y, TRAIL_POS_Z);
	}

	/// <summary>
	/// タッチ入力が終了された時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_revertRoutine">Revert routine.</param>
	public void ProcessTouchEnded(int _touchIndex, Vector2 _touchPos, IEnumerator _revertRoutine)
	{
		if (m_isActive)
		{

		}

		m_trailEffect.SetActive(false);
		m_isActive = false; 
	}

	/// <summary>
	/// Keysensitivityの取得数値を渡す.
	/// </summary>
	/// <returns>The key sensitivity.</returns>
	public float GetKeySensitivity()
	{
		return KEY_SENSITIVITY;
	}
		
	private void onInputJumpButton(ref POINTER_INFO _eventInfo)
	{
		switch (_eventInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				DispatchEvent(new GameEvent("jump"));
				m_isJumpDown = true;
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				m_isJumpDown = false;
				break;
		}
	}
}
