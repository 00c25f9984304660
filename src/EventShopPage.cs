/*
 * Shows one row of shop items for a tab. SetStoreInfoList stores the tab ID, the info list and a
 * width, creates one item prefab per entry and spaces the items evenly across that width. Each
 * item's "selected" event goes to onSelectedItem, which records the tapped item's index and
 * re-dispatches "selected" from the page. Callers then read GetSelectedItemInfo and GetTapID.
 * Enable and visibility changes are pushed to every item, and OnDestroy unhooks and destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventShopPage : BaseUIObject {
    /// <summary>
    /// -1 means no selection; written only by initialize and onSelectedItem.
    /// </summary>
    private int m_selectedIndex;                        ///< 選択されているインデックス
    /// <summary>
    /// Total width split evenly between the items by updateLayout.
    /// </summary>
    private int m_contentsWidth;                        ///< コンテンツの全体の幅
    private int m_tapID;                                ///< タブID
    private List<EventShopItem> m_itemList;
    /// <summary>
    /// Holds the caller's list reference from SetStoreInfoList and is indexed by m_selectedIndex.
    /// </summary>
    private List<SelveLin.StoreDBInfo> m_storeInfoList;       ///< ストア用の情報リスト
    
    // Use this for initialization
    public override void Awake()
    {
        base.Awake();

        // Lists are created in Awake, so OnDestroy, SetEnable and SetVisible can iterate them even
        // if SetStoreInfoList is never called.
        initialize();
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {

    }

    public override void  OnDestroy()
    {
        base.OnDestroy();

        /// イベントリスナーの削除
        while (m_itemList.Count > 0) {
            // Always takes element 0 and removes it, so the list shrinks each pass and the loop
            // ends when it is empty; listeners are removed before the object is destroyed.
            EventShopItem itemObj = m_itemList[0];
            itemObj.RemoveAllEventListener();
            m_itemList.Remove(itemObj);
            Object.Destroy(itemObj.gameObject);
        }
    }

    #region > Public Method

    /// <summary>
    /// 店舗情報リストの設定
    /// </summary>
    /// <param name="_infoList"></param>
    /// <param name="_contentsWidth">コンテンツの全体の幅</param>
    /// <param name="_tapID">タブのID</param>
    public void SetStoreInfoList(int _tapID, List<SelveLin.StoreDBInfo> _infoList, int _contentsWidth)
    {
        m_tapID = _tapID;
        m_storeInfoList = _infoList;
        m_contentsWidth = _contentsWidth;

        initializeItems();
        updateLayout();
    }

    /// <summary>
    /// 選択されているアイテム情報を返す
    /// </summary>
    /// <returns></returns>
    public SelveLin.StoreDBInfo GetSelectedItemInfo()
    {
        // Default result returned when nothing is selected or the index is past the end of the
        // info list.
        SelveLin.StoreDBInfo selectedInfo = new SelveLin.StoreDBInfo(0, 0, 0, string.Empty, 0, 0f, 0, 0, 0, 0, 0);
        // Rejects -1 (no selection) and any index beyond the last info entry.
        if (m_selectedIndex != -1 && m_selectedIndex <= m_storeInfoList.Count - 1)
        {
            selectedInfo = m_storeInfoList[m_selectedIndex];
        }
        return selectedInfo;
    }

    // タブID取得
    public int GetTapID()
    {
        return m_tapID;
    }

    #region > Override Method

    public override void SetEnable(bool _value)
    {
        base.SetEnable(_value);

        // Applies the same flag to each child item after the base call.
        foreach (EventShopItem itemObj in m_itemList)
        {
            itemObj.SetEnable(_value);
        }
    }

    public override void SetVisible(bool _value)
    {
        base.SetVisible(_value);

        foreach (EventShopItem itemObj in m_itemList)
        {
            itemObj.SetVisible(_value);
        }
    }

    #endregion


    #endregion


    #region > Initialize

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void initialize()
    {
        m_selectedIndex = -1;
        m_itemList = new List<EventShopItem>();
        m_storeInfoList = new List<SelveLin.StoreDBInfo>();
    }

    /// <summary>
    /// アイテムの初期化処理
    /// </summary>
    private void initializeItems()
    {
        if (m_storeInfoList.Count > 0)
        {
            for (int i = 0; i < m_storeInfoList.Count; i++)
            {
                // A new prefab instance is loaded for each info entry; only instances that have an
                // EventShopItem component are added to m_itemList.
                GameObject tmpObj = Instantiate(Resources.Load("Prefabs/Prefab_EventShopItem")) as GameObject;
                EventShopItem itemObj = tmpObj.GetComponent<EventShopItem>();
                if (itemObj != null)
                {
                    // Parented to the page at local x 0, y 0, z -1; updateLayout later changes
                    // only x.
                    itemObj.transform.parent = transform;
                    Vector3 tmpPos = itemObj.transform.localPosition;
                    tmpPos.x = 0;
                    tmpPos.y = 0;
                    tmpPos.z = -1;
                    itemObj.transform.localPosition = tmpPos;
                    // The item takes its ID from the matching entry and reports taps back through
                    // onSelectedItem.
                    itemObj.SetItemID(m_storeInfoList[i].ItemID);
                    itemObj.AddEventListener("selected", new EventListener(onSelectedItem));
                    m_itemList.Add(itemObj);
                }
            }
        }
    }


    #endregion


    #region > Update Display

    private void updateLayout()
    {
        if (m_itemList.Count > 0) {
            // Floored width per item. Example: width 600 with 4 items gives 150, and the items
            // land at x = -225, -75, 75 and 225, centred on 0.
            int itemSpace = Mathf.FloorToInt((float)m_contentsWidth / m_itemList.Count);
            for (int i = 0; i < m_itemList.Count; i++) {
                EventShopItem itemObj = m_itemList[i];
                Vector3 itemPos = itemObj.transform.localPosition;
                itemPos.x = itemSpace * -0.5f * (m_itemList.Count - 1) + itemSpace * i;
                itemObj.transform.localPosition = itemPos;
            }
        }
    }

    #endregion


    #region > Event Lisner Callback

    /// <summary>
    /// イベントタップ選択時のコールバック
    /// </summary>
    /// <param name="_event"></param>
    private void onSelectedItem(BaseEvent _event)
    {
        int lastSelected = -1;
        // The dispatching item's GameObject, matched against m_itemList to find its index.
        GameObject selectedObj = _event.GetTarget();                        /// 選択されたオブジェクト

        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (selectedObj == m_itemList[i].gameObject)
            {
                lastSelected = i;
                break;
            }
        }
        // Stays -1 if the target is not one of this page's items, which clears any earlier
        // selection.
        m_selectedIndex = lastSelected;
        // Re-fired with the page as target, so listeners on the page can then query
        // GetSelectedItemInfo or GetTapID.
        DispatchEvent(new BaseEvent("selected", this.gameObject));
    }

    #endregion
}
