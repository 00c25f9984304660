using UnityEngine;

/// <summary>
/// A package of the package shop: its icon, name and cash price, and the bonus item that comes
/// with it. A tap on its button dispatches "selected" with this gameObject as target. An entry
/// without a name (the shop's filler entry) shows the "coming soon" sign and takes no taps.
/// </summary>
public class PackageShopItemController : BaseShopItemController
{
	public BaseUIButton Button_Item;
	public BaseItemImage Image_Item;
	public BaseItemImage Image_PaybackItem;
	public SimpleSprite Image_ComingSoon;

	public GUITextDelegator GUIText_Name;
	public GUITextDelegator GUIText_Price;
	public GUITextDelegator GUIText_PaybackCount;

	private SelveLin.StoreDBInfo m_storeInfo;


//=========================================================
// unity event methods
//---------------------------------------------------------
	/// <summary>
	/// The button is listened to from Start, when it is awake.
	/// </summary>
	void Start()
	{
		Button_Item.AddEventListener(BaseEvent.SELECTED, onSelectedItemButton);
	}

//=========================================================
// public functions
//---------------------------------------------------------
	public override void SetItemInfo(SelveLin.StoreDBInfo _info)
	{
		m_storeInfo = _info;

		Image_Item.SetItemID(_info.ItemID);
		Image_PaybackItem.SetItemID(_info.PaybackItemID);

		GUIText_Name.SetText(_info.Name);
		GUIText_Price.SetText(string.Format("{0:#,0}", _info.CostCash));
		GUIText_PaybackCount.SetText("+ x" + _info.PaybackCount);

		updateContents();
	}

	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);

		Button_Item.SetEnable(_value && isEmpty() == false);
	}

	/// <summary>
	/// The texts are GUITexts outside this object, so they are shown and hidden with it.
	/// </summary>
	public override void SetVisible(bool _value)
	{
		base.SetVisible(_value);

		updateContents();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private bool isEmpty()
	{
		return string.IsNullOrEmpty(m_storeInfo.Name);
	}

	private void updateContents()
	{
		bool hasItem = isEmpty() == false;
		bool hasPayback = hasItem && m_storeInfo.PaybackItemID > 0;

		Image_Item.gameObject.SetActive(hasItem);
		Image_PaybackItem.gameObject.SetActive(hasPayback);
		Image_ComingSoon.gameObject.SetActive(hasItem == false);

		GUIText_Name.SetVisible(IsVisible() && hasItem);
		GUIText_Price.SetVisible(IsVisible() && hasItem);
		GUIText_PaybackCount.SetVisible(IsVisible() && hasPayback);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedItemButton(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent(BaseEvent.SELECTED, gameObject));
	}
}
