/*
 * A panel for browsing the game's characters page by page, previewing each character's clothes,
 * crafting a cloth and buying its fabric material. Three indices (character, page, cloth) hold the
 * selection. The cloth ID is derived from them, and updateUIs reads DBManager and UserDataManager
 * for that ID to fill every label and button. The lifecycle runs initialize, then bringInStart to
 * restore the selection from user data, then bringInEnded to attach listeners and render;
 * dismissStart detaches those listeners. Craft and purchase requests go through WebManager, and
 * their complete handlers write the server result into UserDataManager before rendering again.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SelveLin;


/// <summary>
/// The panel keeps all its state in the three index fields. Every cloth ID is rebuilt from those
/// indices as 1000 + (character index + 1) * 100 + (cloth index + 1).
/// </summary>
public class ClothPanel : BasePanel
{
    public DragableArea Area_Dragable = null;

    public UIRadioButtonGroup ButtonGroup_Character = null;
    public UIRadioButtonGroup ButtonGroup_Cloth = null;

    public BaseUIButton[] Button_CharacterList = null;
    public BaseUIButton[] Button_ClothList = null;
    public BaseUIButton Button_PrevPage = null;
    public BaseUIButton Button_NextPage = null;
    public BaseUIButton Button_Craft = null;
    public BaseUIButton Button_PurchaseMaterial = null;

    public BaseLabel Label_CurrentCharacterName = null;
    public SimpleSprite[] Image_LockerList = null;
    public SimpleSprite[] Image_ClothLockerList = null;
    public BaseItemImage[] Icon_CharacterList = null;
    public BaseItemImage[] Icon_ClothList = null;
    public BaseItemImage Icon_FebricMaterial = null;
    public SpriteText Text_CraftPrice = null;
    public SpriteText Text_PurchaseMatPrice = null;

    public GUITextDelegator[] GUIText_CharacterLevelList;
    public GUITextDelegator GUIText_LabelDesc = null;
    public GUITextDelegator GUIText_ClothName = null;
    public GUITextDelegator GUIText_ClothOption = null;
    public GUITextDelegator GUIText_LabelMaterial = null;
    public GUITextDelegator GUIText_MaterialName = null;
    public GUITextDelegator GUIText_MaterialCount = null;
    public GUITextDelegator GUIText_MaterialDesc = null;
    public GUITextDelegator GUIText_ClothDesc = null;

    public DataLoadingPanel Panel_DataLoading = null;
    public MessagePopupPanel Panel_MessagePopup = null;

    /// <summary>
    /// This is a zero-based index over all characters, not just the visible page. Character ID and
    /// the character-name index are this value plus one.
    /// </summary>
    int m_selectedCharacterIndex = 0;
    /// <summary>
    /// This is a zero-based page over Button_CharacterList, so each page holds
    /// Button_CharacterList.Length characters.
    /// </summary>
    int m_currentPageIndex = 0;
    /// <summary>
    /// This is a zero-based slot in Button_ClothList and also the last two digits of the cloth ID
    /// minus one.
    /// </summary>
    int m_selectedClothIndex = 0;



    /// <summary>
    /// The popup and loading panels are looked up by GameObject name, so renaming those scene
    /// objects makes these lookups fail.
    /// </summary>
    protected override void initialize()
    {
        base.initialize();

        Panel_MessagePopup = GameObject.Find("Panel_MessagePopup").GetComponent<MessagePopupPanel>();
        Panel_DataLoading = GameObject.Find("Panel_DataLoading").GetComponent<DataLoadingPanel>();

        m_selectedCharacterIndex = 0;
        m_currentPageIndex = 0;
        m_selectedClothIndex = 0;

        Button_Craft.Type_Label = SelveLin.LabelType.Button_ClothCraft;
        Button_PurchaseMaterial.Type_Label = SelveLin.LabelType.Button_PurchaseClothMaterials;

        // Hides the panel's content at start-up, so nothing shows before bringInEnded calls
        // updateUIs.
        disableUIs();
    }

    protected override void bringInStart()
    {
        base.bringInStart();

        // UI 정보 초기화
        m_currentPageIndex = 0;
        // Converts the selected character's name to a zero-based index; the conversion's result is
        // treated here as one-based.
        m_selectedCharacterIndex = CharacterUtility.ConvertCharacterNameToIndex(UserDataManager.Instance.GetSelectedCharacterName()) - 1;

        // Finds the page holding the selected character by repeatedly subtracting the page size.
        // For example, with 5 buttons and index 7, one subtraction leaves 2, so the page is 1.
        for (int i = m_selectedCharacterIndex; i >= this.Button_CharacterList.Length; i -= this.Button_CharacterList.Length)
            ++m_currentPageIndex;

        int wearingClothID = UserDataManager.Instance.GetWearingClothIDByCharacter(UserDataManager.Instance.GetSelectedCharacterName());
        // Takes the last two digits of the worn cloth ID as a one-based slot. Integer division
        // happens before FloorToInt. For example, 1203 gives 1203 - 1200 - 1 = 2. A worn ID of 0
        // gives -1, which updateUIs clamps to 0.
        m_selectedClothIndex = wearingClothID - (Mathf.FloorToInt(wearingClothID / 100) * 100) - 1;
    }

    /// <summary>
    /// Every listener added here is removed in dismissStart, so the two lists must stay matched
    /// when a button or event is added.
    /// </summary>
    protected override void bringInEnded()
    {
        for (int i = 0; i < Button_CharacterList.Length; ++i)
        {
            Button_CharacterList[i].SetEnable(true);
            Button_CharacterList[i].AddEventListener("selected", this.onSelectedCharacterButton);
        }
        for (int i = 0; i < Button_ClothList.Length; ++i)
        {
            Button_ClothList[i].SetEnable(true);
            Button_ClothList[i].AddEventListener("selected", this.onSelectedClothButton);
        }

        Area_Dragable.AddEventListener("left", this.onEventCharacterShowWindow);
        Area_Dragable.AddEventListener("right", this.onEventCharacterShowWindow);
        Area_Dragable.AddEventListener("complete", this.onEventCharacterShowWindow);

        this.Button_PrevPage.AddEventListener("selected", this.onSelectedPagingButton);
        this.Button_NextPage.AddEventListener("selected", this.onSelectedPagingButton);

        this.Button_Craft.AddEventListener("selected", this.onSelectedCraftCloth);
        this.Button_PurchaseMaterial.AddEventListener("selected", this.onSelectedPurchaseMaterial);

        // 캐릭터 정보창 Ui 보이기
        WorldMapGUIManager.Instance.Selector_Character.ShowCharacterInfoPanel();

        // UI 정보 갱신
        updateUIs();

        base.bringInEnded();
    }

    /// <summary>
    /// Detaches listeners before hiding the UI, so no button or drag event can trigger a render on
    /// a panel that is leaving.
    /// </summary>
    protected override void dismissStart()
    {
        for (int i = 0; i < Button_CharacterList.Length; ++i)
        {
            Button_CharacterList[i].RemoveEventListener("selected", this.onSelectedCharacterButton);
        }
        for (int i = 0; i < Button_ClothList.Length; ++i)
        {
            Button_ClothList[i].RemoveEventListener("selected", this.onSelectedClothButton);
        }

        Area_Dragable.RemoveEventListener("left", this.onEventCharacterShowWindow);
        Area_Dragable.RemoveEventListener("right", this.onEventCharacterShowWindow);
        Area_Dragable.RemoveEventListener("complete", this.onEventCharacterShowWindow);

        this.Button_PrevPage.RemoveEventListener("selected", this.onSelectedPagingButton);
        this.Button_NextPage.RemoveEventListener("selected", this.onSelectedPagingButton);

        this.Button_Craft.RemoveEventListener("selected", this.onSelectedCraftCloth);
        this.Button_PurchaseMaterial.RemoveEventListener("selected", this.onSelectedPurchaseMaterial);

        // 캐릭터 정보창 Ui 숨기기
        WorldMapGUIManager.Instance.Selector_Character.HideCharacterInfoPanel();
        // 캐릭터 잠금 화면 숨기기
        WorldMapGUIManager.Instance.Selector_Character.HideLockPanel();

        // UI 감추기
        disableUIs();

        base.dismissStart();
    }


    /// <summary>
    /// UI 감추기
    /// </summary>
    private void disableUIs()
    {
        // 캐릭터 레벨 텍스트
        for (int i = 0; i < GUIText_CharacterLevelList.Length; ++i)
        {
            GUIText_CharacterLevelList[i].SetVisible(false);
        }

        // 라벨
        GUIText_LabelDesc.SetVisible(false);
        GUIText_LabelMaterial.SetVisible(false);

        // 의상 설명
        GUIText_ClothName.SetVisible(false);
        GUIText_ClothOption.SetVisible(false);

        // 재료 설명
        GUIText_MaterialName.SetVisible(false);
        GUIText_MaterialCount.SetVisible(false);
        GUIText_MaterialDesc.SetVisible(false);

        // Cloth description
        GUIText_ClothDesc.SetVisible(false);

        // Craft
        Button_Craft.SetEnable(false);
        Button_PurchaseMaterial.SetEnable(false);

        // 캐릭터 이름
        Label_CurrentCharacterName.gameObject.SetActive(false);

        // 가격
        Text_CraftPrice.gameObject.SetActive(false);

        // Drag area(캐릭터 터치할 수 있는)
        Area_Dragable.SetVisible(false);
    }

    /// <summary>
    /// UI 정보를 갱신한다.
    /// </summary>
    private void updateUIs()
    {
        System.Text.StringBuilder StringBuilder_ClothName = new System.Text.StringBuilder();
        System.Text.StringBuilder StringBuilder_ClothOption = new System.Text.StringBuilder();
        System.Text.StringBuilder StringBuilder_MaterialName = new System.Text.StringBuilder();
        System.Text.StringBuilder StringBuilder_MaterialDesc = new System.Text.StringBuilder();


        // The wearing-cloth arithmetic can produce -1, so the index is clamped before it is used
        // in an ID or as an array index.
        if (m_selectedClothIndex < 0) m_selectedClothIndex = 0;


        int characterIndex = m_selectedCharacterIndex + 1;
        // For example, character index 1 with cloth index 2 gives 1000 + 200 + 3 = 1203.
        int clothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (m_selectedClothIndex + 1);
        int neededGold = 0;

        SelveLin.CharacterName currentCharacter = CharacterUtility.ConvertIndexToCharacterName(characterIndex);
        SelveLin.ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);

        SelveLin.LabelType csname_lbltype = LabelType.Title_Character_GOBILE;

        // Picks the title label shown for the selected character; csname_lbltype starts as the
        // Goblie title before the switch.
        switch (currentCharacter)
        {
            case SelveLin.CharacterName.Goblie:
                csname_lbltype = LabelType.Title_Character_GOBILE;
                break;
            case SelveLin.CharacterName.Slime:
                csname_lbltype = LabelType.Title_Character_SLIME;
                break;
            case SelveLin.CharacterName.Orcu:
                csname_lbltype = LabelType.Title_Character_ORCU;
                break;
            case SelveLin.CharacterName.Ggoul:
                csname_lbltype = LabelType.Title_Character_GGOUL;
                break;
            case SelveLin.CharacterName.Skelton:
                csname_lbltype = LabelType.Title_Character_SKELTON;
                break;
            case SelveLin.CharacterName.Owooga:
                csname_lbltype = LabelType.Title_Character_OWOOGA;
                break;
            case SelveLin.CharacterName.Griffong:
                break;
        }

        // 의상 버튼 갱신 
        for (int i = 0; i < Button_ClothList.Length; ++i)
        {
            // Builds each slot's ID with the same formula, so slot i of character index 1 is 1201
            // + i. A slot's lock image shows whenever the user does not own that cloth.
            int currentClothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (i + 1);
            Icon_ClothList[i].SetItemID(currentClothID);
            Image_ClothLockerList[i].gameObject.SetActive(!UserDataManager.Instance.HasClothByID(currentClothID));
            // All cloth colliders are reset to non-trigger first, so only the selected slot is
            // left as a trigger after the next statement.
            Button_ClothList[i].collider.isTrigger = false;
            Icon_ClothList[i].gameObject.SetActive(true);
        }
        this.ButtonGroup_Cloth.SetSelectByIndex(m_selectedClothIndex);
        this.Button_ClothList[m_selectedClothIndex].collider.isTrigger = true;


        // 의상 텍스트 갱신
        StringBuilder_ClothName.Append("<");
        StringBuilder_ClothName.Append(clothInfo.Name);
        StringBuilder_ClothName.Append(">");

        // Option descriptions are concatenated in the dictionary's enumeration order with no
        // separator added here.
        foreach (KeyValuePair<int, SelveLin.OptionValueInfo> element in clothInfo.OptionList)
        {
            StringBuilder_ClothOption.Append(OptionUtility.CreateOptionDescription(element.Value, 1, 0, -1));
        }


        // 재료 텍스트 갱신
        StringBuilder_MaterialName.Append(DBManager.Instance.GetItemInfoByID(clothInfo.FebricItemID).Name);
        StringBuilder_MaterialName.Append(" X");
        StringBuilder_MaterialName.Append(clothInfo.NeededMaterialCount.ToString());

        StringBuilder_MaterialDesc.Append(StringManager.Instance.GetData(218));

        // Only the four fabric item IDs known to convertItemIDToClothMaterialType give a type
        // other than None. Any other item hides the fabric icon and the three material texts.
        SelveLin.ClothMaterialType materialType = convertItemIDToClothMaterialType(clothInfo.FebricItemID);

        Icon_FebricMaterial.gameObject.SetActive(false);
        if (materialType != SelveLin.ClothMaterialType.None)
        {
            Icon_FebricMaterial.SetItemID(clothInfo.FebricItemID);
            Icon_FebricMaterial.gameObject.SetActive(true);
        }

        // 재료 가격
        neededGold = clothInfo.NeededGoldCount;



        // 캐릭터 이름 변경
        this.Label_CurrentCharacterName.SetLabelType(csname_lbltype);

        GUIText_LabelDesc.SetText(StringManager.Instance.GetData(216));
        GUIText_LabelMaterial.SetText(StringManager.Instance.GetData(215));
        GUIText_ClothName.SetText(StringBuilder_ClothName.ToString());
        GUIText_ClothOption.SetText(StringBuilder_ClothOption.ToString());
        GUIText_MaterialName.SetText(StringBuilder_MaterialName.ToString());
        // For a None material type the count is still computed and set, but the visibility
        // settings below hide it.
        GUIText_MaterialCount.SetText(UserDataManager.Instance.GetClothMaterialCount(materialType).ToString());
        GUIText_MaterialDesc.SetText(StringBuilder_MaterialDesc.ToString());



        // Visible 세팅 ---------------------------------------------------------------------------

        // 캐릭터 이름
        Label_CurrentCharacterName.gameObject.SetActive(true);

        // 라벨
        GUIText_LabelDesc.SetVisible(true);
        GUIText_LabelMaterial.SetVisible(true);

        // 의상 설명
        GUIText_ClothName.SetVisible(true);
        GUIText_ClothOption.SetVisible(true);

        // 재료 설명
        GUIText_MaterialName.SetVisible(materialType != SelveLin.ClothMaterialType.None);
        GUIText_MaterialCount.SetVisible(materialType != SelveLin.ClothMaterialType.None);
        GUIText_MaterialDesc.SetVisible(materialType != SelveLin.ClothMaterialType.None);

        // Drag area(캐릭터 터치할 수 있는)
        Area_Dragable.SetVisible(true);



        // Craft
        Button_Craft.SetVisible(false);
        Text_CraftPrice.gameObject.SetActive(false);
        GUIText_ClothDesc.SetVisible(false);

        // Purchase
        Button_PurchaseMaterial.SetVisible(false);
        Text_PurchaseMatPrice.gameObject.SetActive(false);



        // There are three cases. If the cloth is owned, a fixed description is shown. If the
        // character is owned but the cloth is not, the craft and purchase buttons are shown. If
        // the character is not owned, its unlock condition is checked and the lock panel is shown
        // or hidden.
        if (UserDataManager.Instance.HasClothByID(clothID))
        {
            GUIText_ClothDesc.SetText(StringManager.Instance.GetData(217));
            GUIText_ClothDesc.SetVisible(true);

            WorldMapGUIManager.Instance.Selector_Character.HideLockPanel();
        }
        else if(UserDataManager.Instance.HasCharacterByName(currentCharacter))
        {
            bool isBtnEnableClothCraft = true;
            bool isBtnEnablePurchaseMat = true;
            int neededMatCount = clothInfo.NeededMaterialCount;
            int currMatCount = UserDataManager.Instance.GetClothMaterialCount(materialType);

            int neededDiamond = 0;
            
            // Is able to craft
            if (neededGold <= 0 || currMatCount < neededMatCount)
            {
                isBtnEnableClothCraft = false;
            }


            // Craft UI 세팅
            Button_Craft.SetVisible(true);
            Button_Craft.SetEnable(isBtnEnableClothCraft);
            Text_CraftPrice.gameObject.SetActive(true);
            // The "0,0" format forces at least two digits, so values up to 99 use plain ToString.
            // For example, 5 shows as "5" instead of "05", and 1500 shows as "1,500".
            Text_CraftPrice.Text = (neededGold > 99) ? (string.Format("{0:0,0}", neededGold)) : neededGold.ToString();

            SelveLin.StoreDBInfo purchaseInfo = DBManager.Instance.GetStoreInfoByItemID(clothInfo.FebricItemID);
            // A diamond cost of zero or less disables the purchase button and hides its price
            // text.
            neededDiamond = purchaseInfo.CostDia;
            
            if(neededDiamond <= 0)
                isBtnEnablePurchaseMat = false;

            
            Button_PurchaseMaterial.SetVisible(true);
            Button_PurchaseMaterial.SetEnable(isBtnEnablePurchaseMat);
            Text_PurchaseMatPrice.gameObject.SetActive(neededDiamond > 0);
            Text_PurchaseMatPrice.Text = (neededDiamond > 99) ? (string.Format("{0:0,0}", neededDiamond)) : neededDiamond.ToString();

            WorldMapGUIManager.Instance.Selector_Character.HideLockPanel();
        }
        else
        {
            bool isUnlock = false;

            System.Text.StringBuilder ActivedString = new System.Text.StringBuilder();
            // The character ID passed here is the zero-based index plus one, the same ID used for
            // the cloth formula.
            SelveLin.CharInfo characterInfo = DBManager.Instance.GetCharInfoByID(m_selectedCharacterIndex + 1);

            switch (characterInfo.UnlockType)
            {
                case CharacterUnlockType.ZoneClear:
                    SelveLin.UserClearStageInfo zoneClearInfo = UserDataManager.Instance.GetClearStageInfo(characterInfo.UnlockValue, 3);

                    // The zone counts as cleared only when the returned record is for the same
                    // zone and its star count reaches the number of entries in that zone's stage
                    // list.
                    if (zoneClearInfo.Zone == characterInfo.UnlockValue && zoneClearInfo.StarCount >= DBManager.Instance.GetStageInfoList(characterInfo.UnlockValue, 3).Count)
                        isUnlock = true;
                    else
                    {
                        ActivedString.Append(DBManager.Instance.GetZoneInfoByNumber(characterInfo.UnlockValue).Name);
                        ActivedString.Append(StringManager.Instance.GetData(52));
                    }
                    break;
                case CharacterUnlockType.MinimunLevel:
                    // The remaining unlock types compare one user counter against UnlockValue. On
                    // failure they build the hint from a string-table entry with "%v" replaced by
                    // the required value.
                    if (UserDataManager.Instance.GetLevel() >= characterInfo.UnlockValue)
                        isUnlock = true;
                    else
                        ActivedString.Append(StringManager.Instance.GetData(53).Replace("%v", characterInfo.UnlockValue.ToString()));
                    break;
                case CharacterUnlockType.CharacterCount:
                    if (UserDataManager.Instance.GetCharacterNameList().Count >= characterInfo.UnlockValue)
                    {
                        isUnlock = true;
                    }
                    else {
                        ActivedString.Append(StringManager.Instance.GetData(54).Replace("%v", characterInfo.UnlockValue.ToString()));
                    }
                    break;
                case CharacterUnlockType.RuneCount:
                    if (UserDataManager.Instance.GetUserRuneCount(RuneType.None) >= characterInfo.UnlockValue)
                    {
                        isUnlock = true;
                    }
                    else {
                        ActivedString.Append(StringManager.Instance.GetData(192).Replace("%v", characterInfo.UnlockValue.ToString()));
                    }
                    break;
                case CharacterUnlockType.RuneRefineCount:
                    if (UserDataManager.Instance.GetRuneRefineCount() >= characterInfo.UnlockValue)
                    {
                        isUnlock = true;
                    }
                    else {
                        ActivedString.Append(StringManager.Instance.GetData(185).Replace("%v", characterInfo.UnlockValue.ToString()));
                    }
                    break;
            }

            // 잠금 표시 달기
            if (!isUnlock)
            {
                // A hint of more than 12 characters gets a line break after the twelfth character.
                // For example, a 20-character hint becomes 12 characters, a newline, then 8
                // characters.
                string locker = ActivedString.ToString();

                if (ActivedString.ToString().Length > 12)
                {
                    locker = ActivedString.ToString().Insert(12, "\n");
                }

                WorldMapGUIManager.Instance.Selector_Character.ShowLockPanel(locker, string.Empty);
            }
            else
                WorldMapGUIManager.Instance.Selector_Character.HideLockPanel();

            // Whether or not the unlock condition is met, an unowned character gets the same cloth
            // description text.
            GUIText_ClothDesc.SetText(StringManager.Instance.GetData(170));
            GUIText_ClothDesc.SetVisible(true);
        }


        // Runs last, so the character slots reflect any cloth or ownership change written before
        // this render.
        updatePage();
    }

    /// <summary>
    /// Refreshes only the character slots of the current page and the paging buttons; it does not
    /// change the selected character.
    /// </summary>
    private void updatePage()
    {
        bool isVisiblePrevBtn = false;
        bool isVisibleNextBtn = false;

        // Converts the global selection to a slot on this page. With 5 buttons, index 7 on page 1
        // gives 2. If the selection lies on another page, the value falls outside 0 to 4.
        int localSelectedIndex = m_selectedCharacterIndex - (m_currentPageIndex * this.Button_CharacterList.Length);
        // Rounds up, so 7 characters with 5 buttons per page gives 2 pages and a next button only
        // on page 0.
        int totalPage = Mathf.CeilToInt((float)DBManager.Instance.GetCharList().Count / this.Button_CharacterList.Length);

        if (m_currentPageIndex > 0)
            isVisiblePrevBtn = true;

        if (m_currentPageIndex < (totalPage - 1))
            isVisibleNextBtn = true;



        for (int i = 0; i < this.Button_CharacterList.Length; ++i)
        {
            bool isEnable = false;
            int currentCharacterIndex = m_currentPageIndex * this.Button_CharacterList.Length + i;
            int characterID = currentCharacterIndex + 1;

            int wearingClothID = 0;
            int refineLevel = 0;

            // 캐릭터가 있다면!
            if (DBManager.Instance.GetCharList().ContainsKey(characterID))
            {
                isEnable = true;
                if (UserDataManager.Instance.HasCharacterByName(CharacterUtility.ConvertIndexToCharacterName(characterID)))
                {
                    wearingClothID = UserDataManager.Instance.GetWearingClothIDByCharacter(CharacterUtility.ConvertIndexToCharacterName(characterID));
                    refineLevel = UserDataManager.Instance.GetUserCharacterInfoByName(CharacterUtility.ConvertIndexToCharacterName(characterID)).RefineLevel;
                }
                else
                {
                    // An unowned character is previewed in its first cloth, for example 1301 for
                    // character ID 3.
                    wearingClothID = 1000 + (characterID * 100) + 1;
                }
            }

            Icon_CharacterList[i].SetItemID(wearingClothID);
            GUIText_CharacterLevelList[i].SetText(refineLevel.ToString());
            
            // Only the slot holding the globally selected character gets a trigger collider, the
            // same way updateUIs marks the selected cloth slot.
            Button_CharacterList[i].collider.isTrigger = (currentCharacterIndex == m_selectedCharacterIndex);
            // The lock image appears for any existing character whose refineLevel is 0. This
            // includes every unowned character, whose refineLevel stays 0.
            Image_LockerList[i].gameObject.SetActive(isEnable && refineLevel == 0);
            Icon_CharacterList[i].gameObject.SetActive(isEnable && wearingClothID > 0);
            GUIText_CharacterLevelList[i].SetVisible(isEnable && refineLevel > 0);
        }

        ButtonGroup_Character.SetSelectByIndex(localSelectedIndex);

        // 페이저 버튼 Visible
        Button_PrevPage.SetEnable(isVisiblePrevBtn);
        Button_NextPage.SetEnable(isVisibleNextBtn);
    }

    /// <summary>
    /// Maps the four fabric item IDs 10101 to 10104 to red, blue, green and purple. Every other ID
    /// maps to None, which hides the material UI and disables the material count lookup paths.
    /// </summary>
    private ClothMaterialType convertItemIDToClothMaterialType(int _itemID)
    {
        ClothMaterialType matType = ClothMaterialType.None;

        switch (_itemID)
        {
            case 10101:
                matType = ClothMaterialType.RedFebric;
                break;
            case 10102:
                matType = ClothMaterialType.BlueFebric;
                break;
            case 10103:
                matType = ClothMaterialType.GreenFebric;
                break;
            case 10104:
                matType = ClothMaterialType.PurpleFebric;
                break;
        }

        return matType;
    }

    /// <summary>
    /// This method is called only by name through Invoke in onEventCharacterShowWindow, so renaming
    /// it breaks the delayed revert.
    /// </summary>
    private void revertCharacter()
    {
        WorldMapGUIManager.Instance.Selector_Character.RevertRotateCharacter();
    }

    private void onSelectedCharacterButton(BaseEvent _event)
    {
        GameObject gameObj = _event.GetTarget();

        int selectedIndex = -1;


        // Finds which character slot raised the event by comparing GameObjects. An unknown target
        // leaves -1 and the handler does nothing.
        for (int i = 0; i < this.Button_CharacterList.Length; ++i)
        {
            if (Button_CharacterList[i].gameObject == gameObj)
            {
                selectedIndex = i;
                break;
            }
        }

        if (selectedIndex >= 0)
        {
            // Converts the page slot back to a global index. With 5 buttons, page 1 slot 2 gives
            // index 7.
            m_selectedCharacterIndex = m_currentPageIndex * this.Button_CharacterList.Length + selectedIndex;
            CharacterName currCN = CharacterUtility.ConvertIndexToCharacterName(m_selectedCharacterIndex + 1);

            // Selecting a character is written to user data immediately, before any render, so
            // later handlers such as onCompleteTransferCraft read it from there.
            UserDataManager.Instance.SetSelectCharacterByName(currCN);

            int wearingClothID = UserDataManager.Instance.GetWearingClothIDByCharacter(CharacterUtility.ConvertIndexToCharacterName(m_selectedCharacterIndex + 1));
            // Uses the same last-two-digits arithmetic as bringInStart. A -1 result is clamped in
            // updateUIs.
            m_selectedClothIndex = wearingClothID - (Mathf.FloorToInt(wearingClothID / 100) * 100) - 1;

            WorldMapGUIManager.Instance.Selector_Character.ChangeShowCharacterByName(currCN);
            WorldMapGUIManager.Instance.Selector_Character.ChangeCharacterCloth(DBManager.Instance.GetClothInfoByID(wearingClothID).ImageID, false);

            updateUIs();
        }
    }

    private void onSelectedClothButton(BaseEvent _event)
    {
        GameObject gameObj = _event.GetTarget();

        int selectedIndex = -1;

        for (int i = 0; i < this.Button_ClothList.Length; ++i)
        {
            if (Button_ClothList[i].gameObject == gameObj)
            {
                selectedIndex = i;
                break;
            }
        }

        if (selectedIndex >= 0)
        {
            m_selectedClothIndex = selectedIndex;

            CharacterName currCN = CharacterUtility.ConvertIndexToCharacterName(m_selectedCharacterIndex + 1);
            int clothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (m_selectedClothIndex + 1);
            // The cloth is worn in user data only if owned, but the preview on the shown character
            // changes either way. Unowned cloths can therefore be previewed but not kept.
            if (UserDataManager.Instance.HasClothByID(clothID))
            {
                UserDataManager.Instance.SetWearingClothIDByCharacter(currCN, clothID);
            }
            WorldMapGUIManager.Instance.Selector_Character.ChangeCharacterCloth(DBManager.Instance.GetClothInfoByID(clothID).ImageID, false);

            updateUIs();
        }
    }

    /// <summary>
    /// Paging changes only m_currentPageIndex and calls updatePage. The selected character and the
    /// cloth view stay as they were.
    /// </summary>
    private void onSelectedPagingButton(BaseEvent _event)
    {
        GameObject gameObj = _event.GetTarget();
        bool isUpdate = false;

        int totalPage = Mathf.CeilToInt((float)DBManager.Instance.GetCharList().Count / this.Button_CharacterList.Length);

        // 이전 페이지 혹은 다음 페이지 버튼이 선택됐을 때
        if (gameObj == Button_PrevPage.gameObject && m_currentPageIndex > 0)
        {
            m_currentPageIndex--;
            isUpdate = true;
        }
        else if (gameObj == Button_NextPage.gameObject && m_currentPageIndex < (totalPage - 1))
        {
            m_currentPageIndex++;
            isUpdate = true;
        }

        // 업데이트 해야되는 상황일 때
        if (isUpdate)
        {
            updatePage();
        }
    }

    private void onSelectedCraftCloth(BaseEvent _event)
    {
        int characterID = m_selectedCharacterIndex + 1;

        int clothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (m_selectedClothIndex + 1);

        SelveLin.ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);

        bool isEnableCraft = false;


        // The gold check happens only here on click; a shortage dispatches "cancel" without
        // sending anything.
        if (UserDataManager.Instance.GetGoldCount() >= clothInfo.NeededGoldCount)
        {
            isEnableCraft = true;
        }

        if (isEnableCraft == true)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Order matters here. The owner is told the panel is busy, the content is hidden
                // and the loading panel shown, and the listeners are attached before SendToWeb so
                // a fast reply is not missed.
                DispatchEvent(new BaseEvent("selected", gameObject));
                this.disableUIs();
                this.Panel_DataLoading.BringIn();

                WebManager.Instance.AddEventListener("network error", this.onErrorNetwork);
                WebManager.Instance.AddEventListener("complete", this.onCompleteTransferCraft);
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetCloth(
                    UserDataManager.Instance.GetAccountSeq(),
                    UserDataManager.Instance.GetCertificationKey(),
                    characterID, clothID, 1), false, false);
            }
            else
            {
                // When offline, the request is not sent and the panel's content stays visible.
                WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
        else
        {
            DispatchEvent(new BaseEvent("cancel", gameObject));
        }
    }

    private void onSelectedPurchaseMaterial(BaseEvent _event)
    {
        bool isEnable = false;

        int clothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (m_selectedClothIndex + 1);
        SelveLin.ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);

        SelveLin.GoodsType storeType = SelveLin.GoodsType.Diamond;
        // The material's store entry gives the diamond price that is compared with the balance
        // below.
        SelveLin.StoreDBInfo purchaseInfo = DBManager.Instance.GetStoreInfoByItemID(clothInfo.FebricItemID);
        

        if (storeType == SelveLin.GoodsType.Gold)
        {
            isEnable = UserDataManager.Instance.GetGoldCount() >= purchaseInfo.CostGold;
        }
        else if (storeType == SelveLin.GoodsType.Diamond)
        {
            // Compares the diamond balance with the store's CostDia, the same value shown as the
            // purchase price in updateUIs.
            isEnable = UserDataManager.Instance.GetDiamondCount() >= purchaseInfo.CostDia;
        }


        if (isEnable == true)
        {
            DispatchEvent(new BaseEvent("selected", gameObject));
            // The content is hidden before the reachability check, so the offline branch also
            // leaves it hidden.
            this.disableUIs();

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                this.Panel_DataLoading.BringIn();

                WebManager.Instance.AddEventListener("network error", this.onErrorNetwork);
                WebManager.Instance.AddEventListener("complete", this.onCompleteTransferPurchaseMaterial);
                WebManager.Instance.SendToWeb(WebPacketFactory.CreateSetBuyClothMaterial(
                    UserDataManager.Instance.GetAccountSeq(),
                    UserDataManager.Instance.GetCertificationKey(),
                    storeType,
                    clothInfo.Char,
                    clothInfo.FebricItemID
                    ), false, false);
            }
            else
            {
                WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
            }
        }
        else
        {
            DispatchEvent(new BaseEvent("cancel", gameObject));
        }
    }

    /// <summary>
    /// Handles the server reply to the material purchase. Listeners are removed first so a later
    /// WebManager reply cannot reach this handler again.
    /// </summary>
    private void onCompleteTransferPurchaseMaterial(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", this.onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", this.onCompleteTransferPurchaseMaterial);
        this.Panel_DataLoading.Dismiss();

        int result = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetBuyClothMat", 0);

        // A missing result table, a positive code or a code below -2 counts as failure. Codes -2,
        // -1 and 0 reach the else branch, where only 0 is applied.
        if (WebManager.Instance.GetHashtableResultData() == null || result > 0 || result < -2)
        {
            //	패킷 리턴 값 실패	
            if (result == (int)WebErrorCode.MESSAGE)
            {
                string _errMsg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetBuyClothMat", 0);

                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(_errMsg);
            }
            DispatchEvent(new BaseEvent("complete", gameObject));
            updateUIs();
        }
        else
        {
            //	패킷 값에 따른 로직	

            int useDiamond = 0;

            SelveLin.AccountGoodsInfo acountInfo = WebResultFactory.CreateAccountInfoList(WebManager.Instance.GetHashtableResultData(), "tSetBuyClothMat");

            bool isCorrectData = false;

            switch (result)
            {
                case 0: // 성공
                    isCorrectData = true;
                    break;

                default:
                    break;
            }
            

            if (isCorrectData)
            {
                int clothID = 1000 + ((m_selectedCharacterIndex + 1) * 100) + (m_selectedClothIndex + 1);
                SelveLin.ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);
                SelveLin.StoreDBInfo purchaseInfo = DBManager.Instance.GetStoreInfoByItemID(clothInfo.FebricItemID);

                foreach (KeyValuePair<SelveLin.ClothMaterialType, int> element in acountInfo.ClothMaterialList)
                {
                    // Syncs each material count to the server value by consuming the whole local
                    // count and then adding the server count. For example, local 3 and server 5
                    // gives consume 3, then add 5.
                    if (UserDataManager.Instance.GetClothMaterialCount(element.Key) != element.Value)
                    {
                        UserDataManager.Instance.ConsumeClothMaterial(element.Key, UserDataManager.Instance.GetClothMaterialCount(element.Key));
                        UserDataManager.Instance.AddClothMaterial(element.Key, element.Value);
                    }
                }

                useDiamond = purchaseInfo.CostDia;

                // Stores the server balance plus the price, then passes the negated price to
                // ChangeDiamond. For example, a server balance of 40 after a 10-diamond purchase
                // stores 50, then calls ChangeDiamond(-10). A negative server balance skips the
                // store.
                if (acountInfo.Diamond >= 0)
                    UserDataManager.Instance.SetDiamondCount(acountInfo.Diamond + useDiamond);

                WorldMapGUIManager.Instance.ChangeDiamond(useDiamond * -1);

                updateUIs();

                DispatchEvent(new BaseEvent("complete", gameObject));
            }
            else
            {
                DispatchEvent(new BaseEvent("complete", gameObject));
                updateUIs();
            }
        }
    }

    /// <summary>
    /// Handles the server reply to the craft request, with the same listener clean-up and failure
    /// test as the purchase reply, but accepting codes down to -4.
    /// </summary>
    private void onCompleteTransferCraft(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", this.onErrorNetwork);
        WebManager.Instance.RemoveEventListener("complete", this.onCompleteTransferCraft);
        this.Panel_DataLoading.Dismiss();

        int result = WebResultFactory.GetErrorCode(WebManager.Instance.GetHashtableResultData(), "tSetCloth", 0);

        if (WebManager.Instance.GetHashtableResultData() == null || result > 0 || result < -4)
        {
            //	패킷 리턴 값 실패	
            if (result == (int)WebErrorCode.MESSAGE)
            {
                string _errMsg = WebResultFactory.GetErrorMessage(WebManager.Instance.GetHashtableResultData(), "tSetCloth", 0);

                WorldMapGUIManager.Instance.PopupPanelManager.OpenWarningPanel(_errMsg);
            }
            DispatchEvent(new BaseEvent("complete", gameObject));
            updateUIs();
        }
        else
        {
            //	패킷 값에 따른 로직	

            int useGold = 0;

            AccountGoodsInfo acountInfo = WebResultFactory.CreateAccountInfoList(WebManager.Instance.GetHashtableResultData(), "tSetCloth");

            bool isCorrectData = false;

            // Only code 0 is applied. Codes -1 to -4 fall to the message popup branch, which shows
            // the code itself.
            switch (result)
            {
                case 0: // 성공
                    isCorrectData = true;
                    break;

                case -1: // 이미 획득
                    isCorrectData = false;
                    break;

                case -2: // 조건 미달
                    isCorrectData = false;
                    break;

                case 3: // 로직 에러
                    isCorrectData = false;
                    break;

                case -4: // 재료 부족
                    isCorrectData = false;
                    break;

                default:
                    break;
            }


            if (isCorrectData)
            {
                SelveLin.CharacterName currCN = UserDataManager.Instance.GetSelectedCharacterName();

                // Rebuilds the cloth ID from the selected character name in user data. The name's
                // index is used directly as the one-based character part, matching the index-based
                // formula elsewhere.
                int clothID = 1000 + (CharacterUtility.ConvertCharacterNameToIndex(currCN) * 100) + (m_selectedClothIndex + 1);

                SelveLin.ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);
                string csname = CharacterUtility.ConvertCharacterNameToKorean(currCN);


                useGold = clothInfo.NeededGoldCount;

                // Same balance handling as the diamond purchase. For example, a server gold of 200
                // after a 300-gold craft stores 500, then calls ChangeGold(-300).
                if (acountInfo.Gold >= 0)
                    UserDataManager.Instance.SetGoldCount(acountInfo.Gold + useGold);

                WorldMapGUIManager.Instance.ChangeGold(useGold * -1);

                // Adds the cloth, wears it and consumes the needed materials locally, so updateUIs
                // below shows the cloth as owned without another request.
                UserDataManager.Instance.AddClothByID(clothID, 1);
                UserDataManager.Instance.SetWearingClothIDByCharacter(currCN, clothID);
                UserDataManager.Instance.ConsumeClothMaterial(convertItemIDToClothMaterialType(clothInfo.FebricItemID), clothInfo.NeededMaterialCount);

                // The tracking event is sent only after the local state is updated. Its label
                // joins the character's Korean name and the cloth name with a hyphen.
                TapjoyDelegator.TrackEvent("제작", "의상"
                    , csname + "-" + clothInfo.Name
                    , "골드 성공", 0);

                updateUIs();

                DispatchEvent(new BaseEvent("complete", gameObject));
            }
            else
            {
                string _message = string.Empty;
                // Replaces "%v" in the string-table entry with the numeric result code. For
                // example, -4 yields the text with "-4" in place of "%v".
                _message = StringManager.Instance.GetData(143).Replace("%v", result.ToString());
                Panel_MessagePopup.SetMessage(_message, string.Empty, true, false);
                // The popup's confirm leads to onConfirmMessagePanel and then onCloseInnerPanel.
                // That chain is what finally dispatches "complete" and renders again for a failed
                // craft.
                Panel_MessagePopup.AddEventListener("confirm", this.onConfirmMessagePanel);
                Panel_MessagePopup.BringIn();
            }
        }
    }

    /// <summary>
    /// Rotates the shown character while dragging left or right. On "complete" it schedules a
    /// revert after a random delay of 0.75 to 1.5 seconds.
    /// </summary>
    private void onEventCharacterShowWindow(BaseEvent _event)
    {
        string eventType = _event.GetEventType();


        // Any pending revert and any revert in progress are stopped first, so a new drag is not
        // undone by the timer from a previous drag.
        base.CancelInvoke("revertCharacter");
        WorldMapGUIManager.Instance.Selector_Character.StopRevertCharacter();


        {
            if (eventType == "left")
            {
                WorldMapGUIManager.Instance.Selector_Character.RotateCharacter(true);
            }

            else if (eventType == "right")
            {
                WorldMapGUIManager.Instance.Selector_Character.RotateCharacter(false);
            }

            else if (eventType == "complete")
            {
                base.Invoke("revertCharacter", Random.Range(0.75f, 1.5f));
            }
        }
    }

    /// <summary>
    /// Swaps the confirm listener for a close listener before dismissing, so the follow-up work
    /// runs only once the popup has finished closing.
    /// </summary>
    private void onConfirmMessagePanel(BaseEvent _event)
    {
        Panel_MessagePopup.RemoveEventListener("confirm", this.onConfirmMessagePanel);
        Panel_MessagePopup.AddEventListener("close", this.onCloseInnerPanel);
        Panel_MessagePopup.Dismiss();
    }

    private void onCloseInnerPanel(BaseEvent _event)
    {
        // Clears every listener on the closed popup's dispatcher, including the close listener
        // itself, so the popup does not keep calling into this panel.
        _event.GetTarget().GetComponent<DispatcherObject>().RemoveAllEventListener();

        DispatchEvent(new BaseEvent("complete", gameObject));
        updateUIs();
    }

    /// <summary>
    /// On a network error the specific listener is removed first, and then every WebManager
    /// listener is cleared. This also drops the pending craft or purchase complete handler, so a
    /// late reply is not processed.
    /// </summary>
    private void onErrorNetwork(BaseEvent _event)
    {
        WebManager.Instance.RemoveEventListener("network error", this.onErrorNetwork);
        WebManager.Instance.RemoveAllEventListener();

        WorldMapGUIManager.Instance.PopupPanelManager.OpenDiscardNetwork();
    }
}
