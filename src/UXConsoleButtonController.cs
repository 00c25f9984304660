using UnityEngine;
using System.Collections;
using SelveLin;

/// <summary>
/// ゲーム内コンソール(ボタン)操作オブジェクトクラス.
/// </summary>
public class UXConsoleButtonController : EventDispatcher, IUXController
{
	#region Constancs
	/// <summary>
	/// Returned by GetKeySensitivity for the caller to use; this class itself never reads it.
	/// </summary>
	private const float KEY_SENSITIVITY = 3f;
	#endregion

	#region Variables

	private UIButton m_buttonLeft;
	private UIButton m_buttonRight;
	private UIButton m_buttonJump;
	private bool m_isPushLeft;
	private bool m_isPushRight;
	private bool m_isPushJump;
	private float m_horizontalValue;
	#endregion

	#region Constructors
	/// <summary>
	/// Initializes a new instance of the <see cref="UXConsoleButtonController"/> class.
	/// </summary>
	/// <param name="_buttonLeft">Button left.</param>
	/// <param name="_buttonRight">Button right.</param>
	/// <param name="_buttonJump">Button jump.</param>
	public UXConsoleButtonController(UIButton _buttonLeft, UIButton _buttonRight, UIButton _buttonJump)
	{
		m_buttonLeft = _buttonLeft;
		m_buttonRight = _buttonRight;
		m_buttonJump = _buttonJump;
	}
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		m_buttonLeft.gameObject.SetActive(true);
		m_buttonRight.gameObject.SetActive(true);
		m_buttonJump.gameObject.SetActive(true);

		m_buttonLeft.AddInputDelegate(onInputLeftButton);
		m_buttonRight.AddInputDelegate(onInputRightButton);
		m_buttonJump.AddInputDelegate(onInputJumpButton);

		m_isPushLeft = false;
		m_isPushRight = false;
		m_isPushJump = false;

		Vector3 pos = m_buttonLeft.transform.localPosition;
		Vector3 pos2 = m_buttonRight.transform.localPosition;
		Vector3 pos3 = m_buttonJump.transform.localPosition;

		// Left button sits 0.4 of its width in from the left edge; the right button follows 1.1
		// widths to its right.
		pos.x = Screen.width * -0.5f + m_buttonLeft.width * 0.5f + m_buttonLeft.width * 0.4f;
		pos.y = Screen.height * -0.5f + m_buttonLeft.height * 0.6f;

		pos2.x = pos.x + m_buttonRight.width + m_buttonRight.width * 0.1f;
		pos2.y = Screen.height * -0.5f + m_buttonLeft.height * 0.6f;

		// Jump button is one full width in from the right edge. All three buttons share a y of 0.6
		// left-button heights above the bottom.
		pos3.x = Screen.width * 0.5f - m_buttonJump.width * 0.5f - m_buttonJump.width * 0.5f;
		pos3.y = Screen.height * -0.5f + m_buttonLeft.height * 0.6f;

		m_buttonLeft.transform.localPosition = pos;
		m_buttonRight.transform.localPosition = pos2;
		m_buttonJump.transform.localPosition = pos3;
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
		// Clears pending presses so that a press seen while no touch is active is dropped.
		m_isPushLeft = false;
		m_isPushRight = false;
		m_isPushJump = false;
	}
		
	/// <summary>
	/// タッチ入力を開始した時の処理
	/// </summary>
	/// <param name="_touchIndex">Touch index.</param>
	/// <param name="_touchPos">Touch position.</param>
	public void ProcessTouchBegan(int _touchIndex, Vector2 _touchPos)
	{
		// The jump fires on the next touch-began after a press. It is dropped if a TAP or
		// ProcessNonTouch clears the flag first.
		if (m_isPushJump)
		{
			m_isPushJump = false;
			DispatchEvent(new GameEvent("jump"));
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
		// Horizontal falls back to 0 every stationary frame unless a button press is pending. Each
		// press is consumed once, so it gives one frame of -1 or 1.
		float val = 0f;
		if (m_isPushRight || m_isPushLeft)
		{
			if (m_isPushLeft)
			{
				m_isPushLeft = false;
				val = -1f;
			}
			else if (m_isPushRight)
			{
				m_isPushRight = false;
				val = 1f;
			}
		}

		if (_horizontalValue != val)
		{
			_horizontalValue = val;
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
	/// 接続しているコンソールの左右値を渡す.
	/// </summary>
	/// <returns>The horizontal.</returns>
	public float GetHorizontal()
	{
		return m_horizontalValue;
	}
		
	/// <summary>
	/// 左側のボタンをタッチした時の処理.
	/// </summary>
	/// <param name="_eventInfo">タッチ情報を取得.</param>
	private void onInputLeftButton(ref POINTER_INFO _eventInfo)
	{
		// Only PRESS is handled. The value set here is read through GetHorizontal and stays until
		// the next press.
		switch (_eventInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				SoundManager.Instance.PlayEffect("30136");
				m_horizontalValue = -1f;
				DispatchEvent(new GameEvent("change horizontal"));
				break;
		}
	}

	/// <summary>
	/// 右側のボタンをタッチした時の処理.
	/// </summary>
	/// <param name="_eventInfo">タッチ情報を取得.</param>
	private void onInputRightButton(ref POINTER_INFO _eventInfo)
	{
		switch (_eventInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				SoundManager.Instance.PlayEffect("30136");
				m_horizontalValue = 1f;
				DispatchEvent(new GameEvent("change horizontal"));
				break;
		}
	}

	/// <summary>
	/// ジャンプのボタンをタッチした時の処理.
	/// </summary>
	/// <param name="_eventInfo">タッチ情報を取得.</param>
	private void onInputJumpButton(ref POINTER_INFO _eventInfo)
	{
		switch (_eventInfo.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				m_isPushJump = true;
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
				// A completed tap clears the pending flag, so a jump is dispatched only if a touch
				// begins while the button is still pressed.
				m_isPushJump = false;
				break;
		}
	}
}
