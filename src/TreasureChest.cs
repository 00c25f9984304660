/*
 * Shows one reward slot that starts closed and, when opened, builds a text and an icon for its
 * reward, switches its own sprite to the opened frame and plays a reveal animation. SetRewardInfo
 * must run before Open, because Open reads the stored reward to choose the category, the icon
 * prefab and the description. The reveal tween calls onUpdateEffect on each step and then
 * onCompleteEffect. onCompleteEffect shows the description and the rune refine grade, starts an
 * endless pulse that alternates between processEffecting and onCompleteEffecting, and dispatches
 * "complete". DisableUIs and EnableUIs hide and restore the same set of visuals, and EnableUIs
 * does nothing until the chest has been opened.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 미니 보물 상자
/// </summary> 
[RequireComponent(typeof(SimpleSprite))]
public class TreasureChest : DispatcherObject
{    
    public SimpleSprite Image_Effect;   // 슬롯 이미지 배경 효과
    public SimpleSprite Image_Slot;     // 슬롯 이미지(미니 상자 이미지)
    public SimpleSprite Image_DescBack; // 설명 뒷 배경 이미지

    public GUITextDelegator GUIText_Description;    // 이미지 설명(ex. Gold x 10)
    public GUITextDelegator GUIText_RefineGrade;    // 정련 등급   

    /// <summary>
    /// Set to true by the first Open and never cleared in this class. It makes Open one-shot and
    /// gates EnableUIs.
    /// </summary>
    private bool m_isOpened;
    private SelveLin.RewardInfo m_rewardInfo;

    /// <summary>
    /// The SimpleSprite on this same object, which RequireComponent guarantees. Open moves it to
    /// the opened frame and darkens it.
    /// </summary>
    private SimpleSprite m_sprite;          
    /// <summary>
    /// Stays null until Open creates the icon, which is why DisableUIs and EnableUIs check it
    /// before use.
    /// </summary>
    private BaseItemImage m_itemImage;    

  
    #region MonoBehaviour Functions

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {        
        base.Awake();       
 
        initialize();        
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void Start()
    {
		
    }

    #endregion

    #region Public

    /// <summary>
    /// 보상 정보 설정
    /// </summary>
    /// <param name="_info"></param>
    public void SetRewardInfo(SelveLin.RewardInfo _info)
    {
        // Must be called before Open, since Open reads RewardID, Count and Grade from this value.
        m_rewardInfo = _info;
    }

    /// <summary>
    /// 보상 정보 반환
    /// </summary>
    /// <returns></returns>
    public SelveLin.RewardInfo GetRewardInfo()
    {
        return m_rewardInfo;
    }

    /// <summary>
    /// UI(설명) 비활성화
    /// </summary>
    public void DisableUIs()
    {
        Image_DescBack.gameObject.SetActive(false);
        GUIText_Description.SetVisible(false);
        GUIText_RefineGrade.SetVisible(false);
        Image_Slot.gameObject.SetActive(false);
        Image_Effect.gameObject.SetActive(false);
        
        if (m_itemImage != null)
        {
            m_itemImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// UI(설명) 활성화
    /// </summary>
    public void EnableUIs()
    {
        Debug.Log("A");
        if (m_isOpened)
        {
            Debug.Log("B");
            Image_DescBack.gameObject.SetActive(true);
            GUIText_Description.SetVisible(true);
            // The refine-grade text must hold an integer at this point. The grade label reappears
            // only when that value is above zero.
            GUIText_RefineGrade.SetVisible(int.Parse(GUIText_RefineGrade.GetText()) > 0);
            Image_Slot.gameObject.SetActive(true);
            Image_Effect.gameObject.SetActive(true);

            if (m_itemImage != null)
            {
                m_itemImage.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// 오픈 여부 반환
    /// </summary>
    /// <returns></returns>
    public bool IsOpened()
    {
        return m_isOpened;
    }

    /// <summary>
    /// 오픈 불리기
    /// </summary>
    public void Open()
    {
        // 1번만 열 수 있음
        if (!m_isOpened)
        {
            // Set before any other work, so a second call to Open skips the whole block.
            m_isOpened = true;

            // The grade label stays hidden until onCompleteEffect decides whether to show it.
            GUIText_RefineGrade.SetVisible(false);
            
            // 출력 스트링
            string resourceTitle = string.Empty;
            string prefabResourcePath = string.Empty;
            string descString = string.Empty;

            // The category picks the icon prefab, the name table and the way the description is
            // built. Only Item, Cloth and Rune set a prefab path; any other category leaves it
            // empty.
            SelveLin.ItemCategory category = ItemUtility.GetItemCategoryByItemID(m_rewardInfo.RewardID);

            switch (category)
            {
                case SelveLin.ItemCategory.Item:
                    {
                        prefabResourcePath = "Prefabs/Prefab_Icon_Item";
                        SelveLin.ItemInfo itemInfo = GameDataManager.Instance.ItemList[m_rewardInfo.RewardID];
                        resourceTitle = itemInfo.Name;

                        // Rewards 10001 and 10002 show Count with its sign. Every other item uses
                        // the absolute value, so a Count of -5 is shown as " x5".
                        switch (m_rewardInfo.RewardID)
                        {
                            case 10001:
                                descString = resourceTitle + " x" + m_rewardInfo.Count;                                
                                break;

                            case 10002:
                                descString = resourceTitle + " x" + m_rewardInfo.Count;
                                break;

                            case 10003:
                                descString = resourceTitle + " x" + Mathf.Abs(m_rewardInfo.Count);
                                break;

                            case 10004:
                                descString = resourceTitle + " x" + Mathf.Abs(m_rewardInfo.Count);
                                // Appends the string template 66, with %v replaced by the
                                // friend-point maximum, when the player's current friend points
                                // already exceed that maximum.
                                if (UserDataManager.Instance.GetFriendPoint() > GameVariables.MAX_FRIEND_POINT)
                                {
                                    descString += StringManager.Instance.GetData(66).Replace("%v", GameVariables.MAX_FRIEND_POINT.ToString());
                                }
                                break;

                            default:
                                descString = resourceTitle + " x" + Mathf.Abs(m_rewardInfo.Count);
                                // Appends template 65, with %v replaced by the item maximum, when
                                // the player already holds more of this item than MAX_ITEM_COUNT.
                                if (UserDataManager.Instance.GetItemCountByID(m_rewardInfo.RewardID) > GameVariables.MAX_ITEM_COUNT)
                                {
                                    descString += StringManager.Instance.GetData(65).Replace("%v", GameVariables.MAX_ITEM_COUNT.ToString());
                                }
                                break;
                        }                                
                    }
                    break;

                case SelveLin.ItemCategory.Cloth:
                    {
                        prefabResourcePath = "Prefabs/Prefab_Icon_Cloth";
                        resourceTitle = GameDataManager.Instance.ClothList[m_rewardInfo.RewardID].Name;
                        descString = resourceTitle + " x" + Mathf.Abs(m_rewardInfo.Count);
                    }
                    break;

                case SelveLin.ItemCategory.Rune:
                    {
                        prefabResourcePath = "Prefabs/Prefab_Icon_Rune";
                        resourceTitle = GameDataManager.Instance.RuneList[m_rewardInfo.RewardID].Name;
                        descString = resourceTitle;

                        // For runes, a negative Count adds the suffix here, and onCompleteEffect
                        // shows the magnitude of Count as the refine grade. For example, a Count
                        // of -3 gives the suffix and a grade of "3".
                        if (m_rewardInfo.Count < 0)
                        {
                            descString += StringManager.Instance.GetData(65).Replace("%v", 99.ToString());
                        }
                    }
                    break;
            }

            // 아이템 이미지
            m_itemImage = ((GameObject)Instantiate(Resources.Load(prefabResourcePath))).GetComponent<BaseItemImage>();
            
            // The rune prefab's component is treated as a RuneImage so that the grade can be
            // passed along with the ID.
            if (category == SelveLin.ItemCategory.Rune)
            {
                (m_itemImage as RuneImage).SetRuneInfo(m_rewardInfo.RewardID, m_rewardInfo.Grade);
            }
            else
            {
                m_itemImage.SetItemID(m_rewardInfo.RewardID);
            }

            m_itemImage.SetSize(40, 40);
            m_itemImage.transform.parent = Image_Slot.transform;
            m_itemImage.transform.localPosition = new Vector3(0f, 0f, -1f);

            // 열림 이미지로 변경
            Vector2 pixelDimension = m_sprite.pixelDimensions;
            Vector2 lowerLeftPixel = m_sprite.lowerLeftPixel;            
            // This works out to one frame width. With a width of 64, 128 - 64 = 64, so the texture
            // window moves one frame to the right of the left edge.
            lowerLeftPixel.x = pixelDimension.x * 2f - pixelDimension.x;
            m_sprite.SetLowerLeftPixel(lowerLeftPixel);

            // 컬러 변경
            Color color = m_sprite.Color;
            // 0x40 / 0xff = 64 / 255, which is about 0.25, for each of red, green and blue. The
            // alpha is kept.
            color.r = 0x40 / (float)0xff;              
            color.g = 0x40 / (float)0xff;
            color.b = 0x40 / (float)0xff;
            m_sprite.SetColor(color);

            // 슬롯 보이기   
            Image_Slot.gameObject.SetActive(true);
            // The effect starts at a scale of 0.3 so that it matches what onUpdateEffect produces
            // for the tween value 0.
            Image_Effect.gameObject.SetActive(true);
            // Effect 크기 작게
            Image_Effect.transform.localScale = new Vector3(0.3f, 0.3f, 1f);

            // Description 
            GUIText_Description.SetText(descString);            

            // 사운드 출력
            SoundManager.Instance.PlayEffect("30144");
            
            Hashtable valueTo = new Hashtable();
            valueTo.Add("from", 0);
            valueTo.Add("to", 1);
            valueTo.Add("time", 1.5f);
            // easeOutBack overshoots past 1 near the end, so the effect and the slot briefly grow
            // beyond their final sizes.
            valueTo.Add("easetype", iTween.EaseType.easeOutBack);
            valueTo.Add("onupdate", "onUpdateEffect");
            valueTo.Add("oncomplete", "onCompleteEffect");            
            // With no target keys set, the update and complete callbacks go to this object, where
            // onUpdateEffect and onCompleteEffect are defined.
            iTween.ValueTo(gameObject, valueTo);

            Hashtable rotateTo = new Hashtable();
            rotateTo.Add("amount", new Vector3(0f, 0f, 360f));
            rotateTo.Add("time", 3.0f);
            rotateTo.Add("looptype", iTween.LoopType.loop);
            rotateTo.Add("easetype", iTween.EaseType.linear);
            // Spins the effect by 360° every 3 seconds without end, separately from the alpha and
            // scale pulse.
            iTween.RotateAdd(Image_Effect.gameObject, rotateTo);                                 
        }
    }
    #endregion

    #region Private
    /// <summary>
    /// 초기화
    /// </summary>
    private void initialize()
    {        
        m_sprite = this.gameObject.GetComponent<SimpleSprite>();

        m_isOpened = false;
    }
    
    #endregion

    #region EventHandler
    /// <summary>
    /// 당첨 효과 Update
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateEffect(float _value)
    {
        // 배경 투명도
        Color color = Image_Effect.Color;
        // At a value of 0.5 the effect alpha is 0.6 and its scale is 0.65, and the slot scale is
        // 1.25.
        color.a = 0.2f + 0.8f * _value;
        Image_Effect.SetColor(color);
        // 배경 크기
        Vector3 scale = Image_Effect.transform.localScale;
        scale.x = 0.3f + 0.7f * _value;
        scale.y = 0.3f + 0.7f * _value;
        Image_Effect.transform.localScale = scale;
        // 테두리 크기
        scale = Image_Slot.transform.localScale;
        scale.x = 1.0f + 0.5f * _value;
        scale.y = 1.0f + 0.5f * _value;
        Image_Slot.transform.localScale = scale;
    }

    /// <summary>
    /// 당첨 효과 Complete
    /// </summary>
    private void onCompleteEffect()
    {
        // Snaps every value to the tween's end point (alpha 1, effect scale 1, slot scale 1.5),
        // whatever the last update left.
        Image_Effect.SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
        Image_Effect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // 슬롯 크기
        Vector3 vector = Image_Slot.transform.localScale;
        vector.x = 1.5f;
        vector.y = 1.5f;
        Image_Slot.transform.localScale = vector;

        GUIText_Description.SetVisible(true);

        if (ItemUtility.GetItemCategoryByItemID(m_rewardInfo.RewardID) == SelveLin.ItemCategory.Rune)
        {
            // Only the magnitude is shown, so Count values of 3 and -3 both display the grade "3".
            int count = m_rewardInfo.Count;

            if (count < 0)
                count *= -1;

            GUIText_RefineGrade.SetText(count.ToString());
            GUIText_RefineGrade.SetVisible(true);
        }

        Image_DescBack.gameObject.SetActive(true);

        // The pulse starts before "complete" is sent, so listeners see the chest already pulsing.
        processEffecting();
        DispatchEvent(new BaseEvent("complete", this.gameObject));
    }

    /// <summary>
    /// 이펙팅 효과 처리
    /// </summary>
    private void processEffecting()
    {
        float from = 1.0f;
        float to = 0.0f;

        // The direction follows the current alpha. After onCompleteEffect the alpha is 1, so the
        // first pulse runs from 1 to 0 and the next one from 0 to 1.
        if (Image_Effect.Color.a <= 0.9f)
        {
            from = 0.0f;
            to = 1.0f;
        }

        Hashtable valueTo = new Hashtable();
        valueTo.Add("from", from);
        valueTo.Add("to", to);
        valueTo.Add("time", 1.5f);        
        valueTo.Add("onupdate", "onUpdateEffecting");
        valueTo.Add("oncomplete", "onCompleteEffecting");
        iTween.ValueTo(gameObject, valueTo);
    }

    /// <summary>
    /// 이펙팅 효과 Update
    /// </summary>
    /// <param name="_value"></param>
    private void onUpdateEffecting(float _value)
    {        
        // 투명도
        Color color = Image_Effect.Color;
        // The alpha moves within 0.3–1.0 and the scale within 0.8–1.0. A value of 0 gives the dim,
        // small end.
        color.a = 0.3f + 0.7f * _value;
        Image_Effect.SetColor(color);        
        // 테두리 크기
        Vector3 vector = Image_Effect.transform.localScale;
        vector.x = 0.8f + 0.2f * _value;
        vector.y = 0.8f + 0.2f * _value;
        Image_Effect.transform.localScale = vector;
    }

    /// <summary>
    /// 이펙팅 효과 Complete
    /// </summary>
    private void onCompleteEffecting()
    {        
        Color color = Image_Effect.Color;
        // Snaps to the nearer end point, so that the next processEffecting check reliably picks
        // the opposite direction.
        color.a = (color.a > 0.5f ? 1.0f : 0.3f);
        Image_Effect.SetColor(color);        

        Vector3 vector = Image_Effect.transform.localScale;
        vector.x = (vector.x > 0.9f ? 1.0f : 0.8f);
        vector.y = (vector.y > 0.9f ? 1.0f : 0.8f);
        Image_Effect.transform.localScale = vector;
        
        // Calling processEffecting again turns the pulse into an endless back-and-forth loop.
        processEffecting();
    }
    #endregion
}
