/*
 * Credits screen that fills a scroll list with every list-item prefab loaded from Resources and
 * scrolls it automatically in a loop. User input on the coupon field and on the list is turned off
 * while it shows. processScrolling tweens the scroll position from top to bottom over 45 seconds,
 * and its completion schedules the next pass 2 seconds later. dismissStart stops the running
 * tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CreditPanel : BasePanel
{
	#region (consts)

    const string PREFAB_NAME = "Prefab_Credit_";

	#endregion
	
	#region (variables)

	//////////////////////////////////////////////////////////////////////////
	public UIScrollList ScrollList;
	public UITextField TextField_Coupon;
	public GUITextDelegator GUIText_Nickname;
    public GUITextDelegator GUIText_Coupon;
	public GUITextDelegator GUIText_Description;
	//////////////////////////////////////////////////////////////////////////
	List<UIListItemContainer> m_itemList;
    #endregion
	
	/********************************************************************/
	#region ((public methods))
	
	//--------------------------------------------------------------------
	private void Update()
	{

	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	protected override void initialize()
	{
		// The item list must exist before appliedCreditPrefabs checks its count.
		m_itemList = new List<UIListItemContainer>();

		base.initialize();

        GUIText_Nickname.SetText(UserDataManager.Instance.GetNickName());
        GUIText_Coupon.SetText("SAMPLECOUPON");
		GUIText_Description.SetText(StringManager.Instance.GetData(62));

		disableUIs();
	}
	//--------------------------------------------------------------------
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		TextField_Coupon.controlIsEnabled = false;
		// Disabling the list leaves scrolling entirely to the tween below.
		ScrollList.controlIsEnabled = false;

		GUIText_Nickname.SetVisible(true);
        GUIText_Coupon.SetVisible(true);
		GUIText_Description.SetVisible(true);

		appliedCreditPrefabs();

		processScrolling();
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	protected override void dismissStart()
	{
		iTween.Stop(gameObject);
		ScrollList.controlIsEnabled = false;
		
		disableUIs();
		
		base.dismissStart();
	}
	//--------------------------------------------------------------------

	#endregion
	
	/********************************************************************/
	#region ((private methods))

    private void disableUIs()
    {
        GUIText_Nickname.SetVisible(false);
        GUIText_Coupon.SetVisible(false);
        GUIText_Description.SetVisible(false);
    }

	private void appliedCreditPrefabs()
	{
		// A non-empty list means the items were already instantiated, so repeat showings reuse
		// them instead of adding duplicates.
		if(m_itemList.Count == 0)
		{
			// Loads every UIListItemContainer under the "Prefabs" resources path; the query simply
			// copies them into a list.
			List<UIListItemContainer> prefabLSit = (from render in Resources.LoadAll<UIListItemContainer>("Prefabs")
                                                     select render).ToList();
								
			foreach(UIListItemContainer prefab in prefabLSit)
			{
				UIListItemContainer item = Instantiate(prefab) as UIListItemContainer;
				ScrollList.AddItem(item);
				m_itemList.Add(item);
			}
		}
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	private void processScrolling()
	{
		// Resets to the top, since scroll positions 0 to 1 cover the whole list. No easetype is
		// given, so iTween's default easing applies.
		ScrollList.ScrollPosition = 0;

		Hashtable ht = new Hashtable();
		ht.Add("from", 0);
		ht.Add("to", 1);
		ht.Add("time", 45f);
		ht.Add("onupdate", "onUpdateTween");
		ht.Add("oncomplete", "onCompleteTween");
		iTween.ValueTo(gameObject, ht);
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	private void onUpdateTween(float _value)
	{
		ScrollList.ScrollPosition = _value;
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	private void onCompleteTween()
	{
		// Pauses 2 seconds at the end, then restarts the scroll from the top.
		Invoke("processScrolling", 2);
	}
	//--------------------------------------------------------------------
	
    #endregion
}
