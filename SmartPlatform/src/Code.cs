/*
 * Static helpers for the platform's bracket short-code markup and for request handling. They find
 * tagged values such as [Name]value[/Name] and read typed parameters from them. They also escape
 * text for quoted literals, URLs, XML and JSON, and convert type names, enum values, result codes
 * and attribute names. The tag scanners build on each other: GetTagBetween takes the first match
 * from GetInBetween and widens it, using CheckTag and CountOccurrences, until begin and end
 * markers balance. GetParameters combines CheckStart, GetInBetween and StrToFieldType to turn
 * markup into a JsonList. Most methods read only their arguments; a few read Application settings,
 * RunOption or the HTTP context.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;

public static class Code
{
    #region Constant Variables

    /// <summary>
    /// Markers of the short-code syntax; GetParameters searches with UltraStart and UltraEnd but
    /// also builds "[" and "[/" as literals, so these strings and those literals must stay in step.
    /// </summary>
    public const string UltraStart = "[";
    public const string UltraEnd = "]";
    public const char CharStart = '[';
    public const char CharEnd = ']';
    public const char FuncStart = '(';
    public const char FuncEnd = '(';

    /// <summary>
    /// UltraSectionStart has no closing bracket, so it also matches a section tag that carries
    /// attributes after the word.
    /// </summary>
    public const string UltraSectionStart = "[SECTION";
    public const string UltraSectionEnd = "[/SECTION]";
    public const string UltraNoSectionStart = "[NOSECTION]";
    public const string UltraNoSectionEnd = "[/NOSECTION]";
    public const string UltraDataStart = "[DATA]";
    public const string UltraDataEnd = "[/DATA]";
    public const string UltraColStart = "[COL]";
    public const string UltraColEnd = "[/COL]";
    public const string UltraRowStart = "[ROW]";
    public const string UltraRowEnd = "[/ROW]";
    public const string UltraContainer = "div";
    public const string UltraSkelton = "skn";

    // The date types carry a date; IsDateOrTime takes the time type too.
    private static readonly FieldType[] DateFields = { FieldType.Date, FieldType.DateTime, FieldType.DateTime2 };
    private static readonly FieldType[] TimeFields = { FieldType.Date, FieldType.Time, FieldType.DateTime, FieldType.DateTime2 };
    /// <summary>
    /// Lower-case request paths that IsBaseAction compares against the whole request path.
    /// </summary>
    private static readonly string[] BaseActions;
    /// <summary>
    /// Static readonly copies, read from Framework once when Code is first used.
    /// </summary>
    public static readonly int UserBusiness = Framework.UserBusiness;
    public static readonly int UserProgram = Framework.UserProgram;
    /// <summary>Log id of a user with no log row yet; ids at or below it count as unset.</summary>
    public const long UserNoId = 0;

    #endregion

    #region Public Methods

    /// <summary>
    /// Counts non-overlapping ordinal matches, because the search resumes after the whole match:
    /// "aaaa" with "aa" gives 2, not 3. Gives 0 when either string is null or empty, or when the
    /// needle is longer than the source.
    /// </summary>
    public static int CountOccurrences(string source, string needle)
    {
        if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(needle) || needle.Length > source.Length)
        {
            return 0;
        }

        var counter = 0;
        var index = 0;

        while ((index = source.IndexOf(needle, index, StringComparison.Ordinal)) != -1)
        {
            counter++;
            index += needle.Length;
        }

        return counter;
    }

    /// <summary>
    /// Unlike the string overload, a null or empty source gives -1 rather than 0, so two counts
    /// taken on the same empty text still compare equal.
    /// </summary>
    public static int CountOccurrences(string Base, char needle)
    {
        if (!string.IsNullOrEmpty(Base))
        {
            return Base.AsSpan().Count(needle);
        }

        return -1;
    }

    /// <summary>
    /// Returns the text after the first BeginTag at or after StartIndex, up to the next EndTag;
    /// EndIndex is where that EndTag starts. Example: "x[a]v[/a]" with "[a]" and "[/a]" from 0
    /// gives Start 1, EndIndex 5 and returns "v". With no match, EndIndex is -1 and the result is
    /// empty.
    /// </summary>
    public static string GetInBetween(string Source, string BeginTag, string EndTag, int StartIndex, out int EndIndex)
    {
        EndIndex = -1;
        if (Source != null && StartIndex < Source.Length)
        {
            int Start = Source.IndexOf(BeginTag, StartIndex);
            EndIndex = (Start == -1) ? -1 : Source.IndexOf(EndTag, Start + BeginTag.Length);
            if (Start != -1 && EndIndex != -1)
            {
                return Source.Substring(Start + BeginTag.Length, EndIndex - Start - BeginTag.Length);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same as the string overload with one-character markers, so the offsets step by 1; "(ab)"
    /// with '(' and ')' gives "ab" and EndIndex 3.
    /// </summary>
    public static string GetInBetween(string Source, char BeginTag, char EndTag, int StartIndex, out int EndIndex)
    {
        EndIndex = -1;
        if (Source != null && StartIndex < Source.Length)
        {
            int Start = Source.IndexOf(BeginTag, StartIndex);
            EndIndex = (Start == -1) ? -1 : Source.IndexOf(EndTag, Start + 1);
            if (Start != -1 && EndIndex != -1)
            {
                return Source.Substring(Start + 1, EndIndex - Start - 1);
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// True when the text holds as many begin markers as end markers; GetTagBetween uses it to tell
    /// whether nested pairs inside a capture are closed.
    /// </summary>
    private static bool CheckTag(string strSource, string strBegin, string strEnd)
    {
        if (Code.CountOccurrences(strSource, strBegin) == Code.CountOccurrences(strSource, strEnd))
        {
            return true;
        }

        return false;
    }

    private static bool CheckTag(string strSource, char strBegin, char strEnd)
    {
        if (Code.CountOccurrences(strSource, strBegin) == Code.CountOccurrences(strSource, strEnd))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The value is trimmed first; only "true" in any letter case, or "1", counts as true, so
    /// "yes", "0", empty and null give false.
    /// </summary>
    public static bool CheckBoolean(string Value)
    {
        if (!string.IsNullOrEmpty(Value) && (string.Equals(Value.Trim(), "true", StringComparison.OrdinalIgnoreCase) || string.Equals(Value.Trim(), "1", StringComparison.OrdinalIgnoreCase)))
        {
            return true;
        }

        return false;
    }

    public static int ToBit(bool Input)
    {
        if (Input)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Walks the markup from left to right and collects one item for each [Name ...]value[/Name]
    /// block. Each item holds the name, the inner text and a FieldType from a type or fieldtype
    /// attribute, with NVarChar as the default. Example: "[Age type='int']42[/Age]" adds Age = "42"
    /// as Integer.
    /// </summary>
    public static JsonList GetParameters(string Html)
    {
        JsonList Items = new JsonArray();

        if (!string.IsNullOrEmpty(Html))
        {
            int Index = 0;

            // Stops once no "[" is left at or after Index.
            while (Index < Html.Length && Html.IndexOf(Code.UltraStart, Index) > -1)
            {
                Index = Html.IndexOf(Code.UltraStart, Index);
                // Only a "[" followed by a letter, digit, '[', '_' or '/' starts a parameter; "[ "
                // and a trailing "[" are stepped over.
                if (Html.Length > Index + 1 && Code.CheckStart(Html[Index + 1]))
                {
                    // With no "]" anywhere after this point no further tag can close, so the items
                    // found so far are returned.
                    if (Html.IndexOf(Code.UltraEnd, Index) == -1)
                    {
                        return Items;
                    }

                    string Parameter = Html.Substring(Index + 1, Html.IndexOf(Code.UltraEnd, Index) - Index - 1);
                    string Name = Parameter;
                    FieldType FieldType = FieldType.NVarChar;
                    // The header is split on every space, quoted or not; of the attributes only
                    // type and fieldtype are read, and the last one wins.
                    if (Parameter.Contains(' '))
                    {
                        foreach (var Attributes in Parameter.Split(' '))
                        {
                            if (Attributes.Contains('='))
                            {
                                string AttributeName = Attributes.Substring(0, Attributes.IndexOf('='));
                                string AttributeValue = Attributes.Substring(Attributes.IndexOf('=') + 1);
                                // One pair of single quotes is stripped, then one pair of double
                                // quotes, so 'int' and "int" both give int.
                                if (AttributeValue.StartsWith('\'') && AttributeValue.EndsWith('\''))
                                {
                                    AttributeValue = AttributeValue[1..^1];
                                }

                                if (AttributeValue.StartsWith('"') && AttributeValue.EndsWith('"'))
                                {
                                    AttributeValue = AttributeValue[1..^1];
                                }

                                string lowerName = AttributeName.ToLower();
                                if (lowerName == "fieldtype" || lowerName == "type")
                                {
                                    FieldType = Code.StrToFieldType(AttributeValue);
                                }
                            }
                        }

                        // The name is the header text before its first space, so "Age type='int'"
                        // gives Age.
                        Name = Parameter.Substring(0, Parameter.IndexOf(' '));
                    }

                    // The opening tag is searched again with its full header text, attributes
                    // included, while the closing tag uses only the bare name.
                    string Value = Code.GetInBetween(Html, "[" + Parameter + "]", "[/" + Name + "]", Index, out int myindex);
                    if (myindex != -1)
                    {
                        Items.Add(Name, Value, FieldType);
                        // Name.Length + 3 covers "[/", the name and "]": for Age, Index moves from
                        // the start of "[/Age]" to the character after it.
                        Index = myindex + Name.Length + 3;
                    }
                    else
                    {
                        // With no closing tag, only one character is skipped, so the same "[" is
                        // not found again in an endless loop.
                        Index++;
                    }
                }
                else
                {
                    Index++;
                }
            }
        }

        return Items;
    }

    /// <summary>
    /// Convenience overloads that drop the end position.
    /// </summary>
    public static string GetTagBetween(string strSource, string strBegin, string strEnd, int StartIndex = 0)
    {
        return Code.GetTagBetween(strSource, strBegin, strEnd, StartIndex, out int EndIndex);
    }

    public static string GetTagBetween(string strSource, char strBegin, char strEnd, int StartIndex = 0)
    {
        return Code.GetTagBetween(strSource, strBegin, strEnd, StartIndex, out int EndIndex);
    }

    /// <summary>
    /// Starts from the shortest match and, while the capture holds unequal counts of begin and end
    /// markers, moves EndIndex to the next end marker. Each time it cuts the text again from the
    /// first begin marker, so nested pairs end up inside the result. If no later end marker exists,
    /// the last capture is returned even if still unbalanced.
    /// </summary>
    public static string GetTagBetween(string strSource, string strBegin, string strEnd, int StartIndex, out int EndIndex)
    {
        var Return = GetInBetween(strSource, strBegin, strEnd, StartIndex, out EndIndex);

        int len = 0;
        while (!Code.CheckTag(Return, strBegin, strEnd) && EndIndex != -1)
        {
            EndIndex = strSource.IndexOf(strEnd, EndIndex + 1);
            if (EndIndex > 0)
            {
                Return = strSource.Substring(strSource.IndexOf(strBegin, StartIndex) + strBegin.Length, EndIndex - strSource.IndexOf(strBegin, StartIndex) - strBegin.Length);
                // Returns when a pass yields the same length as the pass before it.
                if (Return.Length == len)
                {
                    return Return;
                }

                len = Return.Length;
            }
            else
            {
                return Return;
            }
        }

        return Return;
    }

    /// <summary>
    /// Example: "(a(b)c)" with '(' and ')' first gives "a(b" with EndIndex 4. That holds one '('
    /// and no ')', so the next ')' at 6 is taken and "a(b)c" is returned balanced.
    /// </summary>
    public static string GetTagBetween(string strSource, char strBegin, char strEnd, int StartIndex, out int EndIndex)
    {
        var Return = GetInBetween(strSource, strBegin, strEnd, StartIndex, out EndIndex);

        int len = 0;
        while (!Code.CheckTag(Return, strBegin, strEnd) && EndIndex != -1)
        {
            EndIndex = strSource.IndexOf(strEnd, EndIndex + 1);
            if (EndIndex > 0)
            {
                Return = strSource.Substring(strSource.IndexOf(strBegin, StartIndex) + 1, EndIndex - strSource.IndexOf(strBegin, StartIndex) - 1);
                if (Return.Length == len)
                {
                    return Return;
                }

                len = Return.Length;
            }
            else
            {
                return Return;
            }
        }

        return Return;
    }

    /// <summary>
    /// ASCII letters and digits only, plus '[', '_' and '/', so closing tags such as "[/x]" also
    /// pass.
    /// </summary>
    public static bool CheckStart(char Start)
    {
        if ((Start >= 'a' && Start <= 'z') || (Start >= 'A' && Start <= 'Z') || (Start >= '0' && Start <= '9') || Start == '[' || Start == '_' || Start == '/')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The whole name must be made of ASCII letters, digits, square brackets, '_', '.' or '-'; an
    /// empty or null name fails.
    /// </summary>
    public static bool CheckName(string Name)
    {
        if (!string.IsNullOrEmpty(Name) && Regex.IsMatch(Name, "^[a-zA-Z0-9\\[\\]_.-]+$"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A non-empty, single-line text; any '\n' or '\r' rejects it.
    /// </summary>
    public static bool ValidShortCode(string Name)
    {
        if (!string.IsNullOrEmpty(Name) && !Name.Contains('\n') && !Name.Contains('\r'))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when both brackets occur anywhere in the text, in either order.
    /// </summary>
    public static bool CheckShortCode(string Name)
    {
        if (!string.IsNullOrEmpty(Name) && Name.Contains('[') && Name.Contains(']'))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drops every character from '&lt;' up to the next '&gt;' without tracking nesting or quotes.
    /// Text after an unclosed '&lt;' is dropped as well, and a stray '&gt;' is removed. Six
    /// entities are then decoded: "&lt;b&gt;a &amp;amp; b&lt;/b&gt;" gives "a &amp; b". The buffer
    /// is sized to the source because the output is never longer.
    /// </summary>
    public static string HtmlToString(string source)
    {
        if (string.IsNullOrEmpty(source))
        {
            return string.Empty;
        }

        char[] html = new char[source.Length];
        int length = 0;
        bool insideTag = false;

        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];

            if (c == '<')
            {
                insideTag = true;
            }
            else if (c == '>')
            {
                insideTag = false;
            }
            else if (!insideTag)
            {
                html[length] = c;
                length++;
            }
        }

        // "&amp;" is decoded after "&lt;" and "&gt;", so "&amp;lt;" becomes "&lt;" and not "<".
        return new string(html, 0, length)
            .Replace("&nbsp;", " ")
            .Replace("&lt;", "<")
            .Replace("&gt;", ">")
            .Replace("&amp;", "&")
            .Replace("&quot;", "\"")
            .Replace("&apos;", "'");
    }

    /// <summary>
    /// A site-relative path: it must start with '/' and hold no space.
    /// </summary>
    public static bool CheckUrl(string Url)
    {
        if (!string.IsNullOrEmpty(Url) && Url.StartsWith('/') && !Url.Contains(' '))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Non-empty and free of '&lt;'.
    /// </summary>
    public static bool ValidTitle(string Title)
    {
        if (!string.IsNullOrEmpty(Title) && !Title.Contains('<'))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Null or empty input is returned unchanged.
    /// </summary>
    public static string EscapeUriString(string Url)
    {
        if (!string.IsNullOrEmpty(Url))
        {
            return Uri.EscapeUriString(Url);
        }

        return Url;
    }

    /// <summary>
    /// The int is passed to Enum.TryParse as its decimal text, with case ignored.
    /// </summary>
    public static bool CheckEnum(Type Type, int EnumValue)
    {
        if (Enum.TryParse(Type, EnumValue.ToString(), true, out _))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Enum.TryParse with ignoreCase accepts a member name in any case, a comma-separated list of
    /// names or a number.
    /// </summary>
    public static bool CheckEnum(Type Type, string EnumValue)
    {
        if (Enum.TryParse(Type, EnumValue, true, out _))
        {
            return true;
        }

        return false;
    }

    public static bool TryEnum(Type Type, string EnumValue, out object Result)
    {
        return Enum.TryParse(Type, EnumValue, true, out Result);
    }

    /// <summary>
    /// The text is lowered before the case-insensitive parse, so it must not be null; if parsing
    /// fails, defaultValue is returned.
    /// </summary>
    public static TEnum ToEnum<TEnum>(string strEnumValue, TEnum defaultValue)
    {
        strEnumValue = strEnumValue.ToLower();
        if (Enum.TryParse(typeof(TEnum), strEnumValue, true, out object result))
        {
            return (TEnum)result;
        }

        return defaultValue;
    }

    public static TEnum ToEnum<TEnum>(int EnumValue, TEnum defaultValue)
    {
        if (Enum.TryParse(typeof(TEnum), EnumValue.ToString(), out object result))
        {
            return (TEnum)result;
        }

        return defaultValue;
    }

    /// <summary>
    /// Replaces only the first match, found with an ordinal case-insensitive search: "A-b-a" with
    /// "a" and "x" gives "x-b-a".
    /// </summary>
    public static string ReplaceFirst(string source, string search, string replace)
    {
        int pos = source.IndexOf(search, 0, StringComparison.OrdinalIgnoreCase);
        if (pos < 0)
        {
            return source;
        }

        return source.Remove(pos, search.Length).Insert(pos, replace);
    }

    /// <summary>
    /// Uses the default LastIndexOf, which is case-sensitive, unlike ReplaceFirst.
    /// </summary>
    public static string ReplaceLast(string source, string search, string replace)
    {
        int Index = source.LastIndexOf(search);
        if (Index == -1)
        {
            return source;
        }

        return source.Remove(Index, search.Length).Insert(Index, replace);
    }

    /// <summary>
    /// Doubles each quote character inside the text before wrapping it: O'Neil gives 'O''Neil'.
    /// Null or empty text gives just the two quotes.
    /// </summary>
    public static string Quote(string Text, string Quote = "'")
    {
        if (!string.IsNullOrEmpty(Text))
        {
            return Quote + Text.Replace(Quote, Quote + Quote) + Quote;
        }

        return Quote + Text + Quote;
    }

    /// <summary>
    /// No doubling is needed here, because UltraUrl already turns ' and " into %27 and %22.
    /// </summary>
    public static string UltraQuote(string Text, string Quote = "'")
    {
        return Quote + UltraUrl(Text) + Quote;
    }

    /// <summary>
    /// Percent-encodes the six characters , ' " ( ) ; used by the short-code syntax: "a,b" gives
    /// "a%2Cb". All other characters, '%' included, are left as they are.
    /// </summary>
    public static string UltraUrl(string Text)
    {
        if (!string.IsNullOrEmpty(Text))
        {
            return new System.Text.StringBuilder(Text).Replace(",", "%2C").Replace("'", "%27").Replace("\"", "%22").Replace("(", "%28").Replace(")", "%29").Replace(";", "%3B").ToString();
        }

        return Text;
    }

    /// <summary>
    /// Compiled data percent-encoded as UltraUrl does, and also its brackets, &lt;, &gt; and =, so that
    /// inside a quoted condition or short-code argument it is one literal value, not code.
    /// </summary>
    public static string UltraLiteral(string Text)
    {
        if (!string.IsNullOrEmpty(Text))
        {
            return new System.Text.StringBuilder(UltraUrl(Text)).Replace("[", "%5B").Replace("]", "%5D").Replace("<", "%3C").Replace(">", "%3E").Replace("=", "%3D").ToString();
        }

        return Text;
    }

    /// <summary>
    /// '&amp;' is replaced first, so the entities added afterwards are not escaped again:
    /// "a&lt;b&amp;c" gives "a&amp;lt;b&amp;amp;c".
    /// </summary>
    public static string Xml(string Text)
    {
        if (!string.IsNullOrEmpty(Text))
        {
            return new System.Text.StringBuilder(Text).Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;").ToString();
        }

        return Text;
    }

    /// <summary>
    /// Null or empty text is returned as is, so no surrounding double quotes are added even when
    /// addDoubleQuotes is true.
    /// </summary>
    public static string Json(string Text, bool addDoubleQuotes)
    {
        if (string.IsNullOrEmpty(Text))
        {
            return Text;
        }

        return HttpUtility.JavaScriptStringEncode(Text, addDoubleQuotes);
    }

    /// <summary>
    /// True when any entry occurs as a substring of Html, compared ordinally and case-sensitively;
    /// an empty list gives false.
    /// </summary>
    public static bool Contains(string Html, string[] FieldList)
    {
        foreach (var Field in FieldList)
        {
            if (Html.Contains(Field))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when any list entry equals FieldList, ignoring case.
    /// </summary>
    public static bool Contains(IList<string> List, string FieldList)
    {
        foreach (var Feild in List)
        {
            if (string.Equals(Feild, FieldList, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Prefers an explicit ActionType, then Action, from BaseDetail, lower-cased. Otherwise it
    /// strips the base path, or under a develop mode the studio path, from the page path, and keeps
    /// the first segment before any '?' or '/'. Example: "/shop/orders/5?x=1" with BasePath
    /// "/shop/" gives "orders". With BasePath "/shop" the remainder begins with '/' and the result
    /// is empty.
    /// </summary>
    public static string GetActionType(AdvUser User, RunOption RunOption, JsonList BaseDetail, string BasePath = "")
    {
        // When the app runs under a virtual directory, the base path is prefixed with it before
        // comparing.
        if (!string.Equals(Application.AppVirtualHost, "/"))
        {
            BasePath = global::UltraUrl.Combine(Application.AppVirtualHost, BasePath);
        }

        if (BaseDetail != null)
        {
            if (!BaseDetail.IsNullOrEmpty("ActionType"))
            {
                return BaseDetail["ActionType"].ToString().ToLower();
            }
            else if (!BaseDetail.IsNullOrEmpty("Action"))
            {
                return BaseDetail["Action"].ToString().ToLower();
            }
        }

        string BackUrl = RunOption.Page.Path(RunOption).Trim().ToLower().Replace("//", "/");
        if (!string.IsNullOrEmpty(BackUrl))
        {
            if (!string.IsNullOrEmpty(BasePath))
            {
                BasePath = BasePath.ToLower().Replace("//", "/");
                if (BackUrl.StartsWith(BasePath, StringComparison.OrdinalIgnoreCase))
                {
                    BackUrl = BackUrl.Substring(BasePath.Length);
                }
                else if (RunOption.DevelopMode != DevelopMode.View)
                {
                    string StudioBasePath = "/admin/studio/" + RunOption.DevelopMode.ToString() + BasePath;
                    if (BackUrl.StartsWith(StudioBasePath, StringComparison.OrdinalIgnoreCase))
                    {
                        BackUrl = BackUrl.Substring(StudioBasePath.Length);
                    }
                }
            }

            if (BackUrl.Contains('?'))
            {
                BackUrl = BackUrl.Substring(0, BackUrl.IndexOf('?'));
            }

            if (BackUrl.Contains('/'))
            {
                BackUrl = BackUrl.Substring(0, BackUrl.IndexOf('/'));
            }
        }

        return BackUrl;
    }

    /// <summary>
    /// Walks the item tree depth-first, converting date variables at every level.
    /// </summary>
    public static void UpdateVariables(AdvUser User, RunOption RunOption, AdvObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObjectItem Item in Items)
            {
                var Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
                // Only DatePicker and DateBoard items have their variables rewritten; the child
                // items of every item are visited in any case.
                if (Item.ElementId == (int)ComponentType.DatePicker || Item.ElementId == (int)ComponentType.DateBoard)
                {
                    Code.UpdateVariable(User, RunOption, Item, Name, DataRow, BaseDetail);
                }

                if (Item.Items != null)
                {
                    Code.UpdateVariables(User, RunOption, Item.Items, DataRow, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Rewrites a non-empty query-string date of a date-type item from the user's calendar into
    /// Christian calendar text. It then sets the _CalendarType attribute, which makes a later call
    /// skip the detail, so the value is converted only once. A value that fails to parse is left
    /// untouched.
    /// </summary>
    public static void UpdateVariable(AdvUser User, RunOption RunOption, ObjectItem Item, string Name, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var Detail = RunOption.SelectDetail(Name, DataRow, BaseDetail);
        if (Detail != null && !string.IsNullOrEmpty(Detail.ToString()) && Detail.SourceType == DataSource.QueryString && Code.IsDateTime(Item.FieldType) && string.IsNullOrEmpty(Detail.Attribute("_CalendarType")))
        {
            DateTime Value = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), Detail.ToString(), out var ActionMessage);
            if (ActionMessage.ResultType == ResultType.Success)
            {
                Detail.Value = AdvDate.ToString(User.Zone, CalendarType.Christian, Value, Item.FieldType == FieldType.DateTime);
                Detail.AddAttribute("_CalendarType", CalendarType.Christian.ToString());
                Detail.FieldType = Item.FieldType;
            }
        }
    }

    /// <summary>
    /// A numeric string is mapped through its number, falling back to NVarChar. Other text is
    /// matched by name in any case, so "System.Int64" gives BigInt. Unknown names give NVarChar,
    /// and a null input throws at ToLower.
    /// </summary>
    public static FieldType StrToFieldType(string StrType)
    {
        if (int.TryParse(StrType, out var TypeInt))
        {
            return Code.ToEnum(TypeInt, FieldType.NVarChar);
        }

        switch (StrType.ToLower())
        {
            case "autoinc":
                return FieldType.AutoInc;
            case "integer":
            case "int":
            case "int32":
            case "system.int32":
                return FieldType.Integer;
            case "decimal":
                return FieldType.Decimal;
            case "boolean":
            case "bit":
            case "system.boolean":
                return FieldType.Boolean;
            case "money":
            case "currency":
                return FieldType.Money;
            case "date":
                return FieldType.Date;
            case "time":
                return FieldType.Time;
            case "datetime":
            case "system.datetime":
                return FieldType.DateTime;
            case "binary":
                return FieldType.Binary;
            case "nvarchar":
                return FieldType.NVarChar;
            case "varchar":
                return FieldType.VarChar;
            case "char":
                return FieldType.Char;
            case "nchar":
                return FieldType.NChar;
            case "text":
                return FieldType.Text;
            case "ntext":
                return FieldType.NText;
            case "datetime2":
                return FieldType.DateTime2;
            case "int16":
            case "system.int16":
            case "smallint":
                return FieldType.SmallInt;
            case "tinyint":
                return FieldType.TinyInt;
            case "int64":
            case "system.int64":
            case "bigint":
                return FieldType.BigInt;
            case "float":
            case "system.float":
                return FieldType.Float;
            case "real":
            case "system.real":
                return FieldType.Real;
            case "numeric":
                return FieldType.Numeric;
            case "varbinary":
                return FieldType.VarBinary;
            case "nvarbinary":
                return FieldType.NVarBinary;
            case "image":
                return FieldType.Image;
            case "uniqueidentifier":
                return FieldType.Guid;
        }

        return FieldType.NVarChar;
    }

    /// <summary>
    /// Operators not listed, "=" included, fall back to the Equal title.
    /// </summary>
    public static string ConditionTitle(AdvUser User, string Condition)
    {
        switch (Condition.ToLower())
        {
            case ">":
                return User.Title(Titles.Bigger);
            case ">=":
                return User.Title(Titles.BiggerEqual);
            case "<":
                return User.Title(Titles.Smaller);
            case "<=":
                return User.Title(Titles.SmallerEqual);
            case "<>":
            case "!=":
                return User.Title(Titles.NotEqual);
            case "in":
                return User.Title(Titles.Include);
            default:
                return User.Title(Titles.Equal);
        }
    }

    /// <summary>
    /// Parses case-insensitively, with Page as the default.
    /// </summary>
    public static Ultra_Type GetUltraType(string Type)
    {
        return Code.ToEnum(Type, Ultra_Type.Page);
    }

    /// <summary>
    /// Builds a query fragment from the comma-separated field names found in BaseDetail. FirstTag
    /// goes before the first pair and '&amp;' between pairs: "Id,Page" with only Id=5 and FirstTag
    /// "?" gives "?Id=5". Names are not trimmed and values are not encoded.
    /// </summary>
    public static string GetAppendUrl(string FieldNames, string FirstTag, JsonList BaseDetail)
    {
        ActionResult Result = new(ResultType.Success);
        string[] Fields = FieldNames.Split(',');
        for (int i = 0; i < Fields.Length; i++)
        {
            if (BaseDetail[Fields[i]] != null)
            {
                if (Result.IsNullOrEmpty())
                {
                    Result.Append(FirstTag);
                }
                else
                {
                    Result.Append("&");
                }

                Result.Append(Fields[i] + "=" + BaseDetail[Fields[i]].ToString());
            }
        }

        return Result.ToString();
    }

    /// <summary>
    /// One GUID text is 36 upper-case characters; if Size is larger, a second GUID is appended,
    /// giving 72. The result is then cut to Size, so Size 8 gives 8 characters, 50 gives 50, above
    /// 72 gives 72, and 0 gives the full 36.
    /// </summary>
    public static string GetGuid(int Size = 0, string Separator = "")
    {
        using ActionResult Result = new(Guid.NewGuid().ToString().ToUpper());
        if (Size > Result.Length)
        {
            Result.Append(Guid.NewGuid().ToString().ToUpper());
        }

        if (Size != 0 && Size < Result.ToString().Length)
        {
            return Result.ToString().Substring(0, Size);
        }

        return Result.ToString();
    }

    /// <summary>
    /// A new upper-case GUID code; NoMinus drops the '-' separators.
    /// </summary>
    public static string GetGuid(GuidType Type, string Separator)
    {
        string Result = GetGuid(0, Separator);
        return Type == GuidType.NoMinus ? Result.Replace("-", "") : Result;
    }

    /// <summary>
    /// Splits at the first '?' or, when there is none, at the first '&amp;'. The path before it is
    /// returned and the rest is parsed into Detail: "/p?a=1&amp;b=2" gives "/p" with a=1 and b=2.
    /// Detail is null when neither separator occurs.
    /// </summary>
    public static string ParserUrl(string Url, out JsonList Detail)
    {
        if (Url.Contains('?'))
        {
            Detail = new JsonObject();
            Detail.Append(Code.ParseQueryString(Url.Substring(Url.IndexOf('?'))));
            return (Url.Substring(0, Url.IndexOf('?')));
        }
        else if (Url.Contains('&'))
        {
            Detail = new JsonObject();
            Detail.Append(Code.ParseQueryString(Url.Substring(Url.IndexOf('&'))));
            return Url.Substring(0, Url.IndexOf('&'));
        }
        else
        {
            Detail = null;
            return Url;
        }
    }

    /// <summary>
    /// HttpUtility.ParseQueryString decodes the values and ignores a leading '?'. Segments without
    /// '=' have a null key and are skipped, and a repeated key gives its values joined by commas.
    /// </summary>
    public static JsonList ParseQueryString(string QueryString)
    {
        JsonList Items = new JsonArray();
        if (!string.IsNullOrEmpty(QueryString))
        {
            System.Collections.Specialized.NameValueCollection nvc = HttpUtility.ParseQueryString(QueryString);
            if (nvc.AllKeys != null)
            {
                foreach (var Key in nvc.AllKeys)
                {
                    if (Key != null)
                    {
                        Items.Add(Key, nvc[Key]);
                    }
                }
            }
        }

        return Items;
    }

    /// <summary>
    /// Returns the HTML non-breaking-space entity as text.
    /// </summary>
    public static string Empty()
    {
        return "&nbsp;";
    }

    /// <summary>
    /// An input of 1 to 40 letters, apostrophes, dots or slashes passes at once. Anything else must
    /// be 6 to 16 characters long with a digit, a lower-case and an upper-case letter, or a
    /// FormatException is thrown. The method never returns false.
    /// </summary>
    public static bool Check(AdvUser User, string Input, FieldType FieldType)
    {
        if (Regex.IsMatch(Input, @"^[a-zA-Z'./s]{1,40}$"))
        {
            return true;
        }

        if (!Regex.IsMatch(Input, @"^(?=.*\d)(?=.*[a-z])(?=.*[A-Z]).{6,16}$"))
        {
            throw new FormatException("Invalid password format");
        }

        return true;
    }

    /// <summary>
    /// Non-empty and free of single quotes.
    /// </summary>
    public static bool Check(string Input)
    {
        if (!string.IsNullOrEmpty(Input) && !Input.Contains("'"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The digest of the UTF-8 bytes as 32 upper-case hex characters with no separators; CreateMD5
    /// gives the same output.
    /// </summary>
    public static string Md5(string Text)
    {
        using MD5 md5 = MD5.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(Text);
        return Convert.ToHexString(md5.ComputeHash(inputBytes));
    }

    public static string CreateMD5(string input)
    {
        using MD5 md5 = MD5.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(input);
        return Convert.ToHexString(md5.ComputeHash(inputBytes));
    }

    /// <summary>
    /// BitConverter.ToString puts '-' between byte pairs, so this text differs in form from Md5 for
    /// the same bytes. A missing file gives the fixed text "CannotfindFile" instead of a hash.
    /// </summary>
    public static string Md5File(string FileName)
    {
        if (File.Exists(FileName))
        {
            using var md5 = MD5.Create();
            using var stream = File.OpenRead(FileName);
            return BitConverter.ToString(md5.ComputeHash(stream));
        }

        return "CannotfindFile";
    }

    public static bool IsNumber(FieldType FieldType)
    {
        return Framework.IsNumber(FieldType);
    }

    public static bool IsDateTime(FieldType FieldType)
    {
        return Array.IndexOf(Code.DateFields, FieldType) >= 0;
    }

    public static bool IsDateOrTime(FieldType FieldType)
    {
        return Array.IndexOf(Code.TimeFields, FieldType) >= 0;
    }

    /// <summary>
    /// Strictly inside SqlDateTime's range, so the two bounds themselves fail.
    /// </summary>
    public static bool IsDateValidate(DateTime Base)
    {
        if (Base > SqlDateTime.MinValue.Value && Base < SqlDateTime.MaxValue.Value)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Request.Path holds no query string; the lowered path must equal a BaseActions entry exactly.
    /// </summary>
    public static bool IsBaseAction(HttpContext context)
    {
        return Array.IndexOf(Code.BaseActions, context.Request.Path.ToString().ToLower()) != -1;
    }

    /// <summary>
    /// Exact, case-sensitive match against the nine default application URLs.
    /// </summary>
    private static bool IsBaseUrl(string Url)
    {
        return Array.IndexOf(new string[] {
                Application.DefaultAdminUrl,
                Application.DefaultUserUrl,
                Application.DefaultThemesUrl,
                Application.DefaultFilesUrl,
                Application.DefaultPlatformUrl,
                Application.DefaultPluginUrl,
                Application.DefaultImageUrl,
                Application.DefaultServiceUrl,
                Application.DefaultWebAppUrl },
            Url) >= 0;
    }

    /// <summary>
    /// Makes one row per enum value, with Id as the value cast to int and Name as its member name.
    /// An exception, for example when the type is not an enum, is logged and turns the result into
    /// ServerError with code -1; rows added before it remain in the table.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, Type EnumType)
    {
        AdvData Return = new AdvData();
        try
        {
            foreach (var Item in Enum.GetValues(EnumType))
            {
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Id", (int)Item);
                Row.Add("Name", Item.ToString());
                Return.Table.Add(Row);
            }

            Return.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Fail, "", Application.Message(Messages.ErrorConvertData), e.Message);
            Return.SqlResult = new SqlResult(ResultType.ServerError, -1, e.Message);
        }

        return Return;
    }

    /// <summary>
    /// int.TryParse sets Return to 0 on failure, so it is reset to 1: "3" gives 3, "abc" or a
    /// missing Page gives 1, while "0" passes through as 0.
    /// </summary>
    public static int GetPageIndex(JsonList BaseDetail)
    {
        int Return = 1;
        if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("Page") && !int.TryParse(BaseDetail["Page"].ToString(), out Return))
        {
            Return = 1;
        }

        return Return;
    }

    /// <summary>
    /// A plain cast, so any int is accepted, named or not.
    /// </summary>
    public static ThemesType GetThemesType(int objectThemes)
    {
        return (ThemesType)objectThemes;
    }

    /// <summary>
    /// Only the outer characters are checked after trimming: "{x}" passes, "{x" fails, and "null"
    /// in any case passes. A null input throws at Trim.
    /// </summary>
    public static bool CheckJson(string JsonText)
    {
        string Json = JsonText.Trim();
        if (Json.StartsWith('{') && Json.EndsWith('}') || Json.StartsWith('[') && Json.EndsWith(']') || string.Equals(Json, "null", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool CheckUltraCode(string Text)
    {
        return UltraCodes.ContainsUltraType(Text);
    }

    /// <summary>
    /// The extension includes its dot: "a.txt" gives ".txt".
    /// </summary>
    public static string GetExtension(string path)
    {
        return Path.GetExtension(path);
    }

    /// <summary>
    /// Null or empty input is returned unchanged.
    /// </summary>
    public static string Trim(string Input)
    {
        if (!string.IsNullOrEmpty(Input))
        {
            return Input.Trim();
        }

        return Input;
    }

    public static int GetStatusCode(RunOption RunOption, ResultType ResultType)
    {
        // Only result codes of 400 or more override a response that is still 200. Codes above 1000
        // are scaled down by ten, so 4041 becomes 404; the codes from 10000 up are no HTTP status
        // times ten and answer as a server error.
        if ((int)ResultType >= 400 && RunOption.Page.Context.Response.StatusCode == 200)
        {
            if ((int)ResultType >= 10000)
            {
                return 500;
            }
            if ((int)ResultType > 1000)
            {
                return (int)ResultType / 10;
            }
            else
            {
                return (int)ResultType;
            }
        }
        else
        {
            return RunOption.Page.Context.Response.StatusCode;
        }
    }

    /// <summary>
    /// Null and empty count as equal to each other; otherwise both must be non-empty and match
    /// ignoring case.
    /// </summary>
    public static bool Equal(string Source, string Target)
    {
        if (string.IsNullOrEmpty(Source) && string.IsNullOrEmpty(Target))
        {
            return true;
        }

        if (!string.IsNullOrEmpty(Source) && !string.IsNullOrEmpty(Target) && string.Equals(Source, Target, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when "language." appears anywhere in the title, in any case.
    /// </summary>
    public static bool IsLanguageTitle(string Title)
    {
        if (!string.IsNullOrEmpty(Title) && Title.Contains("language.", StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The keyword must be followed by a space, so "select\n..." does not pass.
    /// </summary>
    public static bool CheckQuery(string QueryString)
    {
        if (!string.IsNullOrEmpty(QueryString) && (QueryString.StartsWith("select ", StringComparison.OrdinalIgnoreCase) || QueryString.StartsWith("exec ", StringComparison.OrdinalIgnoreCase)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The stored BackUrl value, or an empty string when it is absent.
    /// </summary>
    public static string GetBackUrl(RunOption runOption, JsonList BaseDetail)
    {
        if (BaseDetail.IsNullOrEmpty("BackUrl"))
        {
            return string.Empty;
        }
        else
        {
            return BaseDetail["BackUrl"].ToString();
        }
    }

    /// <summary>
    /// Text to append to an existing query string; Url is not encoded here.
    /// </summary>
    public static string SetBackUrl(RunOption runOption, string Url)
    {
        return "&BackUrl=" + Url;
    }

    /// <summary>
    /// Parses "name:=value;name:=value" pairs split at the first ":=" and trimmed: "a:=1; b := x"
    /// gives a = "1" and b = "x". Parts without ":=" are skipped. CompileAttribute writes the same
    /// form back.
    /// </summary>
    public static JsonObject ParserAttribute(string Option)
    {
        JsonObject Result = new JsonObject();
        foreach (string Parameter in Option.Split(';'))
        {
            if (Parameter.Contains(":="))
            {
                Result.Add(Parameter[..Parameter.IndexOf(":=")].Trim(), Parameter[(Parameter.IndexOf(":=") + 2)..].Trim());
            }
        }

        return Result;
    }

    /// <summary>
    /// Text that looks like JSON is parsed and its top-level name/value pairs are copied into a
    /// Dictionary. Any other text is stored whole under IsRequired. Empty input or a parse that
    /// returns null gives null.
    /// </summary>
    public static Dictionary ParserHint(AdvUser User, RunOption RunOption, string DetailHint)
    {
        if (!string.IsNullOrEmpty(DetailHint))
        {
            if (CheckJson(DetailHint))
            {
                using JsonList HintList = JsonParser.Parser(DetailHint, User.NumberFormat(RunOption), out ActionMessage UseerMessage);
                if (HintList != null)
                {
                    Dictionary Hint = new Dictionary();
                    foreach (JsonItem Item in HintList)
                    {
                        Hint.Add(Item.Name, Item.Value);
                    }

                    return Hint;
                }

                return null;
            }
            else
            {
                Dictionary Hint = new Dictionary();
                Hint.Add("IsRequired", DetailHint);
                return Hint;
            }
        }

        return null;
    }

    /// <summary>
    /// Each attribute is written as name:=value followed by ';', so the result ends with ';'.
    /// </summary>
    public static string CompileAttribute(JsonObject Attributes)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        foreach (JsonItem Item in Attributes)
        {
            Result.Append(Item.Name + ":=" + Item.ToString() + ";");
        }

        return Result.ToString();
    }

    public static bool IsBackUrl(RunOption runOption, JsonList BaseDetail)
    {
        if (!BaseDetail.IsNullOrEmpty("BackUrl"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A case-insensitive prefix match on the files or themes base URL.
    /// </summary>
    public static bool IsFileUrl(string Path)
    {
        return Path.StartsWith(Application.DefaultFilesUrl, StringComparison.OrdinalIgnoreCase) || Path.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// "true" or "false" in lower case, the JSON and JavaScript literal form.
    /// </summary>
    public static string ToBoolean(bool Value)
    {
        return Value.ToString().ToLower();
    }

    /// <summary>
    /// Maps by number, so 404 gives the ResultType whose value is 404.
    /// </summary>
    public static ResultType GetResultType(System.Net.HttpStatusCode statusCode)
    {
        return Code.ToEnum((int)statusCode, ResultType.ServerError);
    }

    /// <summary>
    /// A fixed inline data URI that can serve as an image source without a request.
    /// </summary>
    public static string EmptyImage()
    {
        return "data:image/gif;base64,R0lGODlhAQABAAD/ACwAAAAAAQABAAACADs=";
    }

    /// <summary>
    /// An enum name is lower-cased, and its underscores become hyphens unless it starts with '_':
    /// Data_Id gives "data-id", while _Calendar_Type gives "_calendar_type".
    /// </summary>
    public static string AttributeToString(ItemAttribute AttributeItem)
    {
        if (AttributeItem.ToString().StartsWith("_"))
        {
            return AttributeItem.ToString().ToLower();
        }

        return AttributeItem.ToString().ToLower().Replace("_", "-");
    }

    public static string AttributeToString(Enum AttributeItem)
    {
        if (AttributeItem.ToString().StartsWith("_"))
        {
            return AttributeItem.ToString().ToLower();
        }

        return AttributeItem.ToString().ToLower().Replace("_", "-");
    }

    /// <summary>
    /// Plain substring checks on the User-Agent text; a null argument throws, but GetSameSiteMode
    /// passes an empty string when the header is missing.
    /// </summary>
    public static bool DisallowsSameSiteNone(string userAgent)
    {
        // Cover all iOS based browsers here. This includes:
        // - Safari on iOS 12 for iPhone, iPod Touch, iPad
        // - WkWebview on iOS 12 for iPhone, iPod Touch, iPad
        // - Chrome on iOS 12 for iPhone, iPod Touch, iPad
        // All of which are broken by SameSite=None, because they use the iOS networking stack
        if (userAgent.Contains("CPU iPhone OS 12") || userAgent.Contains("iPad; CPU OS 12"))
        {
            return true;
        }

        // Cover Mac OS X based browsers that use the Mac OS networking stack. This includes:
        // - Safari on Mac OS X.
        // This does not include:
        // - Chrome on Mac OX X
        // Because they do not use the Mac OS networking stack.
        if (userAgent.Contains("Macintosh; Intel Mac OS X 10_14") && userAgent.Contains("Version/") && userAgent.Contains("Safari"))
        {
            return true;
        }

        // Cover Chrome 50-69, because some versions are broken by SameSite=None, and none in this range require it.
        // Basically, we don't want to send it to any Chrome version in this range.
        if (userAgent.Contains("Chrome/5") || userAgent.Contains("Chrome/6"))
        {
            return true;
        }

        return false;
    }

    public static SameSiteMode GetSameSiteMode(HttpContext context)
    {
        return GetSameSiteMode(context, Application.SameSiteMode);
    }

    /// <summary>
    /// HTTPS requests always get Strict. Plain HTTP gets None for the listed agents and the given
    /// Default otherwise, so Chrome 60 over HTTP gets None.
    /// </summary>
    public static SameSiteMode GetSameSiteMode(HttpContext context, SameSiteMode Default)
    {
        string UserAgent = context.Request.Headers["User-Agent"].ToString();
        if (Code.DisallowsSameSiteNone(UserAgent))
        {
            if (string.Equals(context.Request.Scheme, "https", StringComparison.OrdinalIgnoreCase))
            {
                return SameSiteMode.Strict;
            }
            else
            {
                return SameSiteMode.None;
            }
        }
        else if (string.Equals(context.Request.Scheme, "https", StringComparison.OrdinalIgnoreCase))
        {
            return SameSiteMode.Strict;
        }

        return Default;
    }

    public static string ToLower(string Value)
    {
        if (!string.IsNullOrEmpty(Value))
        {
            return Value.ToLower();
        }

        return Value;
    }

    /// <summary>
    /// Only six result types have a message; every other type gives Messages.None.
    /// </summary>
    public static Messages Message(ResultType ResultType)
    {
        switch (ResultType)
        {
            case ResultType.Success:
                return Messages.SuccessSave;
            case ResultType.ServerError:
                return Messages.ErrorInProcess;
            case ResultType.Exist:
                return Messages.ErrorExist;
            case ResultType.ChildExist:
                return Messages.ErrorExistChild;
            case ResultType.Validate:
                return Messages.ErrorNoValidate;
            case ResultType.NoExist:
                return Messages.ErrorNoExist;
        }

        return Messages.None;
    }

    /// <summary>
    /// NoContent counts as success as well as Success.
    /// </summary>
    internal static bool IsSuccess(SqlResult sqlResult)
    {
        return sqlResult.ResultType == ResultType.Success || sqlResult.ResultType == ResultType.NoContent;
    }

    /// <summary>
    /// "\r\n" is replaced before "\n", so a Windows line break gives one &lt;br/&gt;, not two.
    /// </summary>
    public static string ToHtml(string note)
    {
        if (!string.IsNullOrEmpty(note))
        {
            return note.Replace("\r\n", "<br/>").Replace("\n", "<br/>");
        }

        return string.Empty;
    }

    /// <summary>
    /// Collapses every run of whitespace, newlines included, to one space and trims: "a \n\t b "
    /// gives "a b".
    /// </summary>
    public static string Compact(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
        {
            return string.Empty;
        }
        string output = Regex.Replace(input, @"\s+", " ");

        return output.Trim();
    }

    /// <summary>
    /// Draws a div with the sp-message and sp-message-error classes, Message as inner HTML and Note
    /// as its title attribute. The result is returned after drawing, and the container is disposed
    /// when the method ends.
    /// </summary>
    internal static ActionResult ShowMessage(AdvUser User, RunOption RunOption, string Message, string Note)
    {
        using HtmlTag Container = new HtmlTag(string.Empty, Code.UltraContainer, string.Empty);

        Container.Class.Append("sp-message");
        Container.Class.Append("sp-message-error");
        Container.InnerHtml = new ActionResult(Message);
        Container.AddAttribute("title", Note);
        return new ActionResult(Container.Draw(User, RunOption, RunOption.DrawOption, null, new JsonObject()));
    }

    /// <summary>
    /// Id 0 gives an empty title; a lookup that gives null gives "UnKnown".
    /// </summary>
    public static string GetBusinessTitle(int BusinessId)
    {
        if (BusinessId == 0)
        {
            return "";
        }

        var SelectedBusiness = Application.Businesses[BusinessId];
        if (SelectedBusiness != null)
        {
            return SelectedBusiness.BusinessTitle;
        }

        return "UnKnown";
    }

    public static string GetProgramTitle(AdvUser User, ProgramInfo SelectProgram)
    {
        if (SelectProgram != null)
        {
            return SelectProgram.ProgramTitle;
        }

        return "UnKnown";
    }

    /// <summary>
    /// True for a null result or one whose own check reports empty.
    /// </summary>
    internal static bool IsNullOrEmpty(ActionResult objectValue)
    {
        return objectValue == null || objectValue.IsNullOrEmpty();
    }

    /// <summary>
    /// True for null or for a value whose text is empty (a string, class or style list, result).
    /// </summary>
    public static bool IsEmpty(object Value)
    {
        return Value == null || string.IsNullOrEmpty(Value.ToString());
    }

    /// <summary>
    /// True when Text starts with any entry, ignoring case; an empty array gives false.
    /// </summary>
    public static bool StartsWith(string[] Input, string Text)
    {
        foreach (var Item in Input)
        {
            if (Text.StartsWith(Item, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    public static Uri TryUri(string url)
    {
        try
        {
            Uri result;
            UriKind kind = UriKind.Absolute;

            if (Uri.TryCreate(url, kind, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }
        catch (System.Exception)
        {
            return null;
        }
    }

    #endregion
}
