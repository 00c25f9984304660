using System.Globalization;

public static class StringUtility
{
	/// <summary>
	/// True when the text is a number, integer or decimal ("3", "-2", "0.5"), read with the same
	/// culture as float.Parse and int.Parse; null, empty and other text give false.
	/// </summary>
	public static bool IsNumeric(this string _value)
	{
		double result;
		return double.TryParse(_value, NumberStyles.Float, CultureInfo.CurrentCulture, out result);
	}
}
