/*
 * Shows a paged ranking list in which slot 0 of Item_RankList always holds the player's own entry
 * and the other slots show one page of m_rankInfoList, so a page holds Item_RankList.Length - 1
 * entries. SetRankInfoList stores and sorts the list and picks the start page, bringInEnded builds
 * the player's own entry, and updateRankPage renders the current page. Drags on DragableArea turn
 * pages. Picking a row opens Panel_FriendInfo and suspends paging until that panel's "close" event
 * re-renders and restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

public class InfinityTopRankPanel : BasePanel
{
    //-----------------------------------------------------------------
    //member variables..
    public BaseUIObject DragableArea;
    /// <summary>
    /// Slot 0 is reserved for the player's own entry and slots 1 to Length - 1 show the current
    /// page, so the array needs at least two entries for the page arithmetic, which divides by
    /// Length - 1.
    /// </summary>
    public InfinityRankItem[] Item_RankList;
    public BaseLabel Label_MyRank;
    public GUITextDelegator GUItext_RankPaging;
    /// <summary>
    /// Replaced in initialize by a lookup of the scene object named Panel_FriendInfo, so any
    /// inspector assignment is overwritten.
    /// </summary>
    public FriendInfoPanel Panel_FriendInfo;
    /// <summary>
    /// Zero-based page of m_rankInfoList; page p starts at entry p * (Length - 1).
    /// </summary>
    private int m_currentPageIndex;
    /// <summary>
    /// Last drag direction ("up" or "down") seen since the previous "complete"; empty means no page
    /// change is pending.
    /// </summary>
    private string m_pagingEvent;
    /// <summary>
    /// Player's own entry, rebuilt from UserDataManager on each bring-in and shown in slot 0.
    /// </summary>
    private InfinityRankInfo m_myRankInfo;
    private List<InfinityRankInfo> m_rankInfoList;
    //-----------------------------------------------------------------
    //public methods..
    public override void SetEnable(bool _value)
    {
        base.SetEnable (_value);
        // Row selection is subscribed and unsubscribed together with the panel's enabled state, so
        // rows cannot open the friend popup while the panel is disabled.
        foreach (InfinityRankItem item in Item_RankList)
        {
            if (_value)
            {
                item.AddEventListener ("selected", onSelectedRankItem);
            }
            else
            {
                item.RemoveEventListener ("selected", onSelectedRankItem);
            }
        }
    }
    public void SetRankInfoList(List<InfinityRankInfo> _rankInfoList)
    {
        m_rankInfoList = _rankInfoList;
        // List.Sort reorders in place, and the caller's list is stored by reference, so the
        // caller's list object is reordered too.
        m_rankInfoList.Sort (new Sort.SortByDESCHighScore_InfinityRankInfo ());
        //하이패스 페이지 초기화..
        foreach (InfinityRankInfo info in  m_rankInfoList)
        {
            // Only an entry for the player's own account with a positive score moves the start
            // page; otherwise the page index keeps its previous value.
            if (info.FriendAccountSeq == UserDataManager.Instance.GetAccountSeq () && info.Score > 0)
            {
                int pos = m_rankInfoList.IndexOf (info);
                // The integer division already floors: with six slots (five per page), a player at
                // position 7 lands on page 7 / 5 = 1, which shows ranks 6 to 10.
                m_currentPageIndex = Mathf.FloorToInt (pos / (Item_RankList.Length-1));
                break;
            }
        }
    }
    //-----------------------------------------------------------------
    //common methods..
    protected override void initialize()
    {
        base.initialize();
        m_currentPageIndex = 0;
        m_rankInfoList = new List<InfinityRankInfo> ();
        // A GameObject named Panel_FriendInfo carrying a FriendInfoPanel must exist when this
        // panel initializes.
        Panel_FriendInfo = GameObject.Find("Panel_FriendInfo").GetComponent<FriendInfoPanel>();
        //나의 랭킹 레이블..
        Label_MyRank.SetLabelType(LabelType.Title_MyRank);
        // Rows start hidden and unsubscribed until bringInEnded fills them.
        disableUIs();
    }
    protected override void bringInEnded()
    {
        base.bringInEnded();
 
        // Clearing the pending direction keeps a drag left over from the previous showing from
        // turning a page on the first "complete".
        m_pagingEvent = string.Empty;
        
        //my character info..
        UserCharInfo charInfo = UserDataManager.Instance.GetUserCharacterInfoByName (UserDataManager.Instance.GetSelectedCharacterName ());
        //my rune info..
        UserRuneInfo runeInfo = UserDataManager.Instance.GetWearingRuneInfoByCharacter (UserDataManager.Instance.GetSelectedCharacterName ());
        //my infinity record info..
        int myInfinityScore = UserDataManager.Instance.GetInfinityRecordByDifficulty(GameDifficulty.Diamond).Score;
        // The score comes from the Diamond difficulty record, the same record whose Ranking is
        // shown for slot 0 in updateRankPage and onSelectedRankItem.
        m_myRankInfo = new InfinityRankInfo (UserDataManager.Instance.GetAccountSeq(),
                                             UserDataManager.Instance.GetNickName(),
                                             true, 
                                             UserDataManager.Instance.GetLevel (),
                                             charInfo.RefineLevel,
                                             UserDataManager.Instance.GetWearingClothIDByCharacter(UserDataManager.Instance.GetSelectedCharacterName()), 
                                             1,
                                             runeInfo.ID,
                                             runeInfo.Grade,
                                             runeInfo.RefineLevel,
                                             myInfinityScore);
        foreach (InfinityRankItem item in Item_RankList)
        {
            item.AddEventListener ("selected", onSelectedRankItem);
            // Rows are hidden here, and updateRankPage makes visible only the rows that have data.
            item.SetVisible (false);
        }
        // All three drag events share one handler, which tells them apart by event type.
        DragableArea.AddEventListener ("up", onEventDragables);
        DragableArea.AddEventListener ("down", onEventDragables);
        DragableArea.AddEventListener ("complete", onEventDragables);

        updateRankPage ();
    }
    protected override void dismissStart()
    {
        // Only the drag listeners are removed here; disableUIs removes the row listeners.
        DragableArea.RemoveEventListener ("up", onEventDragables);
        DragableArea.RemoveEventListener ("down", onEventDragables);
        DragableArea.RemoveEventListener ("complete", onEventDragables);

        disableUIs();
        
        base.dismissStart();
    }
    //-----------------------------------------------------------------
    //private methods..
    //UI object객체 가리기..
    private void disableUIs()
    {
        for (int i = 0; i < Item_RankList.Length; ++i)
        {
            Item_RankList [i].RemoveEventListener ("selected", onSelectedRankItem);
            Item_RankList [i].SetVisible (false);
        }
        GUItext_RankPaging.SetVisible (false);
    }
    private void updateRankPage()
    {
        // Slot 0 is rendered on every refresh, whatever the current page.
        Item_RankList [0].SetFriendRankInfo (m_myRankInfo, UserDataManager.Instance.GetInfinityRecordByDifficulty(GameDifficulty.Diamond).Ranking);
        Item_RankList [0].SetVisible (true);
        
        // Dragging is enabled only when the list has more entries than one page holds, for example
        // six entries at five per page.
        DragableArea.SetEnable (false);
        
        if (m_rankInfoList.Count > Item_RankList.Length - 1)
        {
            DragableArea.SetEnable (true);
        }
        for (int i = 0; i < Item_RankList.Length-1; ++i)
        {
            // Maps a row to its list position: at five per page on page 2, row i shows index 10 +
            // i, displayed as rank index + 1.
            int index = (Item_RankList.Length -1) * m_currentPageIndex + i;
            if (index < m_rankInfoList.Count)
            {
                InfinityRankInfo info = m_rankInfoList[index];
                Item_RankList[i+1].SetFriendRankInfo(info, index + 1);
                Item_RankList[i+1].SetVisible(true);
            }
            else
            {
                // Rows past the end of the list on a short last page are hidden, so they do not
                // keep showing old data.
                Item_RankList[i+1].SetVisible(false);
            }
        }
        // Float division before CeilToInt counts a partial last page, so 12 entries at five per
        // page give 3. An empty list gives 0, which is raised to 1 so the label reads "1 / 1".
        int pageCount = Mathf.CeilToInt ((float)m_rankInfoList.Count / (float)(Item_RankList.Length-1));
        if (pageCount <= 0)
        {
            pageCount = 1;
        }
        GUItext_RankPaging.SetText ((m_currentPageIndex + 1).ToString () + " / " + pageCount.ToString ());
        if (!GUItext_RankPaging.IsVisible ())
        {
            GUItext_RankPaging.SetVisible (true);
        }

    }
    //EVENT METHODS..
    private void onEventDragables(BaseEvent _event)
    {
        // A page turn needs an "up" or "down" followed by "complete". The direction is remembered
        // until completion, and a "complete" with nothing recorded does nothing.
        string type = _event.GetEventType ();
        bool isNextStep = false;

        switch (type)
        {
        case "up":
        case "down":
            m_pagingEvent = type;
            break;
        case "complete":
            if (m_pagingEvent != string.Empty)
            {
                isNextStep = true;
            }
            break;
        }
        
        if (isNextStep)
        {
            // Uses the same page count as updateRankPage, so 12 entries at five per page allow
            // "down" only up to index 2. A "down" on the last page or an "up" on the first is
            // ignored, but it still clears the direction and re-renders.
            if (m_pagingEvent == "down" && m_currentPageIndex < Mathf.Ceil((float)m_rankInfoList.Count / (float)(Item_RankList.Length-1)) - 1)
            {
                m_currentPageIndex += 1;
            }
            else if (m_pagingEvent == "up" && m_currentPageIndex > 0)
            {
                m_currentPageIndex -= 1;
            }
            
            m_pagingEvent = string.Empty;
            updateRankPage();
        }
    }
    private void onSelectedRankItem(BaseEvent _event)
    {
        GameObject target = _event.GetTarget ();
        // -2 means the target matched no row, -1 means slot 0 (the player's own entry), and any
        // other value is an absolute index into m_rankInfoList.
        int selectedIndex = -2;
        if (target == Item_RankList [0].gameObject)
        {
            selectedIndex = -1;
        }
        else
        {
            for (int i = 0; i < Item_RankList.Length-1; i++)
            {
                if (Item_RankList[i+1].gameObject == target)
                {
                    // Converts the row to an absolute index: at five per page, row i + 1 = 3 on
                    // page 1 gives 2 + 5 = 7.
                    selectedIndex = i + (Item_RankList.Length-1) * m_currentPageIndex;
                    break;
                }
            }
        }
        if (selectedIndex > -2)
        {
            // "update" is dispatched as the popup opens; the matching "complete" is sent from
            // onCloseFriendInfoPanel.
            DispatchEvent(new BaseEvent("update", this.gameObject));

            //UI OBJECTS..
            DragableArea.RemoveEventListener("up", onEventDragables);
            DragableArea.RemoveEventListener("down", onEventDragables);
            // Paging is suspended while the popup is open: the up and down listeners are removed
            // and the page label hidden. "complete" stays subscribed but does nothing with no
            // direction recorded.
            GUItext_RankPaging.SetVisible(false);
            foreach (InfinityRankItem item in Item_RankList)
            {
                item.SetEnable (false);
            }
            if (selectedIndex == -1)
            {
                // The player's own entry uses the Diamond record's Ranking and passes true as the
                // last argument. List entries pass index + 1 as their rank and their own IsFriend
                // flag.
                Panel_FriendInfo.SetFriendRankInfo(m_myRankInfo, UserDataManager.Instance.GetInfinityRecordByDifficulty(GameDifficulty.Diamond).Ranking, true);
            }
            else
            {
                Panel_FriendInfo.SetFriendRankInfo(m_rankInfoList[selectedIndex], selectedIndex+1, m_rankInfoList[selectedIndex].IsFriend);
            }
            // Subscribed on each opening and removed in onCloseFriendInfoPanel, so the handler
            // runs once per popup.
            Panel_FriendInfo.AddEventListener ("close", onCloseFriendInfoPanel);
            Panel_FriendInfo.BringIn();
        }
    }
    private void onCloseFriendInfoPanel(BaseEvent _event)
    {
        //친구 정보 팝업창을 닫았을 때,
        Panel_FriendInfo.RemoveEventListener ("close", onCloseFriendInfoPanel);
        
        // Re-rendering makes the rows and page label visible again before drag paging is restored
        // and "complete" is dispatched.
        updateRankPage ();
        
        DragableArea.AddEventListener("up", onEventDragables);
        DragableArea.AddEventListener("down", onEventDragables);
        
        DispatchEvent (new BaseEvent ("complete", this.gameObject));
    }
}
