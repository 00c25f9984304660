/// <summary>
/// The screen half a touch started in, for the button controllers: Empty while no touch is held.
/// </summary>
public enum TouchAreaName
{
	Empty = 0,
	Left = 1,
	Right = 2,
}
