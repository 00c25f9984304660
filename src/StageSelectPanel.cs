/*
 * Shows one zone of stages per page, lets the player move between zones with the previous and next
 * buttons or with drag gestures, and reports which stage was picked. bringInStart chooses the zone
 * and stage to highlight and the page to open on. bringInEnded registers listeners and draws that
 * page, and dismissStart removes the listeners again. A page turn loads the outgoing zone into
 * Page_Current and the incoming one into Page_Temp, then an iTween value from 0 to ±1 slides both.
 * When the tween ends, updatePage redraws Page_Current at the centre with the new zone.
 */
using UnityEngine;
using System.Collections;

public class StageSelectPanel : BasePanel {
    public BaseUIButton Button_PrevPage;
    public BaseUIButton Button_NextPage;
    public StagePage Page_Current;
    public StagePage Page_Temp;
    public DragableArea Area_Dragable;
    
    public GUITextDelegator GUIText_Paging;

    /// <summary>
    /// Read at both bring-in and dismiss to decide whether the drag-area listeners are added and
    /// removed.
    /// </summary>
    private bool m_isEnableSlide;

    /// <summary>
    /// Zone and stage numbers are 1-based, and 0 means nothing is chosen yet, which makes
    /// bringInStart pick a default. m_currentPageIndex is zero-based and equals the zone number
    /// minus one.
    /// </summary>
    private int m_selectedZoneNumber;
    private int m_selectedStageNumber;
    private int m_currentPageIndex;
    private int m_totalPageCount;

    /// <summary>
    /// Page_Temp's starting x for the running tween, either Screen.width or -Screen.width;
    /// onUpdatePaging offsets from it.
    /// </summary>
    private float m_tempBeginPosX;

    /// <summary>
    /// The last drag direction, LEFT or RIGHT, seen since the last finished drag. Empty means none,
    /// so a COMPLETE on its own does not turn the page.
    /// </summary>
    private string m_pagingEvent;

    /// <summary>
    /// The flag is read in bringInEnded and dismissStart, so a change takes effect at the next
    /// bring-in.
    /// </summary>
    public void SetEnableSlide(bool _isEnable) {
        m_isEnableSlide = _isEnable;
    }

