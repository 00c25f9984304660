/*
 * Plays a cut-scene slideshow from Image_CutList using two sprites: Image_CurrentCut shows the
 * page on screen, and Image_TempCut holds the incoming page during a crossfade before being parked
 * off-screen at x = Screen.width. After bring-in, intro fades in page 0. Each page then waits
 * AUTO_PAGING_TIME before processPaging crossfades to the next, and the completion callbacks copy
 * the new texture into the current sprite and schedule the next step with Invoke. After the last
 * page the panel dismisses itself, or earlier if the skip button is pressed. m_currentPageIndex is
 * the shared page cursor, and Image_CutList must hold at least one texture.
 */
using UnityEngine;
using System.Collections;

public class CutScenePanel : BasePanel
{
	#region (const variables)

	/// <summary>
	/// Seconds each page stays before auto-advancing.
	/// </summary>
	const float AUTO_PAGING_TIME = 3.0f;

	/// <summary>
	/// Delay before intro starts and before the final dismiss; also used as the width multiplier
	/// when placing the skip button.
	/// </summary>
	const float AUTO_PAGING_FINISH_TIME = 1.5f;
	/// <summary>
	/// Delay after a page settles before the skip button is enabled.
	/// </summary>
	const float PAGING_FINISH_TIME = 0.05f;

    const float PAGING_TIME = 1.0f;
    const iTween.EaseType PAGING_TWEEN_TYPE = iTween.EaseType.easeOutQuart;
	
	#endregion

	/********************************************************************/
	#region ((public variables))

	//////////////////////////////////////////////////////////////////////////
	public Texture2D[] Image_CutList;
	public SimpleSprite Image_CurrentCut;
	public SimpleSprite Image_TempCut;
	public BaseLabel Label_Subtitle;
	public BaseUIButton Button_Skip;
	//////////////////////////////////////////////////////////////////////////
	int m_currentPageIndex;

	#endregion

	/********************************************************************/
	#region ((public methods))

