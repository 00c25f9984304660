/*
 * Runs a virtual stick on the left and a jump button on the right. A left-area touch claims the
 * stick for its touch index and moves the aim sprite under the finger. Dragging sideways from the
 * touch-down point then ramps the caller's horizontal value toward -1 or 1 and raises "change
 * horizontal". Initialize must run first to place the sprites and hook the jump button.
 * ProcessUpdate eases the aim home whenever neither slot holds the stick.
 */
using UnityEngine;
using System.Collections;
using SelveLin;
using System.Collections.Generic;

/// <summary>
/// ゲーム内コンソール操作オブジェクトクラス.
/// </summary>
public class UXConsoleController : EventDispatcher, IUXController
{
	#region Constancs
	/// <summary>
	/// Also the ramp rate per second in ProcessTouchMoved.
	/// </summary>
	private const float KEY_SENSITIVITY = 3f;
	#endregion

	#region Variables

	private SimpleSprite m_imgBorderLeft;
	private SimpleSprite m_imgBorderRight;
	private SimpleSprite m_imgControlAim;
	private UIButton m_buttonJump;
	private bool m_isPushJump;
	private Rect m_leftTouchArea;										// 左操作領域
	private Rect m_rightTouchArea;										// 右操作領域
	private TouchAreaName m_firstTouchName;								// 最初に入力した操作領域
	private TouchAreaName m_secondTouchName;								// 二番目に入力した操作領域
	/// <summary>
	/// ProcessTouchMoved compares against this point, not against the previous frame, and a later
	/// left touch overwrites it.
	/// </summary>
	private Vector2 m_touchDownPos;
	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="UXConsoleController"/> class.
	/// </summary>
	/// <param name="_leftArea">Left area.</param>
	/// <param name="_rightArea">Right area.</param>
	public UXConsoleController(Rect _leftArea, Rect _rightArea, SimpleSprite _imgBorderLeft, SimpleSprite _imgBorderRight, SimpleSprite _imgControlAim, UIButton _buttonJump)
	{
		m_leftTouchArea = _leftArea;
		m_rightTouchArea = _rightArea;
		m_imgControlAim = _imgControlAim;
		m_imgBorderLeft = _imgBorderLeft;
		m_imgBorderRight = _imgBorderRight;
		m_buttonJump = _buttonJump;
	}

	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_imgBorderLeft.gameObject.SetActive(true);
		m_imgBorderRight.gameObject.SetActive(true);
		m_imgControlAim.gameObject.SetActive(true);
		m_buttonJump.gameObject.SetActive(true);

		Vector3 pos = m_imgControlAim.transform.localPosition;
		// The aim starts two-fifths of the way across the left area. All four sprites share one y:
		// the left area's yMin plus a tenth of its height plus half the jump button's height. For
		// example, a left area spanning x 0 to 400 puts the aim at 160.
		pos.x = m_leftTouchArea.center.x - m_leftTouchArea.width * 0.5f + m_leftTouchArea.width * 0.2f * 2;
		pos.y = m_leftTouchArea.center.y - m_leftTouchArea.height * 0.5f + m_leftTouchArea.height * 0.1f + m_buttonJump.height * 0.5f;
		m_imgControlAim.transform.localPosition = pos;

		Vector3 pos2 = m_imgBorderLeft.transform.localPosition;
		// The borders sit 1.5 of their own widths to either side of the aim, so a 32-wide border
		// gives 112 and 208. They bound the aim in ProcessTouchMoved.
		pos2.x = pos.x - m_imgBorderLeft.width * 1.5f;
		pos2.y = m_leftTouchArea.center.y - m_leftTouchArea.height * 0.5f + m_leftTouchArea.height * 0.1f + m_buttonJump.height * 0.5f;
		m_imgBorderLeft.transform.localPosition = pos2;

		Vector3 pos3 = m_imgBorderRight.transform.localPosition;
		pos3.x = pos.x + m_imgBorderRight.width * 1.5f;
		pos3.y = m_leftTouchArea.center.y - m_leftTouchArea.height * 0.5f + m_leftTouchArea.height * 0.1f + m_buttonJump.height * 0.5f;
		m_imgBorderRight.transform.localPosition = pos3;

		Vector3 pos4 = m_buttonJump.transform.localPosition;
		pos4.x = m_rightTouchArea.center.x - m_rightTouchArea.width * 0.5f + m_rightTouchArea.width * 0.2f * 3;
		pos4.y = m_leftTouchArea.center.y - m_leftTouchArea.height * 0.5f + m_leftTouchArea.height * 0.1f + m_buttonJump.height * 0.5f;
		m_buttonJump.transform.localPosition = pos4;

		m_isPushJump = false;
		m_firstTouchName = TouchAreaName.Empty;
		m_secondTouchName = TouchAreaName.Empty;

