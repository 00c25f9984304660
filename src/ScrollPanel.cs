using UnityEngine;

/// <summary>
/// a simple panel utilizing a mask, scroll bar, and a scroll view (all part of the UIScrollList prefab),
/// to display a scrollable list of items.
/// </summary>
public class ScrollPanel : BasePanel
{
	/// <summary>
	/// core script of the UIScrollList prefab
	/// </summary>
	public UIScrollList ScrollList;
	/// <summary>
	/// base prefab to instantiate list items from
	/// </summary>
	public UIListItemContainer Prefab_Item;

	public override void Awake ()
	{
		base.Awake ();
	}

	public void AddItem(IUIListObject _item)
	{
		ScrollList.AddItem (_item);
	}

	public void RemoveItem(IUIListObject _item)
	{
		ScrollList.RemoveItem (_item, true);
	}

	public void RemoveAll()
	{
		// Removes from index 0 until Count reaches 0, so shifting indices never skip an item; an
		// empty list does nothing.
		while(ScrollList.Count > 0)
			ScrollList.RemoveItem (0, true);
	}

	protected override void initialize ()
	{
		if(Prefab_Item != null && ScrollList != null)
		{
			//create stored instances of the UIListItemContainer item type
			for(int i = 0; i < 10; ++i)
			{
				IUIListObject item = GameObject.Instantiate(Prefab_Item) as UIListItemContainer;
				ScrollList.AddItem(item);
			}
		}
		// Runs even when the null check above fails, so a missing ScrollList throws here.
		ScrollList.UpdateCamera();
		base.initialize ();
	}

	protected override void bringInStart ()
	{
		base.bringInStart ();
		if(ScrollList != null)
		{
			// Hidden while the panel slides in; re-enabled and its camera refreshed once
			// bringInEnded runs.
			ScrollList.gameObject.SetActive (false);
		}
	}

	protected override void bringInEnded ()
	{
		base.bringInEnded ();
		if(ScrollList != null)
		{
			ScrollList.gameObject.SetActive (true);
			ScrollList.UpdateCamera();
		}
	}
}
