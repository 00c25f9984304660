/*
 * Plays a repeating "!" animation on a SimpleSprite. Each round grows the sprite vertically from
 * zero to full height, hops it up 50 units and bounces it back down. It then waits 0.5 s before
 * starting the next round, and when the loop count reaches zero it destroys the object. The steps
 * are chained by iTween oncomplete callbacks and Invoke, all named by string. The grow step
 * computes every frame from the original size and texture lower-left pixel, which Start captures
 * once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// クエスト完了時の「！」のスクリプト
/// </summary>
[RequireComponent(typeof(SimpleSprite))]
public class Exclamation : DispatcherObject {
    private const float BRING_IN_TIME = 0.35f;          ///< 登場時間
    private const float POP_UP_TIME = 0.2f;             ///< POP UP時間
    private const float POP_DOWN_TIME = 0.4f;           /// POP DOWN時間
    private const float POP_UP_POS_Y = 50;              ///< POP UPのY移動距離
    private const iTween.EaseType EASE_BRING_IN = iTween.EaseType.easeInOutSine;            /// 登場時のイージングタイプ
    private const iTween.EaseType EASE_POP_UP = iTween.EaseType.easeOutBack;                /// POP UP時のイージングタイプ
    private const iTween.EaseType EASE_POP_DOWN = iTween.EaseType.easeOutBounce;            /// POP DOWN時のイージングタイプ

    /// <summary>
    /// Rounds left; set by Show, decremented by onCompletePopDown and checked by bringIn, which
    /// destroys the object at 0.
    /// </summary>
    private int m_loopCount;        /// ループ回数
    private SimpleSprite m_sprite;  ///< 描画コンポーネント
    /// <summary>
    /// Full width and height captured in initialize; the grow step scales only the height against
    /// these.
    /// </summary>
    private Vector2 m_originSize;	///< 元の大きさ
    private Vector2 m_originLowerLeftPixel;	///< テクスチャの左下のピクセル座標

	// Use this for initialization
	public override void Awake () {
        base.Awake();
	}

    void Start()
    {
        /// 初期化処理
        initialize();
    }
    
    #region > Public Method

    /// <summary>
    /// このオブジェクトを表示する
    /// </summary>
    public void Show(int _loopCount = 0)
    {
        // The default of 0 is treated as one round.
        m_loopCount = _loopCount;
        if (m_loopCount == 0) {
            m_loopCount = 1;
        }
        bringIn();
    }
	
	#endregion


    #region > Initialize

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void initialize()
    {
        m_sprite = gameObject.GetComponent<SimpleSprite>();
        m_originSize = new Vector2(m_sprite.width, m_sprite.height);
        m_originLowerLeftPixel = new Vector2(m_sprite.lowerLeftPixel.x, m_sprite.lowerLeftPixel.y);
    }


    #endregion

    #region > Animation method

    /// <summary>
    /// 登場アニメーション
    /// </summary>
    private void bringIn()
    {
        // Reaching exactly 0 ends the cycle by destroying this GameObject.
        if (m_loopCount == 0) {
            Destroy(gameObject);
        } else {
            Hashtable args = new Hashtable();
            // Progress runs from 0 to 1 over 0.35 s, and onUpdateBringIn turns it into a height.
            args.Add("from", 0);
            args.Add("to", 1);
            args.Add("time", BRING_IN_TIME);
            args.Add("easeType", iTween.EaseType.easeInOutSine);
            args.Add("onupdate", "onUpdateBringIn");
            args.Add("oncomplete", "onCompleteBringIn");
            iTween.ValueTo(this.gameObject, args);
        }
        
    }

    /// <summary>
    /// 登場処理の更新
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateBringIn(float _value)
    {
        // Drawn height, texture lower-left y and pixel height all track progress. Example:
        // original height 64 at progress 0.5 gives height 32, lower-left y at the original minus
        // 32 and pixel height 32.
        float yVal = m_originSize.y * _value;
        m_sprite.SetSize(m_originSize.x, yVal);
        Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;
        lowerLeftPixel.y = m_originLowerLeftPixel.y - m_originSize.y + yVal;
        m_sprite.SetLowerLeftPixel(lowerLeftPixel);
        m_sprite.SetPixelDimensions(new Vector2(m_originSize.x, yVal));
    }

    /// <summary>
    /// 登場アニメーション終了時コールバック
    /// </summary>
    private void onCompleteBringIn()
    {
        /// 最終調整
        float yVal = m_originSize.y;
        // Same calculation at progress 1, so the sprite ends exactly at its original size and
        // lower-left pixel whatever the last update value was.
        m_sprite.SetSize(m_originSize.x, yVal);

        Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;
        lowerLeftPixel.y = m_originLowerLeftPixel.y - m_originSize.y + yVal;
        m_sprite.SetLowerLeftPixel(lowerLeftPixel);
        m_sprite.SetPixelDimensions(new Vector2(m_originSize.x, yVal));

        Vector3 localPos = transform.localPosition;
        /// ポップアップアニメーション
        Hashtable args = new Hashtable();
        // Target is the current local y plus 50; easeOutBack overshoots slightly before settling.
        args.Add("y", localPos.y + POP_UP_POS_Y);
        args.Add("time", POP_UP_TIME);
        args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeOutBack);
        args.Add("oncomplete", "onCompletePopUp");
        iTween.MoveTo(this.gameObject, args);
    }

    /// <summary>
    /// ポップアップアニメーション終了時コールバック
    /// </summary>
    private void onCompletePopUp()
    {
        Vector3 localPos = transform.localPosition;
        /// ポップダウンアニメーション
        Hashtable args = new Hashtable();
        // Moves down 50 from wherever the pop-up ended, relative to the current position rather
        // than a stored base.
        args.Add("y", localPos.y + (-POP_UP_POS_Y));
        args.Add("time", POP_DOWN_TIME);
        args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeOutBounce);
        args.Add("oncomplete", "onCompletePopDown");
        iTween.MoveTo(gameObject, args);
    }

    /// <summary>
    /// ポップダウンアニメーション終了時コールバック
    /// </summary>
    private void onCompletePopDown()
    {
        // Clamp(x, -1, x) acts as max(x, -1). A positive count just counts down (2, 1, 0), but a
        // negative count from Show is held at -1, never reaches 0, and repeats indefinitely.
        m_loopCount--;
        m_loopCount = Mathf.Clamp(m_loopCount, -1, m_loopCount);

        // Calls bringIn by name after 0.5 s; that call starts the next round or destroys the
        // object.
        Invoke("bringIn", 0.5f);
    }

    #endregion
}
