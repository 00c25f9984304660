namespace SelveLin
{
	/// <summary>
	/// A row of the map (stage) DB. The three percents are fractions (0.25 for 25%).
	/// </summary>
	public struct StageInfo
	{
		public int ID;
		public int Zone;
		public int Stage;
		public int StartGold;
		public string StageName;
		public string RuneName;
		public int FormCount;
		public int TileCount;
		public int Length;
		public int NPC_ID;
		public float Speed;
		public float ColorTilePercent;
		public float HoleTilePercent;
		public float TrapPercent;
		public string BG_ImageName;
		public string BG_ImageName2;
		public string Poster_ImageName;

		/// <summary>
		/// The parameters follow the column order of the map DB.
		/// </summary>
		public StageInfo(int _id, int _zone, int _stage, int _startGold, string _stageName, string _runeName, int _formCount, int _tileCount, int _length, int _npcID, float _speed, float _colorTilePercent, float _holeTilePercent, float _trapPercent, string _bgImageName, string _bgImageName2, string _posterImageName)
		{
			ID = _id;
			Zone = _zone;
			Stage = _stage;
			StartGold = _startGold;
			StageName = _stageName;
			RuneName = _runeName;
			FormCount = _formCount;
			TileCount = _tileCount;
			Length = _length;
			NPC_ID = _npcID;
			Speed = _speed;
			ColorTilePercent = _colorTilePercent;
			HoleTilePercent = _holeTilePercent;
			TrapPercent = _trapPercent;
			BG_ImageName = _bgImageName;
			BG_ImageName2 = _bgImageName2;
			Poster_ImageName = _posterImageName;
		}
	}
}
