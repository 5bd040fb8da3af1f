/*
 * Pairs a named NumberFormatInfo with a sample string and reformats numeric text so it shows group
 * separators and as many decimals as the value carries. ShowSeparator strips group separators,
 * parses what remains, then formats the value with the N specifier. NumberFormats.Initial
 * registers eight named layouts in a case-insensitive dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
public class NumberFormat
{
    public NumberFormatInfo Format { get; set; }
    public readonly string Name = "";
    public readonly string Sample = "";
    public NumberStyles NumberStyles = NumberStyles.Any;
    /// <summary>
    /// DecimalMark becomes NumberDecimalSeparator, and the fourth argument becomes the group
    /// separator. All other settings keep the defaults of a new NumberFormatInfo, which are
    /// invariant-culture values.
    /// </summary>
    public NumberFormat(string Name = "Default", string Sample = "", string DecimalMark = ".", string DecimalSeparator = ",")
    {
        this.Name = Name;
        this.Sample = Sample;
        Format = new NumberFormatInfo()
        {
            NumberDecimalSeparator = DecimalMark,
            NumberGroupSeparator = DecimalSeparator,
        };
    }
    /// <summary>
    /// Identify the Decimal Separator Cultrure setting
    /// </summary>
    public string ShowSeparator(AdvUser User, RunOption RunOption, string Text)
    {
        return ShowSeparator(User, RunOption, Text, Format);
    }
    /// <summary>
    /// Identify the Decimal Separator Cultrure setting
    /// </summary>
    public string ShowSeparator(AdvUser User, RunOption RunOption, string Text, NumberFormatInfo Format)
    {
        // Group separators are removed before parsing, so "1,234.5" under CommaDot is parsed as
        // "1234.5".
        if (AdvNumber.TryParse(User, RunOption, ClearSeparator(Text, Format), out decimal v))
        {
            // The fraction is made positive so a minus sign never adds to the length counted on
            // the next line.
            decimal d = Math.Abs(v - Math.Truncate(v));
            if (d > 0.0M)
            {
                // The decimal count comes from the fraction's text length minus the two characters
                // of the leading zero and the decimal mark. For v = 1234.50, decimal keeps the
                // scale, so d is 0.50 and "0.50" has length 4, which gives N2 and "1,234.50" under
                // CommaDot.
                return string.Format(Format, "{0:N" + (d.ToString().Length - 2).ToString() + "}", v);
            }
            else
            {
                // Whole numbers get no decimals, so 1234 becomes "1,234".
                return string.Format(Format, "{0:N0}", v);
            }
        }
        // Text that fails to parse comes back unchanged.
        return Text;
    }
    public string ClearSeparator(string Text)
    {
        return ClearSeparator(Text, Format);
    }
    public string ClearSeparator(string Text, NumberFormatInfo Format)
    {
        if (Text != null)
        {
            // String.Replace rejects an empty old value, so the group separator must not be empty.
            // Null Text falls through and is returned as null.
            return Text.Replace(Format.NumberGroupSeparator, string.Empty);
        }
        return Text;
    }
}
public static class NumberFormats
{
    /// <summary>
    /// Keys ignore case, so "commadot" and "CommaDot" name the same entry, and Add skips either
    /// once the other is present.
    /// </summary>
    private readonly static Dictionary<string, NumberFormat> Items = new Dictionary<string, NumberFormat>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Each entry passes the decimal mark and the group separator its name and sample show. The
    /// sample text is used only for display.
    /// </summary>
    public static void Initial()
    {
        Add("CommaDot", "1,234,567.89", ".", ",");
        Add("SpaceDot", "1 234 567.89", ".", " ");
        Add("SpaceComma", "1 234 567,89", ",", " ");
        Add("CommaMiddleDot", "1,234,567·89", "·", ",");
        Add("DotComma", "1.234.567,89", ",", ".");
        Add("DotApostrophe", "1.234.567'89", "'", ".");
        Add("ApostropheDot", "1'234'567.89", ".", "'");
        Add("ApostropheComma", "1'234'567,89", ",", "'");
    }
    public static void Add(string Name, string Sample, string DecimalMark, string DecimalSeparator)
    {
        if (!Items.ContainsKey(Name))
        {
            Items.Add(Name, new NumberFormat(Name, Sample, DecimalMark, DecimalSeparator));
        }
    }
}
