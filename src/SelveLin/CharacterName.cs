namespace SelveLin
{
	/// <summary>
	/// Playable characters. The values are the 1-based character IDs (CharacterUtility converts
	/// by plain casts) and the names are used in resource paths.
	/// </summary>
	public enum CharacterName
	{
		None = 0,
		NONE = None,
		Goblie = 1,
		Slime = 2,
		Orcu = 3,
		Ggoul = 4,
		Skelton = 5,
		Owooga = 6,
		Griffong = 7,
	}
}
