/*
 * Holds a named pair of decimal and group separators and uses it to strip group separators from
 * number text and put them back, parsing through AdvNumber.
 */
using System;
using System.Globalization;

public class NumberFormat : Disposable
{
	public System.Globalization.NumberFormatInfo Format { get; set; }

	public readonly string Name = "";
	public readonly string Sample = "";
	public System.Globalization.NumberStyles NumberStyles = System.Globalization.NumberStyles.Any;

	/// <summary>
	/// The DecimalSeparator argument sets the group separator, not the decimal mark.
	/// </summary>
	public NumberFormat(string Name = "Default", string Sample = "", string DecimalMark = ".", string DecimalSeparator = ",")
	{
		this.Name = Name;
		this.Sample = Sample;
		this.Format = new System.Globalization.NumberFormatInfo()
		{
			NumberDecimalSeparator = DecimalMark,
			NumberGroupSeparator = DecimalSeparator
		};
	}

	public string ShowSeparator(string Text)
	{
		return ShowSeparator(Text, Format);
	}

	public string ShowSeparator(string Text, System.Globalization.NumberFormatInfo Format)
	{
		if (AdvNumber.TryParse(this, ClearSeparator(Text), out decimal result))
		{
			// The number of decimals shown is the length of the fraction's text minus the "0."
			// prefix: 1234.5 leaves 0.5, whose text "0.5" gives N1 and "1,234.5" with the
			// defaults. Text that does not parse comes back unchanged.
			decimal remainder = Math.Abs(result - Math.Truncate(result));
			if (remainder > 0)
				return string.Format(Format, "{0:N" + (remainder.ToString().Length - 2).ToString() + "}", result);
			else
				return string.Format(Format, "{0:N0}", result);

		}
		return Text;
	}



	public string ClearSeparator(string Text)
	{
		return ClearSeparator(Text, Format);
	}

	public string ClearSeparator(string Text, System.Globalization.NumberFormatInfo Format)
	{
		// Null text is passed through as null.
		if (Text != null)
			return Text.Replace(Format.NumberGroupSeparator, string.Empty);
		return Text;
	}
}
