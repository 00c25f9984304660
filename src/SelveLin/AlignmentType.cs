namespace SelveLin
{
	/// <summary>
	/// Horizontal alignment of a row of UI parts (StageStarIndicator.Alignment, an inspector field).
	/// </summary>
	public enum AlignmentType
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
}
