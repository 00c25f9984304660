/*
 * Shows which outfits the user owns for one character at a time, in pages of six slots, with a
 * locker image on every slot the user does not own. initialize and dismissStart hide every widget,
 * and bringInEnded subscribes the four arrow buttons and draws the first view. Each arrow press
 * goes to onSelectedPagingButtons, which changes either the character index or the page index,
 * wrapping at the ends, and then calls updateCharacterInfo again. That redraw also recomputes
 * m_totalPageCount, which the handler then uses to wrap the page index.
 */
using UnityEngine;
using System.Collections.Generic;
using SelveLin;

/// <summary>
/// 코디 컬렉션 정보 패널
/// </summary>
public class ClothCollectionPanel : BasePanel
{
    /// <summary>
    /// Slots per page; the icon, locker, grade text and slot button arrays are indexed by slot
    /// numbers 0 to ITEM_COUNT - 1, so each needs at least this many entries.
    /// </summary>
    private const int ITEM_COUNT = 6;

    public GameObject Selector_Page;            // 휘장 선택 화살표

    public SimpleSprite[] Image_ClothIconList;  // 코디 아이콘 이미지 
    public SimpleSprite[] Image_LockerList;     // 미습득 코디 캐비닛 이미지

    public UIRadioButtonGroup TabGroup_Items;

    public BaseUIButton Button_Prev;            // 캐릭터 이전 버튼
    public BaseUIButton Button_Next;            // 캐릭터 다음 버튼

    public BaseUIButton Button_PagePrev;        // 코디 리스트 이전 버튼
    public BaseUIButton Button_PageNext;        // 코디 리스트 다음 버튼

    public BaseUIButton[] RadioButton_ItemList; // 코디 아이템 슬롯 버튼

    public GUITextDelegator GUIText_Name;        // 캐릭터 이름 텍스트
    public GUITextDelegator GUIText_Page;        // 현재 코디 리스트 페이지 텍스트

    public GUITextDelegator[] GUIText_ClothGradeList; // 현재 페이지 코디 등급 텍스트들

    private int m_selectedCharacterIndex;    // 선택된 캐릭터 인덱스
    private int m_selectedPagingIndex;      // 현재 선택된 페이지 위치 인덱스
    /// <summary>
    /// Set by updateCharacterInfo and read by onSelectedPagingButtons to wrap the page index.
    /// </summary>
    private int m_totalPageCount;           // 전체 페이지 수

    // 생성자
    public ClothCollectionPanel()
    {
    }

    protected override void initialize()
    {
        base.initialize();
        m_selectedCharacterIndex = 0;
        m_selectedPagingIndex = 0;
        m_totalPageCount = 0;
        // The panel starts with everything hidden; bringInEnded turns on what the current
        // character needs.
        disableUIs();
    }

    protected override void bringInStart()
    {
        base.bringInStart();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();
        
        // 버튼 이벤트 리스너 등록
        Button_Prev.AddEventListener("selected", onSelectedPagingButtons);
        // All four buttons share one handler, which tells them apart by the event target.
        Button_Next.AddEventListener("selected", onSelectedPagingButtons);
        Button_PagePrev.AddEventListener("selected", onSelectedPagingButtons);
        Button_PageNext.AddEventListener("selected", onSelectedPagingButtons);

        GUIText_Name.SetVisible(true);
        
        updateCharacterInfo();
    }

    protected override void dismissStart()
    {
        Button_Prev.RemoveEventListener("selected", onSelectedPagingButtons);
        Button_Next.RemoveEventListener("selected", onSelectedPagingButtons);
        Button_PagePrev.RemoveEventListener("selected", onSelectedPagingButtons);
        Button_PageNext.RemoveEventListener("selected", onSelectedPagingButtons);
        // Removals use the same handler delegate that was added in bringInEnded, then every widget
        // is hidden again.
        disableUIs();
        base.dismissStart();
    }

