namespace SelveLin
{
	/// <summary>
	/// Which screen the help panel explains. The world map asks for Main while the help panel only
	/// has guide images for MainScene (a first-commit mismatch kept as it is).
	/// </summary>
	public enum PanelType
	{
		Main = 0,
		MainScene = 1,
	}
}
