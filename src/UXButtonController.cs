/*
 * Runs a two-button left/right touch scheme. A touch in the left or right rectangle presses the
 * matching sprite, a touch that arrives while another is held raises "jump", and a lone held touch
 * steers once a short delay has passed. Call Initialize first, then pass touches through
 * ProcessTouchBegan, ProcessTouchStationary and ProcessTouchEnded, or call ProcessNonTouch when
 * nothing is down. These methods share a first and a second slot (an area plus a phase) and a
 * delay timer. Steering writes the caller's horizontal value and raises "change horizontal".
 */
using UnityEngine;
using System.Collections;
using SelveLin;

/// <summary>
/// ゲーム内ボタン操作オブジェクトクラス.
/// </summary>
public class UXButtonController : EventDispatcher, IUXController
{
	#region Constancs
	private const float KEY_SENSITIVITY = 2f;
	/// <summary>
	/// Seconds a lone first touch must be held before it steers. At 60 fps (about 0.0167 s a frame)
	/// this takes two Stationary calls, because 0.0167 &lt; 0.02 &lt;= 0.033.
	/// </summary>
	private const float DELAY_TIME = 0.02f;
	#endregion

	#region Variables

	private SimpleSprite m_imgButtonLeft;
	private SimpleSprite m_imgButtonRight;
	private Rect m_leftTouchArea;										// 左操作領域
	private Rect m_rightTouchArea;										// 右操作領域
	private TouchAreaName m_firstTouchName;								// 最初に入力した操作領域
	private TouchAreaName m_secondTouchName;								// 二番目に入力した操作領域
	private TouchPhase m_firstPhase;										// 最初の操作フェイズ
	private TouchPhase m_secondPhase;										// 2番目の操作フェイズ
	private bool m_isDouble;												// ダブル操作チェック
	/// <summary>
	/// Grows by Time.deltaTime only while the first touch is alone. It is zeroed when a first touch
	/// starts, when a jump fires and when steering first starts.
	/// </summary>
	private float m_delayTime;											// ディレイチェック
	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="UXButtonController"/> class.
	/// </summary>
	/// <param name="_leftArea">Left area.</param>
	/// <param name="_rightArea">Right area.</param>
	/// <param name="_buttonLeft">Button left.</param>
	/// <param name="_buttonRight">Button right.</param>
	public UXButtonController(Rect _leftArea, Rect _rightArea, SimpleSprite _buttonLeft, SimpleSprite _buttonRight)
	{
		m_leftTouchArea = _leftArea;
		m_rightTouchArea = _rightArea;
		m_imgButtonLeft = _buttonLeft;
		m_imgButtonRight = _buttonRight;
	}

	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_imgButtonLeft.gameObject.SetActive(true);
		m_imgButtonRight.gameObject.SetActive(true);

		Vector3 pos = m_imgButtonLeft.transform.localPosition;
		// Coordinates are centred on the screen. For example, a 1024×768 screen and a 128×128
		// sprite give x = -512 + 64 + 32 = -416 and y = -384 + 128 + 12.8 = -243.2; the right
		// button mirrors this at x = 416.
		pos.x = Screen.width * -0.5f + m_imgButtonLeft.width * 0.5f + m_imgButtonLeft.width * 0.25f;
		pos.y = Screen.height * -0.5f + m_imgButtonLeft.height + m_imgButtonLeft.height * 0.1f;
		m_imgButtonLeft.transform.localPosition = pos; 

		pos = m_imgButtonRight.transform.localPosition;
		pos.x = Screen.width * 0.5f - m_imgButtonRight.width * 0.5f - m_imgButtonRight.width * 0.25f;
		pos.y = Screen.height * -0.5f + m_imgButtonRight.height + m_imgButtonRight.height * 0.1f;
		m_imgButtonRight.transform.localPosition = pos; 

		// メンバ変数の初期化
		m_firstTouchName = TouchAreaName.Empty;
		m_secondTouchName = TouchAreaName.Empty;
		m_firstPhase = TouchPhase.Canceled;
		m_secondPhase = TouchPhase.Canceled;
		m_isDouble = false;
		m_delayTime = 0f;

