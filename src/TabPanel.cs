using UnityEngine;
using SelveLin;

/// <summary>
/// A panel of tabs: one inner panel of TabPanelList per tab button of RadioButtonList, the
/// buttons grouped by RadioButtonGroup. The selected tab's panel is brought in when this panel has
/// come in and dismissed when it goes; tapping another tab button swaps the inner panels. The
/// selected tab button shows the Tap look, the others the Disable look.
/// </summary>
public class TabPanel : BasePanel
{
	public BasePanel[] TabPanelList;
	public BaseUIButton[] RadioButtonList;
	public UIRadioButtonGroup RadioButtonGroup;

	protected int m_selectedIndex;


//=========================================================
// public functions
//---------------------------------------------------------
	/// <summary>
	/// The tab buttons are the group's buttons: both lists are made the same array.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		if (RadioButtonGroup != null)
		{
			if (RadioButtonList == null || RadioButtonList.Length == 0)
			{
				RadioButtonList = RadioButtonGroup.RadioButtonList;
			}
			else
			{
				RadioButtonGroup.RadioButtonList = RadioButtonList;
			}
		}
	}

	/// <summary>
	/// Before opening, this picks the tab the panel opens on. While the panel is open, it swaps
	/// to that tab at once. An index outside TabPanelList is ignored.
	/// </summary>
	public virtual void SetTabIndex(int _index)
	{
		if (_index < 0 || _index >= TabPanelList.Length)
		{
			return;
		}

		if (IsOpended() && m_isEnable)
		{
			changeTab(_index);
		}
		else
		{
			m_selectedIndex = _index;
		}
	}

//=========================================================
// protected functions
//---------------------------------------------------------
	protected override void initialize()
	{
		base.initialize();

		updateTabButtons(false);
	}

	protected override void bringInStart()
	{
		base.bringInStart();

		updateTabButtons(false);
	}

	protected override void bringInEnded()
	{
		base.bringInEnded();

		if (RadioButtonGroup != null)
		{
			RadioButtonGroup.AddEventListener(BaseEvent.CHANGE, onChangeTab);
		}

		// SetTabIndex may have changed the tab while the panel was coming in.
		updateTabButtons(true);

		TabPanelList[m_selectedIndex].BringIn();
	}

	protected override void dismissStart()
	{
		if (RadioButtonGroup != null)
		{
			RadioButtonGroup.RemoveEventListener(BaseEvent.CHANGE, onChangeTab);
		}

		updateTabButtons(false);

		foreach (BasePanel tabPanel in TabPanelList)
		{
			if (tabPanel.IsEnable())
			{
				tabPanel.Dismiss();
			}
		}

		base.dismissStart();
	}

//=========================================================
// private functions
//---------------------------------------------------------
	private void changeTab(int _index)
	{
		if (_index != m_selectedIndex)
		{
			TabPanelList[m_selectedIndex].Dismiss();

			m_selectedIndex = _index;

			TabPanelList[m_selectedIndex].BringIn();
		}

		updateTabButtons(true);
	}

	private void updateTabButtons(bool _isEnable)
	{
		if (RadioButtonGroup != null)
		{
			RadioButtonGroup.SetSelectByIndex(m_selectedIndex);
		}

		for (int i = 0; i < RadioButtonList.Length; i++)
		{
			BaseUIButton button = RadioButtonList[i];

			if (button != null)
			{
				button.SetEnable(_isEnable);
				button.Image_Label.SetLabelState(i == m_selectedIndex ? LabelState.Tap : LabelState.Disable);
			}
		}
	}

//=========================================================
// event listeners
//---------------------------------------------------------
	private void onChangeTab(BaseEvent _event)
	{
		int index = RadioButtonGroup.GetSelectedIndex();

		if (index >= 0 && index < TabPanelList.Length)
		{
			changeTab(index);
		}
	}
}
