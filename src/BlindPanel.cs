/*
 * Full-screen blind with a looping progress indicator. Bring-in fades the background sprites from
 * transparent to opaque over 0.45 seconds through an iTween value tween. Every COUNT_VALUE frames,
 * Update enlarges the next indicator dot to POINT_SCALE and shrinks the previous one back to 1,
 * wrapping at the end of the list.
 */
using UnityEngine;
using System.Collections;

public class BlindPanel : BasePanel
{
    const int COUNT_VALUE = 8;
    const float POINT_SCALE = 1.25f;

    public SimpleSprite Image_Background;
    public SimpleSprite[] Image_PercentIndicatorList;

    public SimpleSprite[] BackgroundList;

    /// <summary>
    /// m_count counts frames toward the next step; m_index is the dot currently enlarged.
    /// </summary>
    bool m_isLoadingable;
    int m_count;
    int m_index;

    void Update()
    {
        if (m_isLoadingable == true)
        {
            m_count++;

            if (m_count == COUNT_VALUE)
            {
                m_index++;

                if (m_index >= Image_PercentIndicatorList.Length)
                {
                    m_index = 0;
                }

                // Example with four dots: stepping from 3 wraps m_index to 0, so lastIndex becomes
                // 3 and that dot returns to normal size.
                int index = m_index;
                int lastIndex = index - 1;

                if (index == 0)
                {
                    lastIndex = Image_PercentIndicatorList.Length - 1;
                }

                Image_PercentIndicatorList[index].transform.localScale = new Vector3(POINT_SCALE, POINT_SCALE, 1.0f);
                Image_PercentIndicatorList[lastIndex].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                m_count = 0;
            }
        }
    }

    protected override void initialize()
    {
        transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);

        Color color = Image_Background.Color;
        color.a = 0.0f;
        Image_Background.SetColor(color);

        base.initialize();
    }

    protected override void bringInStart()
    {
        Color panelBgColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        foreach (SimpleSprite sprite in BackgroundList)
        {
            sprite.SetColor(panelBgColor);
        }

        transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);

        Hashtable param = new Hashtable();
        param.Add("from", 0.0f);
        param.Add("to", 1.0f);
        param.Add("time", 0.45f);
        // iTween calls onUpdate on this game object by name each frame with the current tween
        // value.
        param.Add("onupdate", "onUpdate");
        iTween.ValueTo(gameObject, param);

        Image_PercentIndicatorList[0].transform.localScale = new Vector3(POINT_SCALE, POINT_SCALE, 1.0f);

        m_isLoadingable = true;

        base.bringInStart();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        m_isLoadingable = true;
    }

    #region EVENT_LISTENER
    void onUpdate(float _value)
    {
        Color color = Image_Background.Color;
        color.a = _value;
        Image_Background.SetColor(color);

        // The list sprites take the background's color, alpha included.
        foreach (SimpleSprite sprite in BackgroundList)
        {
            sprite.SetColor(color);
        }
    }
    #endregion
}
