/// <summary>
/// Category of a string table row. The string DB codes 1 to 5 map to Common to Loading.
/// </summary>
public enum StringType
{
	None = 0,
	Common = 1,
	Label = 2,
	Description = 3,
	Message = 4,
	Loading = 5,
}