    protected override void initialize() {
        base.initialize();

        m_isEnableSlide = true;

        m_selectedZoneNumber = 0;
        m_selectedStageNumber = 0;

        disableUIs();
    }
    protected override void bringInStart() {
        base.bringInStart();

        // There is one page per zone, so the next button is disabled on index count - 1.
        m_totalPageCount = DBManager.Instance.GetTotalZoneCount();

        // Defaults are chosen only while either number is still 0, so a stage picked in
        // onSelectedItem is kept when the panel reopens.
        if (m_selectedZoneNumber == 0 || m_selectedStageNumber == 0) {
            if (PreferenceManager.Instance.TutorialNumber == 1) {
                m_selectedZoneNumber = 1;
                m_selectedStageNumber = 2;
            }
            else {
                // Each negative last-played value falls back to the matching last-cleared value.
                m_selectedZoneNumber = UserDataManager.Instance.GetLastPlayZoneNumber();
                if (m_selectedZoneNumber < 0) {
                    m_selectedZoneNumber = UserDataManager.Instance.GetLastClearZoneNumber();
                }

                m_selectedStageNumber = UserDataManager.Instance.GetLastPlayStageNumber();
                if (m_selectedStageNumber < 0) {
                    m_selectedStageNumber = UserDataManager.Instance.GetLastClearStageNumber();
                }

                // If the chosen stage's star count has reached the number of its stage info
                // entries, the selection moves on. Stage 3 counts as the end of a zone. For
                // example, zone 2 stage 3 fully starred becomes zone 3 stage 1, but only if zone 3
                // has an ID above 0 and stage entries. Zone 2 stage 2 fully starred becomes stage
                // 3 if that stage has entries.
                if (UserDataManager.Instance.GetClearStageCount() > 0) {
                    if (UserDataManager.Instance.GetClearStageInfo(m_selectedZoneNumber, m_selectedStageNumber).StarCount >= DBManager.Instance.GetStageInfoList(m_selectedZoneNumber, m_selectedStageNumber).Count) {
                        if (m_selectedStageNumber == 3) {
                            if (DBManager.Instance.GetZoneInfoByNumber(m_selectedZoneNumber + 1).ID > 0 && DBManager.Instance.GetStageInfoList(m_selectedZoneNumber + 1, 1).Count > 0) {
                                m_selectedZoneNumber++;
                                m_selectedStageNumber = 1;
                            }
                        }
                        else {
                            if (DBManager.Instance.GetStageInfoList(m_selectedZoneNumber, m_selectedStageNumber + 1).Count > 0) {
                                m_selectedStageNumber++;
                            }
                        }
                    }
                }
            }
        }

        // Opens on the selected zone's page; for example zone 3 gives index 2.
        m_currentPageIndex = m_selectedZoneNumber - 1;
    }
    protected override void bringInEnded() {
        // Discards any drag direction left over from an earlier showing.
        m_pagingEvent = string.Empty;

        Page_Current.AddEventListener(SelveLin.BaseEvent.SELECTED, onSelectedItem);

        Button_PrevPage.AddEventListener(SelveLin.BaseEvent.SELECTED, onSelectedPagingButtons);
        Button_NextPage.AddEventListener(SelveLin.BaseEvent.SELECTED, onSelectedPagingButtons);

        if (m_isEnableSlide) {
            Area_Dragable.AddEventListener(SelveLin.BaseEvent.LEFT, onEventSlide);
            Area_Dragable.AddEventListener(SelveLin.BaseEvent.RIGHT, onEventSlide);
            Area_Dragable.AddEventListener(SelveLin.BaseEvent.COMPLETE, onEventSlide);
        }

        Area_Dragable.SetEnable(true);
        Page_Current.SetEnable(true);

        updatePage();

        base.bringInEnded();
    }
    protected override void dismissStart() {
        Page_Current.RemoveEventListener(SelveLin.BaseEvent.SELECTED, onSelectedItem);

        Button_PrevPage.RemoveEventListener(SelveLin.BaseEvent.SELECTED, onSelectedPagingButtons);
        Button_NextPage.RemoveEventListener(SelveLin.BaseEvent.SELECTED, onSelectedPagingButtons);

        if (m_isEnableSlide) {
            Area_Dragable.RemoveEventListener(SelveLin.BaseEvent.LEFT, onEventSlide);
            Area_Dragable.RemoveEventListener(SelveLin.BaseEvent.RIGHT, onEventSlide);
            Area_Dragable.RemoveEventListener(SelveLin.BaseEvent.COMPLETE, onEventSlide);
        }

        disableUIs();

        base.dismissStart();
    }

    /// <summary>
    /// Leaves the panel inert and hides the page counter; it runs from both initialize and
    /// dismissStart.
    /// </summary>
    private void disableUIs() {
        Button_PrevPage.SetEnable(false);
        Button_NextPage.SetEnable(false);
        Button_Close.SetEnable(false);
        Page_Current.SetEnable(false);
        Page_Temp.SetEnable(false);
        Area_Dragable.SetEnable(false);

        GUIText_Paging.SetVisible(false);
    }

