/*
 * Implements short script functions that share one signature: each reads its arguments by position
 * from Detail through FunctionBase.GetValue, GetParam or GetItem, with a default per position,
 * evaluated against the user, run options, current row and base detail, and returns its answer as
 * text inside a FunctionResult. The first group passes on account and notification flags for the
 * user. The string group slices, searches, replaces, quotes and formats text. The date and time
 * group parses input and formats it through AdvDate for the user's zone and calendar. When parsing
 * fails, most date and time functions return an optional later parameter, and the Try variants
 * also catch exceptions so that they fall back to it.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Globalization;

public static partial class ShortFunction
{
    /// <summary>
    /// Like the other Business wrappers below, this reads one property of User.Business(RunOption)
    /// and returns its ToString text, so script code receives a string rather than a typed value.
    /// </summary>
    public static FunctionResult HasToken(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.Business(RunOption).HasToken.ToString());
    }

    /// <summary>
    /// Declared without an access modifier, so this member is private and reachable only from
    /// inside this partial class.
    /// </summary>
    static FunctionResult IsValidPublicKey(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.Business(RunOption).IsValidPublicKey.ToString());
    }

    /// <summary>
    /// Also private by default; same wrapper pattern as HasToken, reading the HasPublicKey
    /// property.
    /// </summary>
    static FunctionResult HasPublicKey(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.Business(RunOption).HasPublicKey.ToString());
    }

    public static FunctionResult HasSupport(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.Business(RunOption).HasSupport.ToString());
    }

    public static FunctionResult IsExpired(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.Business(RunOption).IsExpired.ToString());
    }

    /// <summary>
    /// Unlike the Business wrappers above, the handler's answer goes through Code.ToBoolean before
    /// it is wrapped, instead of through ToString.
    /// </summary>
    public static FunctionResult HasNotification(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(UserNotificationHandler.HasNotification(User, RunOption)));
    }

    /// <summary>
    /// Same pattern as HasNotification, asking UserNotificationHandler.HasAlarm instead.
    /// </summary>
    public static FunctionResult HasAlarm(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(UserNotificationHandler.HasAlarm(User, RunOption)));
    }

    #region Stringified Functions  

    /// <summary>
    /// Returns the length of a string
    /// </summary>
    public static FunctionResult Len(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The default is null rather than empty, so a value that resolves to null yields "-1"
        // while an empty string yields "0".
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, null);

        if (Value != null)
            return new FunctionResult(Value.Length.ToString());
        else
            return new FunctionResult("-1");
    }

    // Extracts a substring before a specified character or string
    public static FunctionResult Left(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameter 0 is the source text; the cut position is measured against it after any HTML
        // conversion below.
        string Str = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Any '<' sends the text through Code.HtmlToString first, so character positions count the
        // converted text rather than the markup.
        if (Str.IndexOf("<") != -1)
            Str = Code.HtmlToString(Str);
        // Parameter 1 is read with GetParam, not GetValue as parameters 0 and 2 are, and it is
        // either a character count or a delimiter to search for.
        string tStr = FunctionBase.GetParam(Detail, 1, "");

        int Pos = 0;
        // A numeric parameter is a count of leading characters. Any other text becomes a search,
        // and Pos is its first index, so the text before the delimiter is kept: "name@site" with
        // "@" gives Pos 4 and returns "name".
        if (!int.TryParse(tStr, out Pos))
        {
            Pos = Str.IndexOf(tStr);
        }
        // Clamping keeps Substring in range when the count is larger than the text. A negative
        // count, including a delimiter that is not found (-1), falls to the else branch and
        // returns the whole text.
        if (Pos > Str.Length) Pos = Str.Length;
        if (Pos > -1)
        {
            // Optional parameter 2 moves the cut to its first occurrence at or after Pos. With
            // "abc:def;ghi", count 3 and ";", the tail ":def;ghi" contains ";", so Pos becomes 7
            // and the result is "abc:def".
            string tCheck = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
            if (!string.IsNullOrEmpty(tCheck) && Str.Substring(Pos).Contains(tCheck))
            {
                Pos = Str.IndexOf(tCheck, Pos);
            }
            return new FunctionResult(Str.Substring(0, Pos));
        }
        else
            return new FunctionResult(Str);
    }

    // Extracts a substring after a specified character or string
    public static FunctionResult Right(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Same HTML handling as Left: text with a '<' is converted before positions are computed.
        string Str = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (Str.IndexOf("<") != -1)
            Str = Code.HtmlToString(Str);

        int Pos = 0;
        // Parameter 1 is taken straight from Detail[1].ToString(), not evaluated through GetValue.
        // A number is a count of trailing characters to keep.
        if (!int.TryParse(Detail[1].ToString(), out Pos))
        {
            // A delimiter is turned into a count that reaches from the delimiter to the end, so
            // the delimiter is kept: "name@site" with "@" gives index 4, count 9 - 4 = 5, and the
            // result is "@site".
            Pos = Str.IndexOf(Detail[1].ToString());
            if (Pos != -1)
                Pos = Str.Length - Pos;
        }
        // Clamping keeps Str.Length - Pos at zero or more, so Substring cannot start before the
        // text. A delimiter that is not found leaves -1 and returns the whole text.
        if (Pos > Str.Length) Pos = Str.Length;
        if (Pos > -1 && (Str.Length - Pos) >= 0)
        {
            // Optional parameter 2 widens the result leftwards to just after its last occurrence
            // in the part before the cut. "a/b/c.txt" with count 4 and "/" has head "a/b/c", whose
            // last "/" is at index 3, so Pos becomes 9 - 4 = 5 and the result is "c.txt".
            string tCheck = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
            if (!string.IsNullOrEmpty(tCheck) && Str.Substring(0, (Str.Length - Pos)).Contains(tCheck))
            {
                Pos = Str.Length - (Str.Substring(0, (Str.Length - Pos)).LastIndexOf(tCheck) + 1);
            }
            return new FunctionResult(Str.Substring(Str.Length - Pos));
        }
        else
            return new FunctionResult(Str);
    }

    // Extracts a Html substring before a specifiereed position
    public static FunctionResult LeftHtml(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Unlike Left, there is no HTML conversion here, so positions count markup characters as
        // they stand.
        string Str = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Parameter 1 is evaluated through GetValue with default "-1", so a missing parameter
        // leads to the else branch and returns the whole text.
        string tStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "-1");

        int Pos = 0;
        // A number is a count of leading characters; other text is searched for, and the part
        // before its first occurrence is returned.
        if (!int.TryParse(tStr, out Pos))
        {
            Pos = Str.IndexOf(tStr);
        }
        if (Pos > Str.Length) Pos = Str.Length;
        if (Pos > -1)
            return new FunctionResult(Str.Substring(0, Pos));
        else
            return new FunctionResult(Str);
    }

    // Extracts a Html string after a specifiereed position
    public static FunctionResult RightHtml(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Str = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Default "-1" again means that a missing parameter returns the whole text unchanged.
        string tStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "-1");

        int Pos = 0;
        // A number is a count of trailing characters. A delimiter becomes the distance from it to
        // the end, so, as in Right, the delimiter stays at the start of the result.
        if (!int.TryParse(tStr, out Pos))
        {
            Pos = Str.IndexOf(tStr);
            if (Pos != -1)
                Pos = Str.Length - Pos;
        }

        // Clamping prevents a negative start index in the Substring below.
        if (Pos > Str.Length) Pos = Str.Length;
        if (Pos > -1)
            return new FunctionResult(Str.Substring(Str.Length - Pos));
        else
            return new FunctionResult(Str);
    }

    // Extracts a substring between two specified characters or strings
    public static FunctionResult SubString(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Str = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Parameter 1 is the start and parameter 2 the length. Each may be a number or a marker
        // string, and both default to "0".
        string tPos1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "0");
        string tPos2 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "0");

        int Pos1 = 0;
        // A non-numeric start is searched for, so the result begins at the marker itself, not
        // after it.
        if (!int.TryParse(tPos1, out Pos1))
        {
            Pos1 = Str.IndexOf(tPos1, 0);
        }
        int Pos2 = 0;
        // A non-numeric end becomes a length that runs to the end of the first occurrence of that
        // marker at or after the start, so the marker is included: "x[ab]y" with "[" and "]" gives
        // start 1, length 4 - 1 + 1 = 4, and "[ab]".
        if (!int.TryParse(tPos2, out Pos2))
        {
            if (Pos1 != -1)
                Pos2 = Str.IndexOf(tPos2, Pos1) == -1 ? -1 : Str.IndexOf(tPos2, Pos1) - Pos1 + tPos2.Length;
        }
        // If either marker is missing, the whole input comes back rather than an error.
        if (Pos1 != -1 && Pos2 != -1)
        {
            // A length of zero, whether given or defaulted, means everything from the start to the
            // end.
            if (Pos2 == 0)
            {
                return new FunctionResult(Str.Substring(Pos1));
            }
            // A length that runs past the end is cut back to the rest of the text instead of
            // letting Substring throw.
            if (Pos1 + Pos2 > Str.Length)
            {
                return new FunctionResult(Str.Substring(Pos1));
            }
            return new FunctionResult(Str.Substring(Pos1, Pos2));
        }
        else
            return new FunctionResult(Str);
    }

    // The Comma function is used to display a number with the number separator depending on the user's language.
    public static FunctionResult Comma(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameter 0 is the number text to format. Parameters 1 and 2 can override the separators
        // that the user's number format would use.
        string tResult = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Optional separators specific to the current number
        string tDecimal = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        // A decimal separator given in parameter 1 selects a custom NumberFormatInfo, with the
        // group separator from parameter 2 defaulting to "."; otherwise ShowSeparator uses the
        // user's own format.
        if (!string.IsNullOrEmpty(tDecimal))
        {
            string tGroup = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ".");
            NumberFormatInfo tFormat = new NumberFormatInfo { NumberDecimalSeparator = tDecimal, NumberGroupSeparator = tGroup };
            return new FunctionResult(User.NumberFormat(RunOption).ShowSeparator(tResult, tFormat));
        }
        else
            return new FunctionResult(User.NumberFormat(RunOption).ShowSeparator(tResult));
    }

    // The Clear function is used to set a string to decimal number.
    public static FunctionResult Clear(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Same separator override as Comma, applied in reverse through ClearSeparator; the value
        // itself is parameter 0 and is read only inside the chosen branch.
        string tDecimal = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (!string.IsNullOrEmpty(tDecimal))
        {
            string tGroup = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ".");
            NumberFormatInfo tFormat = new NumberFormatInfo { NumberDecimalSeparator = tDecimal, NumberGroupSeparator = tGroup };
            return new FunctionResult(User.NumberFormat(RunOption).ClearSeparator(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), tFormat));
        }
        else
            return new FunctionResult(User.NumberFormat(RunOption).ClearSeparator(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    // Converts a string to lower case
    public static FunctionResult Lower(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameterless ToLower follows the current culture's casing rules.
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").ToLower());
    }

    // Converts a string to Upper case
    public static FunctionResult Upper(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameterless ToUpper follows the current culture's casing rules.
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").ToUpper());
    }

    // Removes the white spaces and newline characters from a string
    public static FunctionResult Trim(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only leading and trailing whitespace is removed; spaces and line breaks inside the text
        // are kept.
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim());
    }

    // return the character from seed code  
    public static FunctionResult Char(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        int valoare;
        // The parameter is trimmed and parsed as an integer character code; Convert.ToChar then
        // accepts 0 to 65535, so 65 gives "A". Non-numeric input returns ErrorUnknown with the
        // ErrorConvertData message.
        if (Int32.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim(), out valoare))
        {
            return new FunctionResult(char.ToString(Convert.ToChar(valoare)));
        }
        else
            return new FunctionResult(ResultType.ErrorUnknown, User.Message(Messages.ErrorConvertData));
    }

    // Replaces a specific character or string within another string with another character or string
    public static FunctionResult Replace(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string value1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // The search and replacement parameters default to null, so a missing one can be told
        // apart from a supplied value.
        string value2 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, null);
        string value3 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);

        if (value1 != null)
        {
            // A missing or empty search string returns "ERROR:PARATMETER", because replacing an
            // empty string is not allowed.
            if (!string.IsNullOrEmpty(value2))
            {
                // Matching ignores case ordinally, so "Abc" with "a" and "x" gives "xbc". An empty
                // or missing replacement deletes every match.
                if (!string.IsNullOrEmpty(value3))
                    return new FunctionResult(value1.Replace(value2, value3, StringComparison.OrdinalIgnoreCase));
                else
                    return new FunctionResult(value1.Replace(value2, string.Empty, StringComparison.OrdinalIgnoreCase));
            }

            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:PARATMETER");
        }
        else
            return new FunctionResult(value1);
    }

    // Replaces the first occurrence o a specific character or sting within another string with another character or string
    public static FunctionResult ReplaceFirst(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string value1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string value2 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, null);
        string value3 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);

        if (value1 != null)
        {
            // Same parameter rules as Replace; only the first match is changed, by
            // Code.ReplaceFirst, and an empty or missing replacement deletes it.
            if (!string.IsNullOrEmpty(value2))
            {
                if (!string.IsNullOrEmpty(value3))
                    return new FunctionResult(Code.ReplaceFirst(value1, value2, value3));
                else
                    return new FunctionResult(Code.ReplaceFirst(value1, value2, string.Empty));
            }

            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:PARATMETER");
        }
        else
            return new FunctionResult(value1);
    }

    // Replaces the last occurrence o a specific character or sting within another string with another character or string
    public static FunctionResult ReplaceLast(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string value1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string value2 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, null);
        string value3 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);

        if (value1 != null)
        {
            // Same parameter rules as Replace; only the last match is changed, by
            // Code.ReplaceLast.
            if (!string.IsNullOrEmpty(value2))
            {

                if (!string.IsNullOrEmpty(value3))
                    return new FunctionResult(Code.ReplaceLast(value1, value2, value3));
                else
                    return new FunctionResult(Code.ReplaceLast(value1, value2, string.Empty));
            }

            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:PARATMETER");
        }
        else
            return new FunctionResult(value1);
    }

    // Returns the position of the first occurrence of a character or a substring
    public static FunctionResult IndexOf(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tSubstr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

        int tStart;
        // Parameter 2 is the start index (default "0"); if it is not numeric, the search covers
        // the whole text. IndexOf(string, int) compares using the current culture, and a start
        // past the end of the text makes it throw.
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "0"), out tStart))
            return new FunctionResult(Text.IndexOf(tSubstr, tStart).ToString());
        else
            return new FunctionResult(Text.IndexOf(tSubstr).ToString());
    }

    /// <summary>
    /// Answers "True" or "False" with an ordinal comparison that ignores case; an empty search text
    /// always gives "True".
    /// </summary>
    public static FunctionResult Contains(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tStr1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

        return new FunctionResult(tStr.Contains(tStr1, StringComparison.OrdinalIgnoreCase).ToString());
    }

    // Reduces extra spaces between words in a string
    public static FunctionResult Compact(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Delegates the whole job to Code.Compact on parameter 0.
        return new FunctionResult(Code.Compact(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    // Returns the final position of the last occurrence of a character or a substring
    public static FunctionResult LastIndexof(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        // Despite the comment above, the result is the index of the first character of the last
        // match: "a.b.c" with "." gives 3.
        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tSubstr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

        int tStart;
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "0"), out tStart))
        {
            // A start of 0 is treated as "search everything", because LastIndexOf with a start
            // index scans backwards from that index and would otherwise look only at index 0.
            if (tStart == 0)
                return new FunctionResult(Text.LastIndexOf(tSubstr, StringComparison.OrdinalIgnoreCase).ToString());
            else
                return new FunctionResult(Text.LastIndexOf(tSubstr, tStart, StringComparison.OrdinalIgnoreCase).ToString());
        }

        return new FunctionResult(Text.LastIndexOf(tSubstr, StringComparison.OrdinalIgnoreCase).ToString());
    }

    // Gets the number of occurrences of a substring in another string
    public static FunctionResult StringCount(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Matches are removed ignoring case ordinally, so "ABab" with "ab" also gives 2; the count
        // is the number of characters removed divided by the pattern length.
        string tStr = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string aPat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

        // The result is the number of non-overlapping matches. "abab" with "ab" gives 2, and
        // "abab" with "b" gives 2. An empty pattern makes string.Replace throw
        // ArgumentException.
        return new FunctionResult(((tStr.Length - (tStr.Replace(aPat, string.Empty, StringComparison.OrdinalIgnoreCase)).Length) / aPat.Length).ToString());
    }

    // Gets a Boolean value if the string starts with a specific substring
    public static FunctionResult StartsWith(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameter 0 is the text and parameter 1 the prefix. StartsWith(string) compares using
        // the current culture, and an empty prefix gives "True".
        string lReplacement = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string lParttern = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        return new FunctionResult(lReplacement.StartsWith(lParttern).ToString());
    }

    // Gets a Boolean value if the string ends with a specific substring
    public static FunctionResult EndsWith(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Mirrors StartsWith for the suffix, with the same culture comparison and the same "True"
        // for an empty suffix.
        string lReplacement = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string lParttern = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        return new FunctionResult(lReplacement.EndsWith(lParttern).ToString());
    }

    // Surrounds a string with single quotes
    public static FunctionResult Quote(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The default is null so that a missing value can be turned into the bare word below.
        string value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, null);

        // A null value, or the text "null" in any casing, is returned unquoted as "null".
        if (value == null || string.Equals(value, "null", StringComparison.OrdinalIgnoreCase))
        {
            return new FunctionResult("null");
        }

        // Parameter 1 picks the quote character, single quote by default; wrapping is left to
        // Code.Quote.
        string quoteChar = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "'");
        return new FunctionResult(Code.Quote(value, quoteChar));
    }

    /// <summary>
    /// Behaves like Quote, but puts the letter N in front of the quoted text; the null case still
    /// returns a bare "null" with no prefix.
    /// </summary>
    public static FunctionResult NQuote(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, null);
        if (tValue == null || string.Equals(tValue, "null", StringComparison.OrdinalIgnoreCase))
        {
            return new FunctionResult("null");
        }
        string tChar = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "'");
        return new FunctionResult("N" + Code.Quote(tValue, tChar));
    }

    // If a string is empty it will place a non-breaking space in its place &nbsp
    public static FunctionResult Space(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Trimming first means that whitespace-only input also counts as empty.
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
        if (!string.IsNullOrEmpty(tValue))
        {
            return new FunctionResult(tValue);
        }
        else
            return new FunctionResult("&nbsp");
    }

    // Concatenates two or more strings
    public static FunctionResult Concat(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Starts from an empty result, so a Detail with no entries returns empty text.
        FunctionResult result = new FunctionResult();
        int j = 0;
        // The loop item is not used; each position j is evaluated through GetValue instead, so
        // every argument is resolved against the row before it is appended.
        foreach (JsonItem jsonItem in Detail)
        {
            result.Append(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, j, ""));
            j++;
        }
        return result;
    }

    // Returns the reversed order of a string
    public static FunctionResult Reverse(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Copies the characters from last to first into a new array: "abc" gives "cba".
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        char[] charArray = new char[tValue.Length];
        int rCount = 0;
        for (int i = tValue.Length - 1; i >= 0; i--)
            charArray[rCount++] = tValue[i];
        return new FunctionResult(new string(charArray));
    }

    #endregion

    #region Dated Functions

    // Converts a expression in a date based on the user's language and location
    public static FunctionResult Date(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Parameter 0 is the date text, parameter 1 an optional format, parameter 2 the calendar
        // name passed to GetCalendarType, and parameter 3 the fallback value.
        string tcode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string tCalendar = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        DateTime tDatetime;
        if (!String.IsNullOrEmpty(tcode))
        {
            // DateTime.TryParse reads the text with the current culture's date conventions.
            if (DateTime.TryParse(tcode, out tDatetime))
            {
                // With a format, the User and RunOption overload of AdvDate.ToString is used;
                // without one, the zone-based overload is called with false.
                if (!String.IsNullOrEmpty(tFormat))
                {
                    return new FunctionResult(AdvDate.ToString(User, RunOption, GetCalendarType(User, RunOption, tCalendar), tDatetime, tFormat));
                }
                else
                    return new FunctionResult(AdvDate.ToString(User.Zone, GetCalendarType(User, RunOption, tCalendar), tDatetime, false));
            }
            else
            {
                // The fallback defaults to null, so only an explicitly supplied fourth parameter
                // replaces the parse error.
                string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, null);
                if (tcheck1 != null)
                    return new FunctionResult(tcheck1);
                else
                {
                    // Without a fallback, the failure is logged with the serialized Detail, and
                    // the marker text "ERROR:DATE:PARSER" is returned as an ordinary result, not
                    // as an error-typed FunctionResult.
                    Application.Savelog(User, RunOption, LogType.Informations, ResultType.ErrorFunction, "date function", "Can not Convert to date", DetailCompiler.SaveToJson(Detail, DataType.DataColection, '"'));
                    return new FunctionResult("ERROR:DATE:PARSER");
                }
            }
        }
        else
        {
            // Empty input uses the same fallback; without one, the result is ErrorNonExistData.
            string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, null);
            if (tcheck1 != null)
                return new FunctionResult(tcheck1);
            else
                return new FunctionResult(ResultType.ErrorNonExistData);
        }
    }
    // Try catch in case of error from the date function, then returns the value of the third parameter
    // if the date function is success it will return the date else it will return the last third parameter
    public static FunctionResult TryDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        try
        {
            // Same parameters as Date, but every failure returns parameter 3, which defaults to
            // empty text, so this function never returns an error result.
            string tcode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
            string tCalendar = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
            DateTime tDatetime;
            if (!String.IsNullOrEmpty(tcode) && DateTime.TryParse(tcode, out tDatetime))
            {
                if (!String.IsNullOrEmpty(tFormat))
                {
                    return new FunctionResult(AdvDate.ToString(User, RunOption, GetCalendarType(User, RunOption, tCalendar), tDatetime, tFormat));
                }
                else
                    return new FunctionResult(AdvDate.ToString(User.Zone, GetCalendarType(User, RunOption, tCalendar), tDatetime, false));
            }
            else
            {
                return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, ""));
            }
        }
        catch (Exception e)
        {
            // Exceptions from GetCalendarType, GetValue or formatting also end in the fallback
            // value.
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, ""));
        }
    }

    // Converts a expression in a time based on the user's language and location
    public static FunctionResult Time(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        // Unlike the other functions here, the text is run through ShortCodes.CompileCode against
        // the row and base detail, then trimmed, before it is parsed.
        string tcode = ShortCodes.CompileCode(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), DataRow, BaseDetail).ToString().Trim();
        DateTime tDatetime;

        if (!String.IsNullOrEmpty(tcode))
        {
            // Only text of 8 or more characters is tried with DateTime.TryParse; anything shorter,
            // such as "9:30", goes to AdvDate.TryParseTime.
            if (tcode.Length >= 8 && DateTime.TryParse(tcode, out tDatetime))
            {
                // The format is read raw from Detail[1]; an empty format falls back to "HH:mm:ss".
                if (Detail[1] != null && !String.IsNullOrEmpty(Detail[1].ToString()))
                {
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime, Detail[1].ToString()));
                }
                else
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime, "HH:mm:ss"));
            }
            else
            {
                DateTime tDatetime1;
                if (AdvDate.TryParseTime(tcode, out tDatetime1))
                {
                    if (Detail[1] != null && !String.IsNullOrEmpty(Detail[1].ToString()))
                    {
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, Detail[1].ToString()));
                    }
                    else
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, "HH:mm:ss"));
                }
                else
                {
                    if (FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null) != null)
                    {
                        DateTime tDatetime2;
                        if (AdvDate.TryParseTime(tcode, out tDatetime2))
                        {
                            if (Detail[1] != null && !String.IsNullOrEmpty(Detail[1].ToString()))
                            {
                                return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime2, Detail[1].ToString()));
                            }
                            else
                                return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime2, "HH:mm:ss"));
                        }
                        else
                        {
                            return new FunctionResult("ERROR:TIME:PARSER");
                        }

                    }

                }
                // Text that neither parser accepts ends here with the marker string
                // "ERROR:TIME:PARSER".
                return new FunctionResult("ERROR:TIME:PARSER");
            }
        }
        else
        {
            // Empty text is tried with TryParseTime only when parameter 2 exists; otherwise the
            // result is ErrorNonExistData below.
            if (FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null) != null)
            {
                DateTime tDatetime1;
                if (AdvDate.TryParseTime(tcode, out tDatetime1))
                {
                    if (Detail[1] != null && !String.IsNullOrEmpty(Detail[1].ToString()))
                    {
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, Detail[1].ToString()));
                    }
                    else
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, "HH:mm:ss"));
                }

            }
        }
        return new FunctionResult(ResultType.ErrorNonExistData);
    }

    // Try catch in case of error from the time function, then returns the value of the third parameter
    // if the time function is success it will return the time else it will return the last third parameter
    public static FunctionResult TryTime(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        try
        {

            // Unlike Time, the text is not passed through ShortCodes.CompileCode, only trimmed.
            string tcode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
            DateTime tDatetime;

            if (!String.IsNullOrEmpty(tcode) && tcode.Length >= 8 && DateTime.TryParse(tcode, out tDatetime))
            {
                // Detail[1] is only checked for null, so an empty format string is passed to
                // TimeToString as it is instead of being replaced by "HH:mm:ss" as in Time.
                if (Detail[1] != null)
                {
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime, Detail[1].ToString()));
                }
                else
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime, "HH:mm:ss"));
            }
            else
            {
                DateTime tDatetime1;
                if (AdvDate.TryParseTime(tcode, out tDatetime1))
                {
                    if (Detail[1] != null)
                    {
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, Detail[1].ToString()));
                    }
                    else
                        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tDatetime1, "HH:mm:ss"));
                }
                else
                {
                    // Parameter 2 is the fallback here (default empty text), one position earlier
                    // than in TryDate.
                    return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
                }
            }
        }
        catch (Exception e)
        {
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        }
    }

    // Converts a string expression to a date, the third parameter returns the event of error
    public static FunctionResult ToDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // GetItem returns the JsonItem rather than its text, so its FieldType can be checked
        // below.
        JsonItem tjdata = FunctionBase.GetItem(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        // Parameter 1 is read as a flag through Code.CheckBoolean and is passed to
        // AdvDate.ToString as its boolean argument.
        string tDateTip = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false");

        if (tjdata != null && !String.IsNullOrEmpty(tjdata.ToString()))
        {
            // An item that is already typed as a date is returned as its own text, without being
            // parsed again.
            if (Code.IsDateTime(tjdata.FieldType))
            {
                return new FunctionResult(tjdata.ToString());
            }

            try
            {
                if (String.IsNullOrEmpty(tjdata.ToString()))
                {
                    Application.Savelog(User, RunOption, LogType.Informations, ResultType.ErrorFunction, "Function ToDate", "Warning in Parser Date", "Parameter Is Empty");
                    return new FunctionResult(ResultType.ErrorUnknown, "ERROR:TODATE:EMPTY");
                }
                 
                DateTime ConvDate;
                // The text is parsed in the user's calendar but written back in the Gregorian
                // calendar for the user's zone, so a date the user enters in their own calendar
                // comes out as a Gregorian date.
                if (AdvDate.TryParse(User, RunOption, User.CalendarType(RunOption), tjdata.ToString(), out ConvDate))
                {
                    return new FunctionResult(AdvDate.ToString(User.Zone, CalendarType.Gregorian, ConvDate, Code.CheckBoolean(tDateTip)));
                }
                else
                {
                    // Parameter 2 is the fallback value; without it, the failure is logged as
                    // information and "ERROR:TODATE:PARSER" is returned.
                    string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);
                    if (tcheck1 != null)
                        return new FunctionResult(tcheck1);
                    else
                    {
                        Application.Savelog(User, RunOption, LogType.Informations, ResultType.ErrorFunction, "Function ToDate", "Warning in Parser Date", "Parameter:" + tjdata.ToString().Trim() + " isn't Part more 3 param ");
                        return new FunctionResult(ResultType.ErrorUnknown, "ERROR:TODATE:PARSER");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions use the same fallback first; otherwise they are logged at error level
                // with the user's zone, calendar and exception message.
                string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);
                if (tcheck1 != null)
                    return new FunctionResult(tcheck1);

                Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorFunction, "Function ToDate", "Error in Parser Date", "Parameter:" + tjdata.ToString().Trim() + " Zone:" + User.Zone.DisplayName + " Type" + User.CalendarType(RunOption).ToString() + "<br/>" + ex.Message);
                return new FunctionResult(ResultType.ErrorUnknown, "ERROR:TODATE:FUNCTION");
            }
        }
        else
        {
            // Missing or empty input also uses parameter 2, or ErrorNonExistData when there is
            // none.
            string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);
            if (tcheck1 != null)
                return new FunctionResult(tcheck1);
            else
                return new FunctionResult(ResultType.ErrorNonExistData);
        }
    }

    // Try catch in case of error from the ToDate function, then returns the value of the third parameter
    // if the ToDate function is success it will return the the value else it will return the last third parameter
    public static FunctionResult TryToDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        try
        {
            // Same flow as ToDate, except that every failure, thrown or not, returns parameter 2
            // with default empty text.
            JsonItem tjdata = FunctionBase.GetItem(User, RunOption, Detail, DataRow, BaseDetail, 0, "");            
            if (tjdata != null && !String.IsNullOrEmpty(tjdata.ToString()))
            {
                if (Code.IsDateTime(tjdata.FieldType))
                {
                    return new FunctionResult(tjdata.ToString());
                }

                DateTime ConvDate;
                if (AdvDate.TryParse(User, RunOption, User.CalendarType(RunOption), tjdata.ToString(), out ConvDate))
                {
                    // The output flag is read only after a successful parse.
                    string tDateTip = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false");
                    return new FunctionResult(AdvDate.ToString(User.Zone, CalendarType.Gregorian, ConvDate, Code.CheckBoolean(tDateTip)));
                }
            }

            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        }
        catch (Exception e)
        {
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        }
    }

    // Converts a string expression to a time, the third parameter returns the event of error
    public static FunctionResult ToTime(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {

        // Parameter 0 is a whole number of seconds, not time text; parameter 1 is an optional
        // format.
        string tcode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");

        if (!String.IsNullOrEmpty(tcode))
        {
            Int64 tdata;
            // Text that is not an integer, such as "10:30", is not parsed as a time and goes to
            // the fallback in parameter 2, or to "ERROR:TOTIME:PARSER".
            if (Int64.TryParse(tcode, out tdata))
            {
                DateTime tresult = new DateTime();
                // The seconds are added to DateTime.MinValue, so 3661 becomes 1:01:01 on the first
                // day. A negative count makes AddSeconds throw, and nothing here catches it.
                tresult = tresult.AddSeconds(tdata);
                if (!String.IsNullOrEmpty(tFormat))
                {
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tresult, tFormat));
                }
                else
                    return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tresult, "HH:mm:ss"));
            }
            else
            {
                string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);
                if (tcheck1 != null)
                    return new FunctionResult(tcheck1);
                else
                {
                    return new FunctionResult("ERROR:TOTIME:PARSER");
                }
            }
        }
        else
        {
            // Empty input returns parameter 2 when it is supplied, otherwise ErrorNonExistData.
            string tcheck1 = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, null);
            if (tcheck1 != null)
                return new FunctionResult(tcheck1);
            else
                return new FunctionResult(ResultType.ErrorNonExistData);
        }


    }


    #endregion

}
