/*
 * Drives a looping highlight on a SimpleSprite. While active, it spins the object a full turn
 * every 4.5 s, pulses its scale and swings its alpha between 0.9 and 0.6. When stopped, it dims
 * the sprite to grey and resets the scale. m_isActive guards both directions, so a second start or
 * stop request is ignored. The alpha swing is two ValueTo tweens that start each other through
 * oncomplete, with onUpdateColor passing each frame's value to setAlpha; iTween.Stop breaks that
 * chain.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SimpleSprite))]
public class EventShopHighLight : BaseUIObject {

    /// <summary>
    /// True from animating() until stopAnimation(); every enable, show and Unity activation path
    /// checks it before acting.
    /// </summary>
    private bool m_isActive;
    private SimpleSprite m_sprite;

	// Use this for initialization
	public override void Awake () {
        base.Awake();

        /// 宣言
        m_isActive = false;
        // Guaranteed by RequireComponent; every colour and alpha change in this class goes through
        // this sprite.
        m_sprite = GetComponent<SimpleSprite>();
	}

    void Start()
    {
    }

    void OnEnable()
    {
        // Unity calls this on activation, and the flag check keeps it from adding a second set of
        // tweens if SetEnable or SetVisible already started one.
        if (!m_isActive)
            animating();
    }

    void OnDisable()
    {
        if (m_isActive)
            stopAnimation();
    }

    void Update()
    {
    }

    #region > Override Method

    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);
        // A true value starts only when idle and a false value stops only when running, so
        // repeating the same value does nothing beyond the base call.
        if (_value)
        {
            if (!m_isActive)
                animating();
        } else
        {
            if (m_isActive)
                stopAnimation();
        }
    }

    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);
        if (_value)
        {
            if (!m_isActive)
                animating();
        } else
        {
            if (m_isActive)
                stopAnimation();
        }  
    }

    #endregion


    #region > Main Method

    private void animating()
    {
        m_isActive = true;
        //// 点滅対策
        Color tmpColor = m_sprite.Color;
        // RGB goes back to white, undoing the 0.4 grey from stopAnimation; alpha is then set to
        // 0.9, the starting value of fadeOutAlpha, so the first fade does not jump.
        tmpColor.r = 1f;
        tmpColor.g = 1f;
        tmpColor.b = 1f;
        m_sprite.SetColor(tmpColor);
        setAlpha(0.9f);

        /// 時計インセンティブ・回転数・時間による場合
        Hashtable RotateAddArgs = new Hashtable();
        // Adds 360 degrees on z over 4.5 s, linear and looping: a steady 80 degrees per second.
        RotateAddArgs.Add("amount", new Vector3(0, 0, 360));
        RotateAddArgs.Add("time", 4.5f);
        RotateAddArgs.Add("easetype", iTween.EaseType.linear);
        RotateAddArgs.Add("looptype", iTween.LoopType.loop);
        iTween.RotateAdd(gameObject, RotateAddArgs);

        //// 拡縮
        Hashtable args = new Hashtable();
        // Ping-pongs x and y toward 0.85 and back every 0.75 s, the same length as each alpha
        // half, so one 1.5 s scale cycle lines up with one fade out and in.
        args.Add("scale", new Vector3(0.85f, 0.85f, 1.00f));
        args.Add("time", 0.75f);
        args.Add("easetype", iTween.EaseType.easeInQuad);
        args.Add("looptype", iTween.LoopType.pingPong);
        iTween.ScaleTo(gameObject, args);

        //// 透明度
        fadeOutAlpha();
    }

    /// <summary>
    /// 透明度を減らす
    /// </summary>
    private void fadeOutAlpha()
    {
        // iTween calls onUpdateColor by name each frame and fadeInAlpha by name at the end, so
        // these strings must match the private method names exactly.
        Hashtable ValueToArgs = new Hashtable();
        ValueToArgs.Add("from", 0.9f);
        ValueToArgs.Add("to", 0.6f);
        ValueToArgs.Add("time", 0.75f);
        ValueToArgs.Add("easetype", iTween.EaseType.linear);
        ValueToArgs.Add("onupdate", "onUpdateColor");
        ValueToArgs.Add("oncomplete", "fadeInAlpha");
        iTween.ValueTo(gameObject, ValueToArgs);
    }

    /// <summary>
    /// 透明度を増やす
    /// </summary>
    private void fadeInAlpha()
    {
        // Mirror of fadeOutAlpha: 0.6 back to 0.9, then hands back to fadeOutAlpha, repeating
        // every 1.5 s until stopped.
        Hashtable ValueToArgs = new Hashtable();
        ValueToArgs.Add("from", 0.6f);
        ValueToArgs.Add("to", 0.9f);
        ValueToArgs.Add("time", 0.75f);
        ValueToArgs.Add("easetype", iTween.EaseType.linear);
        ValueToArgs.Add("onupdate", "onUpdateColor");
        ValueToArgs.Add("oncomplete", "fadeOutAlpha");
        iTween.ValueTo(gameObject, ValueToArgs);
    }

    private void stopAnimation()
    {
        // Stops every tween on this object (rotation, scale and whichever alpha half is running),
        // so no oncomplete fires to restart the chain.
        iTween.Stop(gameObject);

        m_isActive = false;
        //// 再点滅対策
        Color tmpColor = m_sprite.Color;
        // Grey 0.4 with alpha 0.6 is the idle look; rotation is not reset, so the object keeps
        // whatever angle it stopped at.
        tmpColor.r = 0.4f;
        tmpColor.g = 0.4f;
        tmpColor.b = 0.4f;
        m_sprite.SetColor(tmpColor);
        setAlpha(0.6f);
        /// 何故か回転時の拡大縮小率が変化するので初期値に戻しておく。
        Vector3 scale = new Vector3(1f, 1f, 1f);
        // ScaleTo was cut off somewhere between 0.85 and 1, so the scale is set back to 1
        // explicitly.
        this.gameObject.transform.localScale = scale;
    }

    #endregion


    #region > Asist method

    private void setAlpha(float _alpha)
    {
        // Reads the current colour so only alpha changes and the RGB set by animating or
        // stopAnimation is kept.
        Color tmpColor = m_sprite.Color;
        tmpColor.a = _alpha;
        m_sprite.SetColor(tmpColor);
    }

    #endregion


    #region > Update Value Callback

    /// <summary>
    /// 色のUpdateコールバック.
    /// </summary>
    /// <param name="_value">Value.</param>
    private void onUpdateColor(float _value)
    {
        // Target of the "onupdate" name in both fade tweens; _value is the tweened alpha between
        // 0.6 and 0.9.
        setAlpha(_value);
    }

    #endregion
}
