/*
 * Tabbed character screen with character, cloth and rune tabs. When bring-in ends, it records each
 * owned character's worn cloth ID and the selected character. Dismiss does not close at once: it
 * prunes characters below refine level 1 and cloth whose character is no longer owned, restores
 * the selected character if needed, and shows a loading panel. transferCharacterInfo then reports
 * changed worn cloth to the server one character per call, with each reply driving the next. The
 * real dismissal runs only once the recorded list is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SelveLin;

public class CharacterInfoPanel : TabPanel
{
    public DataLoadingPanel Panel_DataLoading;

    CharacterName m_originCharacterName;
    /// <summary>
    /// Worn cloth ID per character as recorded at bring-in; transferCharacterInfo consumes the
    /// entries one by one.
    /// </summary>
    Dictionary<CharacterName, int> m_charInventoryInfoList;

    public override void Dismiss()
    {
        foreach (BasePanel panel in TabPanelList)
        {
            if (panel is CharacterPanel)
            {
                panel.RemoveEventListener("up", onEventCharacterPanel);
                panel.RemoveEventListener("down", onEventCharacterPanel);
            }

            panel.RemoveEventListener("cancel", onCancelInnerPanel);
            panel.RemoveEventListener("selected", onOpenInnerPanel);
            panel.RemoveEventListener("complete", onCloseInnerPanel);
        }

        // A character whose refine level is below 1 is removed before saving.
        List<CharacterName> characterList = UserDataManager.Instance.GetCharacterNameList();
        for (int i = 0; i < characterList.Count; i++)
        {
            if (UserDataManager.Instance.GetUserCharacterInfoByName(characterList[i]).RefineLevel < 1)
            {
                UserDataManager.Instance.RemoveCharacter(characterList[i]);
            }
        }

        // This pass runs after the character pass, so cloth belonging to characters just removed
        // is removed too.
        List<int> clothIDList = UserDataManager.Instance.GetUserClothIDList();
        for (int i = 0; i < clothIDList.Count; i++)
        {
            ClothInfo info = DBManager.Instance.GetClothInfoByID(clothIDList[i]);

            CharacterName name = CharacterUtility.ConvertIndexToCharacterName(info.Char);
            if (UserDataManager.Instance.HasCharacterByName(name) == false)
            {
                UserDataManager.Instance.RemoveClothByID(clothIDList[i]);
            }
        }

        WorldMapGUIManager.Instance.Selector_Character.HideLockPanel();

        if (UserDataManager.Instance.HasCharacterByName(UserDataManager.Instance.GetSelectedCharacterName()) == false)
        {
            // If the selected character was removed, the selection falls back to the one selected
            // when the panel opened.
            UserDataManager.Instance.SetSelectCharacterByName(m_originCharacterName);
        }

        Panel_DataLoading.BringIn();
        transferCharacterInfo();
    }

    protected override void initialize()
    {
        base.initialize();

        Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();

        // Labels the first three tab buttons, so the group must hold at least three.
        RadioButtonGroup.RadioButtonList[0].Type_Label = LabelType.Button_TabCharacter;
        RadioButtonGroup.RadioButtonList[1].Type_Label = LabelType.Button_TabCloth;
        RadioButtonGroup.RadioButtonList[2].Type_Label = LabelType.Button_TabRune;

        m_charInventoryInfoList = new Dictionary<CharacterName, int>();
    }

    protected override void bringInEnded()
    {
        foreach (CharacterName name in UserDataManager.Instance.GetCharacterNameList())
        {
            int clothID = UserDataManager.Instance.GetWearingClothIDByCharacter(name);

            // Existing entries are kept, so a character still listed from an earlier visit keeps
            // its older cloth ID.
            if (m_charInventoryInfoList.ContainsKey(name) == false)
            {
                m_charInventoryInfoList.Add(name, clothID);
            }
        }

        m_originCharacterName =UserDataManager.Instance.GetSelectedCharacterName();

        foreach (BasePanel panel in TabPanelList)
        {
            if (panel is CharacterPanel)
            {
                panel.AddEventListener("up", onEventCharacterPanel);
                panel.AddEventListener("down", onEventCharacterPanel);
            }

            panel.AddEventListener("cancel", onCancelInnerPanel);
            panel.AddEventListener("selected", onOpenInnerPanel);
            panel.AddEventListener("complete", onCloseInnerPanel);
        }

        base.bringInEnded();
    }

    /// <summary>
    /// Handles one recorded character per call. It recurses directly when no request is needed and
    /// otherwise resumes from onCompleteTransferCharacterInfo.
    /// </summary>
    void transferCharacterInfo()
    {
        if (m_charInventoryInfoList.Count > 0)
        {
            List<CharacterName> nameList = UserDataManager.Instance.GetCharacterNameList();
            List<CharacterName> characterList = new List<CharacterName>();

            foreach (CharacterName name in nameList)
            {
                if (m_charInventoryInfoList.ContainsKey(name) == true)
                {
                    characterList.Add(name);
                }
            }

            // Snapshot names that have all since been removed from user data are discarded.
            if (characterList.Count == 0)
            {
                m_charInventoryInfoList.Clear();
                transferCharacterInfo();
                return;
            }

            // Order follows the user data's character list, not the dictionary: with recorded
            // {A:10, B:20} and list [B, A], B is handled first.
            CharacterName characterName = characterList[0];

            int originClothID = m_charInventoryInfoList[characterName];
            int changeClothID= UserDataManager.Instance.GetWearingClothIDByCharacter(characterName);
            // The entry is removed before any request is sent, so a failed request is not retried
            // for that character.
            m_charInventoryInfoList.Remove(characterName);
            
            if (UserDataManager.Instance.HasClothByID(changeClothID) == true)
            {
                // Example: if A was recorded with cloth 10 and now wears owned cloth 12, a request
                // is sent with 12. If A still wears 10, the code skips straight to the next
                // character.
                if (UserDataManager.Instance.GetWearingClothIDByCharacter(characterName) != originClothID)
                {
                    if (Application.internetReachability != NetworkReachability.NotReachable)
                    {
                        bool isSelectedCharacter = UserDataManager.Instance.GetSelectedCharacterName() == characterName;
                        // The packet also states whether this is the selected character.
                        Dictionary<string, string> _packet = WebPacketFactory.CreateSetCharacter(UserDataManager.Instance.GetAccountSeq(), UserDataManager.Instance.GetCertificationKey(), CharacterUtility.ConvertCharacterNameToIndex(characterName), isSelectedCharacter, changeClothID, GoodsType.ETC);

                        WebManager.Instance.AddEventListener("network error", onErrorNetwork);
                        WebManager.Instance.AddEventListener("complete", onCompleteTransferCharacterInfo);
                        WebManager.Instance.SendToWeb(_packet, false, false);
                    }
                    else
                    {
                        // When offline, the popup opens and no further transfer call is made here.
                        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
                    }
                }
                else
                {
                    transferCharacterInfo();
                }
            }
            else
            {
                // The worn cloth is no longer owned, so the recorded one is restored locally
                // without a request.
                UserDataManager.Instance.SetWearingClothIDByCharacter(characterName, originClothID);
                transferCharacterInfo();
            }
        }
        else
        {
            Panel_DataLoading.Dismiss();
            // base.Dismiss starts the real dismiss transition; this class's override would run the
            // pruning again.
            base.Dismiss();
        }
    }

    #region EVENT_LISTENER
    void onOpenInnerPanel(BaseEvent _event)
    {
        Button_Close.SetEnable(false);

        foreach (BaseUIButton button in RadioButtonList)
        {
            if (button.IsSelected() == true)
            {
                // The selected tab stays enabled but its collider becomes a trigger, while the
                // other tabs are disabled.
                button.collider.isTrigger = true;
            }
            else
            {
                button.SetEnable(false);
            }
        }
    }

    void onCloseInnerPanel(BaseEvent _event)
    {
        Button_Close.SetEnable(true);

        foreach (BaseUIButton button in RadioButtonList)
        {
            if (button.IsSelected() == true)
            {
                button.collider.isTrigger = false;
            }
            else
            {
                button.SetEnable(true);
                // Unselected tabs are re-enabled, with their labels set to the Disable state.
                button.Image_Label.SetLabelState(LabelState.Disable);
            }
        }
    }

    void onCancelInnerPanel(BaseEvent _event)
    {
        // Forwards the inner panel's "cancel" event unchanged to this panel's listeners.
        DispatchEvent(_event);
    }

    void onCompleteTransferCharacterInfo(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferCharacterInfo);

        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetCharacter", 0);

        // On failure the warning opens; it dismisses this panel first, which sends the remaining
        // characters before really closing.
        if (WebManager.Instance.GetHashtableResultData() == null || errorCode != (int)WebErrorCode.SUCCESS)
        {
            if (errorCode == (int)WebErrorCode.MESSAGE)
            {
                string errorMessage = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetCharacter", 0);
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(errorMessage);
            }
            else
            {
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel();
            }
        }
        else
        {
            transferCharacterInfo();
        }
    }

    void onEventCharacterPanel(BaseEvent _event)
    {
        string type = _event.GetEventType();

        // "up" opens tab 1, "down" opens tab 2, and any other type opens tab 0.
        int tabIndex = 0;
        switch (type)
        {
            case "up":
                tabIndex = 1;
                break;

            case "down":
                tabIndex = 2;
                break;
        }

        SetTabIndex(tabIndex);

        // Clearing the enable flag lets BasePanel.BringIn pass its guard while the panel is open,
        // which replays the bring-in transition and its hooks for the new tab.
        m_isEnable = false;
        BringIn();
    }

    void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // Removing every WebManager listener also drops the pending completion handler, which ends
        // the transfer chain.
        WebManager.Instance.RemoveAllEventListener();

        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }
    #endregion
}
