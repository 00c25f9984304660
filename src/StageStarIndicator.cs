/*
 * Shows a row of star slots with earned stars on top, either all at once or one by one with an
 * explosion effect on each. SetStarCount stores and clamps the earned and slot counts, hides
 * everything and lays out the slots. SetVisible(true) then shows the slots and either switches on
 * the stars or starts the processEffect coroutine. Effects created for each star are destroyed by
 * onCompleteEffect when they report COMPLETE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージ中の星通知画面
/// </summary>
public class StageStarIndicator : BaseUIObject
{
    private const float EFFECT_TIME = 1.5f; ///< 効果の時間
    private const float GLOW_EFFECT_TIME = 2.0f; ///< 効果の時間

    public SimpleSprite[] Image_StarList;
    public SimpleSprite[] Image_StarSlotList;

    public SelveLin.AlignmentType Alignment = SelveLin.AlignmentType.Center;

    /// <summary>
    /// m_starCount is the number of earned stars and m_completeStarCount the number of slots; Awake
    /// starts them at 0 and 1, the same fallbacks SetStarCount uses for out-of-range input.
    /// </summary>
    private bool m_showEffect;
    private int m_starCount;
    private int m_completeStarCount;


	public StageStarIndicator() : base()
    {
    }

	public override void Awake()
    {
        base.Awake();

        m_showEffect = false;
        m_completeStarCount = 1;
        m_starCount = 0;
    }

	private void Start()
	{
    }
	
	private void Update()
	{
	}

    #region NAME : public override void SetVisible(bool _value)
    /// <summary>
    /// ここの コンポーネント の可視化
    /// </summary>
    /// <param name="_value">可視化設定</param>
    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);

        if (_value)
        {
            for (int i = 0; i < m_completeStarCount; i++)
            {
                Image_StarSlotList[i].gameObject.SetActive(true);
            }

            if (m_showEffect)
            {
                // The coroutine reveals the stars one at a time instead of all together.
                StartCoroutine(processEffect());
            }
            else
            {
                for (int i = 0; i < m_starCount; i++)
                {
                    bool isOn = false;

                    if (i <= m_completeStarCount)
                    {
                        isOn = true;
                    }

                    Image_StarList[i].gameObject.SetActive(isOn);
                }
            }
        }
        else
        {
            // Stops tweens on this object, then hides every star and slot regardless of the
            // current counts.
            iTween.Stop(gameObject);

            // ON状態の星 非表示
            foreach (var star in Image_StarList)
            {
                star.gameObject.SetActive(false);
            }

            // OFF状態の星 非表示
            foreach (var star in Image_StarSlotList)
            {
                star.gameObject.SetActive(false);
            }
        }
    }
    #endregion NAME : public override void SetVisible(bool _value)

    #region NAME : 
    /// <summary>
    /// 星の数 設定
    /// </summary>
    /// <param name="_count">星の数</param>
    /// <param name="_completeStarCount">MAX星の数</param>
    /// <param name="_showEffect">効果の有無</param>
    public void SetStarCount(int _count, int _completeStarCount, bool _showEffect=false)
    {
        // Hiding first clears stars and slots left from an earlier count, since the layout and
        // showing code below touch only the first entries.
        SetVisible(false);

        m_showEffect = _showEffect;

        // Counts outside 1 to the number of star images fall back: with three images,
        // SetStarCount(5, 3) gives 0 earned stars and 3 slots, and SetStarCount(0, 0) gives 0
        // earned stars and 1 slot.
        if (_count < 1 || _count > Image_StarList.Length)
        {
            m_starCount = 0;
        }
        else
        {
            m_starCount = _count;
        }

        if (_completeStarCount < 1 || _completeStarCount > Image_StarList.Length)
        {
            m_completeStarCount = 1;
        }
        else
        {
            m_completeStarCount = _completeStarCount;
        }

        updateLayout();
    }
    #endregion NAME : public void SetStarCount(int _count, int _completeStarCount, bool _showEffect=false)

    #region NAME : +updateLayout() : void
    /// <summary>
    /// 星の配置 調整
    /// </summary>
    private void updateLayout()
    {
        for (int i = 0; i < m_completeStarCount; i++)
        {
            Vector3 adjPos = Image_StarList[i].transform.localPosition;
            Vector3 adjPosSlot = Image_StarSlotList[i].transform.localPosition;

            switch (Alignment)
            {
                case SelveLin.AlignmentType.Left:
                    // The spacing is 1.05 times the first slot's width, and each star shares its
                    // slot's x.
                    adjPos.x = adjPosSlot.x = Image_StarSlotList[0].width * 1.05f * i;
                    break;
                case SelveLin.AlignmentType.Center:
                    // Center: x = spacing * (i - (n - 1) / 2); with width 100 and 3 slots, x is
                    // -105, 0 and 105.
                    adjPos.x = adjPosSlot.x = Image_StarSlotList[0].width * 1.05f * -0.5f * (m_completeStarCount-1) + Image_StarSlotList[0].width * 1.05f * i;
                    break;
                case SelveLin.AlignmentType.Right:
                    // Right: x = spacing * (i - (n - 1)), giving -210, -105 and 0 in the same
                    // example, so the last slot sits at the origin.
                    adjPos.x = adjPosSlot.x = Image_StarSlotList[0].width * -1.05f * (m_completeStarCount - 1) + Image_StarSlotList[0].width * 1.05f * i;
                    break;
            }

            Image_StarList[i].transform.localPosition = adjPos;
            Image_StarSlotList[i].transform.localPosition = adjPosSlot;
        }
    }
    #endregion NAME : private void updateLayout()

    #region NAME : +showEffect(Transform _parentTransform) : void
    /// <summary>
    /// ExplosionEffect
    /// </summary>
    /// <param name="_parentTransform">PARENT Transform</param>
    private void showEffect(Transform _parentTransform)
    {
        var animSpikeExplosion = EffectManager.Instance.CreateEffect("25016");
        if (animSpikeExplosion != null)
        {
            if (_parentTransform != null) animSpikeExplosion.transform.parent = _parentTransform;
            // Parents the effect to the star and places it at local z -1, just in front of the
            // star.
            animSpikeExplosion.transform.localPosition = new Vector3(0, 0, -1);
            animSpikeExplosion.AddEventListener(BaseEvent.COMPLETE, onCompleteEffect);
            animSpikeExplosion.PlayEffect();
        }
        else
        {
            Debug.Log(">>> 25016 Effect Error <<<");
        }
    }
    #endregion NAME : private void showEffect(Transform _parentTransform) : void

    #region NAME : +onCompleteEffect(BaseEvent _event) : void
    /// <summary>
    /// 効果 完了
    /// </summary>
    /// <param name="_event"></param>
    private void onCompleteEffect(BaseEvent _event)
    {
        DispatcherObject dispObj = _event.GetTarget().GetComponent<DispatcherObject>();
        if (dispObj != null)
        {
            // Detaches the handler and destroys the effect's own GameObject, so each effect is
            // removed once it finishes.
            dispObj.RemoveEventListener(BaseEvent.COMPLETE, onCompleteEffect);
            Destroy(dispObj.gameObject);
        }
    }
    #endregion NAME : private void onCompleteEffect(BaseEvent _event) : void

    #region NAME : IEnumerator processEffect()
    /// <summary>
    /// 星を順番に表示
    /// </summary>
    IEnumerator processEffect()
    {
        int index = 0;

        while (index < m_starCount)
        {
            Image_StarList[index].gameObject.SetActive(true);
            showEffect(Image_StarList[index].transform);

            // EFFECT_TIME is spread across the earned stars, so 3 stars appear 0.5 s apart; with 0
            // earned stars the loop never runs and the division is never reached.
            yield return new WaitForSeconds(EFFECT_TIME / m_starCount);

            ++index;
        }
    }
    #endregion NAME : IEnumerator processEffect()
}
