/// <summary>
/// The player's input scheme (PreferenceManager.UserControl). The option tab's radio buttons 0, 1
/// and 2 are AttendartsButton, ConsoleButton and Slide; Button is the fallback.
/// </summary>
public enum ControlType
{
	Button = 0,
	AttendartsButton = 1,
	ConsoleButton = 2,
	Slide = 3,
}
