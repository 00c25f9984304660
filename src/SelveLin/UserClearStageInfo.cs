namespace SelveLin
{
	/// <summary>
	/// The player's best result on one stage: the stars (cleared waves) earned there. A stage never
	/// played has StarCount 0.
	/// </summary>
	public struct UserClearStageInfo
	{
		public int Zone;
		public int Stage;
		public int StarCount;

		public UserClearStageInfo(int _zone, int _stage, int _starCount)
		{
			Zone = _zone;
			Stage = _stage;
			StarCount = _starCount;
		}
	}
}
