/*
 * Shows a board with the player's remaining VIP days that swings back and forth while it is
 * visible or enabled. SetVisible refuses to show the board when UserDataManager reports no
 * remaining days. When showing, it assigns label types to labels still set to None and attaches
 * the button listener once; when hiding, it stops the swing and detaches the listener.
 * UpdateVIPExpire writes the day count and shows or hides the board through SetVisible. A button
 * selection is forwarded as this object's own "selected" event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// VIP 기간 지시기
/// </summary>
public class VIPIndicator : BaseUIObject
{    
    public BaseLabel       Label_VIPPrivilege;      // 타이틀 - VIP 특권 
    public BaseLabel       Label_RemainDay;         // 타이틀 - 남은 기간
    public BaseLabel       Label_Day;               // 타이틀 - 일
    public BaseUIButton    Button_VIPInfo;
    public SpriteText      Text_Day;                // 남은 기간

    /// <summary>
    /// The cached transform whose rotation is reset to zero before each swing starts.
    /// </summary>
    private Transform m_transform;


    #region MonoBehaviour Functions
    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {        
        base.Awake();

        m_transform = base.gameObject.transform;
    }

    #endregion

    #region Public

    /// <summary>
    /// 보이기/안보이기
    /// </summary>
    /// <param name="_value"></param>
    public override void SetVisible(bool _value)
    {
        // VIP가 아니면 보이기 X
        if (_value == true && UserDataManager.Instance.GetRemainVIPDay() <= 0)
        {
            // Forced to false so that the base class hides the board instead of showing an empty
            // VIP panel.
            _value = false;
        }

        base.SetVisible(_value);

        if (_value)
        {
            // Localize 처리 X
            if (Label_VIPPrivilege.GetLabelType() == SelveLin.LabelType.None)
                Label_VIPPrivilege.SetLabelType(SelveLin.LabelType.Title_VIPPrivilege);

            // Localize 처리 X
            if (Label_RemainDay.GetLabelType() == SelveLin.LabelType.None)
                Label_RemainDay.SetLabelType(SelveLin.LabelType.Title_VIPRamainDay);    

            // Localize 처리 X
            if (Label_Day.GetLabelType() == SelveLin.LabelType.None)
                Label_Day.SetLabelType(SelveLin.LabelType.Title_Day);     

            // The check keeps repeated SetVisible(true) calls from registering the same handler
            // again.
            if (!Button_VIPInfo.HasEventListener("selected", onSelectedVIPInfo))
            {
                Button_VIPInfo.AddEventListener("selected", onSelectedVIPInfo);
            }

            // 초기화
            Vector3 angle = new Vector3(0, 0, 0);
            // Resetting to an upright rotation makes each new swing start from zero rather than
            // from a leftover angle.
            m_transform.rotation = Quaternion.Euler(angle);  

            // 흔들리기
            shakeBoard();
        }
        else
        {
            // Stops every iTween on this object, which ends the looping punch rotation.
            iTween.Stop(gameObject);

            if (Button_VIPInfo.HasEventListener("selected", onSelectedVIPInfo))
            {
                Button_VIPInfo.RemoveEventListener("selected", onSelectedVIPInfo);
            }
        }
    }    

    /// <summary>
    /// 활성화
    /// </summary>
    /// <param name="_value"></param>
    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);

        Button_VIPInfo.SetEnable(_value);

        // 초기화
        Vector3 angle = new Vector3(0, 0, 0);
        m_transform.rotation = Quaternion.Euler(angle);  

        if (_value) 
        {
            // 흔들리기
            shakeBoard();
        }
        else
            iTween.Stop(gameObject);
    }

    /// <summary>
    /// VIP 만료일 Update
    /// </summary>
    public void UpdateVIPExpire()
    {
        int remainVIPDay = UserDataManager.Instance.GetRemainVIPDay();

        if (remainVIPDay > 0)
        {
            // The text is written only when days remain; hiding leaves the previous number in
            // place.
            Text_Day.Text = remainVIPDay.ToString();
            SetVisible(true);
        }
        else
        {
            SetVisible(false);
        }       
    }

    #endregion

    #region Private
    /// <summary>
    /// 판자 흔들기
    /// </summary>
    private void shakeBoard()
    {
        Hashtable punchRotate = new Hashtable();
        // Swings up to 7° around z for 0.95 seconds after a 0.05 second delay, looping, which
        // gives one swing each second.
        punchRotate.Add("amount", new Vector3(0.0f, 0.0f, 7.0f));
        punchRotate.Add("time", 0.95f);
        punchRotate.Add("delay", 0.05f);
        punchRotate.Add("looptype", iTween.LoopType.loop);       

        iTween.PunchRotation(gameObject, punchRotate);
    }
    #endregion

    #region EventHandler
    /// <summary>
    /// 선택 이벤트
    /// </summary>
    /// <param name="_event"></param>
    private void onSelectedVIPInfo(BaseEvent _event)
    {
        // Re-dispatched with this object as the source, so listeners subscribe to the indicator
        // rather than to its button.
        DispatchEvent(new BaseEvent("selected", this.gameObject));
    }
    #endregion    
}