    private void updatePage() {
        Button_PrevPage.SetEnable(true);
        Button_NextPage.SetEnable(true);

        // The previous button is disabled on the first page and the next button on the last; with
        // a single zone, both are disabled.
        if (m_currentPageIndex <= 0) {
            Button_PrevPage.SetEnable(false);
        }

        if (m_currentPageIndex >= m_totalPageCount - 1) {
            Button_NextPage.SetEnable(false);
        }

        // Parks Page_Temp just off the right edge so it stays out of view until the next page turn
        // repositions it.
        Vector3 tempVector = Page_Temp.transform.localPosition;
        tempVector.x = Screen.width;
        Page_Temp.transform.localPosition = tempVector;

        SelveLin.ZoneInfo zoneInfo = DBManager.Instance.GetZoneInfoByNumber(m_currentPageIndex + 1);
        
        // -1 highlights no stage; only the selected zone's page receives the selected stage
        // number.
        int selectedStageNumber = -1;
        if (m_selectedZoneNumber == m_currentPageIndex + 1) {
            selectedStageNumber = m_selectedStageNumber;
        }

        Page_Current.SetEnable(true);
        Page_Current.SetZoneInfo(zoneInfo, selectedStageNumber);

        // Zone IDs 1 to 6 map to their own titles, and any other ID keeps the Zone_1 title.
        SelveLin.LabelType zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_1;
        switch (zoneInfo.ID) {
            case 1:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_1;
                break;
            case 2:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_2;
                break;
            case 3:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_3;
                break;
            case 4:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_4;
                break;
            case 5:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_5;
                break;
            case 6:
                zoneLabelType = SelveLin.LabelType.Title_Stage_Zone_6;
                break;
        }

        m_labelTitle.SetLabelType(zoneLabelType);

        if (!GUIText_Paging.IsVisible()) {
            GUIText_Paging.SetVisible(true);
        }

        // For example, index 2 with 6 zones shows "3 / 6".
        GUIText_Paging.SetText((m_currentPageIndex + 1).ToString() + " / " + m_totalPageCount.ToString());
    }

    /// <summary>
    /// Callers change m_currentPageIndex before calling this. For "next" from index 0 to 1,
    /// outgoingZoneNumber is 1+1-1 = 1 and incomingZoneNumber is 2. So
    /// during the tween Page_Current shows the old zone sliding out and Page_Temp brings in the new
    /// one.
    /// </summary>
    private void paging(bool _isToNext) {
        // Both pages stay disabled during the slide so nothing can be selected; updatePage
        // re-enables Page_Current afterwards.
        Page_Current.SetEnable(false);
        Page_Temp.SetEnable(false);

        Vector3 tempVector = Page_Temp.transform.localPosition;

        // targetPosition is the tween's end value. -1 slides the pages left for the next zone,
        // with Page_Temp starting at +Screen.width. +1 slides them right for the previous zone,
        // with Page_Temp starting at -Screen.width.
        float targetPosition = 1.0f;
        m_tempBeginPosX = tempVector.x = Screen.width * -1;
        if (_isToNext) {
            targetPosition = -1.0f;
            m_tempBeginPosX = tempVector.x = Screen.width;
        }
        
        Page_Temp.transform.localPosition = tempVector;

        // For previous from index 2 to 1, this gives 1 + 1 + 1 = 3, so zone 3 stays on
        // Page_Current while it slides out.
        int outgoingZoneNumber = m_currentPageIndex + 1 + Mathf.FloorToInt(targetPosition);
        int incomingZoneNumber = m_currentPageIndex + 1;
        int outgoingSelectedStage = -1;
        int incomingSelectedStage = -1;

        // The two zone numbers differ, so at most one page gets the highlighted stage.
        if (incomingZoneNumber == m_selectedZoneNumber) {
            incomingSelectedStage = m_selectedStageNumber;
        }
        else if (outgoingZoneNumber == m_selectedZoneNumber) {
            outgoingSelectedStage = m_selectedStageNumber;
        }

        Page_Current.SetZoneInfo(DBManager.Instance.GetZoneInfoByNumber(outgoingZoneNumber), outgoingSelectedStage);
        Page_Temp.SetZoneInfo(DBManager.Instance.GetZoneInfoByNumber(incomingZoneNumber), incomingSelectedStage);

        // The duration shrinks with Page_Current's current offset. At rest x is 0 and the time is
        // 0.5s. With the page half off screen, tempFloat is ±0.5 and the time is 0.25s.
        float tempFloat = Mathf.Abs(Page_Current.transform.localPosition.x) / Screen.width * targetPosition;
        float tempTime = 0.5f - 0.5f * Mathf.Abs(tempFloat);

        SoundManager.Instance.PlayEffect("30134");

        Hashtable pagingHashTable = new Hashtable();
        pagingHashTable.Add("from", 0);
        pagingHashTable.Add("to", targetPosition);
        pagingHashTable.Add("time", tempTime);
        pagingHashTable.Add("easetype", iTween.EaseType.easeOutCubic);
        // iTween calls these by method name on this gameObject, so renaming either method would
        // stop it from being called.
        pagingHashTable.Add("onupdate", "onUpdatePaging");
        pagingHashTable.Add("oncomplete", "onCompletePaging");
        iTween.ValueTo(gameObject, pagingHashTable);
    }
    private void onUpdatePaging(float _value) {
        Vector3 tempVector = Page_Temp.transform.localPosition;
        // For next (0 to -1), Page_Temp moves from Screen.width to 0 while Page_Current moves from
        // 0 to -Screen.width.
        tempVector.x = m_tempBeginPosX + (Screen.width * _value);
        Page_Temp.transform.localPosition = tempVector;

        Vector3 currVector = Page_Current.transform.localPosition;
        currVector.x = (Screen.width * _value);
        Page_Current.transform.localPosition = currVector;
    }
    private void onCompletePaging() {
        Vector3 currVector = Page_Current.transform.localPosition;
        // Page_Current snaps back to the centre. updatePage then loads the incoming zone into it
        // and moves Page_Temp off screen, so the swap lands where Page_Temp had just stopped.
        currVector.x = 0;
        Page_Current.transform.localPosition = currVector;

        updatePage();
    }

