/// <summary>
/// How a tile changes to its next type: at once (None) or by fading out first.
/// </summary>
public enum TileEffectType
{
	None = 0,
	FadeOut = 1,
}
