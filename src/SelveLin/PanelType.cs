namespace SelveLin
{
	/// <summary>
	/// Which screen the help panel explains. Main and MainScene are the world map's one screen under
	/// two names: the world map asks for Main, the help panel's guide images are under MainScene.
	/// </summary>
	public enum PanelType
	{
		Main = 0,
		MainScene = Main,
	}
}