    private void onSelectedPagingButtons(BaseEvent _event) {
        GameObject targetObj = _event.GetTarget();

        bool isPaging = false;
        bool isToNext = false;

        // The index changes only within bounds, so a press at the first or last page does nothing.
        if (targetObj == Button_PrevPage.gameObject) {
            if (m_currentPageIndex > 0) {
                m_currentPageIndex--;
                isPaging = true;
            }
        }
        else if (targetObj == Button_NextPage.gameObject) {
            if (m_currentPageIndex < m_totalPageCount - 1) {
                m_currentPageIndex++;
                isPaging = true;
                isToNext = true;
            }
        }

        if (isPaging) {
            paging(isToNext);
        }
    }

    private void onSelectedItem(BaseEvent _event) {
        // Selections count only while Page_Current rests at x 0, that is, not during a slide. The
        // selected value is a zero-based slot, so adding 1 gives the stage number, and negative
        // values are ignored.
        if (Page_Current.transform.localPosition.x == 0) {
            SelectionEvent selectionEvent = _event as SelectionEvent;
            if (selectionEvent.GetSelectedValue() >= 0) {
                m_selectedZoneNumber = m_currentPageIndex + 1;
                m_selectedStageNumber = selectionEvent.GetSelectedValue() + 1;

                // The chosen zone and stage are stored in WorldMapGUIManager before SELECTED is
                // dispatched to this panel's listeners.
                WorldMapGUIManager.Instance.SetSelectedZoneAndStage(m_selectedZoneNumber, m_selectedStageNumber);

                DispatchEvent(new BaseEvent(SelveLin.BaseEvent.SELECTED));
            }
        }
    }

    private void onEventSlide(BaseEvent _event) {
        string eventType = _event.GetEventType();

        bool isPaging = false;

        switch (eventType) {
            case SelveLin.BaseEvent.LEFT:
            case SelveLin.BaseEvent.RIGHT:
                // A direction is remembered until the drag completes; repeated LEFT and RIGHT
                // events overwrite it, so the last one wins.
                m_pagingEvent = eventType;
                break;
            case SelveLin.BaseEvent.COMPLETE:
                if (m_pagingEvent != string.Empty) {
                    isPaging = true;
                }
                break;
        }

        if (isPaging) {
            // A RIGHT drag goes to the previous zone and a LEFT drag to the next, so paging gets
            // isToNext true for LEFT. At either edge isPaging is cleared and no slide plays.
            if (m_pagingEvent == SelveLin.BaseEvent.RIGHT && m_currentPageIndex > 0) {
                    m_currentPageIndex--;
            }
            else if (m_pagingEvent == SelveLin.BaseEvent.LEFT && m_currentPageIndex < m_totalPageCount - 1) {
                    m_currentPageIndex++;
            }else{
				isPaging = false;
            }
			
			if(isPaging){
            	paging(m_pagingEvent == SelveLin.BaseEvent.LEFT);
			}
            // The direction is cleared after every completed drag, whether or not the page turned.
            m_pagingEvent = string.Empty;
        }
    }
}
