namespace SelveLin
{
	/// <summary>
	/// Kinds of stage tile. Hole is 0 like GameVariables.TILE_VALUE_HOLE, so an unset tile is a
	/// hole. The names are used in tile resource paths.
	/// </summary>
	public enum TileType
	{
		Hole = 0,
		Normal,
		Trap,
		Red,
		Purple,
		Rainbow,
		GoldStar,
		SilverStar,
		RainbowStar,
		GoldCoin,
		SilverCoin,
		RainbowCoin,
		RandomBox,
		Recharge,
		Recharge_Infinity,
		Fever,
		Start,
		Finish,
		EnemySkill_Stone,
		EnemySkill_Gear,
		EnemySkill_Spear,
		EnemySkill_Cylinder,
		EnemySkill_Bomb,
	}
}
