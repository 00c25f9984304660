/*
 * Base UI object with an empty virtual SetItemInfo that does nothing unless a subclass overrides
 * it.
 */
using UnityEngine;

public class BaseShopItemController : BaseUIObject
{
	// Functions

	public virtual void SetItemInfo(SelveLin.StoreDBInfo _info)
	{

	}
}
