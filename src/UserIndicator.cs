using UnityEngine;
using System.Collections;

/// <summary>
/// 유저 지정기 
/// </summary>
public class UserIndicator : DispatcherObject
{  
    private const float EFFECT_POS_Y_DEST = -50f;
    private const float EFFECT_POS_Y_ORIGIN = -30f;
    private const float EFFECT_TIME = 0.55f;
    private const iTween.EaseType EFFECT_EASE_TYPE = iTween.EaseType.easeOutQuart;

    //---------- Inspector Setting Properties --------//
    public SpriteText Text_Level;
    public GUITextDelegator GUIText_Nickname;
    public GUITextDelegator GUIText_ExpPercent;
    public ProgressBar      ProgressBar_Exp;
   
    //---------- Private Properties ------------------//
    private int m_prevExp;
    private int m_currentExp;    
    private int m_currentMaxExp;
    

    #region MonoBehaviour Functions
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {        
        base.Awake();
        
        UIArranger.ArrangeHorizontalUI(this.gameObject, true);

        initialize();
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
        GUIText_Nickname.SetVisible(_value);
        GUIText_ExpPercent.SetVisible(_value);        
    }

    /// <summary>
    /// 레벨 설정
    /// </summary>
    /// <param name="_level"></param>
    public void SetLevel(int _level)
    {
        // "{0:##}" prints nothing for a level of 0.
        Text_Level.Text = string.Format("{0:##}", _level);
    }

    /// <summary>
    /// 닉네임 설정
    /// </summary>
    /// <param name="_nickname"></param>
    public void SetNickname(string _nickname)
    {
        GUIText_Nickname.SetText(_nickname);
    }

    /// <summary>
    /// 경험치 설정
    /// </summary>
    /// <param name="_curr"></param>
    /// <param name="_max"></param>
    public void SetExp(int _curr, int _max)
    {
        // Sets the value with no animation; later ChangeExp calls count up from this.
        m_currentExp = _curr;
        m_currentMaxExp = _max;

        updateExpUI(_curr, _max);
    }

    /// <summary>
    /// 경험치 변경
    /// </summary>
    /// <param name="_changeExp"></param>
    /// <param name="_max"></param>
    public void ChangeExp(int _changeExp, int _max)
    {
        // Negative changes are ignored, so the bar never animates down.
        if (_changeExp >= 0)
        {            
            // server 가 갖는 현재 경험치 + 변화된 경험치
            m_prevExp = m_currentExp;
            m_currentExp += _changeExp;
            m_currentMaxExp = _max;

            Hashtable valueTo = new Hashtable();
            valueTo.Add("from", m_prevExp);
            valueTo.Add("to", m_currentExp);
            valueTo.Add("time", 1.1f);
            // The tween runs on the percent text object but sends its callbacks to this object.
            valueTo.Add("onupdatetarget", this.gameObject);
            valueTo.Add("onupdate", "onUpdateExpChange");
            valueTo.Add("oncompletetarget", this.gameObject);
            valueTo.Add("oncomplete", "onCompleteExpChange");            
            iTween.ValueTo(GUIText_ExpPercent.gameObject, valueTo);
        }
    }

    #endregion

    #region Private
    /// <summary>
    /// 초기화
    /// </summary>
    private void initialize()
    {        
        m_prevExp           = 0;
        m_currentExp        = 0;
        // 1 rather than 0 so the first percent calculation does not divide by zero.
        m_currentMaxExp     = 1;
       
        Text_Level.Text = "00";       
        GUIText_Nickname.SetText("Unknown");

        updateExpUI(m_currentExp, m_currentMaxExp);
    }    

    /// <summary>
    /// 경험치 UI 업데이트
    /// </summary>
    /// <param name="_curr">현재 경험치</param>
    /// <param name="_max">최대 경험치</param>
    private void updateExpUI(int _curr, int _max)
    {       
        // 경험치 퍼센트 계산
        float percent = (_curr / (float)_max) * 100f;

        // 경험치 퍼센트 텍스트 업데이트
        GUIText_ExpPercent.SetText(string.Format("{0:0.##}", Mathf.FloorToInt(percent * 100) * 0.01f) + "%");

        // 경험치 바 업데이트
        ProgressBar_Exp.SetPercent(percent);
    }
    #endregion

    #region EventHandler
    /// <summary>
    /// 경험치 Change 이벤트 핸들러 - Update
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateExpChange(float _value)
    {
        updateExpUI(Mathf.FloorToInt(_value), m_currentMaxExp);
    }

    /// <summary>
    /// 경험치 Change 이벤트 핸들러 - Complete
    /// </summary>
    private void onCompleteExpChange()
    {
        updateExpUI(m_currentExp, m_currentMaxExp);

        // When the bar is exactly full, stored experience goes back to 0 so the next gain starts
        // from an empty bar; an overshoot past the max is kept.
        if (m_currentExp == m_currentMaxExp)
            m_currentExp = 0;
    }
    #endregion
}
