/// <summary>
/// Definitions of the option panel.
/// </summary>
public class BaseOption
{
	/// <summary>
	/// The option panel's tabs, in the order of its tab buttons (the value indexes RadioButtonList).
	/// </summary>
	public enum OptionTab
	{
		Config = 0,
		Account = 1,
		Coupon = 2,
		License = 3,
	}
}
