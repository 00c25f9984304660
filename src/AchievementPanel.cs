/*
 * Runs an achievement screen with two tabs, each backed by an inner panel. Once its own bring-in
 * ends, it asks the server for the user's achievement data while a loading panel is shown. The
 * reply goes to the accumulate panel and the loading panel is dismissed. Only when the loading
 * panel reports "close" are the tab buttons shown and the selected inner panel brought in.
 * Switching tabs dismisses the current inner panel and brings in the next one only after that
 * panel's "close" event. Inner panels lock and unlock the buttons through "update" and "complete"
 * events.
 */
using UnityEngine;
using SelveLin;

public class AchievementPanel : BasePanel
{
    public UIRadioButtonGroup TabGroup;

    public BaseUIButton Button_Accumulate;
    public BaseUIButton Button_ClothCollection;

    public AccumulatePanel Panel_Accumulate;
    public BasePanel Panel_ClothCollection;
    public DataLoadingPanel Panel_DataLoading;

    /// <summary>
    /// Tab index: 0 selects the accumulate panel and 1 the cloth collection panel. Only initialize
    /// resets it, so a reopened screen starts on the last chosen tab.
    /// </summary>
    int m_selectedIndex;

    BasePanel m_selectedPanel;

    protected override void initialize()
    {
        base.initialize();

        // Replaces any inspector assignment with the scene object named Panel_DataLoading;
        // GetComponent on a missing object would throw here.
        Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
        m_selectedIndex = 0;

        disableUIs();
    }

    protected override void bringInStart()
    {
        base.bringInStart();

        // The tab buttons stay hidden until the achievement data has arrived and the loading panel
        // has closed.
        Button_Accumulate.SetVisible(false);
        Button_ClothCollection.SetVisible(false);
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        Panel_Accumulate.AddEventListener("update", onEventInnerPanel);
        Panel_Accumulate.AddEventListener("complete", onEventInnerPanel);

        Panel_ClothCollection.AddEventListener("update", onEventInnerPanel);
        Panel_ClothCollection.AddEventListener("complete", onEventInnerPanel);

        Button_Accumulate.AddEventListener("selected", onSelectedButtons);
        Button_ClothCollection.AddEventListener("selected", onSelectedButtons);

        // base.bringInEnded has just enabled the close button, so it is disabled again until
        // loading finishes.
        Button_Close.SetEnable(false);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Panel_DataLoading.BringIn();
            WebManager.Instance.AddEventListener("network error", onErrorNetwork);
            WebManager.Instance.AddEventListener("complete", onCompleteReceiveData);
            WebManager.Instance.SendToWeb(WebPacketFactory.CreateGetAchievement(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey()), false, false);
        }
        else
        {
            // When offline, no request is made and the tab buttons stay hidden and disabled.
            WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
    }

    protected override void dismissStart()
    {
        Button_Accumulate.RemoveEventListener("selected", onSelectedButtons);
        Button_ClothCollection.RemoveEventListener("selected", onSelectedButtons);

        disableUIs();

        base.dismissStart();
    }

    void disableUIs()
    {
        Button_Accumulate.SetEnable(false);
        Button_ClothCollection.SetEnable(false);

        Panel_Accumulate.Dismiss();
        Panel_ClothCollection.Dismiss();
    }

    /// <summary>
    /// Brings in the inner panel for m_selectedIndex and records it as the current one; an index
    /// other than 0 or 1 changes nothing.
    /// </summary>
    void updatePanels()
    {
        switch (m_selectedIndex)
        {
            case 0:
                {
                    Panel_Accumulate.BringIn();
                    m_selectedPanel = Panel_Accumulate;
                    break;
                }

            case 1:
                {
                    Panel_ClothCollection.BringIn();
                    m_selectedPanel = Panel_ClothCollection;
                    break;
                }
        }
    }

    #region EVENT_LISTENER
    void onSelectedButtons(BaseEvent _event)
    {
        GameObject target = _event.GetTarget();

        if (target == Button_Accumulate.gameObject)
        {
            m_selectedIndex = 0;
        }
        else if (target == Button_ClothCollection.gameObject)
        {
            m_selectedIndex = 1;
        }

        // Tapping the tab that is already selected does nothing. Example: with accumulate shown,
        // tapping the cloth button sets index 1, selects tab 1 and dismisses accumulate; its
        // "close" event then brings in cloth collection through onCloseSelectedPanel.
        if (TabGroup.GetSelectedIndex() != m_selectedIndex)
        {
            TabGroup.SetSelectByIndex(m_selectedIndex);

            if (m_selectedPanel != null)
            {
                m_selectedPanel.AddEventListener("close", onCloseSelectedPanel);
                m_selectedPanel.Dismiss();
            }
            else
            {
                updatePanels();
            }
        }
    }

    void onEventInnerPanel(BaseEvent _event)
    {
        string type = _event.GetEventType();

        switch (type)
        {
            case "update":
                {
                    Button_Close.SetEnable(false);
                    Button_Accumulate.SetEnable(false);
                    Button_ClothCollection.SetEnable(false);

                    break;
                }

            case "complete":
                {
                    Button_Close.SetEnable(true);
                    Button_Accumulate.SetEnable(true);
                    Button_ClothCollection.SetEnable(true);

                    break;
                }
        }
    }

    void onCloseSelectedPanel(BaseEvent _event)
    {
        // The listener is removed so that later closes of this panel do not start another tab
        // switch.
        m_selectedPanel.RemoveEventListener("close", onCloseSelectedPanel);
        m_selectedPanel = null;

        updatePanels();
    }

    void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // Clearing every WebManager listener also drops the pending "complete" handler.
        WebManager.Instance.RemoveAllEventListener();

        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }

    void onCompleteReceiveData(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteReceiveData);

        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tGetAchievement", 0);
        UserAccumAchievementInfo achievementInfo = new UserAccumAchievementInfo(0, 0, 0, 0, 0, 0, 0, 0);

        // On a failed or empty reply the all-zero info is kept, so the accumulate panel still
        // receives a value. A warning opens only for the MESSAGE code; other errors show nothing.
        if (WebManager.Instance.GetHashtableResultData() == null || errorCode != (int)WebErrorCode.SUCCESS)
        {
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tGetAchievement", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
            }
        }
        else
        {
            achievementInfo = WebResultFactory.CreateAchievementInfo(WebManager.Instance.GetHashtableResultData());
        }

        Panel_Accumulate.SetAchievementInfo(achievementInfo);

        Panel_DataLoading.AddEventListener("close", onCloseDataLoadingPanel);
        // Setup continues in onCloseDataLoadingPanel once the loading panel's dismiss transition
        // ends.
        Panel_DataLoading.Dismiss();
    }

    void onCloseDataLoadingPanel(BaseEvent _event)
    {
        Panel_DataLoading.RemoveEventListener("close", onCloseDataLoadingPanel);

        Button_Close.SetEnable(true);
        Button_Accumulate.SetEnable(true);
        Button_ClothCollection.SetEnable(true);
        Button_Accumulate.SetVisible(true);
        Button_ClothCollection.SetVisible(true);

        updatePanels();
    }
    #endregion
}
