using UnityEngine;

/// <summary>
/// One goods tile of an event shop page: the icon, name and cash price of its store entry. A tap
/// dispatches "selected" with this gameObject as target (BaseUIButton).
/// </summary>
public class EventShopItem : BaseUIButton
{
	public BaseItemImage Image_Item;
	public GUITextDelegator GUIText_Name;
	public GUITextDelegator GUIText_Price;

	private int m_itemID;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The texts come from the store entry of the item id; an id without one shows no texts.
	/// </summary>
	public void SetItemID(int _itemID)
	{
		m_itemID = _itemID;

		SelveLin.StoreDBInfo storeInfo = DBManager.Instance.GetStoreInfoByItemID(_itemID);

		Image_Item.SetItemID(_itemID);
		GUIText_Name.SetText(storeInfo.Name);
		GUIText_Price.SetText(storeInfo.CostCash > 0 ? string.Format("{0:#,0}", storeInfo.CostCash) : string.Empty);

		updateTexts();
	}

	/// <summary>
	/// The texts are GUITexts outside this object, so they are shown and hidden with it.
	/// </summary>
	public override void SetVisible(bool _value)
	{
		base.SetVisible(_value);

		updateTexts();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void updateTexts()
	{
		bool isVisible = IsVisible() && m_itemID > 0;

		GUIText_Name.SetVisible(isVisible);
		GUIText_Price.SetVisible(isVisible);
	}
}
