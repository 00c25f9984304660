using UnityEngine;

public class ShopPanel : TabPanel {
    public GameObject Image_VIPIcon;
    public BaseUIButton Button_VIP;
    public GUITextDelegator GUIText_VIPDesc;

    public MessagePopupPanel Panel_MessagePopup;

    protected override void initialize() {
        base.initialize();

        Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();

        disableUIs();
    }
    protected override void bringInEnded() {
        base.bringInEnded();

        foreach (BasePanel tabPanel in TabPanelList) {
            tabPanel.AddEventListener(SelveLin.BaseEvent.CHANGE, onEventInnerPanel);
            tabPanel.AddEventListener(SelveLin.BaseEvent.CANCEL, onEventInnerPanel);
        }

        Button_VIP.AddEventListener(SelveLin.BaseEvent.SELECTED, onSelectedVIPButton);

        Button_VIP.SetEnable(true);

        Image_VIPIcon.SetActive(true);
        Button_VIP.SetVisible(true);

        updateText();

#if UNITY_IPHONE
        Button_VIP.SetVisible(false);
        Button_VIP.SetEnable(false);
#endif
    }
    protected override void dismissStart() {
        Button_VIP.RemoveEventListener(SelveLin.BaseEvent.SELECTED, onSelectedVIPButton);

        foreach (BasePanel tabPanel in TabPanelList) {
            tabPanel.RemoveEventListener(SelveLin.BaseEvent.CHANGE, onEventInnerPanel);
            tabPanel.RemoveEventListener(SelveLin.BaseEvent.CANCEL, onEventInnerPanel);
        }

        disableUIs();

        base.dismissStart();
    }

    private void disableUIs() {
        Image_VIPIcon.SetActive(false);
        Button_VIP.SetVisible(false);
        GUIText_VIPDesc.SetVisible(false);
    }
    private void updateText() {
        string desc = StringManager.Instance.GetData((int)SelveLin.LabelType.VIP_MESSAGE_4);

        GUIText_VIPDesc.SetText(desc);
        GUIText_VIPDesc.SetVisible(true);
    }

    private void onEventInnerPanel(BaseEvent _event) {
        BasePanel tabPanel = _event.GetTarget().GetComponent<BasePanel>();

        if (tabPanel != null) {
            string eventType = _event.GetEventType();

            switch (eventType) {
                case SelveLin.BaseEvent.CHANGE:
                    tabPanel.RemoveEventListener(SelveLin.BaseEvent.CHANGE, onEventInnerPanel);
                    tabPanel.AddEventListener(SelveLin.BaseEvent.COMPLETE, onEventInnerPanel);

                    Button_Close.SetEnable(false);
                    Button_VIP.SetEnable(false);
                    foreach (BaseUIButton componentsTabButton in RadioButtonList) {
                        if (componentsTabButton.IsSelected()) {
                            componentsTabButton.collider.isTrigger = true;
                        }
                        else {
                            componentsTabButton.SetEnable(false);
                        }
                    }
                    break;
                case SelveLin.BaseEvent.COMPLETE:
                    tabPanel.RemoveEventListener(SelveLin.BaseEvent.COMPLETE, onEventInnerPanel);
                    tabPanel.AddEventListener(SelveLin.BaseEvent.CHANGE, onEventInnerPanel);

                    Button_Close.SetEnable(true);
                    Button_VIP.SetEnable(true);

                    updateText();

                    foreach (BaseUIButton componentsTabButton in RadioButtonList) {
                        if (componentsTabButton.IsSelected()) {
                            componentsTabButton.collider.isTrigger = false;
                        }
                        else {
                            componentsTabButton.SetEnable(true);
                            componentsTabButton.Image_Label.SetLabelState(SelveLin.LabelState.Disable);
                        }
                    }
                    break;
                case SelveLin.BaseEvent.CANCEL:
                default:
                    tabPanel.RemoveEventListener(SelveLin.BaseEvent.COMPLETE, onEventInnerPanel);
                    tabPanel.AddEventListener(SelveLin.BaseEvent.CHANGE, onEventInnerPanel);

                    foreach (BaseUIButton componentsTabButton in RadioButtonList) {
                        if (componentsTabButton.IsSelected()) {
                            componentsTabButton.collider.isTrigger = false;
                        }
                        else {
                            componentsTabButton.SetEnable(true);
                            componentsTabButton.Image_Label.SetLabelState(SelveLin.LabelState.Disable);
                        }
                    }

                    TabPanelList[m_selectedIndex].Dismiss();

                    m_selectedIndex = 1;
                    TabPanelList[m_selectedIndex].BringIn();

                    Button_Close.SetEnable(true);
                    Button_VIP.SetEnable(true);

                    updateText();

                    RadioButtonGroup.SetSelectByIndex(m_selectedIndex);

                    foreach (BaseUIButton componentsTabButton in RadioButtonList) {
                        if (componentsTabButton.IsSelected()) {
                            componentsTabButton.Image_Label.SetLabelState(SelveLin.LabelState.Tap);
                        } else {
                            componentsTabButton.SetEnable(true);
                            componentsTabButton.Image_Label.SetLabelState(SelveLin.LabelState.Disable);
                        }
                    }
                    break;
            }
        }
    }
    private void onSelectedVIPButton(BaseEvent _event) {
        Button_Close.SetEnable(false);
        Button_VIP.SetEnable(false);

        foreach (BaseUIButton componentsTabButton in RadioButtonList) {
            if (componentsTabButton.IsSelected()) {
                componentsTabButton.collider.isTrigger = true;
            }
            else {
                componentsTabButton.SetEnable(false);
            }
        }

        TabPanelList[m_selectedIndex].SetEnable(false);

        string message = StringManager.Instance.GetData((int)SelveLin.LabelType.VIP_MESSAGE_1) + "\n" + StringManager.Instance.GetData((int)SelveLin.LabelType.VIP_MESSAGE_2);
        Panel_MessagePopup.SetMessage(message, string.Empty, true, false);
        Panel_MessagePopup.AddEventListener(SelveLin.BaseEvent.CONFIRM, onConfirmMessagePopup);
        Panel_MessagePopup.BringIn();
    }
    private void onConfirmMessagePopup(BaseEvent _event) {
        Panel_MessagePopup.RemoveEventListener(SelveLin.BaseEvent.CONFIRM, onConfirmMessagePopup);
        Panel_MessagePopup.Dismiss();

        Button_Close.SetEnable(true);
        Button_VIP.SetEnable(true);

        updateText();

        foreach (BaseUIButton componentsTabButton in RadioButtonList) {
            if (componentsTabButton.IsSelected()) {
                componentsTabButton.collider.isTrigger = false;
            }
            else {
                componentsTabButton.SetEnable(true);
                componentsTabButton.Image_Label.SetLabelState(SelveLin.LabelState.Disable);
            }
        }

        TabPanelList[m_selectedIndex].SetEnable(true);
    }
}
