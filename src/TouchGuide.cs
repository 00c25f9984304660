/*
 * Animates a set of concentric rings that shrink inward again and again to guide a first touch.
 * initialize sizes ring i to a fraction (i + 1) / n of ORIGIN_RING_SIZE, and processEffect starts
 * a linear 0.55 s value tween. onUpdateEffect shrinks every ring by one step, and onCompleteEffect
 * resets the sizes and starts the tween again. The loop runs until SetEnable(false) or
 * SetVisible(false) stops it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ゲーム 最初 タッチ　時の　ガイド
/// <br />小さいイメージから 大きいイメージに混入
/// </summary>
public class TouchGuide : BaseUIObject
{
    private const float TWEEN_TIME = 0.55f;
    private const float MAX_ALPHA_VALUE = 0.7f;
    private const float ORIGIN_RING_SIZE = 150.0f;

    public SimpleSprite[] Image_RingList;       // リング イメージ リスト

    public TouchGuide() : base()
    {
    }

    public override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        initialize();
    }
	
	private void Update()
	{
	}

    #region NAME : public override void SetEnable(bool _value)
    /// <summary>
    /// ここの コンポーネント の有効化
    /// </summary>
    /// <param name="_value">有効化設定</param>
    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);

        // Any running loop is stopped first, so enabling again restarts the tween instead of
        // adding a second one on this object.
        iTween.Stop(gameObject);

        // イベント の 設定
        if (m_isEnable)
            processEffect();
        else
            initialize();
    }
    #endregion NAME : public override void SetEnable(bool _value)

    #region NAME : public override void SetVisible(bool _value)
    /// <summary>
    /// ここの コンポーネント の可視化
    /// </summary>
    /// <param name="_value">可視化設定</param>
    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);

        // Hiding also disables, which stops the loop and resets the ring sizes.
        if (!m_isVisible)
        {
            SetEnable(false);
        }

        foreach (var ring in Image_RingList)
        {
            ring.gameObject.SetActive(m_isVisible);
        }        

    }
    #endregion NAME : public override void SetVisible(bool _value)

    #region NAME : @initialize() : void
    /// <summary>
    /// 初期化
    /// </summary>
    private void initialize()
    {
        for (int i = 0; i < Image_RingList.Length; i++)
        {
            // With three rings the sizes are 50, 100 and 150, and alpha is 0.33, 0.67 and 0.7, the
            // largest capped at MAX_ALPHA_VALUE.
            float size = (float)(i+1) / (float)Image_RingList.Length;
            float adjSize = ORIGIN_RING_SIZE * size;

            Color adjColor = Image_RingList[i].color;
            adjColor.a = Mathf.Clamp(size, 0, MAX_ALPHA_VALUE);


            Image_RingList[i].SetSize(adjSize, adjSize);
            Image_RingList[i].SetColor(adjColor);
        }
    }
    #endregion NAME : @initialize() : void

    #region NAME : @processEffect() : void
    /// <summary>
    /// effect 処理
    /// </summary>
    private void processEffect()
    {
        Hashtable param = new Hashtable();
        param.Add("from", 0);
        param.Add("to", 1);
        param.Add("time", TWEEN_TIME);
        param.Add("easetype", iTween.EaseType.linear);
        param.Add("onupdate", "onUpdateEffect");
        param.Add("oncomplete", "onCompleteEffect");

        iTween.ValueTo(gameObject, param);
    }
    #endregion NAME : @processEffect() : void

    #region NAME : @onUpdateEffect(float _value) : void
    /// <summary>
    /// tween update
    /// </summary>
    /// <param name="_value">アップデートvalue</param>
    private void onUpdateEffect(float _value) 
    {
        for (int i = 0; i < Image_RingList.Length; i++)
        {
            float to = (float)(i+1) / (float)Image_RingList.Length;
            float from = (float)(i) / (float)Image_RingList.Length;
            
            // Each ring moves from its own step to the next smaller one: with three rings, ring 2
            // goes from 150 to 100 and ring 0 from 50 to 0. At the end each ring sits where its
            // inner neighbour started, so the reset in onCompleteEffect matches the last frame.
            float adjSize = ORIGIN_RING_SIZE * (to - (to - from) * _value);

            Color adjColor = Image_RingList[i].color;
            adjColor.a = Mathf.Clamp(to - (to - from) * _value, 0, MAX_ALPHA_VALUE);
            
            /// 不透明 を 透明
            Image_RingList[i].SetSize(adjSize, adjSize);
            Image_RingList[i].SetColor(adjColor);
        }
    }
    #endregion NAME : @onUpdateEffect(float _value) : void

    #region NAME : @onCompleteEffect() : void
    /// <summary>
    /// tween complete
    /// </summary>
    private void onCompleteEffect()
    {
        initialize();
        processEffect();
    }
    #endregion NAME : @onCompleteEffect() : void
}
