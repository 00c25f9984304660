/*
 * Base for animated UI panels: BringIn and Dismiss play the UIPanel's "Bring In Forward" and
 * "Dismiss Forward" transitions and route their start and end to overridable hooks. Subclasses
 * override initialize, bringInStart, bringInEnded, dismissStart and dismissEnded, and call the
 * base versions. Over a panel's life the hooks raise "open", "opened" and "close" in that order,
 * and other panels wait on these events to sequence their own transitions. The enable flag changes
 * as soon as a transition is started.
 */
using UnityEngine;
using SelveLin;

[RequireComponent(typeof(UIPanel))]
public class BasePanel : BaseUIObject
{
    public LabelType Type_Label;
    public Vector3 LabelLocalPos;

    public BaseUIButton Button_Close;

    protected UIPanel m_uiPanel;
    protected BaseLabel m_labelTitle;

    bool m_isOpened;

    public override void Awake()
    {
        base.Awake();

        m_uiPanel = gameObject.GetComponent<UIPanel>();
    }

    public virtual void Start()
    {
        initialize();
    }

    void Update()
    {
        // Escape acts like the close button, but only while that button exists and is enabled.
        if(Button_Close != null && Button_Close.IsEnable() && Input.GetKeyDown(KeyCode.Escape) == true)
        {
            Dismiss();
        }
    }

    public virtual void BringIn()
    {
        // The guard ignores a second BringIn while the panel is open or opening, since
        // SetEnable(true) runs before the transition ends.
        if (m_isEnable == false)
        {
            foreach (EZTransition tr in m_uiPanel.transitions.list)
            {
                if (tr.name == "Bring In Forward")
                {
                    // The delegates remove themselves when they fire, so each call attaches them
                    // for one run of the transition.
                    tr.AddTransitionStartDelegate(onStartBringIn);
                    tr.AddTransitionEndDelegate(onEndedBringIn);
                    break;
                }
            }

            m_uiPanel.BringIn();
            SetEnable(true);
        }
    }

    public virtual void Dismiss()
    {
        if (m_isEnable == true)
        {
            foreach (EZTransition tr in m_uiPanel.transitions.list)
            {
                if (tr.name == "Dismiss Forward")
                {
                    tr.AddTransitionStartDelegate(onStartDismiss);
                    tr.AddTransitionEndDelegate(onEndedDismiss);
                    break;
                }
            }

            m_uiPanel.Dismiss();
            SetEnable(false);
        }
    }

    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);
        // Also turns the UIPanel's controls on or off together with the panel's enable state.
        m_uiPanel.controlIsEnabled = _value;
    }

    #region IS_OPENED
    public bool IsOpended() { return m_isOpened; }
    #endregion

    #region PROTECTED_FUNCTIONS
    protected virtual void initialize()
    {
        // Zero scale keeps the panel invisible until its first bring-in transition. Enable starts
        // false so that the first BringIn passes its guard.
        transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

        m_isEnable = false;
        m_isOpened = false;
    }

    protected virtual void bringInStart()
    {
        if (Button_Close != null)
        {
            Button_Close.SetEnable(false);
        }

        // The title label prefab is created once, on the first bring-in of a panel that has a
        // label type.
        if (Type_Label != LabelType.NONE && m_labelTitle == null)
        {
            m_labelTitle = (Instantiate(Resources.Load("Prefabs/Prefab_Label_TitleBar")) as GameObject).GetComponent<BaseLabel>();
            m_labelTitle.transform.parent = gameObject.transform;
            m_labelTitle.transform.localPosition = LabelLocalPos;
            m_labelTitle.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_labelTitle.SetLabelType(Type_Label);
        }
    }

    protected virtual void bringInEnded()
    {
        if (Button_Close != null)
        {
            Button_Close.AddEventListener("selected", onTapCloseButton);
            Button_Close.SetEnable(true);
        }

        m_isOpened = true;

        DispatchEvent(new BaseEvent("opened", gameObject));
    }

    protected virtual void dismissStart()
    {
        // The check skips the block when the close listener is already gone, as after
        // onTapCloseButton has removed it.
        if (Button_Close != null && Button_Close.HasEventListener("selected", onTapCloseButton))
        {
            Button_Close.RemoveEventListener("selected", onTapCloseButton);
            Button_Close.SetEnable(false);
        }
    }
    
    protected virtual void dismissEnded()
    {
        m_isOpened = false;
    }
    #endregion

    #region EVENT_LISTENER
    void onStartBringIn(EZTransition _trans)
    {
        _trans.RemoveTransitionStartDelegate(onStartBringIn);
        bringInStart();

        DispatchEvent(new BaseEvent("open", gameObject));
    }

    void onStartDismiss(EZTransition _trans)
    {
        _trans.RemoveTransitionStartDelegate(onStartDismiss);
        dismissStart();
    }

    void onEndedBringIn(EZTransition _trans)
    {
        _trans.RemoveTransitionEndDelegate(onEndedBringIn);
        bringInEnded();
    }

    void onEndedDismiss(EZTransition _trans)
    {
        _trans.RemoveTransitionEndDelegate(onEndedDismiss);
        dismissEnded();

        DispatchEvent(new BaseEvent("close", gameObject));
    }

    protected virtual void onTapCloseButton(BaseEvent _event)
    {
        Button_Close.RemoveEventListener("selected", onTapCloseButton);
        Dismiss();
    }
    #endregion
}
