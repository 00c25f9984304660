/*
 * Shows a roulette reward with an item icon, its name and count, a scale-up animation, a sound and
 * an effect, then dismisses itself after three seconds. SetRewardInfo must be called after
 * initialize, which replaces the info with an empty RewardInfo, and before the panel opens. The
 * bringInEnded method builds everything. The dismissStart method stops the tween and removes the
 * effect, and dismissEnded destroys the icon and restores the slot's scale.
 */
using UnityEngine;
using System.Collections;
using SelveLin;

public class RouletteCompensationPanel : BasePanel
{
    public SimpleSprite Image_Slot;
    public GUITextDelegator GUIText_Result;

    private RewardInfo m_rewardInfo;
    private BaseItemImage m_itemImage;
    private BaseEffect m_effect;

    public void SetRewardInfo(RewardInfo _rewardInfo)
    {
        m_rewardInfo = _rewardInfo;
    }

    /**********************************************************************
 * Family method : Basic execution routine
 **********************************************************************/ 
    protected override void initialize()
    {
        base.initialize();
        disableUIs();
        m_rewardInfo = new RewardInfo();
    }

    protected override void bringInStart()
    {
        base.bringInStart();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        var path = string.Empty;
        // The icon prefab path is chosen by the reward's item category.
        switch (ItemUtility.GetItemCategoryByItemID(m_rewardInfo.RewardID))
        {
            case ItemCategory.Item:
                path = "Prefabs/Prefab_Icon_Item";
                break;

            case ItemCategory.Cloth:
                path = "Prefabs/Prefab_Icon_Cloth";
                break;

            case ItemCategory.Rune:
                path = "Prefabs/Prefab_Icon_Rune";
                break;
        }
        // A new icon is created on each showing and parented under the slot, so the slot's
        // scale-up also enlarges it.
        m_itemImage = (Instantiate(Resources.Load(path)) as GameObject).GetComponent<BaseItemImage>();
        m_itemImage.SetItemID(m_rewardInfo.RewardID);
        m_itemImage.SetSize(50.0f, 50.0f);
        m_itemImage.transform.parent = Image_Slot.transform;
        m_itemImage.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

        int count = m_rewardInfo.Count;
        string name = DBManager.Instance.GetItemInfoByID(m_rewardInfo.RewardID).Name;
        // A negative count is shown as its absolute value with string 145 appended to the name;
        // for example, -3 shows as that longer name followed by x3.
        if (count < 0)
        {
            count *= -1;
            name += StringManager.Instance.GetData(145);
        }
        GUIText_Result.SetText(name + " x" + count.ToString());

        
        // The slot becomes visible only now, after the icon is attached.
        Image_Slot.gameObject.SetActive(true);

        var tweenData = new Hashtable();
        tweenData.Add("scale", new Vector3(1.5f, 1.5f, 1.0f));
        tweenData.Add("time", 1.0f);
        tweenData.Add("easetype", iTween.EaseType.easeOutBack);
        tweenData.Add("oncompletetarget", gameObject);
        tweenData.Add("oncomplete", "onCompleteScaleUp");
        // The slot grows to 1.5 over one second, and onCompleteScaleUp then reveals the result
        // text, so the text appears after the animation.
        iTween.ScaleTo(Image_Slot.gameObject, tweenData);

        SoundManager.Instance.PlayEffect("30105");

        m_effect = EffectManager.Instance.CreateEffect("25008");
        // CreateEffect can return null; the icon and text are then shown without an effect.
        if (m_effect != null)
        {
            m_effect.transform.parent = gameObject.transform;
            m_effect.transform.localPosition = new Vector3(0, 0, -1);
            m_effect.AddEventListener("complete", new EventListener(onCompleteEffect));
            m_effect.PlayEffect();
        }
        // Dismiss runs three seconds after opening, whatever state the tween and the effect are
        // in.
        Invoke("Dismiss", 3.0f);
    }

    protected override void dismissStart()
    {
        iTween.Stop(Image_Slot.gameObject);
        if(m_effect != null)
        {
            Destroy(m_effect.gameObject);
        }
        disableUIs();
        base.dismissStart();
    }

    protected override void dismissEnded()
    {
        if(m_itemImage != null)
        {
            Destroy(m_itemImage.gameObject);
        }
        // The scale goes back to 1, so the next scale-up starts from the original size.
        Image_Slot.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        base.dismissEnded();
    }

    /**********************************************************************
 * Private method : Business logics - inspection
 **********************************************************************/ 
    private void disableUIs()
    {
        Image_Slot.gameObject.SetActive(false);
        GUIText_Result.SetVisible(false);
    }

    private void onCompleteScaleUp()
    {
        GUIText_Result.SetVisible(true);
    }

    private void onCompleteEffect(BaseEvent _event)
    {
        // A finished effect removes itself here; dismissStart handles an effect that is still
        // playing.
        m_effect.RemoveEventListener("complete", new EventListener(onCompleteEffect));
        Destroy(m_effect.gameObject);
    }
}
