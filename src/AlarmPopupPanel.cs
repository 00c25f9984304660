/*
 * Shows a message popup whose text and confirm button are hidden and disabled except between the
 * end of bring-in and the start of dismissal.
 */
using UnityEngine;

public class AlarmPopupPanel : BasePanel
{
    public BaseUIButton Button_Confirm;
    public GUITextDelegator GUIText_Message;

    public void SetMessage(string _message)
    {
    }

    protected override void initialize()
    {
        base.initialize();

        disableUIs();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        GUIText_Message.SetVisible(true);
        Button_Confirm.AddEventListener("selected", onSelectedButton);
        Button_Confirm.SetEnable(true);
    }

    protected override void dismissStart()
    {
        Button_Confirm.RemoveEventListener("selected", onSelectedButton);

        disableUIs();

        base.dismissStart();
    }

    void disableUIs()
    {
        GUIText_Message.SetVisible(false);
        Button_Confirm.SetEnable(false);
    }

    #region EVENT_LISTENER
    void onSelectedButton(BaseEvent _event)
    {
        // Confirm only re-dispatches as a "confirm" event from this panel; closing the popup is
        // left to the listener.
        DispatchEvent(new BaseEvent("confirm", gameObject));
    }
    #endregion
}