	//--------------------------------------------------------------------
	protected override void initialize()
	{
		m_currentPageIndex = 0;

        disableUIs();
            
		base.initialize();
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void bringInStart()
	{
		base.bringInStart();

		m_currentPageIndex = 0;

        Image_CurrentCut.SetTexture(Image_CutList[m_currentPageIndex]);
        Vector3 pos = Image_CurrentCut.transform.localPosition;
		pos.x = 0;
        Image_CurrentCut.transform.localPosition = pos;

        pos = Image_TempCut.transform.localPosition;
        pos.x = Screen.width;
        Image_TempCut.transform.localPosition = pos;

        pos = Button_Skip.transform.localPosition;
        // Button position in local units, derived from the screen size. For example, a 1280 × 720
        // screen with a 100 × 50 button gives x = (1280 - 150) × 0.5 = 565 and y = (720 - 100) ×
        // 0.5 = 310.
        pos.x = (Screen.width - Button_Skip.GetWidth() * AUTO_PAGING_FINISH_TIME) * 0.5f;
        pos.y = (Screen.height - Button_Skip.GetHeight() * 2) * 0.5f;
        Button_Skip.transform.localPosition = pos;

        disableUIs();

        Button_Skip.AddEventListener("selected", onSelectedSkip);
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	protected override void bringInEnded()
	{
        base.bringInEnded();

        Button_Skip.SetVisible(false);
        // The current sprite stays inactive until onCompleteIntro, so during the intro only the
        // temp sprite is seen fading in.
        Image_CurrentCut.gameObject.SetActive(false);
		Invoke("intro", AUTO_PAGING_FINISH_TIME);
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void dismissStart()
	{
        disableUIs();

		Image_TempCut.gameObject.SetActive(false);

        // Fades the current page's alpha from 1 to 0 over 0.7 s while the base dismissal runs.
        Hashtable _ht = new Hashtable();
        _ht.Add("from", 1);
        _ht.Add("to", 0.0f);
        _ht.Add("time", 0.7f);
        _ht.Add("onupdate", "onUpdateDismiss");
        iTween.ValueTo(gameObject, _ht);

		base.dismissStart();
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	protected override void dismissEnded()
	{
		base.dismissEnded();

        // Restores the full alpha and the temp sprite that the dismissal changed, so the next
        // showing starts from the same state; the zero x/y scale collapses the panel.
        Color _color = Image_CurrentCut.Color;
        _color.a = 1.0f;
        Image_CurrentCut.SetColor(_color);

        Image_TempCut.gameObject.SetActive(true);
        transform.localScale = new Vector3(0, 0, 1);
	}
	//--------------------------------------------------------------------

	#endregion

	/********************************************************************/
	#region ((private methods))

    private void disableUIs()
    {
        Button_Skip.SetEnable(false);
        Label_Subtitle.gameObject.SetActive(false);
    }

	private void intro()
	{
		// The intro fades page 0 in on the temp sprite from 0.2 alpha; onCompleteIntro then hands
		// the page to the current sprite.
		Image_TempCut.SetTexture(Image_CutList[0]);
        Vector3 pos = Image_TempCut.transform.localPosition;
		pos.x = 0;
        Image_TempCut.transform.localPosition = pos;

        Color tempCutColor = Image_TempCut.Color;
        tempCutColor.a = 0.2f;
        Image_TempCut.SetColor(tempCutColor);

		Label_Subtitle.gameObject.SetActive(false);

        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", 1);
		ht.Add("time", 1.0f);
        ht.Add("easetype", iTween.EaseType.easeOutQuart);
        ht.Add("onupdate", "onUpdatePaging");
        ht.Add("oncomplete", "onCompleteIntro");
        iTween.ValueTo(gameObject, ht);
	}
	//--------------------------------------------------------------------
	
	//--------------------------------------------------------------------
	private void processPaging()
    {
		// While a next page exists, crossfades to it; on the last page this dismisses, which is
		// how the final delay in onCompletePaging ends the scene. With 4 cuts, for example, pages
		// 0–2 crossfade onward, and at index 3 the test 3 < 3 fails.
		if (m_currentPageIndex < Image_CutList.Length - 1)
		{
			// Skip stays disabled during the crossfade and is re-enabled only after the page
			// settles, so a skip can only happen between pages.
			Button_Skip.SetEnable(false);

			Image_TempCut.SetTexture(Image_CutList[m_currentPageIndex + 1]);

			Vector3 pos = Image_TempCut.transform.localPosition;
			pos.x = 0;
			Image_TempCut.transform.localPosition = pos;

			Color tempCutColor = Image_TempCut.Color;
			tempCutColor.a = 0.2f;
			Image_TempCut.SetColor(tempCutColor);

			Hashtable ht = new Hashtable();
			ht.Add("from", 0);
			ht.Add("to", 1);
			ht.Add("time", 1.0f);
			ht.Add("easetype", iTween.EaseType.easeOutQuart);
			ht.Add("onupdate", "onUpdatePaging");
			ht.Add("oncomplete", "onCompletePaging");
			iTween.ValueTo(gameObject, ht);
		}
		else
		{
			Dismiss();
		}
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void enableNextButton()
    {
        Button_Skip.SetEnable(true);
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onUpdateDismiss(float _value)
    {
        Color _color = Image_CurrentCut.Color;
        _color.a = _value;

        Image_CurrentCut.SetColor(_color);
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    private void onSelectedSkip(BaseEvent _event)
    {
        // Cancels the pending auto-advance so paging doesn't continue during the dismissal.
        CancelInvoke("processPaging");

        Button_Skip.SetVisible(false);
        Invoke("Dismiss", 0.5f);
    }
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
	private void onUpdatePaging(float _value)
    {
        // Crossfade with a floor of 0.2: the current page goes from 1 to 0.2 and the incoming page
        // from 0.2 to 1. At value 0.5, both are 0.2 + 0.8 × 0.5 = 0.6.
        Color _color = Image_CurrentCut.Color;
        _color.a = 1 - _value;
        _color.a *= 0.8f;
        _color.a += 0.2f;
        Image_CurrentCut.SetColor(_color);

        _color = Image_TempCut.Color;
        _color.a = _value;
        _color.a *= 0.8f;
        _color.a += 0.2f;
        Image_TempCut.SetColor(_color);
    }
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void onCompleteIntro()
	{
		// Page 0 moves onto the current sprite at full alpha, and the temp sprite is parked
		// off-screen again.
		Image_CurrentCut.SetTexture(Image_CutList[m_currentPageIndex]);
		
        Color _color = Image_CurrentCut.Color;
        _color.a = 1;
        Image_CurrentCut.SetColor(_color);

        Vector3 pos = Image_CurrentCut.transform.localPosition;
        pos.x = 0;
        Image_CurrentCut.transform.localPosition = pos;

        Vector3 tempCutPos = Image_TempCut.transform.localPosition;
        tempCutPos.x = Screen.width;
        Image_TempCut.transform.localPosition = tempCutPos;

		Button_Skip.SetVisible(true);
		// Shown but not clickable until enableNextButton runs PAGING_FINISH_TIME later.
		Button_Skip.SetEnable(false);
        Image_CurrentCut.gameObject.SetActive(true);

		Label_Subtitle.gameObject.SetActive(true);
		updateSubTitle();

		Invoke("enableNextButton", PAGING_FINISH_TIME);
		Invoke("processPaging", AUTO_PAGING_TIME);
	}
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
    private void onCompletePaging()
    {
        // Advances the cursor only after the crossfade, so processPaging's bounds check always
        // sees the page currently displayed.
        m_currentPageIndex++;
        Image_CurrentCut.SetTexture(Image_CutList[m_currentPageIndex]);

        Color _color = Image_CurrentCut.Color;
        _color.a = 1;
        Image_CurrentCut.SetColor(_color);

        Vector3 pos = Image_CurrentCut.transform.localPosition;
        pos.x = 0;
        Image_CurrentCut.transform.localPosition = pos;

        Vector3 tempCutPos = Image_TempCut.transform.localPosition;
        tempCutPos.x = Screen.width;
        Image_TempCut.transform.localPosition = tempCutPos;

		updateSubTitle();
        if (m_currentPageIndex < Image_CutList.Length - 1)
        {
            Invoke("enableNextButton", PAGING_FINISH_TIME);
            Invoke("processPaging", AUTO_PAGING_TIME);
        }
		else
		{
			// On the last page the skip button is deactivated, and processPaging runs after the
			// shorter final delay, where it dismisses.
			Button_Skip.gameObject.SetActive(false);
			Invoke("processPaging", AUTO_PAGING_FINISH_TIME);
		}
    }
	//--------------------------------------------------------------------

	//--------------------------------------------------------------------
	private void updateSubTitle()
	{
		bool visible = false;
		SelveLin.LabelType labelType = SelveLin.LabelType.None;

		// Only pages 0, 1, 5, 9 and 10 have subtitles; each label type's number is the page index
		// plus one. Every other page hides the label and sets its type to None.
		switch(m_currentPageIndex)
		{
			case 0:
				visible = true;
				labelType = SelveLin.LabelType.Title_CutScene_Sub1;
			break;

			case 1:
				visible = true;
				labelType = SelveLin.LabelType.Title_CutScene_Sub2;
			break;

			case 5:
				visible = true;
				labelType = SelveLin.LabelType.Title_CutScene_Sub6;
			break;

			case 9:
				visible = true;
				labelType = SelveLin.LabelType.Title_CutScene_Sub10;
			break;

			case 10:
				visible = true;
				labelType = SelveLin.LabelType.Title_CutScene_Sub11;
			break;
		}

		Label_Subtitle.gameObject.SetActive(visible);
		Label_Subtitle.SetLabelType(labelType);
	}
	//--------------------------------------------------------------------

    #endregion
}
