/*
 * Shows the amount of one goods type, capped at that type's maximum, with any excess shown
 * separately as "+" and a number in two extra text fields. SetGoods changes the amount at once.
 * ChangeGoods animates from the old amount to the new one with an iTween value tween that runs on
 * Text_Goods. Each tween step redraws the floored value, and the finish settles the exact amount
 * and dispatches "complete". When there is no excess, the extra fields show whatever SetExtraText
 * last stored.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 월드맵상 재화량을 표시해주는 카운터
/// </summary>
public class WorldMapGoodsCounter : DispatcherObject
{    
    private const float EFFECT_POS_Y_DEST = -35f;
    private const float EFFECT_POS_Y_ORIGIN = -15f;
    /// <summary>
    /// The duration in seconds of the count-up or count-down tween in ChangeGoods.
    /// </summary>
    private const float EFFECT_TIME = 0.55f;
    private const iTween.EaseType EFFECT_EASE_TYPE = iTween.EaseType.easeOutQuart;

    //---------- Inspector Setting Properties --------//
    public SelveLin.GoodsType Type;
    public GUITextDelegator Text_Goods;
    public GUITextDelegator Text_ExtraGoods;
    public GUITextDelegator Text_ExtraGoods2;
    
    //---------- Private Properties ------------------//
    private int     m_currentGoods;
    /// <summary>
    /// The text shown in Text_ExtraGoods when there is no excess. m_extraText2 plays the same role
    /// for Text_ExtraGoods2.
    /// </summary>
    private string  m_extraText;    // += 10;
    private string  m_extraText2;   // DOWN

    private Transform m_transformEffect;
    

    #region MonoBehaviour Functions
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {        
        base.Awake();
       
        UIArranger.ArrangeHorizontalUI(this.gameObject, true);

        initialze();
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {		
    }

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update()
    {		
    }

    #endregion

    #region Public

    /// <summary>
    /// 보이기/안보이기
    /// </summary>
    /// <param name="_value"></param>
    public void SetVisible(bool _value)
    {
        Text_Goods.SetVisible(_value);

        // The extra fields are optional, so unassigned ones are skipped.
        if (Text_ExtraGoods != null)
            Text_ExtraGoods.SetVisible(_value);

        if (Text_ExtraGoods2 != null)
            Text_ExtraGoods2.SetVisible(_value);               
    }

    /// <summary>
    /// 재화량 설정
    /// </summary>
    /// <param name="_goods"></param>
    public void SetGoods(int _goods)
    {
        // Stops a running tween so that its later updates cannot overwrite the value set here.
        iTween.Stop(Text_Goods.gameObject);

        m_currentGoods = _goods;

        updateGoods(m_currentGoods);
    }

    /// <summary>
    /// 추가 카운터 텍스트 설정
    /// </summary>
    /// <param name="_text1"></param>
    /// <param name="_text2"></param>
    public void SetExtraText(string _text1, string _text2)
    {
        m_extraText = _text1;
        m_extraText2 = _text2;

        updateGoods(m_currentGoods);
    }

    /// <summary>
    /// 재화량 변경
    /// </summary>
    /// <param name="_changeGoods"></param>
    public void ChangeGoods(int _changeGoods)
    {
        if (_changeGoods != 0)
        {
            iTween.Stop(Text_Goods.gameObject);

            // For example, with a current amount of 100 and a change of +30, the stored amount
            // becomes 130 at once and the display counts from 100 to 130.
            int fromGoods   = m_currentGoods;
            m_currentGoods += _changeGoods;            

            Hashtable valueTo = new Hashtable();
            valueTo.Add("from", fromGoods);
            valueTo.Add("to", m_currentGoods);
            valueTo.Add("time", EFFECT_TIME);
            // The tween lives on Text_Goods, so SetGoods can cancel it there, while its callbacks
            // are sent to this object, where the handlers are defined.
            valueTo.Add("onupdatetarget", this.gameObject);
            valueTo.Add("onupdate", "onUpdateGoodsChange");
            valueTo.Add("oncompletetarget", this.gameObject);
            valueTo.Add("oncomplete", "onCompleteGoodsChange");            
            iTween.ValueTo(Text_Goods.gameObject, valueTo);
        }
        else
        {            
            // With no change there is no tween, so "complete" is sent at once.
            DispatchEvent(new BaseEvent("complete", null));
        }
    }
    #endregion

    #region Private
    /// <summary>
    /// 재화량 UI 업데이트
    /// </summary>
    /// <param name="_goods"></param>
    private void updateGoods(int _goods)
    {
        // getMaximumValue returns 0 for any type other than Gold, Diamond or Star, so every
        // positive amount of such a type counts as excess.
        int maxValue = getMaximumValue();

        int curGoods = _goods;
        int extraGoods = 0;
        
        // With a maximum of 100 and an amount of 130, the main text shows "100", Text_ExtraGoods
        // shows "+" and Text_ExtraGoods2 shows "30".
        if (curGoods > maxValue)
        {
            curGoods = maxValue;
            extraGoods = _goods - maxValue;
        } 
        
        System.Text.StringBuilder strGoods = new System.Text.StringBuilder();
        System.Text.StringBuilder strExtraPlus = new System.Text.StringBuilder();
        System.Text.StringBuilder strExtra = new System.Text.StringBuilder();

        strGoods.Append(curGoods.ToString());

        if (extraGoods > 0)
        {
            strExtraPlus.Append("+");  
            strExtra.Append(extraGoods.ToString());
        }            

        Text_Goods.SetText(strGoods.ToString());

        // The extra fields are updated only when both are assigned.
        if (Text_ExtraGoods != null && Text_ExtraGoods2 != null)
        {
            if (extraGoods > 0)
            {
                Text_ExtraGoods.SetText(strExtraPlus.ToString());
                Text_ExtraGoods2.SetText(strExtra.ToString());
            }
            else
            {
                // With no excess, the fields fall back to the text stored by SetExtraText, which
                // is empty after initialze.
                Text_ExtraGoods.SetText(m_extraText);
                Text_ExtraGoods2.SetText(m_extraText2);
            }
        } 
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void initialze()
    {
        m_currentGoods = 0;
        m_extraText = string.Empty;
        m_extraText2 = string.Empty;

        updateGoods(m_currentGoods);
    }

    /// <summary>
    /// 재화 최대량 반환
    /// </summary>
    /// <returns></returns>
    private int getMaximumValue()
    {
        int maxValue = 0;

        switch (Type)
        {
            case SelveLin.GoodsType.Gold:
                {
                    maxValue = GameVariables.MAX_GOLD_COUNT;
                }            
                break;
            case SelveLin.GoodsType.Diamond:
                {
                    maxValue = GameVariables.MAX_DIAMOND_COUNT;
                }
                break;
            case SelveLin.GoodsType.Star:
                {
                    maxValue = GameVariables.MAX_STAR_COUNT;
                }
                break;
            default:
                break;
        }

        return maxValue;
    }
    
    #endregion

    #region EventHandler
    /// <summary>
    /// 재화량 Change 이벤트 핸들러 - Update
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateGoodsChange(float _value)
    {
        // The tween produces floats, so each step is floored to a whole amount before drawing.
        updateGoods(Mathf.FloorToInt(_value));                       
    }

    /// <summary>
    /// 재화량 Change 이벤트 핸들러 - Complete
    /// </summary>
    private void onCompleteGoodsChange()
    {
        // SetGoods stops the tween and redraws the exact stored amount, so a final step that was
        // floored short still ends on the right number.
        SetGoods(m_currentGoods);
        
        DispatchEvent(new BaseEvent("complete", null));
    }
    #endregion
}