    // UI들 비활성화
    private void disableUIs()
    {
        GUIText_Name.SetVisible(false);
        GUIText_Page.SetVisible(false);

        foreach (GUITextDelegator guiText in GUIText_ClothGradeList)
        {
            guiText.SetVisible(false);
        }
        Selector_Page.SetActive(false);

        foreach (SimpleSprite locker in Image_LockerList)
        {
            locker.gameObject.SetActive(false);
        }

        foreach (SimpleSprite clothIcon in Image_ClothIconList)
        {
            clothIcon.gameObject.SetActive(false);
        }

        Button_Prev.SetEnable(false);
        Button_Next.SetEnable(false);

        Button_PagePrev.SetEnable(false);
        Button_PageNext.SetEnable(false);

        foreach (BaseUIButton itemList in RadioButton_ItemList)
        {
            itemList.SetEnable(false);
        }
    }

    // 캐릭터 정보 업데이트
    private void updateCharacterInfo()
    {
        // 캐릭터가 두명 이상일때 화살표 버튼 활성화
        if (UserDataManager.Instance.GetCharacterNameList().Count > 1)
        {
            Button_Next.SetEnable(true);
            Button_Prev.SetEnable(true);
        }

        // Each redraw first resets every slot to locked, with no icon and no grade, so nothing
        // from the previous page or character stays visible.
        foreach (SimpleSprite locker in Image_LockerList)
        {
            locker.gameObject.SetActive(true);
        }

        foreach (SimpleSprite clothIcon in Image_ClothIconList)
        {
            clothIcon.gameObject.SetActive(false);
        }

        foreach (GUITextDelegator guiText in GUIText_ClothGradeList)
        {
            guiText.SetVisible(false);
        }
        
        // The handler keeps m_selectedCharacterIndex between 0 and the list count minus 1 by
        // wrapping.
        CharacterName charName = UserDataManager.Instance.GetCharacterNameList()[m_selectedCharacterIndex];
        // This number is used both to pick the character's outfits (ClothInfo.Char) and as the
        // hundreds offset inside ImageID.
        int clothNumber = CharacterUtility.ConvertCharacterNameToIndex(charName);
        GUIText_Name.SetText(CharacterUtility.ConvertCharacterNameToKorean(charName));

        // Ceiling division: 14 outfits gives floor(14/6) = 2, and 14 % 6 = 2 adds a third page; 12
        // outfits gives exactly 2; 0 outfits gives 0.
        m_totalPageCount = Mathf.FloorToInt((float)DBManager.Instance.GetTotalClothCountByCharacter(charName) / ITEM_COUNT);

        // 나머지 코디가 있으면 한 페이지 추가
        if (DBManager.Instance.GetTotalClothCountByCharacter(charName) % ITEM_COUNT > 0)
        {
            m_totalPageCount++;
        }

        // The page arrows are enabled only when there is more than one page.
        Button_PagePrev.SetEnable(m_totalPageCount > 1);
        Button_PageNext.SetEnable(m_totalPageCount > 1);
        
        // 유져 코디아이템 리스트 받아오기 
        List<int> clothList = UserDataManager.Instance.GetUserClothIDList();
        List<ClothInfo> currentCharacterCloth = new List<ClothInfo>();

        // 현재 선택된 캐릭터의 코디아이템 리스트 불러오기
        foreach(int clothID in clothList)
        {
            ClothInfo clothInfo = DBManager.Instance.GetClothInfoByID(clothID);
            // Only the user's outfits for the shown character are kept.
            if (clothInfo.Char == clothNumber)
            {
                currentCharacterCloth.Add(clothInfo);
            }
        }

        // 현재 선택된 페이지 Cloth 리스트를 Icon리스트에 뿌림
        for (int i = 0; i < currentCharacterCloth.Count; i++)
        {
            // 아이콘에 뿌릴 idx값 정의
            int imageIdx = currentCharacterCloth[i].ImageID - (clothNumber * 100);

            // 현재 인덱스가 해당 페이지 범위 밖이면 무시
            if (imageIdx <= m_selectedPagingIndex * ITEM_COUNT ||
                imageIdx > (m_selectedPagingIndex + 1) * ITEM_COUNT)
            {
                // Page m covers imageIdx values m*6+1 through (m+1)*6; for page 1 that is 7 to 12.
                continue;
            }

            // imageIdx counts from 1 within the character. For example, ImageID 207 with
            // clothNumber 2 gives imageIdx 7, and on page 1 slotIdx = 7 - 1 - 6 = 0, the first
            // slot.
            int slotIdx = imageIdx - 1 - m_selectedPagingIndex * ITEM_COUNT;
            
            // 보유중인 코스튬이라 아이콘을 활성화 시킴
            Vector2 iconPixelDimensions = Image_ClothIconList[slotIdx].pixelDimensions;
           
            // x, y pos값
            Vector2 pos = Image_ClothIconList[slotIdx].lowerLeftPixel;
            // Moves the sprite's lower-left sample pixel across the sheet: column imageIdx - 1
            // times the icon width, and a row chosen by clothNumber times the icon height, minus
            // one. With a 64-pixel width, imageIdx 7 gives x = 384.
            pos.x = (iconPixelDimensions.x * imageIdx) - iconPixelDimensions.x;
            pos.y = (iconPixelDimensions.y * clothNumber) -  1;
            Image_ClothIconList[slotIdx].SetLowerLeftPixel(pos);

            Image_ClothIconList[slotIdx].gameObject.SetActive(true);
            // An owned slot swaps its locker image for the icon.
            Image_LockerList[slotIdx].gameObject.SetActive(false);

            // 코디 등급표시가 0보다 크다면 등급 활성화
            if (UserDataManager.Instance.GetUserClothRefineGradeByClothID(currentCharacterCloth[i].ID) > 0)
            {
                // A refine grade of 0 leaves the grade text hidden from the reset above.
                GUIText_ClothGradeList[slotIdx].SetVisible(true);
                GUIText_ClothGradeList[slotIdx].SetText(UserDataManager.Instance.GetUserClothRefineGradeByClothID(currentCharacterCloth[i].ID).ToString());
            }
        }
    }


