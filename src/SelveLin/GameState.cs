namespace SelveLin
{
	/// <summary>
	/// The phase of a run in GameScene: loading and count-down (Ready), running (Game), and the
	/// result (Finish). The indicators only move while the state is Game.
	/// </summary>
	public enum GameState
	{
		Ready = 0,
		Game = 1,
		Finish = 2,
	}
}
