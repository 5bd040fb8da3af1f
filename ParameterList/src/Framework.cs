/*
 * Static helpers: name validation, color parsing, conversion of strings and ints to enums with
 * defaults, checks for numeric types, JSON string escaping, lenient boolean parsing, mapping type
 * names to FieldType, mapping a ResultType to a message, and splitting URLs into an action segment
 * and query values. Unrecognised input mostly falls back to Color.Empty, a default enum value,
 * false or nvarchar. StrToFieldType, GetActionType and ParserUrl need non-null text.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;
using static System.Net.Mime.MediaTypeNames;

public static class Framework
{
    public static readonly int UserBusiness = -1;
    public static readonly int UserProgram = -2;
    public static bool CheckName(string Name, bool CanEmpty)
    {
        if (string.IsNullOrEmpty(Name) == false)
        {
            // Allows only ASCII letters, digits and the characters [ ] _ - # . with at least one
            // of them present, so "item_1.a" passes and "a b" fails on the space.
            return Regex.IsMatch(Name, "^[a-zA-Z0-9\\[\\]_\\-\\#\\.]+$");
        }
        // A null or empty name passes only when CanEmpty is true.
        return CanEmpty;
    }
    public static Color FromHtml(string Base)
    {
        try
        {
            if (string.IsNullOrEmpty(Base) == false)
            {
                // Accepts forms such as "#ff0000" or a color name; anything ColorTranslator
                // rejects is caught and returned as Color.Empty, the same as empty input.
                return System.Drawing.ColorTranslator.FromHtml(Base);
            }
            return Color.Empty;
        }
        catch (Exception)
        {
            return Color.Empty;
        }
    }
    public static TEnum ToEnum<TEnum>(this string strEnumValue, TEnum defaultValue)

    {
        object _Result;
        // Matching ignores case and also accepts numeric text, even a number no member has; a null
        // or unknown name returns defaultValue.
        if (Enum.TryParse(typeof(TEnum), strEnumValue, true, out _Result))
        {
            return (TEnum)_Result;
        }
        return defaultValue;
    }
    public static TEnum ToEnum<TEnum>(this int EnumValue, TEnum defaultValue)
    {
        object _Result;
        // The int is parsed through its text, so an undefined number such as 99 comes back as that
        // raw value rather than defaultValue.
        if (Enum.TryParse(typeof(TEnum), EnumValue.ToString(), out _Result))
        {
            return (TEnum)_Result;
        }
        return defaultValue;
    }

    /// <summary>
    /// The FieldType values counted as numeric; Boolean is not among them.
    /// </summary>
    private static readonly FieldType[] NumberFields = new FieldType[] { FieldType.Integer, FieldType.AutoInc, FieldType.Decimal, FieldType.Money, FieldType.Smallint, FieldType.Tinyint, FieldType.BigInt, FieldType.Float, FieldType.Real, FieldType.Numeric };
    public static bool IsNumber(FieldType FieldType)
    {
        return Array.IndexOf(NumberFields, FieldType) >= 0;
    }
    private static readonly DataType[] NumberTypes = new DataType[] { DataType.Integer, DataType.Float };
    public static bool IsNumber(DataType DataType)
    {
        return Array.IndexOf(NumberTypes, DataType) >= 0;
    }
    public static string Json(string Text, bool addDoubleQuotes)
    {
        // Null or empty text is returned unchanged, so no quotes are added even when
        // addDoubleQuotes is true.
        if (string.IsNullOrEmpty(Text))
        {
            return Text;
        }
        return HttpUtility.JavaScriptStringEncode(Text, addDoubleQuotes);
    }
    public static bool ToBool(string Value)
    {
        if (string.IsNullOrEmpty(Value) == false)
        {
            // After trimming, only "true" in any case or "1" counts as true, so "yes" or "2" give
            // false.
            return string.Equals(Value.Trim(), "true", StringComparison.OrdinalIgnoreCase) || string.Equals(Value.Trim(), "1", StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }
    /// <summary>
    /// With Nullable set, null or empty input gives null instead of false. A call with one argument
    /// binds to the overload above, so this one is reached only when Nullable is passed.
    /// </summary>
    public static bool? ToBool(string Value, bool Nullable = false)
    {
        if (string.IsNullOrEmpty(Value) == false)
        {
            return string.Equals(Value.Trim(), "true", StringComparison.OrdinalIgnoreCase) || string.Equals(Value.Trim(), "1", StringComparison.OrdinalIgnoreCase);
        }
        else if (Nullable)
        {
            return null;
        }
        return false;
    }
    public static FieldType StrToFieldType(string StrType)
    {
        // Numeric text is taken as the enum's number. Otherwise names match case-insensitively and
        // anything unknown becomes nvarchar, so "System.Int64" gives BigInt and "xml" gives
        // nvarchar.
        if (int.TryParse(StrType, out int IntValue))
        {
            return IntValue.ToEnum(FieldType.nvarchar);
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
                return FieldType.binary;
            case "nvarchar":
                return FieldType.nvarchar;
            case "varchar":
                return FieldType.varchar;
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
                return FieldType.Smallint;
            case "tinyint":
                return FieldType.Tinyint;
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
                return FieldType.Varbinary;
            case "nvarbinary":
                return FieldType.Nvarbinary;
            case "image":
                return FieldType.Image;
            case "uniqueidentifier":
                return FieldType.UniqueIdentifier;
            default:
                return FieldType.nvarchar;
        }
    }
    internal static bool IsLanguageTitle(string Title)
    {
        if (string.IsNullOrEmpty(Title) == false)
        {
            return Title.Contains("language.", StringComparison.OrdinalIgnoreCase);
        }
        return false;
    }
    internal static Enum Message(ResultType ResultType)
    {
        // Any ResultType not listed maps to FrameworkMessages.None.
        return ResultType switch
        {
            ResultType.Success => FrameworkMessages.SuccessSave,
            ResultType.Error => FrameworkMessages.ErrorInProcess,
            ResultType.Exist => FrameworkMessages.ErrorExist,
            ResultType.ExistChild => FrameworkMessages.ErrorExistChild,
            ResultType.NotValid => FrameworkMessages.ErrorNoValidate,
            ResultType.NotExist => FrameworkMessages.ErrorNoExist,
            _ => FrameworkMessages.None,
        };
    }
    /// <summary>
    /// An ActionType or Action entry in BaseDetail wins and is returned lower-cased. Otherwise the
    /// result is the first path segment after BasePath: with BasePath "/app/", "/App/Save/1?x=2"
    /// gives "save". BasePath is first prefixed with the virtual host unless that host is "/".
    /// </summary>
    public static string GetActionType(string Path, JsonList BaseDetail, string BasePath = "")
    {
        if (!String.Equals(ApplicationBase.AppVirtualHost, "/"))
        {
            BasePath = UltraUrl.Combine(ApplicationBase.AppVirtualHost, BasePath);
        }
        if (BaseDetail != null)
        {
            if (!BaseDetail.IsNullOrEmpty("ActionType"))
            {
                return BaseDetail["ActionType"].ToString().ToLower();
            }
            if (!BaseDetail.IsNullOrEmpty("Action"))
            {
                return BaseDetail["Action"].ToString().ToLower();
            }
        }
        // Path must be non-null. It is trimmed, lower-cased and has "//" collapsed before
        // matching.
        Path = Path.Trim().ToLower().Replace("//", "/");
        if (!string.IsNullOrEmpty(Path))
        {
            if (string.IsNullOrEmpty(BasePath) == false)
            {
                BasePath = BasePath.ToLower().Replace("//", "/");
                if (Path.StartsWith(BasePath, StringComparison.OrdinalIgnoreCase))
                {
                    Path = Path.Substring(BasePath.Length);
                }
            }
            if (Path.Contains('?'))
            {
                Path = Path.Substring(0, Path.IndexOf('?'));
            }
            if (Path.Contains('/'))
            {
                // Only text before the first '/' is kept, so a path whose leading '/' was not
                // removed along with BasePath gives "".
                Path = Path.Substring(0, Path.IndexOf('/'));
            }
        }
        return Path;
    }
    public static JsonList ParseQueryString(string QueryString)
    {
        JsonList _Result = new JsonArray();
        if (!string.IsNullOrEmpty(QueryString))
        {
            // HttpUtility.ParseQueryString decodes names and values, ignores a leading '?' and
            // joins repeated keys with commas, so "a=1&a=2" gives a = "1,2".
            NameValueCollection queryStrings = HttpUtility.ParseQueryString(QueryString);
            if (queryStrings.AllKeys != null)
            {
                foreach (string Key in queryStrings.AllKeys)
                {
                    // Pieces without '=' are collected under a null key, which is skipped here.
                    if (Key != null)
                    {
                        _Result.Add(Key, queryStrings[Key]);
                    }
                }
            }
        }
        return _Result;
    }
    /// <summary>
    /// Splits at the first '?', or failing that the first '&amp;', returns the part before it and
    /// parses the rest into Detail, so "page&amp;id=5" returns "page" with id = "5". With neither
    /// character, Detail is null.
    /// </summary>
    public static string ParserUrl(string Url, out JsonList Detail)
    {
        if (Url.Contains('?'))
        {
            Detail = new JsonObject();
            Detail.Append(ParseQueryString(Url.Substring(Url.IndexOf('?'))));
            return Url.Substring(0, Url.IndexOf('?'));
        }
        else if (Url.Contains('&'))
        {
            Detail = new JsonObject();
            Detail.Append(ParseQueryString(Url.Substring(Url.IndexOf('&'))));
            return Url.Substring(0, Url.IndexOf('&'));
        }
        Detail = null;
        return Url;
    }
}
