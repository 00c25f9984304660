/*
 * Shows a level-up reward popup. SetInfo sets the reward icon and "X count" text and, for three
 * specific reward IDs, sends an analytics event through TapjoyDelegator tagged with the player's
 * current level. The message text is fixed at initialization, the texts and confirm button appear
 * when bring-in ends, and confirming dismisses the panel.
 */
using UnityEngine;
using SelveLin;

public class LevelUpPanel : BasePanel
{
    public BaseItemImage Image_Reward;
    public BaseUIButton Button_Confirm;

    public GUITextDelegator GUIText_Message;
    public GUITextDelegator GUIText_RewardCount;

    /// <summary>
    /// _rewardCount defaults to 1; any reward ID outside the three checked below only updates the
    /// icon and text.
    /// </summary>
    public void SetInfo(int _rewardID, int _rewardCount = 1)
    {
        Image_Reward.SetItemID (_rewardID);
        GUIText_RewardCount.SetText ("X " + _rewardCount.ToString());

        //텝조이 통계 적용..
        //레벨업은 3재화의 획득 방식으로 통계를 잡음..
        if(_rewardID == 10001)
        {
            TapjoyDelegator.TrackEvent("화폐", "골드", "레벨업", UserDataManager.Instance.GetLevel().ToString(), "골드 획득 수량", _rewardCount, null, 0, null, 0);
        }
        else if(_rewardID == 10002)
        {
            TapjoyDelegator.TrackEvent("화폐", "다이아", "레벨업", UserDataManager.Instance.GetLevel().ToString(), "다이아 획득 수량", _rewardCount, null, 0, null, 0);
        }
        else if(_rewardID == 10003)
        {
            TapjoyDelegator.TrackEvent("화폐", "모래시계", "레벨업", UserDataManager.Instance.GetLevel().ToString(), "모래시계 획득 수량", _rewardCount, null, 0, null, 0);
        }
    }

    protected override void initialize()
    {
        base.initialize();
        
        GUIText_Message.SetText (StringManager.Instance.GetData (149));
        disableUIs();
    }
    protected override void bringInEnded()
    {
        base.bringInEnded();
        
        GUIText_Message.SetVisible (true);
        GUIText_RewardCount.SetVisible (true);
        
        // Confirm is wired only after bring-in ends and unwired at dismissal, so a press is
        // handled only between those two points.
        Button_Confirm.AddEventListener ("selected", onSelectedConfirmButton);
        Button_Confirm.SetEnable (true);
    }
    protected override void dismissStart()
    {
        Button_Confirm.RemoveEventListener ("selected", onSelectedConfirmButton);
        disableUIs();
        base.dismissStart();
    }
    private void disableUIs()
    {
        Button_Confirm.SetEnable (false);    
        GUIText_Message.SetVisible(false);
        GUIText_RewardCount.SetVisible(false);
    }
    
    //EVENT METHODS..
    private void onSelectedConfirmButton(BaseEvent _event)
    {
        // Confirming only dismisses; removing the listener and hiding the texts happen in
        // dismissStart.
        Dismiss ();
    }
}