		m_buttonJump.AddInputDelegate(onInputJumpButton);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void ProcessUpdate()
	{
		if (m_firstTouchName != TouchAreaName.Left && m_secondTouchName != TouchAreaName.Left)
		{
			// 左右値がなければベースの位置に戻す
			float resetValue = m_leftTouchArea.center.x - m_leftTouchArea.width * 0.5f + m_leftTouchArea.width * 0.2f * 2;
			Vector3 pos = m_imgControlAim.transform.localPosition;
			// Positions are compared to a tenth of a unit, so easing stops within about 0.05 of
			// home. SmoothStep with t = 0.25 weights the target by 0.15625, so a 100-unit gap
			// shrinks to about 84.4 per call.
			if (Mathf.RoundToInt(resetValue * 10f) != Mathf.RoundToInt(pos.x * 10f))
			{
				pos.x = Mathf.SmoothStep(pos.x, resetValue, 0.25f);
				m_imgControlAim.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// タッチがされていないときの処理
	/// </summary>
	public void ProcessNonTouch()
	{
		m_firstTouchName = TouchAreaName.Empty;
		m_secondTouchName = TouchAreaName.Empty;

		m_isPushJump = false;
	}

	/// <summary>
	/// タッチ入力を開始した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	public void ProcessTouchBegan(int _touchIndex, Vector2 _touchPos)
	{
		// 左側がタッチ
		if (m_leftTouchArea.Contains(_touchPos))
		{
			// タッチカウントによって処理
			if (_touchIndex == 0)
			{
				// Index 0 claims the first slot and any other index claims the second. The later
				// checks look only at indices 0 and 1.
				m_firstTouchName = TouchAreaName.Left;
			}
			else
			{
				m_secondTouchName = TouchAreaName.Left;
			}

			m_touchDownPos = _touchPos;

			// プレイヤー系UIをタッチした所にもっていく
			Vector3 pos = m_imgControlAim.transform.localPosition;
			pos.x = _touchPos.x;
			m_imgControlAim.transform.localPosition = pos;
		}

		if (m_isPushJump)
		{
			m_isPushJump = false;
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
		// 左操作領域か
		if (m_leftTouchArea.Contains(_touchPos) || (_touchIndex == 0 && m_firstTouchName == TouchAreaName.Left) || (_touchIndex == 1 && m_secondTouchName == TouchAreaName.Left))
		{
			// Owning the slot is enough to keep raising the event, even after the finger leaves
			// the left area. The value itself is untouched.
			DispatchEvent(new GameEvent("change horizontal"));
		}
	}

	/// <summary>
	/// タッチ入力が変化した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_horizontalValue">Horizontal value.</param>
	public void ProcessTouchMoved(int _touchIndex, Vector2 _touchPos, ref float _horizontalValue)
	{
		if (m_leftTouchArea.Contains(_touchPos) || (_touchIndex == 0 && m_firstTouchName == TouchAreaName.Left) || (_touchIndex == 1 && m_secondTouchName == TouchAreaName.Left))
		{
			// 仮初期値をそのままだと反応しなくなるので、その時は値は初期値のまま
			if (m_touchDownPos.x < _touchPos.x)
			{
				// Each call moves the value by KEY_SENSITIVITY × deltaTime, about 0.05 at 60 fps,
				// so it reaches 1 after about 20 moves. The clamp makes a reversal snap to 0
				// first; for example, -0.5 + 0.05 clamps to 0.
				_horizontalValue += KEY_SENSITIVITY * Time.deltaTime;
				_horizontalValue = Mathf.Clamp(_horizontalValue, 0f, 1f);
			}
			else if (m_touchDownPos.x > _touchPos.x)
			{
				_horizontalValue -= KEY_SENSITIVITY * Time.deltaTime;
				_horizontalValue = Mathf.Clamp(_horizontalValue, -1f, 0f);
			}

			// Unlike in ProcessTouchBegan, the aim is held between the two border sprites' x
			// positions here.
			if (m_leftTouchArea.Contains(_touchPos))
			{
				Vector3 pos = m_imgControlAim.transform.localPosition;
				pos.x = _touchPos.x;

				if (pos.x > m_imgBorderRight.transform.localPosition.x)
				{
					pos.x = m_imgBorderRight.transform.localPosition.x;
				}
				else if (pos.x < m_imgBorderLeft.transform.localPosition.x)
				{
					pos.x = m_imgBorderLeft.transform.localPosition.x;
				}

				m_imgControlAim.transform.localPosition = pos;
			}

			DispatchEvent(new GameEvent("change horizontal"));
		}
	}

	/// <summary>
	/// タッチ入力が終了された時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_revertRoutine">Revert routine.</param>
	public void ProcessTouchEnded(int _touchIndex, Vector2 _touchPos, IEnumerator _revertRoutine)
	{
		// 左操作領域か
		if ((_touchIndex == 0 && m_firstTouchName == TouchAreaName.Left) || (_touchIndex == 1 && m_secondTouchName == TouchAreaName.Left))
		{
			// The slot is cleared below, after which ProcessUpdate eases the aim home.
			CoroutineHandler.Start_Coroutine(_revertRoutine);
		}
		else if ((_touchIndex == 0 && m_firstTouchName == TouchAreaName.Right) || (_touchIndex == 1 && m_secondTouchName == TouchAreaName.Right))
		{
			Hashtable arg = new Hashtable();
			arg.Add("scale", new Vector3(1f, 1f, 1f));
			arg.Add("time", 0.15f);
			arg.Add("easetype", iTween.EaseType.easeOutBack);
			iTween.ScaleTo(m_buttonJump.gameObject, arg);
		}

		// Slots are cleared by index, whatever the area. Indices other than 0 or 1 leave both
		// slots unchanged.
		if (_touchIndex == 0)
		{
			m_firstTouchName = TouchAreaName.Empty;
		}
		else if (_touchIndex == 1)
		{
			m_secondTouchName = TouchAreaName.Empty;
		}
	}

	/// <summary>
	/// Keysensitivityの取得数値を渡す.
	/// </summary>
	/// <returns>The key sensitivity.</returns>
	public float GetKeySensitivity()
	{
		return KEY_SENSITIVITY;
	}

	/// <summary>
	/// A press raises "jump" at once, independent of the touch slots.
	/// </summary>
	private void onInputJumpButton(ref POINTER_INFO _eventInfo)
	{
		switch (_eventInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				DispatchEvent(new GameEvent("jump"));
				m_isPushJump = true;
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				m_isPushJump = false;
				break;
		}
	}
}
