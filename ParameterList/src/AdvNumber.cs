/*
 * Turns number text written with digits from other scripts into ASCII digits and parses it, trying
 * the NumberFormat's own separators before the current culture's.
 */
using System;

public static class AdvNumber
{
	public static string ToString(NumberFormat NumberFormat, long Number)
	{
		return "Error";
	}

	/// <summary>
	/// Any character whose numeric value is 0 through 9 is replaced by that value, so a digit from
	/// another script becomes its ASCII digit. Letters and symbols report -1 and are copied
	/// unchanged. Null or empty input, or any exception, returns the input as given.
	/// </summary>
	public static string GetNumber(string Number)
	{
		try
		{
			if (!string.IsNullOrEmpty(Number))
			{
				System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
				foreach (var c in Number)
				{
					var value = char.GetNumericValue(c);
					if (value >= 0 && value <= 9)
					{
						textBuilder.Append(value);
					}
					else
					{
						textBuilder.Append(c);
					}
				}
				return textBuilder.ToString();
			}
		}
		catch (Exception)
		{
		}
		return Number;
	}

	/// <summary>
	/// Each character is converted on its own and the results are joined in order; null or empty
	/// input, or any exception, returns the original string.
	/// </summary>
	public static string GetHex(Language Language, string Number)
	{
		try
		{
			if (!string.IsNullOrEmpty(Number))
			{
				System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
				foreach (var c in Number)
				{

					textBuilder.Append(LanguageKeyboards.ToEnglish(Language, c.ToString()));

				}
				return textBuilder.ToString();
			}
		}
		catch (Exception)
		{
		}
		return Number;
	}

	/// <summary>
	/// If the format's own separators reject the text, the current culture's separators are tried
	/// with the same NumberStyles, and the result comes from whichever attempt ran last.
	/// </summary>
	public static bool TryParse(NumberFormat NumberFormat, string number, out double result)
	{
		var res = double.TryParse(GetNumber(number), NumberFormat.NumberStyles, NumberFormat.Format, out result);
		if (!res)
		{
			return double.TryParse(GetNumber(number), NumberFormat.NumberStyles, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out result);

		}
		return res;
	}


	public static bool TryParse(NumberFormat NumberFormat, string number, out float result)
	{
		var res = float.TryParse(GetNumber(number), NumberFormat.NumberStyles, NumberFormat.Format, out result);
		if (!res)
		{
			return float.TryParse(GetNumber(number), NumberFormat.NumberStyles, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out result);

		}
		return res;
	}


	public static bool TryParse(NumberFormat NumberFormat, string number, out decimal result)
	{
		var res = decimal.TryParse(GetNumber(number), NumberFormat.NumberStyles, NumberFormat.Format, out result);
		if (!res)
		{
			return decimal.TryParse(GetNumber(number), NumberFormat.NumberStyles, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out result);

		}

		return res;
	}

	public static decimal Parse(NumberFormat NumberFormat, string number)
	{
		if (decimal.TryParse(GetNumber(number), NumberFormat.NumberStyles, NumberFormat.Format, out decimal result))
		{
			return result;
		}

		if (decimal.TryParse(GetNumber(number), NumberFormat.NumberStyles, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out result))
		{
			return result;
		}

		// Zero is returned when both attempts fail, so a failed parse cannot be told apart from
		// the text "0".
		return 0;
	}
}
