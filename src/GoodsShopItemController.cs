using UnityEngine;

/// <summary>
/// An entry of the gold, diamond or hourglass shop: its icon, name and price (diamonds, or cash for
/// the diamond packs). A tap on its button dispatches "selected" with this gameObject as target.
/// </summary>
public class GoodsShopItemController : BaseShopItemController
{
	public BaseUIButton Button_Item;
	public BaseItemImage Image_Item;
	public SpriteText Text_Name;
	public SpriteText Text_Price;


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
		Image_Item.SetItemID(_info.ItemID);

		Text_Name.Text = _info.Name;
		Text_Price.Text = string.Format("{0:#,0}", (_info.CostDia > 0) ? _info.CostDia : _info.CostCash);
	}

	public override void SetEnable(bool _value)
	{
		base.SetEnable(_value);

		Button_Item.SetEnable(_value);
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onSelectedItemButton(BaseEvent _event)
	{
		DispatchEvent(new BaseEvent(BaseEvent.SELECTED, gameObject));
	}
}