    // 페이지 버튼 클릭했을 때
    private void onSelectedPagingButtons(BaseEvent _event)
    {
        // The sender is found by comparing this target with each button's gameObject.
        GameObject btn = _event.GetTarget();

        if (btn == Button_Prev.gameObject)
        {
            m_selectedCharacterIndex--;
            if (m_selectedCharacterIndex < 0)
            {
                // Going left from the first character wraps to the last one.
                m_selectedCharacterIndex = UserDataManager.Instance.GetCharacterNameList().Count - 1;
            }
        }

        else if (btn == Button_Next.gameObject)
        {
            m_selectedCharacterIndex++;
            if (m_selectedCharacterIndex >= UserDataManager.Instance.GetCharacterNameList().Count)
            {
                // Going right from the last character wraps back to the first.
                m_selectedCharacterIndex = 0;
            }
        }
        
        else if (btn == Button_PagePrev.gameObject)
        {
            m_selectedPagingIndex--;
            if (m_selectedPagingIndex < 0)
            {
                // Going left from the first page wraps to the last page counted in the latest
                // redraw.
                m_selectedPagingIndex = m_totalPageCount - 1;
            }
        }

        else if (btn == Button_PageNext.gameObject)
        {
            m_selectedPagingIndex++;
            if (m_selectedPagingIndex >= m_totalPageCount)
            {
                // Going right from the last page wraps to page 0.
                m_selectedPagingIndex = 0;
            }
        }

        // Every press triggers a redraw, which also recounts the pages for the character now
        // selected.
        updateCharacterInfo();
    }

}
