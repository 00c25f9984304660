using UnityEngine;
using System.Collections.Generic;
using SelveLin;

/// <summary>
/// 친구 랭킹을 표출하는 팝업
/// </summary>
public class InfinityFriendRankPanel : BasePanel
{
    #region Variables
    /// <summary>
    /// 드래그 영역
    /// </summary>
    public BaseUIObject DragableArea;
    /// <summary>
    /// 랭커 아이템 리스트
    /// </summary>
    public InfinityRankItem[] Item_RankList;
    /// <summary>
    /// 랭킹 페이지 표시 텍스트
    /// </summary>
    public GUITextDelegator GUItext_RankPaging;
    /// <summary>
    /// 유저 정보 팝업
    /// </summary>
    public FriendInfoPanel Panel_FriendInfo;

    /// <summary>
    /// 페이징 연산용 인덱스
    /// </summary>
    private int m_currentPageIndex;
    /// <summary>
    /// 페이징 연산용 문자열 인자값
    /// </summary>
    private string m_pagingEvent;
    /// <summary>
    /// 구성해줄 랭커 정보
    /// </summary>
    private List<InfinityRankInfo> m_rankInfoList;

    #endregion

    public override void SetEnable(bool _value)
    {
        // Rank items gain or lose their select listener together with the panel. Enabling twice
        // may add the listener twice, depending on how AddEventListener treats duplicates.
        base.SetEnable(_value);

        foreach (InfinityRankItem member in Item_RankList)
        {
            if (_value == true)
            {
                member.AddEventListener("selected", new EventListener(onSelectedRankItem));
            }
            else
            {
                member.RemoveEventListener("selected", new EventListener(onSelectedRankItem));
            }
        }
    }

    public void SetRankInfoList(List<InfinityRankInfo> _rankInfoList)
    {
        // Sorts the caller's list in place, since it is kept by reference.
        m_rankInfoList = _rankInfoList;
        // 랭킹 점수 순으로 정렬
        m_rankInfoList.Sort(new Sort.SortByDESCHighScore_InfinityRankInfo());

        // 내 유저 번호를 찾아서, 등위에 따른 페이지를 검색
        foreach (InfinityRankInfo member in m_rankInfoList)
        {
            // 무한 던전 기록이 0인 경우 표출하지 않음
            if (member.FriendAccountSeq == UserDataManager.Instance.GetAccountSeq() && member.Score > 0)
            {
                // 리스트 등위
                int index = m_rankInfoList.IndexOf(member);

                // 나의 등위에 따른 페이지 수 획득
                m_currentPageIndex = Mathf.FloorToInt((float)(index / Item_RankList.Length));
                break;
            }
        }
    }
    protected override void initialize()
    {
        base.initialize();

        // 페이지 번호
        m_currentPageIndex = 0;

        // 랭커 리스트 초기화
        m_rankInfoList = new List<InfinityRankInfo>();

        // 모듈 연결
        Panel_FriendInfo = GameObject.Find("Panel_FriendInfo").GetComponent<FriendInfoPanel>();

        // UI 비홗성화
        this.disableUIs();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        m_pagingEvent = string.Empty;

        // 이벤트 등록 및 초기화
        foreach (InfinityRankItem member in Item_RankList)
        {
            member.AddEventListener("selected", new EventListener(onSelectedRankItem));
            member.SetVisible(false);
        }

        // These listeners must be removed in dismissStart, or a later showing registers them
        // again.
        this.DragableArea.AddEventListener("up", new EventListener(onEventDragable));
        this.DragableArea.AddEventListener("down", new EventListener(onEventDragable));
        this.DragableArea.AddEventListener("complete", new EventListener(onEventDragable));

        // 현재 페이지 표출
        updateRankPage();
    }

    protected override void dismissStart()
    {
        // 이벤트 해제
        this.DragableArea.RemoveEventListener("up", new EventListener(onEventDragable));
        this.DragableArea.RemoveEventListener("down", new EventListener(onEventDragable));
        this.DragableArea.RemoveEventListener("complete", new EventListener(onEventDragable));

        // UI 비활성화
        this.disableUIs();

        // 종료 호출
        base.dismissStart();
    }

    /// <summary>
    /// UI를 비활성화함
    /// </summary>
    private void disableUIs()
    {
        for (int i = 0; i < Item_RankList.Length; ++i)
        {
            Item_RankList[i].RemoveEventListener("selected", new EventListener(onSelectedRankItem));
            Item_RankList[i].SetVisible(false);
        }

        GUItext_RankPaging.SetVisible(false);
    }

