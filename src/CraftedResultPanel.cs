/*
 * Shows the outcome of a crafting attempt. SetResultData stores the cloth ID, refine grade and
 * success flag, and bringInStart uses them to set the title and icon, so SetResultData must be
 * called before the panel is brought in. Once in, the slot scales up and then reveals the name, a
 * success or failure effect plays, and the panel dismisses itself after 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class CraftedResultPanel : BasePanel
{
    public BaseItemImage Image_ClothIcon;
    public SimpleSprite Image_Slot;
    public GUITextDelegator GUIText_Name;

    bool m_isSuccess;
    int m_clothID;
    int m_refineGrade;

    BaseEffect m_effect;

    public void SetResultData(int _clothIDIndex, int _refineGrade, bool _isSuccess)
    {
        m_clothID = _clothIDIndex;
        m_refineGrade = _refineGrade;
        m_isSuccess = _isSuccess;
    }

    protected override void initialize()
    {
        base.initialize();

        disableUIs();

        m_clothID = 0;
        m_refineGrade = 0;
        m_isSuccess = false;
    }

    protected override void bringInStart()
    {
        base.bringInStart();

		m_labelTitle.SetLabelType(m_isSuccess? SelveLin.LabelType.Title_Crafting_Success : SelveLin.LabelType.Title_Crafting_Failed);

        Image_ClothIcon.SetItemID(m_clothID);
        // Resets the slot scale, so each showing scales up from 1 to 1.5 again.
        Image_Slot.transform.localScale = new Vector3(1, 1, 1);

        disableUIs();
    }

    protected override void bringInEnded()
    {
        base.bringInEnded();

        Image_ClothIcon.gameObject.SetActive(true);
        Image_Slot.gameObject.SetActive(true);

        // NAME ANIMATION
        Hashtable _ht = new Hashtable();

        _ht.Add("scale", new Vector3(1.5f, 1.5f, 1.0f));
        _ht.Add("time", 1.0f);
        _ht.Add("easetype", iTween.EaseType.easeOutBack);
        // The tween runs on the slot's object, so the completion callback is pointed back at this
        // panel, where onCompleteScaleUp lives.
        _ht.Add("oncompletetarget", gameObject);
        _ht.Add("oncomplete", "onCompleteScaleUp");
        iTween.ScaleTo(Image_Slot.gameObject, _ht);

        // LABEL ANIMATION
        m_labelTitle.transform.localScale = new Vector3(0.25f, 0.25f, 1.0f);

        _ht = new Hashtable();
        _ht.Add("scale", new Vector3(1.0f, 1.0f, 1.0f));
        _ht.Add("time", 1.0f);
        _ht.Add("easeType", iTween.EaseType.easeOutBack);
        iTween.ScaleTo(m_labelTitle.gameObject, _ht);



        if (m_isSuccess)
        {
            SoundManager.Instance.PlayEffect("30121");

			m_effect = EffectManager.Instance.CreateEffect("25008");
        }
        else
        {
			m_effect = EffectManager.Instance.CreateEffect("25017");
        }

        if (m_effect != null)
        {
            m_effect.transform.parent = gameObject.transform;
            m_effect.transform.localPosition = new Vector3(0, 0, -1.0f);
            m_effect.AddEventListener("complete", onCompleteEffect);
            m_effect.PlayEffect();
        }

        // Closes automatically after 3 s, whether or not the effect has finished.
        Invoke("Dismiss", 3.0f);
    }

    protected override void dismissStart()
    {
        iTween.Stop(m_labelTitle.gameObject);
        iTween.Stop(Image_Slot.gameObject);

        // Unity's overloaded null check treats an effect already destroyed by onCompleteEffect as
        // null, so it is not destroyed twice.
        if (m_effect != null)
            Destroy(m_effect.gameObject);

        disableUIs();

        base.dismissStart();
    }

    private void disableUIs()
    {
        Image_ClothIcon.gameObject.SetActive(false);
        Image_Slot.gameObject.SetActive(false);

        GUIText_Name.SetVisible(false);
    }

    private void onCompleteScaleUp()
    {
        // Text is the cloth's database name plus the grade; for example, grade 3 gives "Name
        // (Lv.3)". The cloth ID must exist in the database, because the lookup result is
        // dereferenced directly.
        GUIText_Name.SetText(DBManager.Instance.GetClothInfoByID(m_clothID).Name + " (Lv." + m_refineGrade + ")");
        GUIText_Name.SetVisible(true);
    }

    //////////

    private void onCompleteEffect(BaseEvent _event)
    {
        m_effect.RemoveEventListener("complete", onCompleteEffect);

        Destroy(m_effect.gameObject);
    }
}