		appliedPushByControlObj(m_imgButtonLeft, false);
		appliedPushByControlObj(m_imgButtonRight, false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void ProcessUpdate()
	{

	}

	/// <summary>
	/// タッチがされていないときの処理
	/// </summary>
	public void ProcessNonTouch()
	{
		m_firstTouchName = TouchAreaName.Empty;
		m_secondTouchName = TouchAreaName.Empty;
		if (isPushedByControlObj(m_imgButtonLeft))
		{
			appliedPushByControlObj(m_imgButtonLeft, false);
		}
		if (isPushedByControlObj(m_imgButtonRight))
		{
			appliedPushByControlObj(m_imgButtonRight, false);
		}
	}

	/// <summary>
	/// タッチ入力を開始した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	public void ProcessTouchBegan(int _touchIndex, Vector2 _touchPos)
	{
		bool check = false;
		m_isDouble = false;

		if (m_leftTouchArea.Contains(_touchPos))
		{
			// An index-0 touch that arrives while the first slot is already taken is filed as the
			// second touch, so it jumps.
			if (_touchIndex == 0)
			{
				if (m_firstTouchName != TouchAreaName.Empty)
				{
					m_secondTouchName = TouchAreaName.Left;
					m_secondPhase = TouchPhase.Began;
					check = true;
				}
				else
				{
					m_firstTouchName = TouchAreaName.Left;
					m_firstPhase = TouchPhase.Began;
					m_delayTime = 0f;
				}
			}
			else
			{
				m_secondTouchName = TouchAreaName.Left;
				m_secondPhase = TouchPhase.Began;
				check = true;
			}

			appliedPushByControlObj(m_imgButtonLeft, true);
		}

		if (m_rightTouchArea.Contains(_touchPos))
		{ 
			if (_touchIndex == 0)
			{
				if (m_firstTouchName != TouchAreaName.Empty)
				{
					m_secondTouchName = TouchAreaName.Right;
					m_secondPhase = TouchPhase.Began;
					check = true;
				}
				else
				{
					m_firstTouchName = TouchAreaName.Right;
					m_firstPhase = TouchPhase.Began;
					m_delayTime = 0f;
				}
			}
			else
			{
				m_secondTouchName = TouchAreaName.Right;
				m_secondPhase = TouchPhase.Began;
				check = true;
			}

			appliedPushByControlObj(m_imgButtonRight, true);
		}

		// A second touch jumps at once. Zeroing the delay restarts the wait before a lone touch
		// can steer.
		if (check)
		{
			DispatchEvent(new GameEvent("jump"));
			m_delayTime = 0f;
		}

		// A jump has just zeroed m_delayTime, so in that case only a first touch still in Began
		// marks a double. That suppresses steering until a later Began or an end clears it.
		if (m_firstPhase == TouchPhase.Began || (m_delayTime != 0f && m_delayTime < DELAY_TIME))
		{
			if (m_secondPhase == TouchPhase.Began)
			{
				m_isDouble = true;
			}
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
		// A held second touch has its phase turned from Began to Stationary at the end of this
		// method, and that still blocks steering. Only Ended or Canceled let the first touch
		// steer.
		if (m_firstTouchName != TouchAreaName.Empty && !m_isDouble)
		{
			if (m_secondPhase == TouchPhase.Ended || m_secondPhase == TouchPhase.Canceled)
			{
				if (m_secondTouchName == TouchAreaName.Empty)
				{
					m_delayTime += Time.deltaTime;
				}

				if (m_delayTime != 0f && m_delayTime >= DELAY_TIME)
				{
					if (m_firstTouchName == TouchAreaName.Left && m_leftTouchArea.Contains(_touchPos))
					{
						// Subtract, then clamp into [-1, 0]. From 0 this gives -1, but from 1
						// (after a right steer) it gives 0, so a reversal takes two passes.
						_horizontalValue -= 1f;
						_horizontalValue = Mathf.Clamp(_horizontalValue, -1f, 0f);
					}
					else if (m_firstTouchName == TouchAreaName.Right && m_rightTouchArea.Contains(_touchPos))
					{
						_horizontalValue += 1f;
						_horizontalValue = Mathf.Clamp(_horizontalValue, 0f, 1f);
					}

					// Only the first pass raises the event and resets the timer. After that the
					// phase stays Stationary, so each later pass past DELAY_TIME rewrites the
					// value silently until a new first touch goes back to Began.
					if (m_firstPhase != TouchPhase.Stationary)
					{
						DispatchEvent(new GameEvent("change horizontal"));
						m_firstPhase = TouchPhase.Stationary;
						m_delayTime = 0f;
					}
				}
			}
		}

		if (m_secondTouchName != TouchAreaName.Empty)
		{
			m_secondPhase = TouchPhase.Stationary;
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

	}

	/// <summary>
	/// タッチ入力が終了された時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	/// <param name="_revertRoutine">Revert routine.</param>
	public void ProcessTouchEnded(int _touchIndex, Vector2 _touchPos, IEnumerator _revertRoutine)
	{
		bool checkRight = m_rightTouchArea.Contains(_touchPos);

		// With only the first touch held, any lift ends it. Otherwise which touch ended is decided
		// by where it lifted, not by its index: lifting in the right area counts as ending a Right
		// first touch, and anywhere else counts as ending a Left one.
		if (((checkRight && m_firstTouchName == TouchAreaName.Right) || (!checkRight && m_firstTouchName == TouchAreaName.Left)
			|| (m_firstTouchName != TouchAreaName.Empty && m_secondTouchName == TouchAreaName.Empty)))
		{
			if (m_firstTouchName != TouchAreaName.Empty)
			{
				if (m_firstTouchName == TouchAreaName.Left)
				{
					appliedPushByControlObj(m_imgButtonLeft, false);
				}
				else if (m_firstTouchName == TouchAreaName.Right)
				{
					appliedPushByControlObj(m_imgButtonRight, false);
				}

				m_firstTouchName = TouchAreaName.Empty;

				// A still-held second touch becomes the first. Its phase is set to Ended so that
				// it can steer alone, and the revert routine below is skipped.
				if (m_secondTouchName != TouchAreaName.Empty)
				{
					m_isDouble = false;

					m_firstTouchName = m_secondTouchName;
					m_secondTouchName = TouchAreaName.Empty;

					m_secondPhase = TouchPhase.Ended;

					appliedPushByControlObj(m_imgButtonRight, false);
				}

				if (m_firstTouchName == TouchAreaName.Empty)
				{
					CoroutineHandler.Start_Coroutine(_revertRoutine);
					m_firstPhase = TouchPhase.Ended;
				}
			}
		}
		else
		{
			// The lift is treated as the second touch ending, which lets the remaining first touch
			// steer again. With both slots empty, only the phase changes.
			if (m_secondTouchName == TouchAreaName.Left)
			{
				appliedPushByControlObj(m_imgButtonLeft, false);
			}
			else if (m_secondTouchName == TouchAreaName.Right)
			{
				appliedPushByControlObj(m_imgButtonRight, false);
			}

			if (m_isDouble)
			{
				m_isDouble = false;
			}

			m_secondTouchName = TouchAreaName.Empty;
			m_secondPhase = TouchPhase.Ended;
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
	/// カウントによって押し引き.
	/// </summary>
	/// <param name="_obj">オブジェクト.</param>
	/// <param name="_isPush">プッシュされたかどうか.</param>

	private void appliedPushByControlObj(SimpleSprite _obj, bool _isPush)
	{
		// Picks between two texture rows one frame height apart: pushed uses 2×height−1 and
		// released uses height−1. For example, a 64-pixel frame gives row 127 or 63; x is kept.
		Vector2 pixelDim = _obj.pixelDimensions;
		Vector2 lowerPix = _obj.lowerLeftPixel;

		if (_isPush)
		{
			lowerPix.y =  ((pixelDim.y *  2f) - 1);
		}
		else
		{
			lowerPix.y =  ((pixelDim.y *  1f) - 1);
		}
		_obj.SetLowerLeftPixel(lowerPix);
	}

	/// <summary>
	/// カウント状態が押し引き状態かチェック
	/// </summary>
	/// <returns><c>true</c>, if pushed by control object was ised, <c>false</c> otherwise.</returns>
	/// <param name="_obj">Object.</param>
	private bool isPushedByControlObj(SimpleSprite _obj)
	{
		bool ret = false;
		Vector2 pixelDim = _obj.pixelDimensions;
		Vector2 lowerPix = _obj.lowerLeftPixel;

		// Only the exact row written for a press counts as pushed.
		if (lowerPix.y == ((pixelDim.y *  2f) - 1))
		{
			ret = true;
		}

		return ret;
	}
}