    /// <summary>
    /// 보유한 랭킹 리스트를 현재 페이지에 맞게 출력
    /// </summary>
    private void updateRankPage()
    {
        for (int i = 0; i < this.Item_RankList.Length; ++i)
        {
            // 리스트상의 인덱스
            int index = this.Item_RankList.Length * m_currentPageIndex + i;

            // 리스트상에 있는 정보인가?
            if (index < m_rankInfoList.Count)
            {
                this.Item_RankList[i].SetFriendRankInfo(m_rankInfoList[index], index + 1);
                this.Item_RankList[i].SetVisible(true);
            }
            // 리스트에 없는 정보이므로 안보이게 이동
            else
            {
                this.Item_RankList[i].SetVisible(false);
            }
        }

        // 드래그 가능 여부
        this.DragableArea.SetEnable(false);
        // 표출할 수 있는 전체 리스트 수보다 낮다면 드래그할 필요가 없음
        if (m_rankInfoList.Count > this.Item_RankList.Length)
        {
            this.DragableArea.SetEnable(true);
        }

        // 랭킹 페이지 정보 표시
        int pageNum = Mathf.CeilToInt((float)m_rankInfoList.Count / (float)this.Item_RankList.Length);
        if (pageNum <= 0)
        {
            pageNum = 1;
        }
        GUItext_RankPaging.SetText((m_currentPageIndex + 1).ToString() + " / " + pageNum.ToString());

        // 보여지지 않는 상태라면 표시
        if (GUItext_RankPaging.IsVisible() == false)
        {
            GUItext_RankPaging.SetVisible(true);
        }
    }

    #region Event Methods
    private void onEventDragable(BaseEvent _event)
    {
        string eventName = _event.GetEventType();

        bool isPage = false;
        switch (eventName)
        {
            case "up":
            case "down":
                // Only the last direction is remembered. The page turns once, on "complete", and a
                // "complete" with no direction does nothing.
                m_pagingEvent = eventName;
                break;
            case "complete":
                if (m_pagingEvent != string.Empty)
                {
                    isPage = true;
                }
                break;
        }

        // 이벤트가 발동한 경우
        if (isPage == true)
        {
            // 아래로 내려갔다면
            if (m_pagingEvent == "down" && m_currentPageIndex < Mathf.Ceil((float)m_rankInfoList.Count / (float)this.Item_RankList.Length) - 1.0f)
            {
                ++m_currentPageIndex;
            }
            // 위로 올라갔다면
            else if (m_pagingEvent == "up" && m_currentPageIndex > 0)
            {
                --m_currentPageIndex;
            }

            m_pagingEvent = string.Empty;

            updateRankPage();
        }
    }

    /// <summary>
    /// 랭킹 정보를 선택했을 때
    /// </summary>
    /// <param name="_event"></param>
    private void onSelectedRankItem(BaseEvent _event)
    {
        GameObject target = _event.GetTarget();

        // UI 같은 경우는 타켓이 몇 번째인지 선별
        int index = -1;
        for (int i = 0; i < Item_RankList.Length; ++i)
        {
            // 타겟이 몇번 째 있는지 확인함
            if (Item_RankList[i].gameObject == target)
            {
                // Turns the slot position into a list position using the current page.
                index = i + (Item_RankList.Length * m_currentPageIndex);
                break;
            }
        }

        if (index >= 0)
        {
            // 앞의 팝업 패널의 이벤트를 해제 시킴(닫기버튼 등 제거 및 추후 이벤트 발생으로 인한 자동 닫힘방지)
            DispatchEvent(new BaseEvent("update", gameObject));

            // UI비활성화
            // 드래그 비활성화
            this.DragableArea.RemoveEventListener("up", new EventListener(onEventDragable));
            this.DragableArea.RemoveEventListener("down", new EventListener(onEventDragable));
            // 페이지 표시 비활성화
            GUItext_RankPaging.SetVisible(false);
            foreach (var member in Item_RankList)
            {
                member.SetEnable(false);
            }

            // 친구 정보 활성화
            Panel_FriendInfo.SetFriendRankInfo(m_rankInfoList[index], index + 1, true);
            Panel_FriendInfo.AddEventListener("close", new EventListener(onCloseFriendInfoPanel));
            Panel_FriendInfo.BringIn();
        }
    }

    private void onCloseFriendInfoPanel(BaseEvent _event)
    {
        Panel_FriendInfo.RemoveEventListener("close", new EventListener(onCloseFriendInfoPanel));

        // Redraws the page, since the paging label and rank items were hidden or disabled when
        // friend info opened.
        updateRankPage();
        this.DragableArea.AddEventListener("up", new EventListener(onEventDragable));
        this.DragableArea.AddEventListener("down", new EventListener(onEventDragable));

        // 앞의 팝업 패널의 이벤트를 재등록 시킴(닫기버튼 등 재활성화)
        DispatchEvent(new BaseEvent("complete", gameObject));
    }
    #endregion
}
