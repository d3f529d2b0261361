/*
 * Lenient parsers used by GCSVParser.GetItem_Int: IntParse falls back to double parsing with
 * truncation, and BoolParse accepts true/false or any nonzero number.
 */
using System.Globalization;

// lenient text to value: 0 / false when the text is not a value
public class GValueParse
{
	public static int IntParse(string str)
	{
		if (string.IsNullOrEmpty(str))
			return 0;

		str = str.Trim();

		int nValue;
		if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
			return nValue;

		double dValue;
		// "2.9" gives 2 and "-2.9" gives -2 because the cast truncates toward zero; values outside
		// int range give 0.
		if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue)
			&& dValue >= int.MinValue && dValue <= int.MaxValue)
			return (int)dValue;

		return 0;
	}

	public static bool BoolParse(string str)
	{
		if (string.IsNullOrEmpty(str))
			return false;

		str = str.Trim();

		bool bValue;
		if (bool.TryParse(str, out bValue))
			return bValue;

		return 0 != IntParse(str);
	}
}
