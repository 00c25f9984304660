/*
 * Offers a continue, either by spending diamonds or for free when allowed; otherwise the panel
 * closes itself after a countdown of one second per step. The caller sets the free option before
 * the panel appears. On appearing, the panel builds the message, labels the second button Free or
 * Cancel, and starts the countdown coroutine, which dismissStart stops. A valid continue is
 * reported by dispatching a game event, and any other click dismisses the panel.
 */
using OmnibusLibrary;
using System.Collections;
using UnityEngine;
using SelveLin;

/// <summary>
/// Panel_Continue - class.
/// </summary>
public class ContinuePanel : BasePanel
{
    #region Member Variables

    #region UIs

    public BaseUIButton Button_Diamond;
    public BaseUIButton Button_FreeOrCancel;

    public SpriteText Text_ConsumeDiamond;
    public SpriteText Text_CountDown;

    public GUITextDelegator GUIText_Message;

    #endregion

    #region Member

    /// <summary>
    /// Not reset on each appearance; it keeps the last value passed to SetEnableFree.
    /// </summary>
    private bool m_enableFree;
    private int m_countDown;

    #endregion

    #endregion



    #region Functions

    /// <summary>
    /// 무료 계속하기 버튼 사용 가능 여부 설정.
    /// </summary>
    /// <param name="_enableFree">무료 계속하기 가능 여부</param>
    public void SetEnableFree(bool _enableFree)
    {
        m_enableFree = _enableFree;
    }



    /// <summary>
    /// Initialize.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        m_enableFree = false;

        disableUIs();
    }

    /// <summary>
    /// 등장 완료시.
    /// </summary>
    protected override void bringInEnded()
    {
        base.bringInEnded();

        // The wave index is shown one-based in place of "%v", so a current wave of 4 displays 5.
        string messageText = StringManager.Instance.GetData(140).Replace("%v", (GameManager.Instance.GetCurrentWave() + 1).ToString());
        Text_ConsumeDiamond.Text = "X " + GameVariables.CONTINUE_CONSUME_DIAMOND;

        GUIText_Message.SetText(messageText);
        GUIText_Message.SetVisible(true);

        m_countDown = GameVariables.CONTINUE_START_COUNT_DOWN;

        if (m_enableFree)
            Button_FreeOrCancel.Type_Label = LabelType.Button_Free;
        else
            Button_FreeOrCancel.Type_Label = LabelType.Button_Cancel;

        Button_Diamond.AddEventListener("selected", onSelectedButtons);
        Button_FreeOrCancel.AddEventListener("selected", onSelectedButtons);

        // Enabled below only if the player holds at least the continue cost in diamonds.
        Button_Diamond.SetEnable(false);

        if (UserDataManager.Instance.GetDiamondCount() >= GameVariables.CONTINUE_CONSUME_DIAMOND)
        {
            Button_Diamond.SetEnable(true);
        }

        Button_FreeOrCancel.SetEnable(true);

        // Started by name so dismissStart can stop it by the same name.
        StartCoroutine("processCountDown");
    }


    /// <summary>
    /// 사라짐이 시작됐을 때.
    /// </summary>
    protected override void dismissStart()
    {
        StopCoroutine("processCountDown");

        disableUIs();

        base.dismissStart();
    }

    #endregion

    #region Member Functions

    /// <summary>
    /// UI 비활성화 처리 함수.
    /// </summary>
    private void disableUIs()
    {
        Button_Diamond.SetEnable(false);
        Button_FreeOrCancel.SetEnable(false);

        GUIText_Message.SetVisible(false);
    }


    /// <summary>
    /// 버튼 선택 시.
    /// </summary>
    /// <param name="_event">The _event.</param>
    private void onSelectedButtons(BaseEvent _event)
    {
        GameObject selectedButton = _event.GetTarget();

        bool isContinueAvailable = false;
        // Defaults to cancel, so a diamond click without enough diamonds, or a click on the second
        // button when free is off, falls through to Dismiss.
        string eventType = "cancel";

        if (selectedButton == Button_Diamond.gameObject)
        {
            // Diamonds are checked again at click time, since the count may have changed after the
            // button was enabled.
            if (UserDataManager.Instance.GetDiamondCount() >= GameVariables.CONTINUE_CONSUME_DIAMOND)
            {
                isContinueAvailable = true;
                eventType = "continue diamond";
            }
        }
        else if (selectedButton == Button_FreeOrCancel.gameObject)
        {
            if (m_enableFree)
            {
                isContinueAvailable = true;
                eventType = "continue free";
            }
        }

        if (isContinueAvailable && eventType != string.Empty)
        {
            // Continuing only dispatches the event; it neither stops the countdown nor dismisses
            // the panel here.
            DispatchEvent(new GameEvent(eventType, gameObject));
        }
        else
        {
            Dismiss();
        }
    }


    /// <summary>
    /// process count down.
    /// </summary>
    /// <returns>The count down.</returns>
    private IEnumerator processCountDown()
    {
        // Counts down from CONTINUE_START_COUNT_DOWN, showing each value for one second. A start
        // of 10 shows 10 down to 1 and dismisses after about ten seconds; a start of zero or less
        // dismisses at once without showing a number.
        while (m_countDown > 0)
        {
            Text_CountDown.Text = m_countDown.ToString();

            yield return new WaitForSeconds(1.0f);

            m_countDown--;
        }

        Dismiss();
    }

    #endregion
}
