/*
 * Shows a loading screen with a percent label, a progress bar, a row of indicator dots and random
 * tips, then fades out once loading reaches 100. The initialize method fills the tip pool and
 * resets counters. The bringInStart method enlarges the first dot, and bringInEnded starts the
 * Update animation, which moves the enlarged dot one step along the list every eight frames and
 * wraps at the end. Callers feed progress to SetPercent, which updates the label and bar, shows
 * tips without repeats and, at exactly 100, schedules the dismissal. The dismissStart method fades
 * the bar, backgrounds and dots through onUpdate, and dismissEnded restores their alpha and
 * collapses the panel's scale to zero.
 */
using SelveLin;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingPanel : BasePanel
{
    private const int TOOLTIP_COUNT = 2;
    /// <summary>
    /// Number of Update calls between indicator steps, so the stepping speed follows the frame
    /// rate.
    /// </summary>
    private const int COUNT_VALUE = 8;
    private const int ANIMATION_COUNT_VALUE = 4;
    private const int ANIMATION_CUT_COUNT = 8;
    private const int ANIMATION_ROW_COUNT = 3;
    /// <summary>
    /// Scale given to the highlighted indicator dot; all other dots are at scale 1.
    /// </summary>
    private const float POINT_SCALE = 1.25f;

    // Member variables in the unity inspector.
	public SimpleSprite[] Image_BackgroundImage;
    public SimpleSprite[] Image_PercentIndicatorList;
	public ProgressBar Progress_Loading;
	public GUITextDelegator GUIText_LoadingPercent;
    public GUITextDelegator GUIText_ToolTip;

    // It's stored all member variables in the code
    private bool m_isLoadingable;
    private int m_count;
    private int m_index;
    /// <summary>
    /// Counts the tips shown so far; a new tip appears once the percent exceeds 50 times this
    /// value, so one appears on the first percent above 0 and another after passing 50.
    /// </summary>
    private int m_toolTipCount;
    /// <summary>
    /// Holds the tips not yet shown; each shown tip is removed so it cannot be drawn twice in one
    /// load.
    /// </summary>
    private List<string> m_toolTipList;

	private void Update()
	{
		if(m_isLoadingable)
		{
            m_count++;
			if (m_count == COUNT_VALUE)
			{
                int nextIndex = m_index + 1;
                if (nextIndex >= Image_PercentIndicatorList.Length)
                {
                    nextIndex = 0;
                }

                // Example with four dots and m_index 3: nextIndex wraps to 0 and prevIndex becomes
                // 3, so the last dot shrinks while the first grows.
                int prevIndex = nextIndex == 0 ? Image_PercentIndicatorList.Length - 1 : nextIndex - 1;
                
                Image_PercentIndicatorList[nextIndex].transform.localScale = new Vector3(POINT_SCALE, POINT_SCALE, 1.0f);
                Image_PercentIndicatorList[prevIndex].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                m_index = nextIndex;
				m_count = 0;
			}
		}
	}

	/**
	 * @brief		Set the percent.
	 */
	public void SetPercent(float _percent)
	{
        // Only the displayed value is floored and clamped; the checks below use the raw _percent,
        // so 99.9 shows "99 %" and does not dismiss.
        int percent = Mathf.FloorToInt(_percent);
        percent = Mathf.Clamp(percent, 0, 100);

        GUIText_LoadingPercent.SetText(percent.ToString() + " %");
        Progress_Loading.SetPercent(percent);

        // Only an exact 100.0 dismisses, after a 0.85 second delay that leaves the full bar
        // visible; this branch also skips the tip check.
        if (_percent == 100.0f)
        {
            Invoke("toDismiss", 0.85f);
        }
        else if (_percent > 50 * m_toolTipCount)
        {
            m_toolTipCount++;

            // The integer form of Random.Range excludes the upper bound, so the index stays inside
            // the list; the pool must hold at least one tip when this branch runs.
            int toolTipIndex = Random.Range(0, m_toolTipList.Count);
            string toolTip = m_toolTipList[toolTipIndex];
            m_toolTipList.Remove(toolTip);

            GUIText_ToolTip.SetText(toolTip);
        }
	}

    private void toDismiss()
    {
        GUIText_ToolTip.SetVisible(false);
		GUIText_LoadingPercent.SetVisible(false);
		Dismiss();
    }

	/**********************************************************************
	     * Family method : Basic execution routine
	     **********************************************************************/ 
	protected override void initialize()
	{
		base.initialize();

        // Undoes the zero scale set by dismissEnded, so a reused panel becomes visible again.
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        
        GUIText_LoadingPercent.SetText(string.Empty);
        GUIText_ToolTip.SetText(string.Empty);

        m_toolTipCount = 0;
        m_toolTipList = new List<string>();

        // Builds a new list from the Loading strings, so removals in SetPercent affect only this
        // panel's pool.
        var tipList = StringManager.Instance.GetDataListByType(StringType.Loading);
        foreach (var item in tipList)
        {
            m_toolTipList.Add(item);
        }

        // Restarts the frame counter, so the first indicator step comes eight frames after the
        // animation starts.
        m_count = 0;
	}

	protected override void bringInStart()
	{
        Image_PercentIndicatorList[0].transform.localScale = new Vector3(POINT_SCALE, POINT_SCALE, 1.0f);
        
		base.bringInStart();
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();
		// From this point Update starts stepping the indicator.
		m_isLoadingable = true;
		GUIText_LoadingPercent.SetText(string.Empty);
        GUIText_ToolTip.SetText(string.Empty);
        
		GUIText_LoadingPercent.SetVisible(true);
        GUIText_ToolTip.SetVisible(true);
	}

	protected override void dismissStart()
	{
        // Stops the indicator walk before the fade, so the dots keep their last scale.
        m_isLoadingable = false;

        GUIText_LoadingPercent.SetVisible(false);
        GUIText_ToolTip.SetVisible(false);

        var tweenData = new Hashtable();
        tweenData.Add("from", 1);
        tweenData.Add("to", 0.0f);
        tweenData.Add("time", 0.7f);
        // iTween calls onUpdate on this gameObject with each interpolated value, taking alpha from
        // 1 to 0 over 0.7 seconds.
        tweenData.Add("onupdate", "onUpdate");
        iTween.ValueTo(gameObject, tweenData);

		base.dismissStart();
	}

	protected override void dismissEnded()
	{
		base.dismissEnded();

        // Restores full opacity after the fade; the zero scale set below keeps the panel hidden
        // until initialize resets it.
        var color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        Progress_Loading.SetColor(color);

        foreach (var image in Image_BackgroundImage)
        {
            image.SetColor(color);
        }

        foreach (var point in Image_PercentIndicatorList)
        {
            point.SetColor(color);
        }

        transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
	}

	/// <summary>
	/// Applies the tweened value as the alpha of a white tint on the bar, backgrounds and dots; the
	/// texts were already hidden in dismissStart.
	/// </summary>
	private void onUpdate(float _value)
	{
        var color = new Color(1.0f, 1.0f, 1.0f, _value);

        Progress_Loading.SetColor(color);
        foreach (var image in Image_BackgroundImage)
        {
            image.SetColor(color);
        }

        foreach (var point in Image_PercentIndicatorList)
        {
            point.SetColor(color);
        }
	}
}
