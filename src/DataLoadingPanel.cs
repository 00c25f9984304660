/*
 * Plays a looping indicator while the panel is shown. Every COUNT_VALUE frames the next indicator
 * sprite is enlarged and the one before it goes back to normal size. The animation runs only
 * between bringInEnded and dismissStart.
 */
using UnityEngine;

public class DataLoadingPanel : BasePanel
{
	/// <summary>
	/// Frames between steps. Update counts calls, so the step speed follows the frame rate.
	/// </summary>
	private const int 	COUNT_VALUE = 8;
	private const float	POINT_SCALE = 1.25f;
	
	public SimpleSprite[]	Image_PercentIndicatorList;
	
	private bool	m_isLoadingable;
	private int		m_count;
	private int 	m_index;
	
	private void Update()
	{
		if( m_isLoadingable )
		{
			m_count++;
			if( COUNT_VALUE == m_count )
			{
				m_index++;
				if( m_index >= Image_PercentIndicatorList.Length )
					m_index = 0;
				
				int currIndex = m_index;
				// Wraps backwards; for example, with four sprites, index 0 resets sprite 3.
				int preIndex = currIndex == 0 ? Image_PercentIndicatorList.Length - 1 : currIndex - 1;
				Image_PercentIndicatorList[currIndex].transform.localScale = new Vector3(POINT_SCALE, POINT_SCALE, 1f);
				Image_PercentIndicatorList[preIndex].transform.localScale = new Vector3(1f, 1f, 1f);
				
				m_count = 0;
			}
		}
	}
	
	protected override void initialize()
	{
		base.initialize();
		
		m_isLoadingable = false;
		m_count = 0;
		m_index = 0;
	}
	
	protected override void bringInStart()
	{
		base.bringInStart();
	}
	
	protected override void bringInEnded()
	{
		base.bringInEnded();
		
		foreach(var point in Image_PercentIndicatorList)
			point.transform.localScale = new Vector3(1f, 1f, 1f);
		
		m_count = 0;
		m_index = 0;
		
		m_isLoadingable = true;
	}
	
	protected override void dismissStart()
	{
		base.dismissStart();
		
		m_isLoadingable = false;
	}
}
