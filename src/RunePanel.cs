/*
 * Runs a rune inventory screen. The left side shows the selected character's worn rune with its
 * options. The right side shows a 12-slot grid filtered by one of eight arrange tabs, paged by
 * buttons or by dragging. The fields m_isImproving, m_isEncyclopedia, m_currentPageIndex and
 * m_selectedItemButtonIndex decide what updateUIs draws, and most handlers change them and then
 * call updateUIs, which first hides everything through disableUIs and then rebuilds. Inner panels
 * (details, improve, upgrade, encyclopedia, result, message popup) get listeners when opened, and
 * their close handlers remove those listeners before chaining to the next panel. Equip, release,
 * extract, improve and upgrade are sent through WebManager, and the matching completion handler
 * checks the result, updates UserDataManager and opens a result or popup panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class RunePanel : BasePanel
{

	#region MonoBehaviour Field : Tweak
    /// <summary>
    /// Slots per page. The loops in updateUIs and disableRightUIs run to this count over
    /// RadioButton_ItemList, Image_RuneIconList, Image_SlotList and Image_HighLightList, so each of
    /// those arrays needs at least 12 entries.
    /// </summary>
    private const int ITEM_COUNT_PER_PAGE = 12;
    /// <summary>
    /// In encyclopedia mode each rune ID takes this many consecutive slots, one per grade (C, B,
    /// A), so slot counts and indices are multiplied or divided by 3.
    /// </summary>
    private const int GRADE_TYPE_COUNT    = 3;
    #endregion

    #region MonoBehaviour Field : Editor
    // Common
    public DragableArea     Area_Dragable;

    public UIRadioButtonGroup TabGroup_ArrangeButtons;
    /// <summary>
    /// updateUIs pushes m_selectedArrangeButtonIndex into this group so the highlighted bar follows
    /// the active filter.
    /// </summary>
    public UIRadioButtonGroup TabGroup_ArrangeButtonBars;
    /// <summary>
    /// Receives m_selectedItemButtonIndex from updateUIs, which is -1 when no slot should appear
    /// selected.
    /// </summary>
    public UIRadioButtonGroup TabGroup_RuneButtons;        
    
    /// <summary>
    /// Per-slot backgrounds, all reactivated on every updateUIs pass after disableUIs hides them.
    /// </summary>
    public GameObject[]        Image_SlotList;
    
    public SimpleSprite        Image_BorderLine;    
    /// <summary>
    /// One tag per character, indexed by the character's index minus one. updateUIs moves a tag
    /// onto the slot holding the rune that character wears.
    /// </summary>
    public SimpleSprite[]      Image_TagList;    
    /// <summary>
    /// Per-slot highlight for new runes, blinked by the highLight tween pair.
    /// </summary>
    public SimpleSprite[]      Image_HighLightList;    
    
    public RuneImage         Image_SelectedRuneIcon;
    /// <summary>
    /// Per-slot rune icons, parallel to RadioButton_ItemList by index.
    /// </summary>
    public RuneImage[]       Image_RuneIconList;
    
    public BaseUIButton Button_PrevPage;
    public BaseUIButton Button_NextPage;
    public BaseUIButton Button_PrevCharacter;
    public BaseUIButton Button_NextCharacter;
    public BaseUIButton Button_CharacterInfo;    
    public BaseUIButton Button_Improve;   
    public BaseUIButton Button_Upgrade;
    public BaseUIButton Button_Release;
    public BaseUIButton Button_RuneEncyclopedia;
    
    
    /// <summary>
    /// The 12 grid buttons. onSelectedItemButtons finds the pressed one by comparing event targets
    /// against this array.
    /// </summary>
    public BaseUIButton[] RadioButton_ItemList;
    /// <summary>
    /// Arrange tabs. Index i maps to a rune type through getSelectedArrangeType.
    /// </summary>
    public BaseUIButton[] RadioButton_ArrangeList;
    
    public GUITextDelegator GUIText_SelectedRuneRefineLevel;
    
    public GUITextDelegator GUIText_CharacterName;
    public GUITextDelegator GUIText_RuneName;
    public GUITextDelegator GUIText_RuneOption;
    public GUITextDelegator GUIText_RuneSubOption;
    public GUITextDelegator GUIText_RetentionCount;
    public GUITextDelegator GUIText_Page;
    /// <summary>
    /// Eight tab captions filled once in initialize, in the same order as the cases of
    /// getSelectedArrangeType.
    /// </summary>
    public GUITextDelegator[] GUIText_ArrangeLabelList;
    /// <summary>
    /// Per-slot refine level captions. updateUIs indexes a 12-entry list by this array's index, so
    /// it must not hold more than 12 entries.
    /// </summary>
    public GUITextDelegator[] GUIText_RuneRefineLevelList;    
    
    public RuneDetailsInfoPanel Panel_RuneDetailsInfo;
    public RuneImprovePanel     Panel_RuneImprove;
    public RuneUpgradePanel     Panel_RuneUpgrade;    
    public RuneEncyclopediaPanel Panel_RuneEncyclopedia;    
    
    public RuneResultPanel      Panel_Result;
    /// <summary>
    /// Both popups are reassigned by scene lookup in initialize, so their inspector values are
    /// replaced.
    /// </summary>
    public MessagePopupPanel    Panel_MessagePopup;
    public DataLoadingPanel       Panel_DataLoading;
    #endregion
    
    #region MonoBehaviour Field : Private
    // Common
    private bool m_isEnableSlide;
    /// <summary>
    /// True while the improve panel is open. In that mode worn runes and the rune being improved
    /// are dimmed and made unselectable, and the left texts stay hidden.
    /// </summary>
    private bool m_isImproving;
    /// <summary>
    /// Stores the equip flag passed to transferRuneEquipOrRelease so
    /// onCompleteTransferRuneEquipInfo can tell an equip from a release.
    /// </summary>
    private bool m_isEquip;
    /// <summary>
    /// True while the encyclopedia panel is open. The grid then lists every database rune of the
    /// tab in three grades instead of the user's runes.
    /// </summary>
    private bool m_isEncyclopedia;

    /// <summary>
    /// Active tab, 0 to 7. Changing it resets the page and the selection in
    /// onSelectedArrangeButtons.
    /// </summary>
    private int  m_selectedArrangeButtonIndex;
    /// <summary>
    /// Selected slot on the current page, or -1 for none. Handlers add m_currentPageIndex * 12 to
    /// get the index into the user's rune list for the tab.
    /// </summary>
    private int  m_selectedItemButtonIndex;
    /// <summary>
    /// Zero-based page, clamped into [0, m_totalPageCount - 1] by updateUIs.
    /// </summary>
    private int  m_currentPageIndex;
    private int  m_totalPageCount;
    /// <summary>
    /// Consecutive failed improve attempts, sent with every improve and upgrade request. It resets
    /// on success or when the improve panel opens with its reset flag true.
    /// </summary>
    private int  m_failedRefineCount;
    
    /// <summary>
    /// Drag direction ("left" or "right") stored until the drag area reports "complete", or empty
    /// when no drag is pending.
    /// </summary>
    private string m_pagingEvent;
    
    /// <summary>
    /// Character whose worn rune fills the left side and whom equip and release requests target.
    /// </summary>
    private SelveLin.CharacterName    m_selectedCharacterName;
    #endregion
    
    #region MonoBehaviour Field : Static
    /// <summary>
    /// Tab caption tint for the active tab. Inactive captions and the empty sub-option text use the
    /// greyer color below.
    /// </summary>
    private static Color    SELECTED_TAB_COLOR   = new Color(1f, 1f, 1f, 1f);
    private static Color    UNSELECTED_TAB_COLOR = new Color(0.7f, 0.7f, 0.7f, 1f);    
    #endregion
    
    #region MonoBehaviour Functions
    /// <summary>
    /// Resets state, locates the shared popups, closes all inner panels, fills tab captions and
    /// hides the whole UI before the first bring-in.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();
        
        //-.Load Data
        m_isEquip            = false;
        // Dragging stays enabled for the whole lifetime of this panel, since nothing shown sets it
        // back to false.
        m_isEnableSlide      = true;
        m_selectedArrangeButtonIndex = 0;
        // -1 makes the first updateUIs pick the slot of the character's worn rune.
        m_selectedItemButtonIndex    = -1;
        m_currentPageIndex = 0;
        m_totalPageCount = 0;
        
        m_pagingEvent = string.Empty;
        
        // Found by object name in the scene. If either object is missing, GameObject.Find returns
        // null and GetComponent throws.
        Panel_MessagePopup       = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
        Panel_DataLoading          = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();
        
        //-.Initialize Panels
        Panel_RuneDetailsInfo.Dismiss();
        // Closing every inner panel here makes sure only the grid is visible when the panel first
        // appears.
        Panel_RuneImprove.Dismiss();
        Panel_RuneUpgrade.Dismiss();
        Panel_RuneEncyclopedia.Dismiss();
        Panel_Result.Dismiss();
        
        //-.Texts
        GUIText_ArrangeLabelList[0].SetText(StringManager.Instance.GetData(194));    
        // Caption text comes from StringManager by numeric ID, one per tab.
        GUIText_ArrangeLabelList[1].SetText(StringManager.Instance.GetData(195));    
        GUIText_ArrangeLabelList[2].SetText(StringManager.Instance.GetData(196));    
        GUIText_ArrangeLabelList[3].SetText(StringManager.Instance.GetData(197));    
        GUIText_ArrangeLabelList[4].SetText(StringManager.Instance.GetData(198));    
        GUIText_ArrangeLabelList[5].SetText(StringManager.Instance.GetData(199));    
        GUIText_ArrangeLabelList[6].SetText(StringManager.Instance.GetData(200));    
        GUIText_ArrangeLabelList[7].SetText(StringManager.Instance.GetData(201));        

        //-.Disable UIs
        disableUIs();   
    }
    
    protected override void bringInStart()
    {
        base.bringInStart();
        
		// Page count is recomputed only when there are new runes or none has been computed yet.
		// For example 25 runes give Floor(25/12) = 2 plus 1 for the remainder, so 3 pages, while
		// 24 runes give exactly 2. updateUIs recomputes it again for the active tab.
		if(UserDataManager.Instance.HasNewRune() || m_totalPageCount < 1){
	        int totalRuneCount = UserDataManager.Instance.GetUserRuneCount(SelveLin.RuneType.None);
	        m_totalPageCount  = Mathf.FloorToInt(totalRuneCount / (float)ITEM_COUNT_PER_PAGE);
	        
	        if(totalRuneCount % ITEM_COUNT_PER_PAGE > 0)
	        {
	            m_totalPageCount ++;
	        }
		}
        
        // Each bring-in starts on whatever character user data reports as selected.
        m_selectedCharacterName = UserDataManager.Instance.GetSelectedCharacterName();
        // Cleared so updateUIs reselects the worn rune's slot for this character.
        m_selectedItemButtonIndex = -1;
        
        m_isImproving = false;
        m_isEncyclopedia = false;
        
        // Listeners are added on every bring-in, and dismissStart removes the item, button, paging
        // and drag ones, so these two steps must stay paired to avoid double handlers.
        for ( int i = 0; i < RadioButton_ItemList.Length; ++i )
        {
            RadioButton_ItemList[i].AddEventListener("selected", onSelectedItemButtons);
        }
        
        // Tab listeners are added here on each bring-in.
        for ( int i = 0; i < RadioButton_ArrangeList.Length; ++i )
        {
            RadioButton_ArrangeList[i].AddEventListener("selected", onSelectedArrangeButtons);
        }
        
        // All five action buttons share onSelectedButtons, which tells them apart by event target.
        Button_CharacterInfo.AddEventListener("selected", onSelectedButtons);
        Button_RuneEncyclopedia.AddEventListener("selected", onSelectedButtons);
        Button_Improve.AddEventListener("selected", onSelectedButtons);
        Button_Release.AddEventListener("selected", onSelectedButtons);
        Button_Upgrade.AddEventListener("selected", onSelectedButtons);
        
        Button_PrevCharacter.AddEventListener("selected", onSelectedCharacterSelectButtons);
        Button_NextCharacter.AddEventListener("selected", onSelectedCharacterSelectButtons);        
        
        Button_PrevPage.AddEventListener("selected", onSelectedPagingButtons);
        Button_NextPage.AddEventListener("selected", onSelectedPagingButtons);
        
        // All three drag events go to one handler. "left" and "right" only record the direction,
        // and "complete" applies the page change.
        Area_Dragable.AddEventListener("left", onEventSlide);
        Area_Dragable.AddEventListener("right", onEventSlide);
        Area_Dragable.AddEventListener("complete", onEventSlide);
    }
    
    /// <summary>
    /// Rebuilds the whole UI once the bring-in animation ends.
    /// </summary>
    protected override void bringInEnded()
    {
        //-.Update Top UI
        updateUIs();
        
        // updateUIs enables this button only when not improving. Here it is forced on after the
        // rebuild.
        Button_RuneEncyclopedia.SetEnable(true);
        
        // Call super.
        base.bringInEnded();
    }
    
    /// <summary>
    /// Mirrors bringInStart: it detaches listeners, closes inner panels, hides the UI and clears
    /// the new-rune marks before the base dismiss runs.
    /// </summary>
    protected override void dismissStart()
    {
        // Must match the AddEventListener calls in bringInStart with the same delegate, or the
        // removal finds nothing to remove.
        for ( int i = 0; i < RadioButton_ItemList.Length; ++i )
        {
            RadioButton_ItemList[i].RemoveEventListener("selected", onSelectedItemButtons);
        }
        
        Button_CharacterInfo.RemoveEventListener("selected", onSelectedButtons);
        Button_RuneEncyclopedia.RemoveEventListener("selected", onSelectedButtons);
        Button_Improve.RemoveEventListener("selected", onSelectedButtons);
        Button_Release.RemoveEventListener("selected", onSelectedButtons);
        Button_Upgrade.RemoveEventListener("selected", onSelectedButtons);
        
        Button_PrevCharacter.RemoveEventListener("selected", onSelectedCharacterSelectButtons);
        Button_NextCharacter.RemoveEventListener("selected", onSelectedCharacterSelectButtons);        
        
        Button_PrevPage.RemoveEventListener("selected", onSelectedPagingButtons);
        Button_NextPage.RemoveEventListener("selected", onSelectedPagingButtons);
        
        Area_Dragable.RemoveEventListener("left", onEventSlide);
        Area_Dragable.RemoveEventListener("right", onEventSlide);
        Area_Dragable.RemoveEventListener("complete", onEventSlide);

        //-.Dismiss Panels
        Panel_RuneDetailsInfo.Dismiss();
        // Inner panels are closed so a later bring-in does not find one still open over the grid.
        Panel_RuneImprove.Dismiss();
        Panel_RuneUpgrade.Dismiss();
        Panel_RuneEncyclopedia.Dismiss();
        Panel_Result.Dismiss();
        
        //-.Disable UIs
        disableUIs();
        
        //-.Uncheck new runes
        UserDataManager.Instance.UncheckNewRunes();
        
        // Call super.
        base.dismissStart();
    }
    #endregion

    #region User-Defined Functions : UI Managements
    /// <summary>
    /// Hides or disables every widget. updateUIs calls it first, so each rebuild starts from a
    /// blank state and only turns back on what applies.
    /// </summary>
    private void disableUIs()
    {
        // Hide
        Image_BorderLine.gameObject.SetActive(false);
        // The worn-rune icon and its frame stay hidden unless updateUIs finds a worn rune.
        Image_SelectedRuneIcon.gameObject.SetActive(false);
        
        for ( int i = 0; i < Image_TagList.Length; ++i )
        {
            Image_TagList[i].gameObject.SetActive(false);
        }
        
        for ( int i = 0; i < Image_HighLightList.Length; ++i )
        {
            Image_HighLightList[i].gameObject.SetActive(false);
        }
        
        for ( int i = 0; i < Image_RuneIconList.Length; ++i )
        {
            Image_RuneIconList[i].gameObject.SetActive(false);
        }
        
        for ( int i = 0; i < Image_SlotList.Length; ++i )
        {
            Image_SlotList[i].SetActive(false);
        }
        
        // Paging and character buttons are disabled here, and updateUIs later enables them by page
        // count and character count.
        Button_PrevPage.SetEnable(false);
        Button_NextPage.SetEnable(false);
        
        Button_PrevCharacter.SetEnable(false);
        Button_NextCharacter.SetEnable(false);
        
        Button_CharacterInfo.SetEnable(false);
        Button_Improve.SetEnable(false);
        Button_Upgrade.SetEnable(false);
        Button_Release.SetEnable(false);
        Button_RuneEncyclopedia.SetEnable(false);
        
        Button_CharacterInfo.SetVisible(false);
        Button_Improve.SetVisible(false);
        Button_Upgrade.SetVisible(false);
        Button_Release.SetVisible(false);
        
        GUIText_SelectedRuneRefineLevel.SetVisible(false);
        GUIText_CharacterName.SetVisible(false);
        GUIText_RuneName.SetVisible(false);
        GUIText_RuneOption.SetVisible(false);
        GUIText_RuneSubOption.SetVisible(false);
        GUIText_RetentionCount.SetVisible(false);
        GUIText_Page.SetVisible(false);
        
        for ( int i = 0; i < GUIText_ArrangeLabelList.Length; ++i )
        {
            GUIText_ArrangeLabelList[i].SetVisible(false);
        }
        
        for ( int i = 0; i < GUIText_RuneRefineLevelList.Length; ++i )
        {
            GUIText_RuneRefineLevelList[i].SetVisible(false);
        }
    }

    /// <summary>
    /// Locks the grid side while an inner panel is open: slots, tabs, dragging, paging, character
    /// switching and the action buttons.
    /// </summary>
    private void disableRightUIs()
    {
        //Radio Buttons
        for ( int i = 0; i < ITEM_COUNT_PER_PAGE; ++i )
        {
            // Indexes both arrays up to 12, so each must have at least that many entries.
            RadioButton_ItemList[i].SetEnable(false);
            Image_RuneIconList[i].gameObject.SetActive(false);
        }
        
        // updateUIs turns every tab back on when it runs.
        for ( int i = 0; i < RadioButton_ArrangeList.Length; ++i )
        {
            RadioButton_ArrangeList[i].SetEnable(false);
        }
            
        //Labels
        for ( int i = 0; i < GUIText_ArrangeLabelList.Length; ++i )
        {
            GUIText_ArrangeLabelList[i].SetVisible(false);
        }
        
        //-.Slidable Area
        Area_Dragable.SetEnable(false);       
    
        //Texts
        GUIText_Page.SetVisible(false);
        GUIText_RetentionCount.SetVisible(false);
        
        for ( int i = 0; i < GUIText_RuneRefineLevelList.Length; ++i )
        {
            GUIText_RuneRefineLevelList[i].SetVisible(false);
        }
        
        //Buttons
        Button_RuneEncyclopedia.SetEnable(false);
        Button_Improve.SetEnable(false);
        Button_Upgrade.SetEnable(false);
        
        Button_PrevPage.SetEnable(false);
        Button_NextPage.SetEnable(false);
        
        Button_PrevCharacter.SetEnable(false);
        Button_NextCharacter.SetEnable(false);
        
        Button_Release.SetEnable(false);
    }
    
    /// <summary>
    /// Locks the left side: action and character buttons, plus all worn-rune texts. It is called
    /// after updateUIs whenever a panel opens, so the rebuild does not re-enable them.
    /// </summary>
    private void disableLeftUIs()
    {       
        //Buttons
        Button_Improve.SetEnable(false);
        // Upgrade and improve are disabled here regardless of the worn rune's refine state.
        Button_Upgrade.SetEnable(false);
        
        Button_PrevCharacter.SetEnable(false);
        Button_NextCharacter.SetEnable(false);
        
        Button_Release.SetEnable(false);
        Button_RuneEncyclopedia.SetEnable(false);
        
        //Texts
        GUIText_CharacterName.SetVisible(false);
        GUIText_RuneName.SetVisible(false);
        GUIText_RuneOption.SetVisible(false);
        GUIText_RuneSubOption.SetVisible(false);
        GUIText_SelectedRuneRefineLevel.SetVisible(false);
    }
    
    /// <summary>
    /// Rebuilds the entire screen from the current fields and user data. The steps are: left texts
    /// for the worn rune, page count and clamping, the retention caption, the 12 grid slots, the
    /// button enable rules, and finally pushing the texts to the labels.
    /// </summary>
    private void updateUIs()
    {
        // Update Common
        disableUIs();
        
        // The encyclopedia button stays usable unless an improve session is open.
        Button_RuneEncyclopedia.SetEnable(!m_isImproving);
        
        // Set when the worn rune has reached its database maximum refine level. It switches the
        // left side between the improve and upgrade buttons.
        bool isMaxRefine = false;
        
        //-.Slider
        Area_Dragable.SetEnable(m_isEnableSlide);
        
        //-.Content
        StringBuilder selectedRuneRefineLevel       = new StringBuilder();
        // Every text is built first and assigned at the end, so a text that stays empty hides its
        // label.
        StringBuilder characterName                 = new StringBuilder();
        StringBuilder runeName                      = new StringBuilder();
        StringBuilder runeOption                    = new StringBuilder();
        StringBuilder runeSubOption                 = new StringBuilder();
        StringBuilder retentionCount                = new StringBuilder();
        StringBuilder page                          = new StringBuilder();
        
        // Gets one entry per grid slot, empty for empty slots. Read later by index for the refine
        // level captions.
        List<StringBuilder> listRuneRefineLevelText = new List<StringBuilder>();
        
        // Character caption format is "Lv.<refine level> <database name>".
        characterName.Append("Lv.");
        
        // Assumes user data holds info for m_selectedCharacterName.
        SelveLin.UserCharInfo userCharInfo = UserDataManager.Instance.GetUserCharacterInfoByName(m_selectedCharacterName);
        
        characterName.Append(userCharInfo.RefineLevel.ToString());
        
        characterName.Append(" ");
        
        // The database character lookup takes the index from CharacterUtility, not the enum value
        // itself.
        characterName.Append(DBManager.Instance.GetCharInfoByID(CharacterUtility.ConvertCharacterNameToIndex(m_selectedCharacterName)).Name);

        
        // The character's worn rune. An ID of 0 or less means nothing is worn.
        SelveLin.UserRuneInfo wearingRuneInfo = UserDataManager.Instance.GetWearingRuneInfoByCharacter(m_selectedCharacterName);
        
        // The left rune texts are only built outside encyclopedia mode.
        if(m_isEncyclopedia == false)
        {  
            // An ID above zero means a rune is worn.
            if(wearingRuneInfo.ID > 0)
            {
                Image_SelectedRuneIcon.gameObject.SetActive(true);
                // Icon shows the worn rune's ID with its own grade.
                Image_SelectedRuneIcon.SetRuneInfo(wearingRuneInfo.ID, wearingRuneInfo.Grade);                

                Image_BorderLine.gameObject.SetActive(true);
                
                // Database record for the worn rune, giving its name, options and maximum refine
                // level.
                SelveLin.RuneInfo    runeInfo             = DBManager.Instance.GetRuneInfoByID(wearingRuneInfo.ID);
                
                // Exact equality with the database maximum. A rune at refine 5 with a maximum of 5
                // shows upgrade instead of improve.
                if(wearingRuneInfo.RefineLevel == runeInfo.MaxRefineLevel)
                {
                    isMaxRefine = true;
                }
                
                // Only filled when a rune is worn, so the refine badge on the left hides
                // otherwise.
                selectedRuneRefineLevel.Append(wearingRuneInfo.RefineLevel.ToString());
                
                // Builds "<grade>. <name> Lv.<refine>", with the grade written by its enum name.
                runeName.Append(wearingRuneInfo.Grade);
                runeName.Append(". ");
                runeName.Append(runeInfo.Name);
                runeName.Append(" Lv.");
                runeName.Append(wearingRuneInfo.RefineLevel.ToString());

                // Zeroed defaults, so a sub-option ID of 0 means the rune has none.
                SelveLin.OptionValueInfo optionValueInfo    = new SelveLin.OptionValueInfo(0, 0f, 0f, 0f);
                SelveLin.OptionValueInfo subOptionValueInfo = new SelveLin.OptionValueInfo(0, 0f, 0f, 0f);
                
                // Only the first sub-option is shown.
                if(wearingRuneInfo.SubOptionInfoList.Count > 0)
                {
                    subOptionValueInfo = wearingRuneInfo.SubOptionInfoList[0];
                }
                
                // Copies the option dictionary's values and uses the first one as the main option.
                // optionInfoList[0] throws if the rune has no options.
                List<SelveLin.OptionValueInfo> optionInfoList = new List<SelveLin.OptionValueInfo>();
                
                foreach(KeyValuePair<int, SelveLin.OptionValueInfo> pair in runeInfo.OptionList)
                {                    
                    optionInfoList.Add(pair.Value);
                }
                
                // The main option comes from the database record, not from the user rune.
                optionValueInfo = optionInfoList[0];               
                
                // Scales the option's base value by the worn rune's ID, grade and refine level.
                float value = OptionUtility.GetBaseValueByRuneGrade(wearingRuneInfo.ID, 
                                                                    optionValueInfo.Value, 
                                                                    wearingRuneInfo.Grade,
                                                                    wearingRuneInfo.RefineLevel);
                
                SelveLin.RuneGrade grade = wearingRuneInfo.Grade;
                int refineLevel = wearingRuneInfo.RefineLevel;
                
                // The per-level increase is looked up by grade in OptionIncreaseValueList, so that
                // dictionary needs an entry for every grade a worn rune can have.
                runeOption.Append(OptionUtility.CreateOptionDescriptionForRune(optionValueInfo.ID, 
                                                                               value, 
                                                                               refineLevel, 
                                                                               runeInfo.OptionIncreaseValueList[grade], 
                                                                               0));

                // A present sub-option is drawn in black, and a missing one is greyed with
                // placeholder text.
                if(subOptionValueInfo.ID > 0)
                {
                    GUIText_RuneSubOption.SetColor(Color.black);
                    
                    runeSubOption.Append(OptionUtility.CreateOptionDescriptionForRune(subOptionValueInfo.ID, subOptionValueInfo.Value, 1, 0f, 0));
                }                
                else
                {
                    // The unselected tab color is reused as the dimmed text color.
                    GUIText_RuneSubOption.SetColor(UNSELECTED_TAB_COLOR);
                    
                    // 룬 하단 옵션 보조문구                    
                    runeSubOption.Append(StringManager.Instance.GetData(203));
                }
            }
            else
            {               
                // "표시 룬 없음" 문구
                runeName.Append(StringManager.Instance.GetData(202)); 
            }        
            
            // Sorting happens before the index-based lookups below, so slot positions and
            // GetUserRuneInfoByIndex refer to the same order.
            UserDataManager.Instance.SortingUserRuneInfoList();
        }
        
        // Left bar
        SelveLin.RuneType checkRuneType = getSelectedArrangeType();
        // Every tab caption is shown, and only the active one gets the bright tint.
        for ( int i = 0; i < GUIText_ArrangeLabelList.Length; ++i )
        {
            GUIText_ArrangeLabelList[i].SetVisible(true);
            
            if ( i == m_selectedArrangeButtonIndex )
            {
                GUIText_ArrangeLabelList[i].SetColor(SELECTED_TAB_COLOR);
            }
            else 
            {
                GUIText_ArrangeLabelList[i].SetColor(UNSELECTED_TAB_COLOR);
            }
        }
        
        // Number of items in the active tab, which drives page count and slot filling.
        int userRuneCountByType = 0;
        
        // Encyclopedia mode counts database entries, not owned runes.
        if(m_isEncyclopedia == true)
        {
            // Each database ID fills three slots. Five IDs of a type give 15 slots, which is 2
            // pages.
            userRuneCountByType = DBManager.Instance.GetRuneIDListByRuneType(getSelectedArrangeType()).Count * GRADE_TYPE_COUNT;
        }
        else
        {
            userRuneCountByType = UserDataManager.Instance.GetUserRuneCount(checkRuneType);
        }
        
        // Whole pages first. A remainder adds one page, and an empty list still counts as one page
        // so the label never reads "1 / 0". For example 0 items give 1 page, 12 give 1, and 13
        // give 2.
        m_totalPageCount  = Mathf.FloorToInt(userRuneCountByType / (float)ITEM_COUNT_PER_PAGE);
        
        // The zero check also keeps m_totalPageCount at least 1, so the clamp below cannot leave
        // the index at -1.
        if(userRuneCountByType % ITEM_COUNT_PER_PAGE > 0 || userRuneCountByType == 0)
        {
            m_totalPageCount ++;
        }
        
        // Clamps after the count shrinks. If 13 runes drop to 12 while on page index 1, the index
        // becomes 0.
        if(m_currentPageIndex >= m_totalPageCount)
        {
            m_currentPageIndex = m_totalPageCount - 1;
        }
        
        // Guards against a negative index.
        if(m_currentPageIndex < 0)
        {
            m_currentPageIndex = 0;
        }
        
        // Chosen per mode below and applied after the text is set.
        Color retentionCountColor = new Color();
        
        // Improve and encyclopedia modes show a fixed caption. Normal mode shows the owned count
        // for the tab.
        if(m_isImproving)
        {
            // rune retention count text
            retentionCount.Append(StringManager.Instance.GetData(204));
            retentionCountColor = Color.black;
        }
        else if(m_isEncyclopedia)
        {
            retentionCount.Append(StringManager.Instance.GetData(205));
            retentionCountColor = Color.black;
        }
        else
        {
            // rune retention count text
            retentionCount.Append(StringManager.Instance.GetData(191));
            retentionCount.Append(" (");
            
            // Two-digit padding, so 7 becomes "07". Counts of 100 or more print in full.
            retentionCount.Append(string.Format("{0:00}",userRuneCountByType));
            
            retentionCount.Append(" / ");
            
            // For the all-types tab the denominator is a fixed 99. Other tabs use the total owned
            // across all types, for example "05 / 23".
            if(getSelectedArrangeType() == SelveLin.RuneType.None)
            {
                // The literal 99 is printed as text, not read from any setting.
                retentionCount.Append(99.ToString());
            }
            else
            {
                retentionCount.Append(string.Format("{0:00}", UserDataManager.Instance.GetUserRuneCount(SelveLin.RuneType.None)));
            }
            
            retentionCount.Append(")");
            
            retentionCountColor = Color.white;
        }
        
        //-Rune Paging           
        page.Append((m_currentPageIndex + 1).ToString());
        // Page label is one-based. Index 0 of 3 pages reads "1 / 3".
        page.Append(" / ");
        page.Append(m_totalPageCount.ToString());
        
        // Init selected item index.
        if(m_isEncyclopedia == false && m_selectedItemButtonIndex == -1)
        {
            // With no slot chosen, the worn rune's index in the active tab's list is used.
            m_selectedItemButtonIndex = UserDataManager.Instance.GetUserRuneIndexByCharacter(m_selectedCharacterName, getSelectedArrangeType());
            
            // The chosen index is kept only if it falls inside the current page's range. Page 1
            // covers 12 to 23, so 25 is dropped to -1.
            if(m_selectedItemButtonIndex < (m_currentPageIndex * ITEM_COUNT_PER_PAGE) || 
                m_selectedItemButtonIndex >= ((m_currentPageIndex + 1) * ITEM_COUNT_PER_PAGE))
            {
                m_selectedItemButtonIndex = -1;
            }
        }
        
        // Database IDs for the active tab, used by encyclopedia mode.
        List<int> runeList = DBManager.Instance.GetRuneIDListByRuneType(getSelectedArrangeType());
        // Sorted ascending, so the encyclopedia grid lists IDs in numeric order.
        runeList.Sort();
        // Update Layout by content.
        for ( int i = 0; i < ITEM_COUNT_PER_PAGE; ++i )
        {
            // Per-slot defaults describe an empty, disabled slot with a grade C placeholder and
            // full opacity.
            bool isEnable = false;
            bool isVisible = false;
            int  runeID    = 0;
            SelveLin.RuneGrade runeGrade = SelveLin.RuneGrade.C;
            Color runeColor = new Color(1, 1, 1, 1);
            StringBuilder runeRefineLevel = new StringBuilder();
            
            // Absolute position in the list. Page 2, slot 5 gives 2 * 12 + 5 = 29.
            int runeSeq = m_currentPageIndex * ITEM_COUNT_PER_PAGE + i;
            
            // 도감이면 전부 띄운다.
            if(m_isEncyclopedia)
            {
                // Position 29 gives keyIndex 29 / 3 = 9 and offset 29 % 3 = 2, which is grade A of
                // the tenth ID.
                int keyIndex     = runeSeq/ GRADE_TYPE_COUNT;
                int runeOffset   = runeSeq % GRADE_TYPE_COUNT;
                
                // Positions past the last ID stay empty.
                if(keyIndex < runeList.Count)
                {
                    runeID = runeList[keyIndex];
                    
                    switch (runeOffset) // 나머지가 0은 c, 1은 b, 2는 a
                    {
                        case 0:
                            runeGrade = SelveLin.RuneGrade.C;
                            break;
                        case 1:
                            runeGrade = SelveLin.RuneGrade.B;
                            break;
                        case 2:
                            runeGrade = SelveLin.RuneGrade.A;
                            break;
                    }
                    
                    isVisible = true;
                    isEnable  = true;
                    
                    // Grades the user owns none of are drawn at 0.55 alpha but stay selectable.
                    if(UserDataManager.Instance.GetUserRuneCountByID(runeID, runeGrade) == 0)
                    {
                        runeColor.a = 0.55f;
                    }
                }
            }
            else if(userRuneCountByType > 0 && userRuneCountByType > runeSeq)
            {
                // Slots that have a rune are visible and start enabled. Later rules may disable
                // them.
                isVisible  = true;
                isEnable   = true;
                
                // Looked up by index within the active type, matching the sort done above.
                SelveLin.UserRuneInfo userRuneInfo = UserDataManager.Instance.GetUserRuneInfoByIndex(runeSeq, checkRuneType);
                
                // The refine caption is filled only when the grade enum value is above zero.
                if(userRuneInfo.Grade > 0)
                {
                    runeRefineLevel.Append(userRuneInfo.RefineLevel.ToString());
                }
                
                // New runes blink only after the tutorial is complete.
                if(UserDataManager.Instance.IsCompleteTutorial() && userRuneInfo.IsNew)
                {
                    highLightTurnOnAlarmImage(Image_HighLightList[i].gameObject);
                }
                
                // The icon uses the user rune's own grade.
                runeGrade = userRuneInfo.Grade;
                
                // This is the rune's server sequence number, not its list position, and all worn
                // and improve checks use it.
                long runeSeq1 = UserDataManager.Instance.GetUserRuneSeqByIndex(runeSeq, checkRuneType);
                
                // During improve, a slot is a possible material only if it is neither worn nor the
                // rune being improved.
                if(m_isImproving == true)
                {
                    // 장착중인 룬은 강화불가능.
                    if(UserDataManager.Instance.GetWornCharacterByRuneSeq(runeSeq1) != SelveLin.CharacterName.NONE ||
                        runeSeq1 == Panel_RuneImprove.GetSelectedRuneSeq())
                    {
                        // Both excluded cases are dimmed to 0.25 alpha and disabled.
                        runeColor.a = 0.25f;
                        
                        if(isEnable == true)
                        {
                            isEnable = false;
                        }
                    }
                }
                    
                // Worn runes are also disabled outside improve mode, so they cannot be opened from
                // the grid.
                if(isEnable == true && UserDataManager.Instance.GetWornCharacterByRuneSeq(runeSeq1) != SelveLin.CharacterName.NONE)
                {
                    isEnable = false;
                }
                
                // Worn runes get the wearer's tag placed on their slot.
                SelveLin.CharacterName wornCharacterName = UserDataManager.Instance.GetWornCharacterByRuneSeq(runeSeq1);
                
                if(wornCharacterName != SelveLin.CharacterName.NONE)
                {
                    // Tags are zero-based while the character index is one-based. Index 1 uses tag
                    // 0.
                    int characterNo = CharacterUtility.ConvertCharacterNameToIndex(wornCharacterName) - 1;
                    
                    // Only x and y are replaced, so the tag keeps its original z.
                    Vector3 position = Image_TagList[characterNo].transform.localPosition;
                    
                    // The tag sits 30 units left of and 30 above the slot button's local position.
                    position.x = RadioButton_ItemList[i].transform.localPosition.x - 30f;
                    position.y = RadioButton_ItemList[i].transform.localPosition.y + 30f;
                    
                    Image_TagList[characterNo].transform.localPosition = position;
                    
                    Image_TagList[characterNo].gameObject.SetActive(true);
                }
                
                runeID = userRuneInfo.ID;
            }
            
            // Added for every slot, so entry i always matches slot i.
            listRuneRefineLevelText.Add(runeRefineLevel);
            
            // Slot backgrounds show even on empty slots.
            Image_SlotList[i].SetActive(true);
            
            // An icon shows only for a visible slot with a positive rune ID.
            Image_RuneIconList[i].gameObject.SetActive(isVisible && runeID > 0);
            Image_RuneIconList[i].SetRuneInfo(runeID, runeGrade);
            Image_RuneIconList[i].SetColor(runeColor);
            
            // A slot is clickable only when enabled and holding a real rune.
            RadioButton_ItemList[i].SetEnable(isEnable && runeID > 0);
                
            
        }
        
        // Select Arrange items
        TabGroup_ArrangeButtonBars.SetSelectByIndex(m_selectedArrangeButtonIndex);
        // Syncs the rune tab group. Passing -1 means no slot is highlighted.
        TabGroup_RuneButtons.SetSelectByIndex(m_selectedItemButtonIndex);
        
        //-.Paging
        Button_PrevPage.SetEnable((m_totalPageCount > 1 && m_currentPageIndex > 0));
        // Previous needs an index above 0 and next needs an index below the last page. With a
        // single page both stay off.
        Button_NextPage.SetEnable((m_totalPageCount > 1 && m_currentPageIndex < m_totalPageCount - 1));
         
        //-.Character Search
        List<SelveLin.CharacterName> characterList = UserDataManager.Instance.GetCharacterNameList();
        
        // Character switching is off in the encyclopedia and when fewer than two characters exist.
        Button_PrevCharacter.SetEnable(!m_isEncyclopedia && characterList.Count > 1);
        Button_NextCharacter.SetEnable(!m_isEncyclopedia && characterList.Count > 1);
        
        //-.Character & Rune Info        
        Button_Release.SetVisible(true);
        // Release is visible in every mode but usable only outside the encyclopedia when the
        // character has a worn rune sequence above zero.
        Button_Release.SetEnable(!m_isEncyclopedia && UserDataManager.Instance.GetUserRuneSeqByCharacter(m_selectedCharacterName) > 0);
        
        // Upgrade appears only at maximum refine and is enabled except for grade A runes.
        Button_Upgrade.SetVisible(isMaxRefine);
        // When no rune is worn, isMaxRefine stays false, so upgrade stays hidden.
        Button_Upgrade.SetEnable(isMaxRefine && !(m_isEncyclopedia) && (wearingRuneInfo.Grade != SelveLin.RuneGrade.A));
        
        // Improve shows whenever a rune is worn and is enabled until maximum refine is reached.
        Button_Improve.SetVisible(wearingRuneInfo.ID > 0);
        // Together with the upgrade rule, at most one of improve and upgrade is enabled outside
        // the encyclopedia.
        Button_Improve.SetEnable(!isMaxRefine && !(m_isEncyclopedia));
        
        //-.Arrange Buttons
        for ( int i = 0; i < RadioButton_ArrangeList.Length; ++i )
        {
            // Tabs were disabled by disableUIs and are all re-enabled here.
            RadioButton_ArrangeList[i].SetEnable(true);
        }
        
        // If improving, Set invisible
        if(m_isImproving == false && m_isEncyclopedia == false)
        {
            // The left texts show only in plain browse mode. The refine badge also hides when no
            // rune is worn, because its text stays empty.
            GUIText_SelectedRuneRefineLevel.SetVisible(selectedRuneRefineLevel.ToString() != string.Empty);
            GUIText_CharacterName.SetVisible(true);
            GUIText_RuneName.SetVisible(true);
            GUIText_RuneOption.SetVisible(true);
            GUIText_RuneSubOption.SetVisible(true);
        }
        
        // Retention and page captions show in every mode.
        GUIText_RetentionCount.SetVisible(true);
        GUIText_Page.SetVisible(true);
        
        // A slot's refine caption hides when its text is empty, for example on empty slots or in
        // encyclopedia mode.
        for ( int i = 0; i < GUIText_RuneRefineLevelList.Length; ++i )
        {
            // Assumes GUIText_RuneRefineLevelList has no more than 12 entries, the size of
            // listRuneRefineLevelText.
            GUIText_RuneRefineLevelList[i].SetVisible((listRuneRefineLevelText[i].ToString() != string.Empty));
        }
        
        //-.Content
        GUIText_SelectedRuneRefineLevel.SetText(selectedRuneRefineLevel.ToString());
        
        // Texts are assigned after visibility so hidden labels still hold current content.
        GUIText_CharacterName.SetText(characterName.ToString());
        GUIText_RuneName.SetText(runeName.ToString());
        GUIText_RuneOption.SetText(runeOption.ToString());        
        GUIText_RuneSubOption.SetText(runeSubOption.ToString());            
        GUIText_RetentionCount.SetText(retentionCount.ToString());
        GUIText_Page.SetText(page.ToString());
        
        for ( int i = 0; i < GUIText_RuneRefineLevelList.Length; ++i )
        {
            GUIText_RuneRefineLevelList[i].SetText(listRuneRefineLevelText[i].ToString());
        }
        
        // Applied last, after the retention text was set.
        GUIText_RetentionCount.SetColor(retentionCountColor);

    }

    /// <summary>
    /// Maps the tab index to a rune type: 0 means all types (None), 1 to 6 are the colored types,
    /// and 7 is Event.
    /// </summary>
    private SelveLin.RuneType getSelectedArrangeType()
    {
        // Any index outside 0 to 7 falls back to None.
        SelveLin.RuneType type = SelveLin.RuneType.None;

        switch ( m_selectedArrangeButtonIndex )
        {
            case 0: type = SelveLin.RuneType.None; break;
            case 1: type = SelveLin.RuneType.Red_Physical; break;
            case 2: type = SelveLin.RuneType.Orange_Score; break;
            case 3: type = SelveLin.RuneType.Yellow_Speed; break;
            case 4: type = SelveLin.RuneType.Green_Time; break;
            case 5: type = SelveLin.RuneType.Blue_Defence; break;
            case 6: type = SelveLin.RuneType.Purple_Compensation; break;
            case 7: type = SelveLin.RuneType.Event; break;
        }

        return type;
    }
    

    /// <summary>
    /// Enters improve mode for one rune. _closeEventListener decides where closing the panel
    /// returns to, and _isResetFailedCount is false only when reopening after a failed attempt.
    /// </summary>
    private void openRuneImprovePanel(long _seq, EventListener _closeEventListener, bool _isResetFailedCount = true)
    {   
        // The rune to improve is set before the panel is shown.
        Panel_RuneImprove.SetSelecteUserRuneInfo(_seq);
        // Title switches to the improve label. onCloseInnerPanel restores the equipped title.
        m_labelTitle.SetLabelType(SelveLin.LabelType.Title_RuneImprove);
        
        // Must be set before updateUIs so the grid is drawn in improve mode.
        m_isImproving = true;
        
        // A worn rune has no grid slot to highlight during improve, so the selection is cleared.
        if (UserDataManager.Instance.GetWornCharacterByRuneSeq(_seq) != SelveLin.CharacterName.NONE)
        {
            m_selectedItemButtonIndex = -1;            
        }
        
        // Fresh sessions start at zero failures. Retries after a failure keep the count, which is
        // then passed to the panel and the server.
        if(_isResetFailedCount)
        {
            m_failedRefineCount = 0;
        }
        
        // updateUIs runs before disableLeftUIs because the rebuild re-enables left-side buttons
        // that improve mode keeps locked.
        updateUIs();
        
        disableLeftUIs();
        
        // Tells listeners of this panel that an inner panel took over. Close handlers later
        // dispatch "complete".
        DispatchEvent(new BaseEvent( "selected", gameObject ));
        
        GUIText_RetentionCount.SetText(StringManager.Instance.GetData(204));
        GUIText_RetentionCount.SetColor(new Color(0, 0, 0, 1));
        
        // The panel receives the running failure count.
        Panel_RuneImprove.SetFailedRefineCount(m_failedRefineCount);
        // Each call adds fresh listeners. Result and cancel paths remove them with
        // RemoveAllEventListener before the panel reopens.
        Panel_RuneImprove.AddEventListener("rune improve", onImproveRune);
        // The caller-supplied close handler is attached unchanged.
        Panel_RuneImprove.AddEventListener("close", _closeEventListener);
        Panel_RuneImprove.AddEventListener("cancel", onCancel);
        Panel_RuneImprove.BringIn();
    }
    
    /// <summary>
    /// Shows details for one rune by server sequence. All five action events go to
    /// onEventRuneDetailPanel, and closing goes to onCloseInnerPanel.
    /// </summary>
    private void openRuneDetailsInfoPanel(long _selectedRuneSeq)
    {
        // Disable
        disableRightUIs();
        
        // Signals the inner-panel takeover the same way the other openers do.
        DispatchEvent(new BaseEvent( "selected", gameObject ));
        
        // Setup
        Panel_RuneDetailsInfo.SetSelectedUserRuneInfo(_selectedRuneSeq);
        // onEventRuneDetailPanel removes all of these listeners when any action fires, so each
        // action rewires what it needs.
        Panel_RuneDetailsInfo.AddEventListener("rune improve", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.AddEventListener("rune upgrade", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.AddEventListener("rune equipped", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.AddEventListener("rune release", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.AddEventListener("rune extract", onEventRuneDetailPanel);
        // onCloseInnerPanel removes this close listener and the action listeners when the panel
        // closes.
        Panel_RuneDetailsInfo.AddEventListener("close", onCloseInnerPanel);
        
        Panel_RuneDetailsInfo.BringIn();
    }

    /// <summary>
    /// Opens the upgrade panel for a rune. The close handler is supplied by the caller, and cancel
    /// always goes to onCancel.
    /// </summary>
    private void openRuneUpgradePanel(long _selectedRuneSeq, EventListener _closeEventLiostener)
    {
        // Disable
        disableLeftUIs();
        // Both sides are locked while upgrading.
        disableRightUIs();
        
        DispatchEvent(new BaseEvent( "selected", gameObject ));
        
        // The retention caption is hidden because the upgrade panel covers that area.
        GUIText_RetentionCount.SetVisible(false);
        
        // Setup
        Panel_RuneUpgrade.SetSelectedUserRuneInfo(_selectedRuneSeq);
        // onUpgradeRune clears every upgrade panel listener before sending, so close and cancel
        // must be re-added on the next open.
        Panel_RuneUpgrade.AddEventListener("rune upgrade", onUpgradeRune);
        Panel_RuneUpgrade.AddEventListener("close", _closeEventLiostener);
        Panel_RuneUpgrade.AddEventListener("cancel", onCancel);
        
        Panel_RuneUpgrade.BringIn();
    }

    /// <summary>
    /// Asks before extracting a rune for friend points. If the reward would reach the cap, it shows
    /// a notice that leads back to details without extracting.
    /// </summary>
    private void openRuneExtractMessagePanel(long _selectedRuneSeq)
    {
        disableLeftUIs();
        disableRightUIs();
        
        SelveLin.UserRuneInfo runeUserInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(_selectedRuneSeq);
        
        // Reward comes from the refine table for the rune's grade and refine level.
        int friendPointCount = UserDataManager.Instance.GetRuneRefineInfo(runeUserInfo.Grade, runeUserInfo.RefineLevel).ExtractedFriendPoint;
        
        bool isEnableButton = true;
        
        string buttonLabel = StringManager.Instance.GetData(152);
        // "%v" in the template is replaced with the reward amount.
        string message     = StringManager.Instance.GetData(153).Replace("%v", friendPointCount.ToString());
        
        // Blocks extraction when current plus reward would reach or pass the cap. With a cap of
        // 100, holding 95 and a reward of 10 gives 105, which blocks.
        if(UserDataManager.Instance.GetFriendPoint() + friendPointCount >= GameVariables.MAX_FRIEND_POINT)
        {
            isEnableButton = false;
            buttonLabel = string.Empty;
            
            message = StringManager.Instance.GetData(209);
        }
        
        // The blocked case passes an empty button label.
        Panel_MessagePopup.SetMessage(message, buttonLabel, !isEnableButton, false);
        
        // Confirm and cancel share one handler, which reads the event type to choose.
        if(isEnableButton == true)
        {
            Panel_MessagePopup.AddEventListener("confirm", onSelectedMessageButtonsForExtractRune);
            Panel_MessagePopup.AddEventListener("cancel", onSelectedMessageButtonsForExtractRune);
        }
        else
        {
            // The blocked notice has only a confirm, which returns to the details panel.
            Panel_MessagePopup.AddEventListener("confirm", onCloseRuneExtractMessageFromeDetailPanel);
        }
        
        Panel_MessagePopup.BringIn();
    }
    
    /// Rune에 장착
    private void transferRuneEquipOrRelease(long _runeSeq, bool _isEquip = false)
    {
		// Sends only when the network is reachable. Otherwise it opens the discard-network popup
		// and changes no state.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
	        Panel_DataLoading.BringIn();
	        
	        disableLeftUIs();
	        disableRightUIs();
	        
	        // Stored for the completion handler, which cannot read this argument.
	        m_isEquip = _isEquip;
	        
	        // Listeners are added before sending. Both the completion handler and onErrorNetwork
	        // remove them.
	        WebManager.Instance.AddEventListener("network error", onErrorNetwork);
	        WebManager.Instance.AddEventListener("complete", onCompleteTransferRuneEquipInfo);
	        // A sequence of -1 is sent as 0. The packet also carries the character's index and the
	        // equip flag, with the remaining fields left at zero or false.
	        WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRune(UserDataManager.Instance.GetAccountSeq(),
	                                                                    UserDataManager.Instance.GetCertificationKey(),
	                                                                    (_runeSeq == -1)? 0 : _runeSeq,
	                                                                    0,
	                                                                    CharacterUtility.ConvertCharacterNameToIndex(m_selectedCharacterName),
	                                                                    0,
	                                                                    m_isEquip,
	                                                                    0,
	                                                                    false)
	                                     ,false
	                                     ,false);
		}
		else
		{						
			// No loading panel or locking happens on this path, so the screen stays usable.
			WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
		}
    }
    
    ///rgbs의 a는 0.15로 onCompleteTurnOnHighLight에서 tick
    private void highLightTurnOnAlarmImage(GameObject _highLightImage)
    {
        // Turns the highlight fully on and starts a 0.25 s tween that, on finishing, calls
        // onCompleteTurnOnHighLight with this image.
        if(_highLightImage.activeInHierarchy == false)
        {
            _highLightImage.SetActive(true);
        }
        
        // Any running tween on this image is stopped, so rebuilding the grid restarts the blink
        // instead of stacking tweens.
        iTween.Stop(_highLightImage);
        
        Color rgba = _highLightImage.GetComponent<SimpleSprite>().color;
        // Alpha is set to 1 directly, keeping the sprite's RGB.
        rgba.a = 1f;
        _highLightImage.GetComponent<SimpleSprite>().SetColor(rgba);
        
        // The 0 to 1 value is only passed to onUpdateHighLight, which ignores it, so the tween
        // acts as a 0.25 s timer.
        Hashtable ht = new Hashtable();

        ht.Add("from", 0);
        ht.Add("to", 1);
        ht.Add("time", 0.25f);
        ht.Add("easetype", iTween.EaseType.easeInOutQuad);
        ht.Add("onupdatetarget", gameObject);
        ht.Add("onupdate", "onUpdateHighLight");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", _highLightImage);
        ht.Add("oncomplete", "onCompleteTurnOnHighLight");
        // The tween runs on the highlight object, while its callbacks are sent to this panel's
        // GameObject.
        iTween.ValueTo(_highLightImage, ht);
    }
    
    ///rgbs의 a는 1로 onCompleteTurnOffHighLight에서 tick
    private void hightLightTurnOffAlarmImage(GameObject _highLightImage)
    {
        // Same 0.25 s timer as the turn-on tween, but it finishes into onCompleteTurnOffHighLight.
        Hashtable ht = new Hashtable();

        ht.Add("from", 0);
        ht.Add("to", 1);
        ht.Add("time", 0.25f);
        ht.Add("easetype", iTween.EaseType.easeInOutQuad);
        ht.Add("onupdatetarget", gameObject);
        ht.Add("onupdate", "onUpdateHighLight");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", _highLightImage);
        ht.Add("oncomplete", "onCompleteTurnOffHighLight");
        iTween.ValueTo(_highLightImage, ht);
    }
    
    /// <summary>
    /// Named as the onupdate target by both highlight tweens. The value is unused.
    /// </summary>
    private void onUpdateHighLight(float _value)
    {
    }
    
    /// <summary>
    /// Drops alpha to 0.15 and starts the opposite timer. The two completions call each other, so
    /// alpha alternates between 1 and 0.15 every 0.25 s with no end condition in this panel.
    /// </summary>
    private void onCompleteTurnOnHighLight(GameObject _highLightTarget)
    {
        Color rgba = _highLightTarget.GetComponent<SimpleSprite>().color;
        // Only alpha changes.
        rgba.a = 0.15f;
        _highLightTarget.GetComponent<SimpleSprite>().SetColor(rgba);
        
        // Chains the other tween.
        hightLightTurnOffAlarmImage(_highLightTarget);
    }
    
    /// <summary>
    /// Restores full alpha and starts the turn-on tween again, closing the loop.
    /// </summary>
    private void onCompleteTurnOffHighLight(GameObject _highLightTarget)
    {
        Color rgba = _highLightTarget.GetComponent<SimpleSprite>().color;
        rgba.a = 1f;
        _highLightTarget.GetComponent<SimpleSprite>().SetColor(rgba);
        
        highLightTurnOnAlarmImage(_highLightTarget);
    }
    #endregion
    
    #region User-Defined Functions : Event / Rune Panels
    
    /// <summary>
    /// Two-step drag paging. A direction event is stored, and "complete" applies it. Dragging right
    /// goes back a page and dragging left goes forward.
    /// </summary>
    private void onEventSlide(BaseEvent _event)
    {
        string eventType = _event.GetEventType();
        
        bool isEnable = false;
        
        switch(eventType)
        {
            case "left":
            case "right":
            {
                // A later direction overwrites an earlier one before completion.
                m_pagingEvent = eventType;
                
                break;
            }
            
            case "complete":
            {
                // A "complete" with no stored direction does nothing.
                if(m_pagingEvent != string.Empty)
                {
                    isEnable = true;
                }
                
                break;
            }
        }
        
        if(isEnable == true)
        {
            // On page 0, a right drag is ignored, and on the last page a left drag is ignored.
            // Neither triggers a rebuild.
            if(m_pagingEvent == "right" && m_currentPageIndex > 0)
            {
                m_currentPageIndex --;
            }
            else if(m_pagingEvent == "left" && m_currentPageIndex < (m_totalPageCount - 1) )
            {
                // Unlike the paging buttons, dragging keeps m_selectedItemButtonIndex.
                m_currentPageIndex ++;
            }
            else
            {
                // Out-of-range drags fall through here and skip the rebuild.
                isEnable = false;
            }
            
            if(isEnable == true)
            {
                updateUIs();
            }
            
            // Cleared after every completed drag, used or not.
            m_pagingEvent = string.Empty;
        }
    }
    
    // 강화, 승급, 장착해제, 도감.
    private void onSelectedButtons(BaseEvent _event)
    {
        // Dispatches on the clicked button.
        GameObject src = _event.GetTarget();
        
        // Improve, upgrade and release all act on the rune the current character wears.
        long runeSeq = UserDataManager.Instance.GetUserRuneSeqByCharacter(m_selectedCharacterName);
        
        if ( src == Button_Improve.gameObject ) 
        {
            // Closing the improve panel goes through onCloseInnerPanel back to the grid.
            openRuneImprovePanel(runeSeq, onCloseInnerPanel);
        }
        else if ( src == Button_Upgrade.gameObject )
        {
            // Same return path for upgrade.
            openRuneUpgradePanel(runeSeq, onCloseInnerPanel);
        }
        else if ( src == Button_Release.gameObject )
        {           
            // The equip flag defaults to false, so this request releases the rune.
            transferRuneEquipOrRelease(runeSeq);
        }
        else if ( src == Button_RuneEncyclopedia.gameObject )
        {
            // Clears the selection and sets the flag before the rebuild, so updateUIs draws the
            // grade-expanded grid with no left texts.
            m_selectedItemButtonIndex = -1;
            m_isEncyclopedia = true;
            // The title change and left locking come after the rebuild, because updateUIs would
            // otherwise re-enable left buttons.
            updateUIs();
            
            m_labelTitle.SetLabelType(SelveLin.LabelType.Title_RuneEncyclopedia);
            
            // The encyclopedia button is hidden until onCloseInnerPanel shows it again.
            disableLeftUIs();
            Button_RuneEncyclopedia.SetVisible(false);
            
            DispatchEvent(new BaseEvent("selected", gameObject));
            
            Panel_RuneEncyclopedia.AddEventListener("close", onCloseInnerPanel);
            
            Panel_RuneEncyclopedia.BringIn();
        }
    }
    
    // 캐릭터 옆으로 버튼 넘기는정.
    private void onSelectedCharacterSelectButtons(BaseEvent _event)
    {
        // Steps through characters with wrap-around. With three characters, previous from index 0
        // goes to 2 and next from index 2 goes to 0.
        List<SelveLin.CharacterName> characterList = UserDataManager.Instance.GetCharacterNameList();
        
        // Position of the current character in the user's list.
        int characterIndex = characterList.IndexOf(m_selectedCharacterName);
        
        bool isEnable = false;
        
        GameObject src = _event.GetTarget();
        
        if ( src == Button_PrevCharacter.gameObject )
        {
            isEnable = true;
            
            // Wraps from the first to the last.
            characterIndex = (characterIndex == 0) ? characterList.Count - 1 : characterIndex - 1;
        }
        else if ( src == Button_NextCharacter.gameObject )
        {
            isEnable = true;
            
            // Wraps from the last to the first.
            characterIndex = (characterIndex == characterList.Count - 1) ? 0 : characterIndex + 1;
        }
        
        if(isEnable == true)
        {
            // A new character clears the selection so updateUIs picks that character's worn rune
            // slot.
            m_selectedCharacterName   = characterList[characterIndex];
            m_selectedItemButtonIndex = -1;
            
            updateUIs();
        }
    }
    
    // 페이징 버튼.
    private void onSelectedPagingButtons(BaseEvent _event)
    {
        // Button paging, bounded like drag paging.
        GameObject src = _event.GetTarget();
        
        bool    isEnable = false;
        
        if ( src == Button_PrevPage.gameObject )
        {
            // Does nothing on the first page.
            if(m_currentPageIndex > 0)
            {
                isEnable = true;
                
                m_currentPageIndex--;
            }
        }
        else if ( src == Button_NextPage.gameObject )
        {
            // Does nothing on the last page.
            if(m_currentPageIndex < m_totalPageCount - 1)
            {
                isEnable = true;
                
                m_currentPageIndex++;
            }
        }
        
        if(isEnable == true)
        {
            // Unlike drag paging, button paging clears the selection before the rebuild.
            m_selectedItemButtonIndex = -1;            
            updateUIs();
        }
    }
    
    /// <summary>
    /// Handles a grid slot click. During improve it picks the material, in the encyclopedia it
    /// picks a rune ID and grade, and otherwise it opens details. A tutorial event fires in every
    /// case.
    /// </summary>
    private void onSelectedItemButtons(BaseEvent _event)
    {        
        int selectedItemButtonIndex = -1;
        
        // A target that is not a grid button leaves the index at -1, and nothing else happens.
        for(int i = 0; i < RadioButton_ItemList.Length; ++i)
        {
            if(_event.GetTarget() == RadioButton_ItemList[i].gameObject)
            {
                selectedItemButtonIndex = i;
                break;
            }
        }
        
        // The slot is stored before the page offset is added, so this field stays page-relative.
        m_selectedItemButtonIndex = selectedItemButtonIndex;
        
        if(selectedItemButtonIndex >= 0)
        {
            // Converts to a list index. Slot 3 on page 1 gives 3 + 12 = 15.
            selectedItemButtonIndex += m_currentPageIndex * ITEM_COUNT_PER_PAGE;
            
            if(m_isImproving == true)
            {
                // During improve the clicked rune becomes the material (base) rune.
                Panel_RuneImprove.SetBaseUserRuneInfo(UserDataManager.Instance.GetUserRuneSeqByIndex(selectedItemButtonIndex, getSelectedArrangeType()));
            }
            else if(m_isEncyclopedia == true)
            {
                // Index 15 gives keyIndex 5 and offset 0, so grade C of the sixth ID.
                int keyIndex     = selectedItemButtonIndex / GRADE_TYPE_COUNT;
                int runeOffset   = selectedItemButtonIndex % GRADE_TYPE_COUNT;
                
                SelveLin.RuneGrade runeGrade = SelveLin.RuneGrade.C;
                // 나머지가 0은 c, 1은 b, 2는 a
                switch (runeOffset)
                {
                    case 0:
                        runeGrade = SelveLin.RuneGrade.C;
                        break;
                    case 1:
                        runeGrade = SelveLin.RuneGrade.B;
                        break;
                    case 2:
                        runeGrade = SelveLin.RuneGrade.A;
                        break;
                }
                
                // Takes the ID from the database list for the active tab by keyIndex.
                int runeID = DBManager.Instance.GetRuneIDListByRuneType(getSelectedArrangeType())[keyIndex];

                // The encyclopedia panel shows that ID at the decoded grade.
                Panel_RuneEncyclopedia.SetSelectedRuneInfo(runeID, runeGrade);
            }
            else
            {
                // 룬을 선택하면 개별 정보로 넘어간다. 
                openRuneDetailsInfoPanel(UserDataManager.Instance.GetUserRuneSeqByIndex(selectedItemButtonIndex, getSelectedArrangeType()));                
            }
            
            // dispatch tutorial event
            DispatchEvent(new TutorialEvent("finish scene", null, SelveLin.TileType.Normal));
        }
    }
    
    /// <summary>
    /// Shared close handler for the details, encyclopedia, improve, upgrade and result panels. It
    /// resets the modes to plain browsing and rebuilds.
    /// </summary>
    private void onCloseInnerPanel(BaseEvent _event)
    {
        // Removes this handler from whichever panel closed. The sender must carry a
        // DispatcherObject component.
        _event.GetTarget().GetComponent<DispatcherObject>().RemoveEventListener("close", onCloseInnerPanel);
        
        // Title returns to the equipped label.
        m_labelTitle.SetLabelType(SelveLin.LabelType.Title_RuneEquipped);
        
        // Only the details panel has action listeners to remove.
        if(_event.GetTarget() == Panel_RuneDetailsInfo.gameObject)
        {
           Panel_RuneDetailsInfo.RemoveEventListener("rune improve", onEventRuneDetailPanel);
           Panel_RuneDetailsInfo.RemoveEventListener("rune upgrade", onEventRuneDetailPanel);
           Panel_RuneDetailsInfo.RemoveEventListener("rune equipped", onEventRuneDetailPanel);
           Panel_RuneDetailsInfo.RemoveEventListener("rune release", onEventRuneDetailPanel);
           Panel_RuneDetailsInfo.RemoveEventListener("rune extract", onEventRuneDetailPanel);
        }
        
        // Undoes the hide done when the encyclopedia opened.
        Button_RuneEncyclopedia.SetVisible(true);
        
        // Pairs with the "selected" dispatched when the inner panel opened.
        DispatchEvent(new BaseEvent("complete",gameObject));
        
        // Both modes are cleared before the rebuild so the full left side and normal grid return.
        m_isEncyclopedia = false;
        m_isImproving    = false;
        
        // Rebuild after leaving the modes.
        updateUIs();
        
        // dispatch tutorial event
        DispatchEvent(new TutorialEvent("finish scene", null, SelveLin.TileType.Normal));
    }
    
    /// <summary>
    /// Tab switch. Reselecting the active tab, or an unknown sender, is ignored.
    /// </summary>
    private void onSelectedArrangeButtons(BaseEvent _event)
    {        
        int selectedArrangeButtonIndex = -1;
        
        for(int i = 0; i < RadioButton_ArrangeList.Length; ++i)
        {
            if(_event.GetTarget() == RadioButton_ArrangeList[i].gameObject)
            {
                selectedArrangeButtonIndex = i;
                break;
            }
        }
        
        // Only a real change triggers a reset and rebuild.
        if(selectedArrangeButtonIndex != -1 && m_selectedArrangeButtonIndex != selectedArrangeButtonIndex)
        {
            m_selectedArrangeButtonIndex = selectedArrangeButtonIndex;
            // A new tab starts on page 0 with the worn rune's slot reselected by updateUIs.
            m_selectedItemButtonIndex    = -1;
            m_currentPageIndex           = 0;
            updateUIs();
        }
    }

    // RuneImprove/Upg/Equip/Release 버튼 처리기.
    private void onEventRuneDetailPanel(BaseEvent _event)
    {
        // Init
        Panel_RuneDetailsInfo.RemoveEventListener("close", onCloseInnerPanel);
        // Removes every details listener, including close, so the chosen action alone decides what
        // happens when the panel later closes.
        Panel_RuneDetailsInfo.RemoveEventListener("rune improve", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.RemoveEventListener("rune upgrade", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.RemoveEventListener("rune equipped", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.RemoveEventListener("rune release", onEventRuneDetailPanel);
        Panel_RuneDetailsInfo.RemoveEventListener("rune extract", onEventRuneDetailPanel);
        
        // The slot plus the page offset locates the rune shown in the details panel.
        int runeIndex = m_selectedItemButtonIndex + 
                        (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        
        // Server sequence of that rune in the active tab's order.
        long runeSeq = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // Action
        switch(_event.GetEventType())
        {
            case "rune improve":
            {                
                // Improve waits for the details panel to finish closing, then opens through
                // onCloseRuneDetailPanelToImprove.
                Panel_RuneDetailsInfo.AddEventListener("close", onCloseRuneDetailPanelToImprove);
                Panel_RuneDetailsInfo.Dismiss();
                
                break;
            }
            case "rune upgrade":
            {
                // After upgrading, closing returns to the details panel instead of the grid.
                openRuneUpgradePanel(runeSeq, onCloseRuneUpgradePanelToDetail);
                
                break;
            }
            case "rune equipped":
            {
                // Equip request for this rune, made for the selected character.
                transferRuneEquipOrRelease(runeSeq, true);
                
                break;
            }
            case "rune release":
            {
                // Release uses the same request with the equip flag false.
                transferRuneEquipOrRelease(runeSeq);
                
                break;
            }
            case "rune extract":
            {
                // Extraction first asks for confirmation in a popup.
                openRuneExtractMessagePanel(runeSeq);
                
                break;
            }
        }
    }

    /// <summary>
    /// Returns from the upgrade panel to the details of the same slot.
    /// </summary>
    private void onCloseRuneUpgradePanelToDetail(BaseEvent _event)
    {
        // Removes its own listener, since each open adds it again.
        Panel_RuneUpgrade.RemoveEventListener("close", onCloseRuneUpgradePanelToDetail);

        // Closes the takeover signaled when upgrade opened, then rebuilds before reopening
        // details.
        DispatchEvent(new BaseEvent("complete", gameObject));
        
        updateUIs();
        
        // Uses the stored slot. After an upgrade, m_selectedItemButtonIndex may have been reset by
        // onCompleteTransferUpgradeInfo.
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long runeSeq  = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // Reopening adds details listeners afresh.
        openRuneDetailsInfoPanel(runeSeq);
    }
    
    /// <summary>
    /// Runs after the details panel has closed for an improve action and opens improve on the same
    /// slot's rune.
    /// </summary>
    private void onCloseRuneDetailPanelToImprove(BaseEvent _event)
    {
        // A one-shot listener, removed before anything else runs.
        Panel_RuneDetailsInfo.RemoveEventListener("close", onCloseRuneDetailPanelToImprove);
        
        // Re-enables the encyclopedia button, which updateUIs will disable again once the improve
        // flag is set.
        Button_RuneEncyclopedia.SetEnable(true);

        DispatchEvent(new BaseEvent("complete", gameObject));
        updateUIs();
        
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long runeSeq  = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // Closing improve afterwards goes to the grid, not back to details.
        openRuneImprovePanel(runeSeq, onCloseInnerPanel);
    }

    /// <summary>
    /// Closes the capped-extraction notice and returns to the details panel of the same slot.
    /// </summary>
    private void onCloseRuneExtractMessageFromeDetailPanel(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener("confirm", onCloseRuneExtractMessageFromeDetailPanel);
        Panel_MessagePopup.Dismiss();
        
        Button_RuneEncyclopedia.SetEnable(true);

        DispatchEvent(new BaseEvent("complete", gameObject));
        // Cleared before the rebuild so the grid is drawn in browse mode.
        m_isImproving = false;
        updateUIs();
        
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long runeSeq  = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // Reopens details with fresh listeners.
        openRuneDetailsInfoPanel(runeSeq);
    }
    
    private void onCloseRuneImprovePanelFromDetailPanel(BaseEvent _event)
    {
        Panel_RuneImprove.RemoveEventListener("close", onCloseRuneImprovePanelFromDetailPanel);
        Panel_RuneImprove.RemoveEventListener("cancel", onCancel);
        
        Button_RuneEncyclopedia.SetEnable(true);

        DispatchEvent(new BaseEvent("complete", gameObject));
        m_isImproving = false;
        updateUIs();
        
        long runeSeq  = Panel_RuneImprove.GetSelectedRuneSeq();
        
        openRuneDetailsInfoPanel(runeSeq);
    }
    #endregion

    #region User-Defined Functions : Web
    /// <summary>
    /// Finishes equip or release. It accepts codes -7 to 0, updates currencies and the worn rune,
    /// then rebuilds, closing details if they are open.
    /// </summary>
    private void onCompleteTransferRuneEquipInfo(BaseEvent _event)
    {
        // Both listeners are removed first, so a late error event cannot reach this request.
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferRuneEquipInfo);
                
        // The loading panel closes whether or not the request succeeded.
        Panel_DataLoading.Dismiss();

        // The error code is read from the "tSetRune" section of the result.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRune");

        // A null result, or a code above 0 or below -7, is a failure. Codes -7 to 0 all count as
        // success.
        if(WebManager.Instance.GetHashtableResultData() == null || 
            errorCode > 0 || 
            errorCode < -7)
        {
            // Only the MESSAGE code shows the server's text. Other failures return silently with
            // the UI still locked.
            if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRune");
                
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
            }
            
            // Returns without restoring the controls locked before sending.
            return;
        }
        
        // 성공시.
        
        SelveLin.AccountGoodsInfo accountGoodsInfo = WebResultFactory.CreateAccountInfoList(WebManager.Instance.GetHashtableResultData(), "tSetRune");
        
        // 골드도 이때 보정.
        if(accountGoodsInfo.Gold >= 0)
        {
            // A negative gold value is taken as not sent and leaves the local gold unchanged.
            UserDataManager.Instance.SetGoldCount(accountGoodsInfo.Gold);
        }
        
        // 다이아도 이때 보정.
        if(accountGoodsInfo.Diamond >= 0)
        {
            // Same rule for diamonds.
            UserDataManager.Instance.SetDiamondCount(accountGoodsInfo.Diamond);
        }
        
        // Resolves the selected slot to a sequence again, since the request carried only the
        // sequence.
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long selectedRuneSeq = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        // Kept so the details reselection below can find the rune after selectedRuneSeq becomes
        // -1.
        long runeSeq = selectedRuneSeq;
        
        // Rune equip
        if(m_isEquip == false || 
            (UserDataManager.Instance.GetWearingRuneInfoByCharacter(m_selectedCharacterName).ID > 0 &&  UserDataManager.Instance.GetUserRuneSeqByCharacter(m_selectedCharacterName) == selectedRuneSeq))
        {
            // -1 marks the character as wearing nothing. This happens on a release, or when
            // equipping the rune the character already wears, which unequips it.
            selectedRuneSeq = -1;
        }
        
        // Writes the result into local user data before the rebuild.
        UserDataManager.Instance.SetWearingRuneByCharacter(m_selectedCharacterName, selectedRuneSeq);        
        
        // Cleared so updateUIs reselects the slot of the character's new worn rune.
        m_selectedItemButtonIndex     = -1;
        
        updateUIs();
        
        // When details are still open, they are closed and the grid is rebuilt a second time.
        if(Panel_RuneDetailsInfo.IsEnable())
        {
            // After a release, the selection is pointed back at the rune just released.
            if(selectedRuneSeq == -1){
                selectedRuneSeq = runeSeq;
                // The index is looked up over all types (None), even when a narrower tab is
                // active.
                m_selectedItemButtonIndex = UserDataManager.Instance.GetUserRuneIndexBySeq(selectedRuneSeq, SelveLin.RuneType.None);
            }
            
            // Closing details here does not fire onCloseInnerPanel, because onEventRuneDetailPanel
            // removed that listener.
            Panel_RuneDetailsInfo.Dismiss();

            DispatchEvent(new BaseEvent("complete", gameObject));
            
            // Rebuilt after dispatching "complete" so the restored selection shows.
            updateUIs();
        }
        
        // dispatch tutorial event
        DispatchEvent(new TutorialEvent("finish scene", null, SelveLin.TileType.Normal));
    }

    /// <summary>
    /// Confirm sends the extract request, and cancel rebuilds and reopens the details panel.
    /// </summary>
    private void onSelectedMessageButtonsForExtractRune(BaseEvent _event)
    {
        // Both listeners go together, whichever button fired.
        Panel_MessagePopup.RemoveEventListener("confirm", onSelectedMessageButtonsForExtractRune);
        Panel_MessagePopup.RemoveEventListener("cancel", onSelectedMessageButtonsForExtractRune);

        Panel_MessagePopup.Dismiss();
        
        // Sequence of the selected slot's rune, needed on both paths.
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long runeSeq  = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // The event type tells confirm from cancel.
        if(_event.GetEventType() == "confirm")
        {         
			// Sends only when reachable. Otherwise the discard popup appears, and the popup and
			// details are already closed.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
	            Panel_DataLoading.BringIn();
	            
	            disableLeftUIs();
	            disableRightUIs();

	            WebManager.Instance.AddEventListener("network error", onErrorNetwork);
	            // Paired with removal in onCompleteTransferRuneExtract or onErrorNetwork.
	            WebManager.Instance.AddEventListener("complete", onCompleteTransferRuneExtract);
	            // The extract packet carries the account, the certification key and the rune
	            // sequence.
	            WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRuneExtract(UserDataManager.Instance.GetAccountSeq(),
	                                                                              UserDataManager.Instance.GetCertificationKey(),
	                                                                              runeSeq)
	                                         ,false
	                                         ,false);
			}
			else
			{						
				WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
			}                
        }
        else
        {
            // Cancel rebuilds first, because details opening locks the right side afterwards.
            updateUIs();
            
            // Returns to the same rune's details.
            openRuneDetailsInfoPanel(runeSeq);
        }
    }
            
    /// <summary>
    /// Finishes extraction. It syncs friend points to the server value, removes the rune locally
    /// and shows a confirmation popup.
    /// </summary>
    private void onCompleteTransferRuneExtract(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferRuneExtract);

        
        // The loading panel closes on every outcome.
        Panel_DataLoading.Dismiss();
        
        // The error code is read from the "tSetRuneExtract" section.
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRuneExtract");

        // Only code 0 counts as success here, stricter than the equip handler.
        if(WebManager.Instance.GetHashtableResultData() == null || errorCode != 0)
        {
            if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRuneExtract");
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
            }
            
            return;
        }
        
        // Server-side currencies after extraction.
        SelveLin.AccountGoodsInfo accountGoodsInfo = WebResultFactory.CreateAccountInfoList(WebManager.Instance.GetHashtableResultData(), "tSetRuneExtract");
        
        // Local friend points before syncing.
        int currentFriendPoint = UserDataManager.Instance.GetFriendPoint();
        
        // Gain reported for tracking. It can be negative when the server holds less than the local
        // value.
        int addFriendPoint = accountGoodsInfo.FriendPoint - currentFriendPoint;
        
        int friendPogintDiff = 0;
        
        // Syncs to the server total. For local 40 and server 55 it adds 15. For local 60 and
        // server 50 it adds -60, then 50.
        if(accountGoodsInfo.FriendPoint > currentFriendPoint)
        {
            friendPogintDiff = accountGoodsInfo.FriendPoint - currentFriendPoint;
        }
        else
        {
            // Zeroes the local count by adding its negative.
            UserDataManager.Instance.AddFriendPoint(currentFriendPoint * -1);
            friendPogintDiff = accountGoodsInfo.FriendPoint;
        }
        
        // Adds the difference, or the full server value after zeroing.
        UserDataManager.Instance.AddFriendPoint(friendPogintDiff);
        
        int runeIndex = m_selectedItemButtonIndex + (m_currentPageIndex * ITEM_COUNT_PER_PAGE);
        long runeSeq  = UserDataManager.Instance.GetUserRuneSeqByIndex(runeIndex, getSelectedArrangeType());
        
        // Read before removal so the rune's name, grade and refine level are still available for
        // tracking.
        SelveLin.UserRuneInfo runeInfo = UserDataManager.Instance.GetUserRuneInfoBySeq(runeSeq);
        
        // Removes the rune locally, and the selection goes with it.
        UserDataManager.Instance.RemoveRuneBySeq(runeSeq);
        m_selectedItemButtonIndex = -1;
        
        // Success popup with a single confirm button.
        Panel_MessagePopup.SetMessage(StringManager.Instance.GetData(155), StringManager.Instance.GetData(154), true, false);
        
        // Confirming closes the details panel through onComfirmExtractedRune.
        Panel_MessagePopup.AddEventListener("confirm", onComfirmExtractedRune);
        
        Panel_MessagePopup.BringIn();
        
        // Database name of the extracted rune for the event labels.
        string str = DBManager.Instance.GetRuneInfoByID(runeInfo.ID).Name;
        
        // TrackEvent records the currency gain labeled with name, grade and refine level, then an
        // item-discard event.
        TapjoyDelegator.TrackEvent("화폐", "우정포인트", "룬 파기", str + "-" + runeInfo.Grade + runeInfo.RefineLevel, "우정 포인트 획득 수량", addFriendPoint);
        TapjoyDelegator.TrackEvent("아이템", "파기", str + "-" + runeInfo.Grade + runeInfo.RefineLevel, null);

    }

    /// <summary>
    /// Closes the success popup and the details panel, making sure the close returns to the grid.
    /// </summary>
    private void onComfirmExtractedRune(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener("confirm", onComfirmExtractedRune);
        
        Panel_MessagePopup.Dismiss();

        // The details close listener was removed when the extract action started. It is re-added
        // once, and the check avoids adding a duplicate.
        if(Panel_RuneDetailsInfo.HasEventListener("close", onCloseInnerPanel) == false)
        {
            Panel_RuneDetailsInfo.AddEventListener("close", onCloseInnerPanel);    
        }
        
        // This dismissal ends in onCloseInnerPanel.
        Panel_RuneDetailsInfo.Dismiss();
    }
    
    /// <summary>
    /// Sends an improve request for the target and material runes chosen in the improve panel.
    /// </summary>
    private void onImproveRune(BaseEvent _event)
    {
        // Without a network, only the discard popup appears, and the improve panel stays open.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            WebManager.Instance.AddEventListener("network error", onErrorNetwork);
            WebManager.Instance.AddEventListener("complete", onCompleteTransferImprovedInfo);
            // The packet carries the target sequence, the material sequence, the IMPROVE type, the
            // failure count, and a final flag that is true while the tutorial is unfinished.
            WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRune(UserDataManager.Instance.GetAccountSeq(),
                                                                        UserDataManager.Instance.GetCertificationKey(),																	
                                                                        Panel_RuneImprove.GetSelectedRuneSeq(),
                                                                        Panel_RuneImprove.GetBaseRuneSeq(),
                                                                        0,
                                                                        SelveLin.RuneImproveType.IMPROVE,
                                                                        false,
                                                                        m_failedRefineCount,
                                                                        (UserDataManager.Instance.IsCompleteTutorial() == false)
                                         ),false,false);
        }
        else {						
            WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }		
    }
    
    /// <summary>
    /// Finishes an improve. Code 1 is success. Error values -1, -4 and -5 count as a failed attempt
    /// that still uses the material and gold. Anything else stops without changes.
    /// </summary>
    private void onCompleteTransferImprovedInfo(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferImprovedInfo);

        bool isContinue    = false;
        bool isSuccess    = false;
        
        // The error code is read from "tSetRune".
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRune");
        
        // Any result other than code 1 goes to failure parsing.
        if(WebManager.Instance.GetHashtableResultData() == null || errorCode != 1)
        {
            // Reads the raw first entry of "tSetRune" to find the numeric "error" field.
            ArrayList tempData = (WebManager.Instance.GetHashtableResultData() != null) ? WebManager.Instance.GetHashtableResultData() ["tSetRune"] as ArrayList : null;

            // The field must exist and be numeric before int.Parse runs.
            if(tempData != null && tempData.Count > 0 && (tempData[0] as Hashtable)["error"] != null && StringUtility.IsNumeric((tempData[0] as Hashtable)["error"].ToString()))
            {
                // Only the listed values continue as failed attempts. Other values leave
                // isContinue false, so nothing changes.
                switch( int.Parse((tempData[0] as Hashtable)["error"].ToString() ))
                {
                    case -1:
                        isContinue = true;
                        isSuccess  = false;
                        break;
                    case -5:
                        isContinue = true;
                        isSuccess  = false;
                        break;
                    case -4:
                        isContinue = true;
                        isSuccess  = false;
                        break;
                }
            }
            else if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                // The MESSAGE code shows the server text. This only happens when the raw field was
                // not a listed numeric error.
                string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRune");
                
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
            }
        }
        else
        {
            // Code 1 continues as a success.
            isContinue = true;
            isSuccess = true;
        }
   
        
        // Both successful and failed attempts apply costs and open the result panel.
        if(isContinue == true)
        {
            // Parsed runes keyed by sequence. Only the success path reads them.
            Dictionary<long, SelveLin.UserRuneInfo> dicRuneUserInfo = WebResultFactory.CreateUserRuneInfo(WebManager.Instance.GetHashtableResultData());
            
            // The refine counter goes up for failures too.
            UserDataManager.Instance.IncreaseRuneRefineCount();
            
            // The target rune's sequence, read from the still-open improve panel.
            long runeSeq = Panel_RuneImprove.GetSelectedRuneSeq();
            
            // Read before any replacement, so cost and tracking use the pre-attempt grade and
            // refine level.
            SelveLin.UserRuneInfo    runeUserInfo  = UserDataManager.Instance.GetUserRuneInfoBySeq(runeSeq);
            
            int                    runeID        = runeUserInfo.ID;
            SelveLin.RuneGrade       runeGrade     = runeUserInfo.Grade;
            int                    runeRefine    = runeUserInfo.RefineLevel;
            string                 runeName      = DBManager.Instance.GetRuneInfoByID(runeID).Name;
            SelveLin.RuneRefineInfo  runeRefineInfo= UserDataManager.Instance.GetRuneRefineInfo(runeGrade, runeRefine);
            
            //-.해당 룬 없앤다.
            UserDataManager.Instance.RemoveRuneBySeq(Panel_RuneImprove.GetBaseRuneSeq());
            
            // The material rune has been removed, and the gold cost comes from the refine table
            // for the pre-attempt grade and level.
            WorldMapGUIManager.Instance.ChangeGold(runeRefineInfo.NeededGold * -1);
            
            // Success resets the failure count and swaps in the server's copy of the rune.
            if(isSuccess == true)
            {
                m_failedRefineCount = 0;
                
                // The server result must contain the target sequence. Otherwise the dictionary
                // indexer throws KeyNotFoundException.
                SelveLin.UserRuneInfo newUserRuneInfo = dicRuneUserInfo[runeSeq];
                
                int optionID         = 0;
                float optionValue = 0;
                
                // An ID of 0 or less in the returned rune throws instead of updating.
                if(newUserRuneInfo.ID > 0)
                {
                    // Only the first sub-option is carried over.
                    if(newUserRuneInfo.SubOptionInfoList.Count > 0)
                    {
                        optionID    = newUserRuneInfo.SubOptionInfoList[0].ID;
                        optionValue = newUserRuneInfo.SubOptionInfoList[0].Value;
                    }
                    
                    // The rune is replaced by removing it and re-adding it under the same sequence
                    // with the new ID, grade and refine level.
                    UserDataManager.Instance.RemoveRuneBySeq(runeSeq);
                    UserDataManager.Instance.AddRune(newUserRuneInfo.ID, 
                                                     newUserRuneInfo.Grade, 
                                                     newUserRuneInfo.RefineLevel, 
                                                     runeSeq, 
                                                     true,
                                                     optionID, 
                                                     optionValue);
                }
                else
                {
                    // Thrown on a success code with an invalid rune, after material and gold were
                    // already deducted locally.
                    throw new UnityException("Rune Refine Error");
                }  
                
                // Tracking labels use the new refine level but the old grade.
                runeRefine               = newUserRuneInfo.RefineLevel;
                m_selectedItemButtonIndex= -1;
                
                TapjoyDelegator.TrackEvent("강화", "룬", runeName + "(" +runeGrade + runeRefine + ")", "골드 성공");
            }
            else
            {
                // Failures add to the count and reselect the target's slot in the active tab.
                m_failedRefineCount ++;
                
                // This index is list-wide, not page-relative.
                m_selectedItemButtonIndex = UserDataManager.Instance.GetUserRuneIndexBySeq(runeSeq, getSelectedArrangeType());
                
                TapjoyDelegator.TrackEvent("강화", "룬", runeName + "(" +runeGrade + runeRefine + ")", "골드 실패");
            }
            
            // Both sides lock while the result panel shows.
            disableLeftUIs();
            disableRightUIs();
            
            // Hidden under the result panel.
            GUIText_RetentionCount.SetVisible(false);
            
            // Signals a new takeover by the result panel.
            DispatchEvent(new BaseEvent( "selected", gameObject ));
            
            // The result panel shows the target rune and the outcome.
            Panel_Result.SetResultRuneInfo(runeSeq, isSuccess);
            
            // By default closing the result reopens improve for another attempt.
            EventListener closeEventListener = onCloseResultPanelFromImprove;
            
            // On success the improve panel and its listeners are discarded, and closing the result
            // goes through onCloseInnerPanel to the grid.
            if(isSuccess == true)
            {
                Panel_RuneImprove.RemoveAllEventListener();
                Panel_RuneImprove.Dismiss();                
                
                closeEventListener = onCloseInnerPanel;
            }
            
            // One close listener is attached, whichever was chosen.
            Panel_Result.AddEventListener("close", closeEventListener);
            Panel_Result.BringIn();
        }
    }
    
    /// <summary>
    /// Reopens improve after a failed attempt, keeping the target and the failure count but
    /// clearing the material.
    /// </summary>
    private void onCloseResultPanelFromImprove(BaseEvent _event)
    {
        Panel_Result.RemoveEventListener("close", onCloseResultPanelFromImprove);        
        
        updateUIs();
        
        // -1 clears the material, because the used rune was removed locally.
        Panel_RuneImprove.SetBaseUserRuneInfo(-1);
        long runeSeq = Panel_RuneImprove.GetSelectedRuneSeq();
        
        // false keeps m_failedRefineCount for the next request.
        openRuneImprovePanel(runeSeq, onCloseInnerPanel, false);
    }
    
    /// <summary>
    /// Sends an upgrade request for the upgrade panel's rune.
    /// </summary>
    private void onUpgradeRune(BaseEvent _event)
    {
        // Clears every upgrade panel listener, including close and cancel, before sending. The
        // result panel handles the return path.
        Panel_RuneUpgrade.RemoveAllEventListener();
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            // Sequence chosen when the upgrade panel opened.
            long runeSeq    = Panel_RuneUpgrade.GetSelectedUserRuneSeq();
            
            WebManager.Instance.AddEventListener("network error", onErrorNetwork);
            WebManager.Instance.AddEventListener("complete", onCompleteTransferUpgradeInfo);
            // Same SetRune packet as improve, with no material or character, the failure count,
            // and a final flag of false.
            WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetRune(UserDataManager.Instance.GetAccountSeq(),
                                                                        UserDataManager.Instance.GetCertificationKey(),
                                                                        runeSeq,
                                                                        0,
                                                                        0,
                                                                        SelveLin.RuneImproveType.IMPROVE,
                                                                        false,
                                                                        m_failedRefineCount,
                                                                        false
                                                                         ),false,false);
        }
        else
        {						
            WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
        }
    }
    
    /// <summary>
    /// Cancel from improve or upgrade closes both panels and clears their listeners, then forwards
    /// the event to this panel's listeners.
    /// </summary>
    private void onCancel(BaseEvent _event)
    {
        // Both panels are handled because the same handler is attached to each.
        Panel_RuneImprove.RemoveAllEventListener();
        Panel_RuneImprove.Dismiss();
        
        Panel_RuneUpgrade.RemoveAllEventListener();
        Panel_RuneUpgrade.Dismiss();
        
        // Re-dispatches the original event, not a new one.
        DispatchEvent(_event);
    }
    
    /// <summary>
    /// Finishes an upgrade. Code 2 is success. Error values -2, -4, -5 and -6 count as a failed
    /// attempt that still spends material and gold. Anything else stops without changes.
    /// </summary>
    private void onCompleteTransferUpgradeInfo(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", onCompleteTransferUpgradeInfo);
     
        
        bool isContinue = false;
        bool isSuccess = false;
        
        // The error code is read from "tSetRune".
        int errorCode = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetRune");
        // Any result other than code 2 goes to failure parsing.
        if(WebManager.Instance.GetHashtableResultData() == null || errorCode != 2)
        {
            // Same raw "error" field parsing as the improve handler.
            ArrayList tempData = (WebManager.Instance.GetHashtableResultData() != null) ? WebManager.Instance.GetHashtableResultData()["tSetRune"] as ArrayList : null;
    
            if(tempData != null && tempData.Count > 0 && (tempData[0] as Hashtable)["error"] != null && StringUtility.IsNumeric((tempData[0] as Hashtable)["error"].ToString()))
            {
                // The listed values continue as failures. Other values leave isContinue false.
                switch( int.Parse((tempData[0] as Hashtable)["error"].ToString() ))
                {
                    case -2 :   isContinue = true;  isSuccess  = false; break;
                    case -4:      isContinue = true;  isSuccess  = false; break;
                    case -5 :  isContinue = true;  isSuccess  = false; break;
                    case -6 :  isContinue = true;  isSuccess  = false; break;
                }
            }
            else if(errorCode == (int)WebErrorCode.MESSAGE)
            {
                string message = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetRune");
                
                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(message);
            }
        }
        else
        {
            isContinue = true;
            isSuccess = true;
        }
        
        
        if(isContinue == true)
        {            
            // Parsed runes keyed by sequence, read only on success.
            Dictionary<long, SelveLin.UserRuneInfo> dicRuneUserInfo = WebResultFactory.CreateUserRuneInfo(WebManager.Instance.GetHashtableResultData());
                       
            // Shares the refine counter with improve.
            UserDataManager.Instance.IncreaseRuneRefineCount();
            
            long runeSeq = Panel_RuneUpgrade.GetSelectedUserRuneSeq();
            
            SelveLin.UserRuneInfo    runeUserInfo  = UserDataManager.Instance.GetUserRuneInfoBySeq(runeSeq);
            
            int                    runeID        = runeUserInfo.ID;
			SelveLin.RuneGrade       runeGrade     = runeUserInfo.Grade;
            int                    runeRefine    = runeUserInfo.RefineLevel;
            string                 runeName      = DBManager.Instance.GetRuneInfoByID(runeID).Name;
			// Costs come from the refine table entry for the pre-upgrade grade and level.
			// NeededMaterial is subtracted from the local material count and NeededGold from gold,
			// on failure as well as success.
			SelveLin.RuneRefineInfo  runeRefineInfo= UserDataManager.Instance.GetRuneRefineInfo(runeGrade, runeRefine);
			
			//-.업글 재료로 쓰인 넘 제거
			UserDataManager.Instance.SetRuneUpgradeMaterialCount(UserDataManager.Instance.GetRuneUpgradeMaterialCount() - runeRefineInfo.NeededMaterial);
			
			//-.골드 소모처리.
			WorldMapGUIManager.Instance.ChangeGold(runeRefineInfo.NeededGold * -1);
			
            // Success resets the failure count and replaces the rune with the server copy. Failure
            // leaves the rune and the count unchanged.
            if(isSuccess == true)
            {
                m_failedRefineCount = 0;
                
                // The returned data must hold this sequence, or the indexer throws
                // KeyNotFoundException.
                SelveLin.UserRuneInfo newUserRuneInfo = dicRuneUserInfo[runeSeq];
                
                int optionID         = 0;
                float optionValue = 0;
                
                
                // SET USER INFO.
                if(newUserRuneInfo.ID > 0)
                {
                    if(newUserRuneInfo.SubOptionInfoList.Count > 0)
                    {
                        optionID    = newUserRuneInfo.SubOptionInfoList[0].ID;
                        optionValue = newUserRuneInfo.SubOptionInfoList[0].Value;
                    }
                    
                    // Remove then re-add under the same sequence, as in the improve path.
                    UserDataManager.Instance.RemoveRuneBySeq(runeSeq);
                    UserDataManager.Instance.AddRune(newUserRuneInfo.ID, 
                                                     newUserRuneInfo.Grade, 
                                                     newUserRuneInfo.RefineLevel, 
                                                     runeSeq, 
                                                     true,
                                                     optionID, 
                                                     optionValue);
                }
                else 
                {
                    // Thrown after the costs were already deducted locally.
                    throw new UnityException("Rune Upgrade Error");
                }
                
                // Tapjoy tracking
                runeRefine = newUserRuneInfo.RefineLevel;
                // Tracking uses the old grade with the new refine level.
                TapjoyDelegator.TrackEvent("승급", "룬", runeName + "(" + runeGrade + runeRefine + ")", "골드 성공");
            }
            
            // Both sides lock while the result panel shows.
            disableLeftUIs();
            disableRightUIs();
            
            // Reselects the upgraded rune's position in the active tab.
            m_selectedItemButtonIndex = UserDataManager.Instance.GetUserRuneIndexBySeq(runeSeq, getSelectedArrangeType());
            GUIText_RetentionCount.SetVisible(false);
            
            // The details panel is disabled while the result shows, and
            // onCloseResultPanelFromUpgrade re-enables it before closing it.
            if(Panel_RuneDetailsInfo.IsEnable())
            {
                Panel_RuneDetailsInfo.SetEnable(false);
            }
            
            DispatchEvent(new BaseEvent( "selected", gameObject ));
            
            // Outcome and rune for the result panel.
            Panel_Result.SetResultRuneInfo(runeSeq, isSuccess);
            
            // The upgrade result always returns through the handler below.
            Panel_Result.AddEventListener("close", onCloseResultPanelFromUpgrade);
            Panel_Result.BringIn();  
        }
    }
    
    /// <summary>
    /// Closes the result and the details panel, then rebuilds the grid.
    /// </summary>
    private void onCloseResultPanelFromUpgrade(BaseEvent _event)
    {
        Panel_Result.RemoveEventListener("close", onCloseResultPanelFromUpgrade);
        
        // Re-enabled first, undoing the disable done before the result opened, then dismissed.
        Panel_RuneDetailsInfo.SetEnable(true);
        Panel_RuneDetailsInfo.Dismiss();
        
        updateUIs();
        
        // Ends the takeover signaled when the result opened.
        DispatchEvent(new BaseEvent("complete", gameObject));
    }
    
    /// <summary>
    /// Shared network failure handler for every request in this panel.
    /// </summary>
    private void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", onErrorNetwork);
        // After removing itself, it calls RemoveAllEventListener on WebManager instead of removing
        // the matching completion handler by name.
        WebManager.Instance.RemoveAllEventListener();
        
        // Controls locked before the request stay locked. Only the discard popup is opened.
        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }

    #endregion
}
