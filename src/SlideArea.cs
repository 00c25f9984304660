/*
 * Detects a horizontal swipe that starts inside a rectangular screen area and reports it with a
 * COMPLETE event. Each frame, Update runs processTouch, which reads only the first touch and
 * converts its pixel position to coordinates centered on the screen. While the press lasts, it
 * tracks the signed horizontal travel from the press point. updateArea rebuilds the area rectangle
 * whenever SetTouchableArea is called, and listeners read the travel back through GetMoveDistance
 * after the event.
 */
using UnityEngine;

/// <summary>
/// BaseUIObjectで管理されるスライド入力が可能なエリア
/// </summary>
public class SlideArea : BaseUIObject
{
    #region Variable
    private const float MIN_DISTANCE = 200.0f;      ///< アクション成立条件_距離
    private const float MIN_TIME = 0.15f;           ///< アクション成立条件_時間

    private bool m_isDown;                          ///< 入力フラグ
    private float m_moveDistance;                   ///< 移動量

    private Rect m_actualArea;                      ///< 判定エリア_実際の大きさ

    private Vector2 m_touchDownPos;                 ///< タッチ情報_開始位置
    private Vector2 m_touchableArea;                ///< 判定エリア_大きさ
    #endregion

    public SlideArea()
        : base()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

	private void Start()
	{
		if(m_isEnable)
		{
			// initialize zeroes m_touchableArea, so a size set before Start is saved here and
			// reapplied afterwards; without this the area would shrink to zero and no press would
			// land inside it.
			Vector2 area = m_touchableArea;
			initialize();
			SetTouchableArea(area);
		}
	}
	
	private void Update()
	{
        processTouch();
	}

    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// 判定エリア設定
    /// </summary>
    /// <param name="_width">WIDTH</param>
    /// <param name="_height">HEIGHT</param>
    public void SetTouchableArea(float _width, float _height)
    {
        SetTouchableArea(new Vector2(_width, _height));
    }

    /// <summary>
    /// 判定エリア設定
    /// </summary>
    /// <param name="_area">サイズ</param>
    public void SetTouchableArea(Vector2 _area)
    {
        m_touchableArea = _area;
        updateArea();
    }

    /// <summary>
    /// 移動量取得
    /// </summary>
    /// <returns>移動量</returns>
    public float GetMoveDistance()
    {
        return m_moveDistance;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void initialize()
    {
        m_isDown = false;
        m_moveDistance = 0.0f;

        m_touchableArea = new Vector2(0.0f, 0.0f);
        m_touchDownPos = new Vector2(0, 0);

        updateArea();
    }

    /// <summary>
    /// タッチ情報の変換
    /// </summary>
    /// <param name="_touchPos">タッチ位置</param>
    /// <returns>WORLD 位置</returns>
    private Vector2 convertTouchPosToWorldPos(Vector2 _touchPos)
    {
        // Shifts screen pixels by half the screen size so the origin is the screen center; on a
        // 1080x1920 screen a touch at (540, 960) becomes (0, 0) and the bottom-left corner becomes
        // (-540, -960).
        Vector2 worldPos = new Vector2();
        worldPos.x = Screen.width * -0.5f; //左下を原点にするため
        worldPos.y = Screen.height * -0.5f;

        worldPos += _touchPos;

        return worldPos;
    }

    /// <summary>
    /// 実際の判定エリア作成
    /// </summary>
    private void updateArea()
    {
        Vector3 localPos = transform.localPosition;
        // Moves the object so the area's lower edge meets the screen bottom in centered
        // coordinates: an area 400 high on a 1920-pixel screen gives y = (400 - 1920) * 0.5 =
        // -760, and -760 - 200 = -960.
        localPos.y = (m_touchableArea.y - Screen.height) * 0.5f;

        transform.localPosition = localPos;

        m_actualArea = new Rect(transform.position.x - m_touchableArea.x * 0.5f,
                                transform.position.y - m_touchableArea.y * 0.5f,
                                m_touchableArea.x,
                                m_touchableArea.y);
    }

    /// <summary>
    /// タッチ処理
    /// </summary>
    private void processTouch()
    {
        if(Input.touchCount > 0)
        {
            TouchPhase currPhase = Input.GetTouch(0).phase;
            Vector2 currPos = convertTouchPosToWorldPos(Input.GetTouch(0).position);

            switch (currPhase)
            {
                case TouchPhase.Began:
                    {
                        if (m_actualArea.Contains(currPos))
                        {
                            m_moveDistance = 0;
                            m_isDown = true;
                            m_touchDownPos.x = currPos.x;
                        }
                    }
                    break;
                case TouchPhase.Moved:
                case TouchPhase.Stationary:
                    {
                        if (m_isDown)
                        {
                            float newMoveDistance = currPos.x - m_touchDownPos.x;
                            // Zero is written only while no travel has been recorded yet, so a
                            // finger that slides back exactly onto the start x keeps the last
                            // nonzero travel instead of resetting it.
                            if (m_moveDistance == 0 || newMoveDistance != 0)
                            {
                                m_moveDistance = newMoveDistance;
                            }
                        }
                    }
                    break;
                case TouchPhase.Ended:
                    {
                        // Only a touch pressed inside the area counts; only the first touch is
                        // tracked and the travel is reset on every new press inside the area.
                        if(m_isDown && Mathf.Abs(m_moveDistance) > MIN_DISTANCE)
                        {
                            // Travel must exceed MIN_DISTANCE in either direction: pressing at x =
                            // -100 and releasing at 150 gives 250 and fires, -250 also fires, but
                            // exactly 200 does not because the test is strictly greater.
                            DispatchEvent(new BaseEvent(BaseEvent.COMPLETE, (GameObject)null));
                        }

                        m_isDown = false;
                    }
                    break;
            }
        }
        else
        {
            m_isDown = false;
        }
    }
}
