namespace SelveLin
{
	/// <summary>
	/// Look of a BaseLabel: Normal on an enabled control, Tap on the selected tab, Disable on a
	/// disabled control or an unselected tab.
	/// </summary>
	public enum LabelState
	{
		Normal = 0,
		Tap = 1,
		Disable = 2,
	}
}
