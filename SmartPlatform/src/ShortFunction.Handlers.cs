using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

/// <summary>
/// The script functions that ShortFunction.Initial registers and that the other ShortFunction
/// files do not hold. Every handler has the BaseOnFunction shape and reads its arguments by
/// position through FunctionBase, as the other handlers do.
/// </summary>
public static partial class ShortFunction
{
    #region Helpers

    /// <summary>
    /// Result of a function that only changes state: a bare OK status, or the text "OK" in debug
    /// mode, as ToBinary, ToFile and the log functions return it.
    /// </summary>
    private static FunctionResult ResultDone(RunOption RunOption)
    {
        if (RunOption.DebugMode == DebugMode.None)
            return new FunctionResult(ResultType.OK);
        else
            return new FunctionResult("OK");
    }

    /// <summary>
    /// An empty or absent calendar name is the user's own calendar for this run; any other name
    /// goes through Application.GetCalendarType.
    /// </summary>
    private static CalendarType GetCalendarType(AdvUser User, RunOption RunOption, string Type)
    {
        if (string.IsNullOrEmpty(Type))
            return User.CalendarType(RunOption);
        return Application.GetCalendarType(Type);
    }

    /// <summary>
    /// Numbers are read with native digits turned to Latin ones, first in the invariant form the
    /// data layer writes, then in the user's own number format.
    /// </summary>
    private static bool ParseNumber(AdvUser User, RunOption RunOption, string Value, out decimal Result)
    {
        Result = 0;
        if (string.IsNullOrWhiteSpace(Value))
            return false;
        string tValue = AdvNumber.GetNumber(Value.Trim());
        if (decimal.TryParse(tValue, NumberStyles.Float, CultureInfo.InvariantCulture, out Result))
            return true;
        if (decimal.TryParse(tValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Result))
            return true;
        return AdvNumber.TryParse(User.NumberFormat(RunOption), tValue, out Result);
    }

    /// <summary>
    /// Invariant text of a number without trailing zeros, so 2.50 is written "2.5" and 3.0 "3".
    /// </summary>
    private static string NumberToString(decimal Value)
    {
        return (Value / 1.000000000000000000000000000000000m).ToString(CultureInfo.InvariantCulture);
    }

    private static FunctionResult NumberResult(AdvUser User, decimal Value)
    {
        return new FunctionResult(NumberToString(Value));
    }

    private static FunctionResult NumberError(AdvUser User, RunOption RunOption, string Function, string Value)
    {
        Application.Savelog(User, RunOption, LogType.Informations, ResultType.ErrorFunction, "Function " + Function, "Can not Convert to number", "Parameter:" + Value);
        return new FunctionResult(ResultType.ErrorUnknown, User.Message(Messages.ErrorConvertData));
    }

    /// <summary>
    /// Dates are read in the invariant (global) form first, then in the user's calendar.
    /// </summary>
    private static bool ParseDate(AdvUser User, RunOption RunOption, string Value, out DateTime Result)
    {
        Result = DateTime.MinValue;
        if (string.IsNullOrWhiteSpace(Value))
            return false;
        string tValue = AdvNumber.GetNumber(Value.Trim());
        if (DateTime.TryParse(tValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out Result))
            return true;
        return AdvDate.TryParse(User, RunOption, User.CalendarType(RunOption), tValue, out Result);
    }

    /// <summary>
    /// Global (Gregorian, invariant) text of a computed date: the time part is written only when
    /// the value has one, so 2024-03-01 00:00 is "2024-03-01".
    /// </summary>
    private static string DateToString(DateTime Value)
    {
        if (Value.TimeOfDay == TimeSpan.Zero)
            return Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        return Value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits the delimited text used by the Array* functions; the separator defaults to ",".
    /// Empty text is an empty array.
    /// </summary>
    private static string[] SplitArray(string Array, string Split)
    {
        if (string.IsNullOrEmpty(Array))
            return new string[0];
        if (string.IsNullOrEmpty(Split))
            Split = ",";
        return Array.Split(new string[] { Split }, StringSplitOptions.None);
    }

    /// <summary>
    /// Stores a value in the named variable when a result name is given; otherwise the value is
    /// the function's result.
    /// </summary>
    private static FunctionResult SetResult(RunOption RunOption, string ResultName, string Value, FieldType FieldType = FieldType.nvarchar)
    {
        if (string.IsNullOrEmpty(ResultName))
            return new FunctionResult(Value);
        RunOption.ReplaceVariable(ResultName, Value, FieldType);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Reads a public property of an object by name, ignoring case; an empty text when missing.
    /// </summary>
    private static string GetProperty(object Base, string FieldName)
    {
        if (Base == null || string.IsNullOrEmpty(FieldName))
            return string.Empty;
        var Property = Base.GetType().GetProperty(FieldName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
        if (Property == null || Property.GetIndexParameters().Length > 0)
            return string.Empty;
        return Property.GetValue(Base)?.ToString() ?? string.Empty;
    }

    private static FileSystem UserFiles(AdvUser User, RunOption RunOption)
    {
        return User.Program(RunOption).Files;
    }

    #endregion

    #region String

    /// <summary>
    /// Html to plain text.
    /// </summary>
    public static FunctionResult Text(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.HtmlToString(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Plain text to Html (line breaks and special characters).
    /// </summary>
    public static FunctionResult Html(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToHtml(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Url of a path for the current user (virtual host and develop mode applied).
    /// </summary>
    public static FunctionResult Url(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Url made safe for a run link: long urls are stored and replaced by a short run key.
    /// </summary>
    public static FunctionResult UltraUrl(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(global::UltraUrl.Create(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    public static FunctionResult UrlEncode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(HttpUtility.UrlEncode(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    public static FunctionResult UrlDecode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(HttpUtility.UrlDecode(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append root Url
    /// </summary>
    public static FunctionResult UrlRoot(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, "/", FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append Admin Url
    /// </summary>
    public static FunctionResult UrlAdmin(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, Application.DefaultAdminUrl, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append User Url
    /// </summary>
    public static FunctionResult UrlUser(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, Application.DefaultUserUrl, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append Platform Url
    /// </summary>
    public static FunctionResult UrlPlatform(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, Application.DefaultPlatformUrl, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append Themes Url
    /// </summary>
    public static FunctionResult UrlThemes(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(User.GetUrl(RunOption, Application.DefaultThemesUrl, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// User Base Url append Javascript Url; the script files are served from /javascript/ under
    /// the virtual host, as the page header loads platform.js.
    /// </summary>
    public static FunctionResult UrlJavascript(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(global::UltraUrl.Combine(Application.AppVirtualHost, global::UltraUrl.Combine("/javascript/", FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""))));
    }

    #endregion

    #region DateTime

    /// <summary>
    /// ToTime without log: any failure returns parameter 2, which defaults to "".
    /// </summary>
    public static FunctionResult TryToTime(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            string tcode = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
            Int64 tdata;
            if (!String.IsNullOrEmpty(tcode) && Int64.TryParse(tcode, out tdata) && tdata >= 0)
            {
                DateTime tresult = new DateTime().AddSeconds(tdata);
                return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), tresult, String.IsNullOrEmpty(tFormat) ? "HH:mm:ss" : tFormat));
            }
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        }
        catch (Exception)
        {
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        }
    }

    /// <summary>
    /// Get Current Date(Server) in the given calendar (the user's by default); ShowTime adds the
    /// time part.
    /// </summary>
    public static FunctionResult GetDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tCalendar = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tShowTime = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false");
        return new FunctionResult(AdvDate.ToString(User.Zone, GetCalendarType(User, RunOption, tCalendar), DateTime.Now, Code.CheckBoolean(tShowTime)));
    }

    /// <summary>
    /// Get Current Time(Server); the format defaults to "HH:mm:ss".
    /// </summary>
    public static FunctionResult GetTime(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        return new FunctionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, String.IsNullOrEmpty(tFormat) ? "HH:mm:ss" : tFormat));
    }

    /// <summary>
    /// Get User Zone: its display name when ViewLocal is true, otherwise its iso name.
    /// </summary>
    public static FunctionResult GetZone(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (User.Zone == null)
            return new FunctionResult(ResultType.ErrorNonExistData);
        bool ViewLocal = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "false"));
        return new FunctionResult(ViewLocal ? User.Zone.DisplayName : User.Zone.IsoName);
    }

    /// <summary>
    /// Get User Currency: its display name when ViewLocal is true, otherwise its iso name.
    /// </summary>
    public static FunctionResult GetCurrency(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (User.Currency == null)
            return new FunctionResult(ResultType.ErrorNonExistData);
        bool ViewLocal = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "false"));
        return new FunctionResult(ViewLocal ? User.Currency.DisplayName : User.Currency.IsoName);
    }

    /// <summary>
    /// Get User Country: its display name when ViewLocal is true, otherwise its iso name.
    /// </summary>
    public static FunctionResult GetCountry(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (User.Country == null)
            return new FunctionResult(ResultType.ErrorNonExistData);
        bool ViewLocal = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "false"));
        return new FunctionResult(ViewLocal ? User.Country.DisplayName : User.Country.IsoName);
    }

    /// <summary>
    /// Check Input is Date and run true or false: parameter 1 (default "true") when the value
    /// reads as a date, parameter 2 (default "false") when it does not.
    /// </summary>
    public static FunctionResult IsDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (ParseDate(User, RunOption, tValue, out DateTime _))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "true"));
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
    }

    /// <summary>
    /// A date value reduced to its global date part ("yyyy-MM-dd"); text that is no date gives the
    /// Default parameter.
    /// </summary>
    public static FunctionResult CleanDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (ParseDate(User, RunOption, tValue, out DateTime tDate))
            return new FunctionResult(tDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
    }

    /// <summary>
    /// Add Datetime(day,hour,..): DatePart names the unit (year, month, week, day, hour, minute,
    /// second, with SQL short names), Number may be negative. Months and years are added in the
    /// user's calendar.
    /// </summary>
    public static FunctionResult DateAdd(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tPart = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim().ToLower();
        string tNumber = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string tBase = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");

        if (!int.TryParse(AdvNumber.GetNumber(tNumber).Trim(), out int Number))
            return NumberError(User, RunOption, "DateAdd", tNumber);
        if (!ParseDate(User, RunOption, tBase, out DateTime BaseDate))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");

        // Years and months are added in the user's calendar; the other units do not need it.
        Func<CalendarType> tCalendar = () => User.CalendarType(RunOption);
        DateTime Result;
        switch (tPart)
        {
            case "year": case "yy": case "yyyy": Result = AdvDate.AddYear(tCalendar(), BaseDate, Number); break;
            case "quarter": case "qq": case "q": Result = AdvDate.AddMonths(tCalendar(), BaseDate, Number * 3); break;
            case "month": case "mm": case "m": Result = AdvDate.AddMonths(tCalendar(), BaseDate, Number); break;
            case "week": case "wk": case "ww": Result = BaseDate.AddDays(Number * 7); break;
            case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": Result = BaseDate.AddDays(Number); break;
            case "hour": case "hh": Result = BaseDate.AddHours(Number); break;
            case "minute": case "mi": case "n": Result = BaseDate.AddMinutes(Number); break;
            case "second": case "ss": case "s": Result = BaseDate.AddSeconds(Number); break;
            default:
                return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        }
        return new FunctionResult(DateToString(Result));
    }

    /// <summary>
    /// Name of a date part in the calendar: month and weekday give their names, other parts their
    /// number.
    /// </summary>
    public static FunctionResult DateName(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim().ToLower();
        string tDate = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        CalendarType tCalendar = GetCalendarType(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        if (!ParseDate(User, RunOption, tDate, out DateTime Date))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");
        switch (tFormat)
        {
            case "month": case "mm": case "m":
                {
                    string[] Months = AdvDate.Months(tCalendar);
                    int Month = AdvDate.Month(tCalendar, Date);
                    if (Months != null && Month >= 1 && Month <= Months.Length)
                        return new FunctionResult(Months[Month - 1]);
                    return new FunctionResult(Month.ToString());
                }
            case "weekday": case "dw": case "w":
                {
                    // Week names are indexed from the first day of the calendar's week.
                    int Index = ((int)Date.DayOfWeek - (int)AdvDate.FirstDayOfWeek(tCalendar) + 7) % 7;
                    return new FunctionResult(AdvDate.Week(tCalendar, Index + (int)AdvDate.FirstDayOfWeek(tCalendar)));
                }
        }
        return DatePartValue(User, tFormat, tCalendar, Date);
    }

    /// <summary>
    /// Number of a date part in the calendar: year, quarter, month, dayofyear, day, week, weekday
    /// (1 is the calendar's first day), hour, minute, second.
    /// </summary>
    public static FunctionResult DatePart(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tFormat = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim().ToLower();
        string tDate = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        CalendarType tCalendar = GetCalendarType(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
        if (!ParseDate(User, RunOption, tDate, out DateTime Date))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");
        return DatePartValue(User, tFormat, tCalendar, Date);
    }

    private static FunctionResult DatePartValue(AdvUser User, string Format, CalendarType CalendarType, DateTime Date)
    {
        Calendar tCalendar = AdvDate.GetCalendar(CalendarType);
        switch (Format)
        {
            case "year": case "yy": case "yyyy": return new FunctionResult(tCalendar.GetYear(Date).ToString());
            case "quarter": case "qq": case "q": return new FunctionResult(((tCalendar.GetMonth(Date) - 1) / 3 + 1).ToString());
            case "month": case "mm": case "m": return new FunctionResult(tCalendar.GetMonth(Date).ToString());
            case "dayofyear": case "dy": case "y": return new FunctionResult(tCalendar.GetDayOfYear(Date).ToString());
            case "day": case "dd": case "d": return new FunctionResult(tCalendar.GetDayOfMonth(Date).ToString());
            case "week": case "wk": case "ww": return new FunctionResult(tCalendar.GetWeekOfYear(Date, CalendarWeekRule.FirstDay, AdvDate.FirstDayOfWeek(CalendarType)).ToString());
            case "weekday": case "dw": case "w": return new FunctionResult((((int)Date.DayOfWeek - (int)AdvDate.FirstDayOfWeek(CalendarType) + 7) % 7 + 1).ToString());
            case "hour": case "hh": return new FunctionResult(Date.Hour.ToString());
            case "minute": case "mi": case "n": return new FunctionResult(Date.Minute.ToString());
            case "second": case "ss": case "s": return new FunctionResult(Date.Second.ToString());
        }
        return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
    }

    /// <summary>
    /// Calc Different date: whole days from BaseDate to DescDate (negative when DescDate is
    /// earlier).
    /// </summary>
    public static FunctionResult DateDiff(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tBase = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tDesc = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (!ParseDate(User, RunOption, tBase, out DateTime BaseDate) || !ParseDate(User, RunOption, tDesc, out DateTime DescDate))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");
        return new FunctionResult(((int)(DescDate.Date - BaseDate.Date).TotalDays).ToString());
    }

    private static FunctionResult DateBound(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, Func<CalendarType, DateTime, DateTime> Bound)
    {
        string tDate = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        CalendarType tCalendar = GetCalendarType(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        if (!ParseDate(User, RunOption, tDate, out DateTime Date))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");
        return new FunctionResult(DateToString(Bound(tCalendar, Date.Date)));
    }

    /// <summary>
    /// First day of the date's week (calendar's first week day).
    /// </summary>
    public static FunctionResult FirstWeek(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.FirstWeek(D, AdvDate.FirstDayOfWeek(C)));
    }

    /// <summary>
    /// Last day of the date's week.
    /// </summary>
    public static FunctionResult LastWeek(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.FirstWeek(D, AdvDate.FirstDayOfWeek(C)).AddDays(6));
    }

    /// <summary>
    /// First day of the date's month in the calendar.
    /// </summary>
    public static FunctionResult FirstMonth(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.FirstMonth(C, D));
    }

    /// <summary>
    /// Last day of the date's month in the calendar.
    /// </summary>
    public static FunctionResult LastMonth(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.LastMonth(C, D));
    }

    /// <summary>
    /// First day of the date's year in the calendar.
    /// </summary>
    public static FunctionResult FirstYear(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.FirstYear(C, D));
    }

    /// <summary>
    /// Last day of Year(calendar Type)
    /// </summary>
    public static FunctionResult LastYear(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateBound(User, RunOption, Detail, DataRow, BaseDetail, (C, D) => AdvDate.LastYear(C, D));
    }

    /// <summary>
    /// Floor (-1), round (0) or ceiling (1) of a date to a span. The span is a unit (minute, hour,
    /// day, week, month, year; month and year in the calendar) or a time span such as "00:15:00".
    /// </summary>
    private static FunctionResult DateSpan(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, int Mode)
    {
        string tDate = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tSpan = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim().ToLower();
        string tCalendarName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        if (!ParseDate(User, RunOption, tDate, out DateTime Date))
            return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DATE:PARSER");

        // The calendar matters only for the week, month and year spans.
        Func<CalendarType> tCalendar = () => GetCalendarType(User, RunOption, tCalendarName);
        DateTime Floor, Next;
        switch (tSpan)
        {
            case "year": case "yy": case "yyyy":
                Floor = AdvDate.FirstYear(tCalendar(), Date.Date);
                Next = AdvDate.AddYear(tCalendar(), Floor, 1);
                break;
            case "month": case "mm": case "m":
                Floor = AdvDate.FirstMonth(tCalendar(), Date.Date);
                Next = AdvDate.AddMonths(tCalendar(), Floor, 1);
                break;
            case "week": case "wk": case "ww":
                Floor = AdvDate.FirstWeek(Date.Date, AdvDate.FirstDayOfWeek(tCalendar()));
                Next = Floor.AddDays(7);
                break;
            default:
                TimeSpan Span;
                switch (tSpan)
                {
                    case "day": case "dd": case "d": Span = TimeSpan.FromDays(1); break;
                    case "hour": case "hh": Span = TimeSpan.FromHours(1); break;
                    case "minute": case "mi": case "n": Span = TimeSpan.FromMinutes(1); break;
                    case "second": case "ss": case "s": Span = TimeSpan.FromSeconds(1); break;
                    default:
                        if (!TimeSpan.TryParse(tSpan, CultureInfo.InvariantCulture, out Span) || Span.Ticks <= 0)
                            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
                        break;
                }
                Floor = new DateTime(Date.Ticks - (Date.Ticks % Span.Ticks), Date.Kind);
                Next = Floor.Add(Span);
                break;
        }
        DateTime Result;
        if (Date == Floor || Mode < 0)
            Result = Floor;
        else if (Mode > 0)
            Result = Next;
        else
            Result = (Date - Floor) < (Next - Date) ? Floor : Next;
        return new FunctionResult(DateToString(Result));
    }

    public static FunctionResult RoundDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateSpan(User, RunOption, Detail, DataRow, BaseDetail, 0);
    }

    public static FunctionResult FloorDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateSpan(User, RunOption, Detail, DataRow, BaseDetail, -1);
    }

    public static FunctionResult CeilingDate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DateSpan(User, RunOption, Detail, DataRow, BaseDetail, 1);
    }

    #endregion

    #region Array

    /// <summary>
    /// Item of a delimited array by zero-based index; an index outside the array gives "".
    /// </summary>
    public static FunctionResult ArrayGet(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ","));
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim(), out int Index) && Index >= 0 && Index < Items.Length)
            return new FunctionResult(Items[Index]);
        return new FunctionResult(string.Empty);
    }

    public static FunctionResult FirstArray(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ","));
        return new FunctionResult(Items.Length > 0 ? Items[0] : string.Empty);
    }

    public static FunctionResult LastArray(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ","));
        return new FunctionResult(Items.Length > 0 ? Items[Items.Length - 1] : string.Empty);
    }

    /// <summary>
    /// Array length; empty text is an empty array, so "" gives "0" and "a,b" gives "2".
    /// </summary>
    public static FunctionResult ArrayLength(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ","));
        return new FunctionResult(Items.Length.ToString());
    }

    /// <summary>
    /// Contains in Array: items are compared trimmed and ignoring case.
    /// </summary>
    public static FunctionResult ArrayContains(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ","));
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim();
        return new FunctionResult(Code.ToBoolean(Items.Any(I => string.Equals(I.Trim(), Value, StringComparison.OrdinalIgnoreCase))));
    }

    /// <summary>
    /// Indexof in Array: zero-based index of the first equal item (trimmed, ignoring case), or -1.
    /// </summary>
    public static FunctionResult ArrayIndexOf(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string[] Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ","));
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim();
        return new FunctionResult(System.Array.FindIndex(Items, I => string.Equals(I.Trim(), Value, StringComparison.OrdinalIgnoreCase)).ToString());
    }

    /// <summary>
    /// Puts Value into the array at Index (at the end when Index is absent or past the end) and
    /// returns the joined array.
    /// </summary>
    public static FunctionResult ArrayJoin(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Split = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, ",");
        if (string.IsNullOrEmpty(Split))
            Split = ",";
        var Items = SplitArray(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), Split).ToList();
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "").Trim(), out int Index) && Index >= 0 && Index < Items.Count)
            Items.Insert(Index, Value);
        else
            Items.Add(Value);
        return new FunctionResult(string.Join(Split, Items));
    }

    /// <summary>
    /// Gets the part of a split string: the text is split on the character and the part at the
    /// zero-based index is returned ("" when out of range).
    /// </summary>
    public static FunctionResult Split(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Character = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ",");
        string[] Items = SplitArray(Value, Character);
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "0").Trim(), out int Index) && Index >= 0 && Index < Items.Length)
            return new FunctionResult(Items[Index]);
        return new FunctionResult(string.Empty);
    }

    #endregion

    #region Aggregate

    /// <summary>
    /// Running aggregates over rows: the value of BaseName is folded into the variable named
    /// Result; the optional Count names a variable that counts the folded values.
    /// </summary>
    private static FunctionResult Aggregate(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, string Function, Func<decimal, decimal, int, decimal> Fold)
    {
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        string CountName = FunctionBase.GetParam(Detail, 2, "");
        if (string.IsNullOrEmpty(ResultName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (!ParseNumber(User, RunOption, tValue, out decimal Value))
            return NumberError(User, RunOption, Function, tValue);

        int Count = 0;
        if (!string.IsNullOrEmpty(CountName) && RunOption.Variable?[CountName] != null)
            int.TryParse(RunOption.Variable[CountName].ToString(), out Count);

        JsonItem Current = RunOption.Variable?[ResultName];
        decimal Result;
        if (Current != null && ParseNumber(User, RunOption, Current.ToString(), out decimal Old))
            Result = Fold(Old, Value, Count);
        else
            Result = Value;

        RunOption.ReplaceVariable(ResultName, NumberToString(Result), FieldType.Decimal);
        if (!string.IsNullOrEmpty(CountName))
            RunOption.ReplaceVariable(CountName, (Count + 1).ToString(), FieldType.Integer);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Sum multi Value to Result
    /// </summary>
    public static FunctionResult Sum(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Aggregate(User, RunOption, Detail, DataRow, BaseDetail, "Sum", (Old, Value, Count) => Old + Value);
    }

    /// <summary>
    /// Running average in Result; Count (required) holds how many values were averaged.
    /// </summary>
    public static FunctionResult Avg(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (string.IsNullOrEmpty(FunctionBase.GetParam(Detail, 2, "")))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        return Aggregate(User, RunOption, Detail, DataRow, BaseDetail, "Avg", (Old, Value, Count) => Count <= 0 ? Value : ((Old * Count) + Value) / (Count + 1));
    }

    public static FunctionResult Mini(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Aggregate(User, RunOption, Detail, DataRow, BaseDetail, "Mini", (Old, Value, Count) => Math.Min(Old, Value));
    }

    public static FunctionResult Maxi(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Aggregate(User, RunOption, Detail, DataRow, BaseDetail, "Maxi", (Old, Value, Count) => Math.Max(Old, Value));
    }

    /// <summary>
    /// Text aggregate: the value of BaseName is appended to the variable Result with a comma;
    /// the optional Count variable counts the values.
    /// </summary>
    public static FunctionResult ArrayAgg(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tValue = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        string CountName = FunctionBase.GetParam(Detail, 2, "");
        if (string.IsNullOrEmpty(ResultName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        JsonItem Current = RunOption.Variable?[ResultName];
        if (Current != null && !string.IsNullOrEmpty(Current.ToString()))
            RunOption.ReplaceVariable(ResultName, Current.ToString() + "," + tValue, FieldType.nvarchar);
        else
            RunOption.ReplaceVariable(ResultName, tValue, FieldType.nvarchar);
        if (!string.IsNullOrEmpty(CountName))
        {
            int Count = 0;
            if (RunOption.Variable?[CountName] != null)
                int.TryParse(RunOption.Variable[CountName].ToString(), out Count);
            RunOption.ReplaceVariable(CountName, (Count + 1).ToString(), FieldType.Integer);
        }
        return ResultDone(RunOption);
    }

    #endregion

    #region Condition

    /// <summary>
    /// Text without markup, with runs of spaces reduced; empty text gives Default.
    /// </summary>
    public static FunctionResult Clean(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = Code.Compact(Code.HtmlToString(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")) ?? string.Empty).Trim();
        if (string.IsNullOrEmpty(Value))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return new FunctionResult(Value);
    }

    /// <summary>
    /// Raw Code without compile: the arguments as written, commas included.
    /// </summary>
    public static FunctionResult Raw(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Detail == null || Detail.Count == 0)
            return new FunctionResult(string.Empty);
        if (Detail.Count == 1)
            return new FunctionResult(FunctionBase.GetParam(Detail, 0, ""));
        StringBuilder Result = new StringBuilder();
        foreach (JsonItem Item in Detail)
        {
            if (Result.Length > 0)
                Result.Append(',');
            Result.Append(Item.ToString());
        }
        return new FunctionResult(Result.ToString());
    }

    /// <summary>
    /// A condition: a bare name is the value of that detail (or the text itself) read as a
    /// boolean; comparisons, short codes, functions and [AND]/[OR] go to ConditionCompiler.
    /// </summary>
    private static bool CheckCondition(AdvUser User, RunOption RunOption, string Condition, AdvDataRow DataRow, JsonList BaseDetail)
    {
        Condition = Condition.Trim();
        if (Condition.IndexOfAny(new char[] { '<', '>', '=', '[', '(' }) < 0)
        {
            JsonItem Item = RunOption.SelectDetail(Condition, DataRow, BaseDetail);
            return Code.CheckBoolean(Item != null ? Item.ToString() : Condition);
        }
        return ConditionCompiler.Parser(User, RunOption, Condition, DataRow, BaseDetail);
    }

    /// <summary>
    /// Picks the True, False or null argument for a condition result; an empty condition gives the
    /// null argument when one is passed.
    /// </summary>
    private static FunctionResult Choose(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, string Condition, Func<string, bool> Check)
    {
        if (string.IsNullOrWhiteSpace(Condition) && Detail[3] != null)
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 3, ""));
        if (Check(Condition))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// If(Condition, True, False, null): the condition is read by ConditionCompiler (comparisons,
    /// [AND]/[OR], or a true/1 value).
    /// </summary>
    public static FunctionResult If(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Condition = FunctionBase.GetParam(Detail, 0, "");
        return Choose(User, RunOption, Detail, DataRow, BaseDetail, Condition, C => CheckCondition(User, RunOption, C, DataRow, BaseDetail));
    }

    /// <summary>
    /// Or: the condition parts split on '|' are read one by one; any true part chooses True.
    /// </summary>
    public static FunctionResult Or(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Condition = FunctionBase.GetParam(Detail, 0, "");
        return Choose(User, RunOption, Detail, DataRow, BaseDetail, Condition, C => C.Split('|').Any(P => CheckCondition(User, RunOption, P, DataRow, BaseDetail)));
    }

    /// <summary>
    /// And: the condition parts split on '&amp;' must all be true to choose True.
    /// </summary>
    public static FunctionResult And(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Condition = FunctionBase.GetParam(Detail, 0, "");
        return Choose(User, RunOption, Detail, DataRow, BaseDetail, Condition, C => C.Split('&').All(P => CheckCondition(User, RunOption, P, DataRow, BaseDetail)));
    }

    /// <summary>
    /// Search Field Value in Values return Bool: compared trimmed and ignoring case.
    /// </summary>
    public static FunctionResult In(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "").Trim();
        for (int i = 1; i < Detail.Count; i++)
        {
            if (string.Equals(Value, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, i, "").Trim(), StringComparison.OrdinalIgnoreCase))
                return new FunctionResult(Code.ToBoolean(true));
        }
        return new FunctionResult(Code.ToBoolean(false));
    }

    /// <summary>
    /// Check Input is Number or Input Is not ' for Hack: with a number field type the input must
    /// read as a number, otherwise it must hold no quote. A failed check gives ReturnValue.
    /// </summary>
    public static FunctionResult Check(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tType = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Valid;
        if (!string.IsNullOrEmpty(tType) && Code.IsNumber(Code.StrToFieldType(tType)))
            Valid = ParseNumber(User, RunOption, Value, out decimal _);
        else
            Valid = Code.Check(Value);
        if (Valid)
            return new FunctionResult(Value);
        RunOption.RunStatus = RunStatus.Warning;
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// The value when it is set and fits the field type; otherwise Default.
    /// </summary>
    public static FunctionResult Default(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        FieldType tType = Code.StrToFieldType(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        bool Valid = !string.IsNullOrEmpty(Value);
        if (Valid && Code.IsNumber(tType))
            Valid = ParseNumber(User, RunOption, Value, out decimal _);
        else if (Valid && Code.IsDateOrTime(tType))
            Valid = ParseDate(User, RunOption, Value, out DateTime _) || AdvDate.TryParseTime(Value, out DateTime _);
        if (Valid)
            return new FunctionResult(Value);
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// Use in Input checkbox: Result (default "checked") when the value is true, otherwise "".
    /// </summary>
    public static FunctionResult Checked(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "checked"));
        return new FunctionResult(string.Empty);
    }

    /// <summary>
    /// Captcha image, as the captcha element shows it (the code itself is never returned).
    /// </summary>
    public static FunctionResult Captcha(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using var Img = new HtmlTag("imgCaptcha", "img");
        Img.AddAttribute("src", User.GetUrl(RunOption, "/user/Captcha/?rand=" + Code.GetGuid(8) + "&type=num"));
        Img.AddAttribute("style", "width:80px;height:32px;");
        Img.AddAttribute("ultra-role", "captcha");
        Img.AddAttribute("ultra-target", "imgCaptcha");
        return new FunctionResult(Img.Draw(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// "true" or "false"; an empty value gives NullReturn (default "false").
    /// </summary>
    public static FunctionResult Bool(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrWhiteSpace(Value))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false"));
        return new FunctionResult(Code.ToBoolean(Code.CheckBoolean(Value)));
    }

    /// <summary>
    /// Checked or unchecked image of a boolean value; size sets its width.
    /// </summary>
    public static FunctionResult BoolImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        bool Value = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
        string Size = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        using var Img = new HtmlTag(string.Empty, "img");
        Img.AddAttribute("src", User.GetUrl(RunOption, "/themes/base/images/" + (Value ? "Checked" : "unChecked") + ".png"));
        Img.AddAttribute("alt", Code.ToBoolean(Value));
        if (!string.IsNullOrEmpty(Size))
            Img.AddAttribute("width", Size);
        return new FunctionResult(Img.Draw(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// Bit, ToBool and ToBit: "1" for a true value, "0" otherwise.
    /// </summary>
    public static FunctionResult ToBool(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBit(Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""))).ToString());
    }

    public static FunctionResult Not(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(!Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""))));
    }

    /// <summary>
    /// Equal ignoring case; null and empty are equal.
    /// </summary>
    public static FunctionResult Equal(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(Code.Equal(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""))));
    }

    /// <summary>
    /// check input is null and run true or false: parameter 1 (default "true") for an absent or
    /// empty value, parameter 2 (default "false") otherwise.
    /// </summary>
    public static FunctionResult IsNull(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, null);
        if (string.IsNullOrEmpty(Value) || string.Equals(Value, "null", StringComparison.OrdinalIgnoreCase))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "true"));
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
    }

    /// <summary>
    /// IsNullEmpty: "true" when the value is absent or empty.
    /// </summary>
    public static FunctionResult Empty(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(string.IsNullOrEmpty(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""))));
    }

    /// <summary>
    /// Check Exist of FieldName or DetailName
    /// </summary>
    public static FunctionResult Exist(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.SelectDetail(FunctionBase.GetParam(Detail, 0, ""), DataRow, BaseDetail) != null));
    }

    public static FunctionResult IsError(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.RunStatus == RunStatus.Error));
    }

    public static FunctionResult IsWarning(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.RunStatus == RunStatus.Warning));
    }

    public static FunctionResult IsSuccess(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.RunStatus == RunStatus.OK));
    }

    /// <summary>
    /// check Draw Type is Report(in Page Report)
    /// </summary>
    public static FunctionResult IsReport(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.DrawOption != null && RunOption.DrawOption.Type == DrawType.Report));
    }

    /// <summary>
    /// check has Object DataSet in list and Page Object: with a name, that data set must exist;
    /// without one, any data set.
    /// </summary>
    public static FunctionResult IsDataSet(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (RunOption.Data == null)
            return new FunctionResult(Code.ToBoolean(false));
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(Code.ToBoolean(RunOption.Data.Count > 0));
        return new FunctionResult(Code.ToBoolean(RunOption.Data[Name] != null));
    }

    public static FunctionResult IsMobile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.Page != null && RunOption.Page.Browser.IsMobile()));
    }

    public static FunctionResult IsTablet(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.Page != null && RunOption.Page.Browser.IsTablet()));
    }

    /// <summary>
    /// The request comes from the local network.
    /// </summary>
    public static FunctionResult IsLocal(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(RunOption.IsLocalNetwork));
    }

    /// <summary>
    /// check user use Web Browser
    /// </summary>
    public static FunctionResult IsWeb(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(User.PlatformType == PlatformType.Web));
    }

    /// <summary>
    /// check user use andoird App
    /// </summary>
    public static FunctionResult IsAndroid(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(User.PlatformType == PlatformType.WebApp && User.OperatingSystem == Smart.OperatingSystem.Android));
    }

    /// <summary>
    /// check user use ios App
    /// </summary>
    public static FunctionResult IsiOS(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(User.PlatformType == PlatformType.WebApp && User.OperatingSystem == Smart.OperatingSystem.iOS));
    }

    /// <summary>
    /// check user use windows App
    /// </summary>
    public static FunctionResult IsWindows(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(User.PlatformType == PlatformType.WebApp && User.OperatingSystem == Smart.OperatingSystem.Windows));
    }

    #endregion

    #region Business / Program

    /// <summary>
    /// get Business Information: the named field of the business (its title by default).
    /// </summary>
    public static FunctionResult Business(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FieldName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "BusinessTitle");
        if (!int.TryParse(tId.Trim(), out int BusinessId))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        global::Business Item = User.Business(RunOption, BusinessId);
        if (Item == null)
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
        return new FunctionResult(GetProperty(Item, FieldName));
    }

    /// <summary>
    /// The business is a branch: its branch is another business than itself.
    /// </summary>
    public static FunctionResult IsBranch(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!int.TryParse(tId.Trim(), out int BusinessId))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        global::Business Item = User.Business(RunOption, BusinessId);
        return new FunctionResult(Code.ToBoolean(Item != null && Item.BranchId != Item.BusinessId));
    }

    /// <summary>
    /// The business is the central one: it is its own branch.
    /// </summary>
    public static FunctionResult IsCentral(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!int.TryParse(tId.Trim(), out int BusinessId))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        global::Business Item = User.Business(RunOption, BusinessId);
        return new FunctionResult(Code.ToBoolean(Item != null && Item.BranchId == Item.BusinessId));
    }

    /// <summary>
    /// Get Program Information: the named field of the program (its title by default).
    /// </summary>
    public static FunctionResult Program(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tId = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FieldName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "ProgramTitle");
        if (!int.TryParse(tId.Trim(), out int ProgramId))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        ProgramBase Item = User.Program(RunOption, ProgramId);
        if (Item == null)
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
        return new FunctionResult(GetProperty(Item, FieldName));
    }

    /// <summary>
    /// Repository information: the named field of the platform's repository entry ("platform"),
    /// or of a plugin's entry (any other name).
    /// </summary>
    public static FunctionResult Repository(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Structure = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FieldName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        ActionMessage Message;
        object Item;
        if (string.Equals(Structure, "platform", StringComparison.OrdinalIgnoreCase))
        {
            Item = RepositoryPlatform.Get(User, RunOption, out Message);
            if (string.IsNullOrEmpty(FieldName))
                FieldName = "PlatformVersion";
        }
        else
        {
            Item = RepositoryPlatform.GetPlugin(User, RunOption, Structure, out Message);
            if (string.IsNullOrEmpty(FieldName))
                FieldName = "PluginVersion";
        }
        if (Item == null)
            return new FunctionResult(ResultType.ErrorNonExistData, Message?.ToString() ?? User.Message(Messages.ErrorNotFindItem));
        return new FunctionResult(GetProperty(Item, FieldName));
    }

    #endregion

    #region Detail / Variable

    private static FieldType GetFieldType(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, int Index)
    {
        string tType = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, Index, "");
        return string.IsNullOrEmpty(tType) ? FieldType.nvarchar : Code.StrToFieldType(tType);
    }

    /// <summary>
    /// Add Item to Detail of Form: replaces the item of that name, or appends another one when
    /// Add is true.
    /// </summary>
    public static FunctionResult Detail(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Add = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        FieldType tType = GetFieldType(User, RunOption, Detail, DataRow, BaseDetail, 3);
        if (string.IsNullOrEmpty(Name) || BaseDetail == null)
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        JsonItem Item = Add ? BaseDetail.Append(Name, Value) : BaseDetail.AddReplace(Name, Value);
        if (Item != null)
            Item.FieldType = tType;
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Remove Item from Detail (and, as VariableRemove, from the variables).
    /// </summary>
    public static FunctionResult DetailRemove(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (BaseDetail != null || RunOption.Variable != null)
            RunOption.RemoveDetail(Name, BaseDetail ?? new JsonObject());
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Add Item to Variable: replaces the variable of that name, or appends another one when Add
    /// is true.
    /// </summary>
    public static FunctionResult Variable(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Add = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        FieldType tType = GetFieldType(User, RunOption, Detail, DataRow, BaseDetail, 3);
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (Add)
            RunOption.AppendVariable(Name, Value, tType);
        else
            RunOption.ReplaceVariable(Name, Value, tType);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Add User Global Parameter (kept for the run's later actions).
    /// </summary>
    public static FunctionResult Parameter(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Add = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        FieldType tType = GetFieldType(User, RunOption, Detail, DataRow, BaseDetail, 3);
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (Add)
            RunOption.AddParameter(Name, Value, tType);
        else
            RunOption.ReplaceParameter(Name, Value, tType);
        return ResultDone(RunOption);
    }

    public static FunctionResult ParameterRemove(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        RunOption.Parameters?.Remove(Name);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// set Value into detail or variable: only an existing variable or detail is changed.
    /// </summary>
    public static FunctionResult Set(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (RunOption.Variable != null && RunOption.Variable[Name] != null)
        {
            RunOption.Variable[Name].Value = Value;
            return ResultDone(RunOption);
        }
        if (BaseDetail != null && BaseDetail[Name] != null)
        {
            BaseDetail[Name].Value = Value;
            return ResultDone(RunOption);
        }
        return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
    }

    /// <summary>
    /// get detail from subset: the Target item of the Base detail's items.
    /// </summary>
    public static FunctionResult SubSet(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Base = FunctionBase.GetParam(Detail, 0, "");
        string Target = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        JsonItem Item = RunOption.SelectDetail(Base, DataRow, BaseDetail);
        if (Item != null && Item.Items != null)
        {
            JsonItem Sub = int.TryParse(Target, out int Index) ? Item.Items[Index] : Item.Items[Target];
            if (Sub != null)
                return new FunctionResult(Sub.ToString());
        }
        return new FunctionResult(ResultType.ErrorNonExistData);
    }

    /// <summary>
    /// lookup detail from DataRow and Detail and all subsets
    /// </summary>
    public static FunctionResult Lookup(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonItem Item = RunOption.LookupDetail(FunctionBase.GetParam(Detail, 0, ""), DataRow, BaseDetail);
        if (Item != null)
            return new FunctionResult(Item.ToString());
        return new FunctionResult(ResultType.ErrorNonExistData);
    }

    /// <summary>
    /// Add Detail into DataSet: the named fields (all details when none are named) become one row
    /// of the run's "Detail" data set.
    /// </summary>
    public static FunctionResult AddData(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using JsonArray Rows = new JsonArray();
        JsonObject Row = new JsonObject();
        if (Detail != null && Detail.Count > 0)
        {
            for (int i = 0; i < Detail.Count; i++)
            {
                string Name = FunctionBase.GetParam(Detail, i, "");
                JsonItem Item = RunOption.SelectDetail(Name, DataRow, BaseDetail);
                Row.Add(Name, Item?.ToString());
            }
        }
        else if (BaseDetail != null)
        {
            foreach (JsonItem Item in BaseDetail)
                Row.Add(Item.Name, Item.ToString());
        }
        Rows.Add(new JsonItem(string.Empty, string.Empty) { Items = Row, Type = DataType.Object });
        RunOption.AddData("Detail", JsonCompiler.ToData(User, RunOption, Rows, Rows.Count));
        return ResultDone(RunOption);
    }

    #endregion

    #region User

    /// <summary>
    /// Add User Setting for this session.
    /// </summary>
    public static FunctionResult User(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        User.AddReplaceSettings(0, Name, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Add User Setting of the current program.
    /// </summary>
    public static FunctionResult UserSetting(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        User.AddReplaceSettings(RunOption.ProgramId, Name, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Check User Name: the user-name check's result and message.
    /// </summary>
    public static FunctionResult UserCheck(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name) || !Code.Check(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        return FunctionBase.ToResult(User, RunOption, UserHandler.CheckUserName(User, RunOption, Name));
    }

    /// <summary>
    /// Checks a new user's name, email and mobile together; "true" when they can be used,
    /// otherwise the check's message.
    /// </summary>
    public static FunctionResult CheckUser(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using UserInfo Info = new UserInfo();
        Info.UserName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        Info.UserEmail = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        Info.UserMobile = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        if (UserHandler.CheckUser(User, RunOption, Info, out ActionMessage Message))
            return new FunctionResult(Code.ToBoolean(true));
        return new FunctionResult(ResultType.Failed, Message?.ToString());
    }

    /// <summary>
    /// set Cookie: ExpireDate defaults to one year from now.
    /// </summary>
    public static FunctionResult Cookie(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string tExpire = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        DateTime Expire;
        if (!ParseDate(User, RunOption, tExpire, out Expire))
            Expire = DateTime.Now.AddYears(1);
        if (UserHandler.AddCookie(User, RunOption, Name, Value, "/", Expire))
            return ResultDone(RunOption);
        return new FunctionResult(ResultType.Failed);
    }

    public static FunctionResult CookieRemove(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (UserHandler.RemoveCookie(User, RunOption, Name, "/"))
            return ResultDone(RunOption);
        return new FunctionResult(ResultType.Failed);
    }

    /// <summary>
    /// set Cache: the value is kept in the application cache under the name (lower case, as the
    /// other cache entries).
    /// </summary>
    public static FunctionResult Cache(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        Application.Cache.AddReplace(RunOption, null, Name.ToLower(), new ActionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "")));
        return ResultDone(RunOption);
    }

    public static FunctionResult CacheRemove(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        Application.Cache.Remove(Name.ToLower());
        return ResultDone(RunOption);
    }

    /// <summary>
    /// check User is login
    /// </summary>
    public static FunctionResult Login(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.ToBoolean(User.CheckUser()));
    }

    /// <summary>
    /// Translate Name to User language
    /// </summary>
    public static FunctionResult Language(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (User.Language == null)
            return new FunctionResult(Name);
        return new FunctionResult(User.Language.GetString(Name));
    }

    #endregion

    #region Math

    /// <summary>
    /// Convert Number By Formula: Type names the formula family (Area, DigitalStorage, ...).
    /// </summary>
    public static FunctionResult Converter(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string tType = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Formula = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string Number = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        if (!Enum.TryParse(tType, true, out FormulaType Type) || Type == FormulaType.None)
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        return UltraFormula.Run(User, RunOption, Type, Formula, Number, BaseDetail);
    }

    /// <summary>
    /// Value of an expression in a data type: int/bigint/smallint/tinyint (truncated), decimal,
    /// float, money, numeric (Length = decimals), bit/boolean ("1"/"0"), date/datetime/time
    /// (global form) and text types (cut to Length). False when it does not convert.
    /// </summary>
    private static bool ConvertValue(AdvUser User, RunOption RunOption, string Value, string DataType, string Length, out string Result)
    {
        Result = Value;
        string tType = (DataType ?? string.Empty).Trim().ToLower();
        if (tType.Contains('('))
        {
            Length = tType.Substring(tType.IndexOf('(') + 1).TrimEnd(')');
            tType = tType.Substring(0, tType.IndexOf('('));
        }
        int.TryParse(Length, out int tLength);
        switch (tType)
        {
            case "int": case "integer": case "bigint": case "smallint": case "tinyint": case "long":
                if (!ParseNumber(User, RunOption, Value, out decimal IntValue))
                    return false;
                Result = decimal.Truncate(IntValue).ToString(CultureInfo.InvariantCulture);
                return true;
            case "decimal": case "numeric": case "money": case "float": case "real": case "double": case "number":
                if (!ParseNumber(User, RunOption, Value, out decimal DecValue))
                    return false;
                Result = (tLength > 0) ? Math.Round(DecValue, tLength, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture) : NumberToString(DecValue);
                return true;
            case "bit": case "bool": case "boolean":
                Result = Code.ToBit(Code.CheckBoolean(Value)).ToString();
                return true;
            case "date":
                if (!ParseDate(User, RunOption, Value, out DateTime DateValue))
                    return false;
                Result = DateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                return true;
            case "datetime": case "datetime2": case "smalldatetime":
                if (!ParseDate(User, RunOption, Value, out DateTime DateTimeValue))
                    return false;
                Result = DateTimeValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                return true;
            case "time":
                if (!AdvDate.TryParseTime(Value, out DateTime TimeValue) && !ParseDate(User, RunOption, Value, out TimeValue))
                    return false;
                Result = TimeValue.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                return true;
            case "string": case "text": case "ntext": case "varchar": case "nvarchar": case "char": case "nchar":
                Result = (tLength > 0 && Value.Length > tLength) ? Value.Substring(0, tLength) : Value;
                return true;
        }
        return false;
    }

    /// <summary>
    /// Convert Expression (strict): a value that does not convert is an error.
    /// </summary>
    public static FunctionResult Cast(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (ConvertValue(User, RunOption, Value, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""), out string Result))
            return new FunctionResult(Result);
        return NumberError(User, RunOption, "Cast", Value);
    }

    /// <summary>
    /// Convert Expression: a value that does not convert gives an empty text.
    /// </summary>
    public static FunctionResult RunConvert(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (ConvertValue(User, RunOption, Value, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""), out string Result))
            return new FunctionResult(Result);
        return new FunctionResult(string.Empty);
    }

    /// <summary>
    /// convert string to int: the whole part of the number, padded with zeros to Count digits
    /// when Count is given (Int(7,3) gives "007").
    /// </summary>
    public static FunctionResult Int(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!ParseNumber(User, RunOption, Value, out decimal Number))
            return NumberError(User, RunOption, "Int", Value);
        string Result = decimal.Truncate(Number).ToString(CultureInfo.InvariantCulture);
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "0"), out int Count) && Count > 0)
        {
            bool Negative = Result.StartsWith("-");
            Result = Result.TrimStart('-').PadLeft(Count, '0');
            if (Negative)
                Result = "-" + Result;
        }
        return new FunctionResult(Result);
    }

    /// <summary>
    /// Convert String number (type): the number read in the user's format, written in the
    /// invariant form (Type as in Convert, decimal by default).
    /// </summary>
    public static FunctionResult Number(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tType = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "decimal");
        if (ConvertValue(User, RunOption, Value, string.IsNullOrEmpty(tType) ? "decimal" : tType, "", out string Result))
            return new FunctionResult(Result);
        return NumberError(User, RunOption, "Number", Value);
    }

    /// <summary>
    /// Convert String to number (for other language): native digits become Latin digits.
    /// </summary>
    public static FunctionResult NumberText(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(AdvNumber.GetNumber(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Convert Hex to float: "FF", "0xFF" and "#FF" give "255".
    /// </summary>
    public static FunctionResult Hex(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = AdvNumber.GetNumber(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")).Trim();
        if (Value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            Value = Value.Substring(2);
        else if (Value.StartsWith("#"))
            Value = Value.Substring(1);
        if (long.TryParse(Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out long Result))
            return new FunctionResult(Result.ToString(CultureInfo.InvariantCulture));
        return NumberError(User, RunOption, "Hex", Value);
    }

    /// <summary>
    /// Convert float to Hex: the whole part in upper-case hex, so 255 gives "FF".
    /// </summary>
    public static FunctionResult ToHex(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (ParseNumber(User, RunOption, Value, out decimal Number))
            return new FunctionResult(((long)decimal.Truncate(Number)).ToString("X"));
        return NumberError(User, RunOption, "ToHex", Value);
    }

    /// <summary>
    /// Convert String to hex (for other language): each key typed in the user's keyboard layout
    /// becomes its English key.
    /// </summary>
    public static FunctionResult HexText(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(AdvNumber.GetHex(User.Language, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Auto Increment Variable(count is default one): the run's counter "_AutoInc" grows by Count
    /// and its new value is returned.
    /// </summary>
    public static FunctionResult AutoInc(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        decimal Count = 1;
        string tCount = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "1");
        if (!string.IsNullOrEmpty(tCount) && !ParseNumber(User, RunOption, tCount, out Count))
            return NumberError(User, RunOption, "AutoInc", tCount);
        decimal Value = 0;
        if (RunOption.Variable?["_AutoInc"] != null)
            ParseNumber(User, RunOption, RunOption.Variable["_AutoInc"].ToString(), out Value);
        Value += Count;
        RunOption.ReplaceVariable("_AutoInc", NumberToString(Value), FieldType.Integer);
        return new FunctionResult(NumberToString(Value));
    }

    /// <summary>
    /// Adds Count (default one) times Sign to a number. A variable named Name is updated in place;
    /// any other value gives the changed number.
    /// </summary>
    private static FunctionResult Increase(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, string Function, int Sign)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tCount = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "1");
        decimal Count = 1;
        if (!string.IsNullOrEmpty(tCount) && !ParseNumber(User, RunOption, tCount, out Count))
            return NumberError(User, RunOption, Function, tCount);
        if (!ParseNumber(User, RunOption, Value, out decimal Number))
            return NumberError(User, RunOption, Function, Value);
        Number += Sign * Count;
        if (RunOption.Variable != null && RunOption.Variable[Name] != null)
        {
            RunOption.Variable[Name].Value = NumberToString(Number);
            return ResultDone(RunOption);
        }
        return new FunctionResult(NumberToString(Number));
    }

    public static FunctionResult Inc(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Increase(User, RunOption, Detail, DataRow, BaseDetail, "Inc", 1);
    }

    public static FunctionResult Dec(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Increase(User, RunOption, Detail, DataRow, BaseDetail, "Dec", -1);
    }

    /// <summary>
    /// Folds every argument, left to right, with the operation.
    /// </summary>
    private static FunctionResult Fold(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, string Function, Func<decimal, decimal, decimal> Operation)
    {
        if (Detail == null || Detail.Count < 2)
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        decimal Result = 0;
        for (int i = 0; i < Detail.Count; i++)
        {
            string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, i, "");
            if (!ParseNumber(User, RunOption, Value, out decimal Number))
                return NumberError(User, RunOption, Function, Value);
            if (i == 0)
                Result = Number;
            else
            {
                try
                {
                    Result = Operation(Result, Number);
                }
                catch (DivideByZeroException)
                {
                    return new FunctionResult(ResultType.ErrorUnknown, "ERROR:DIVIDE:ZERO");
                }
                catch (OverflowException)
                {
                    return NumberError(User, RunOption, Function, Value);
                }
            }
        }
        return NumberResult(User, Result);
    }

    /// <summary>
    /// multiple two or multi number
    /// </summary>
    public static FunctionResult Multi(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Fold(User, RunOption, Detail, DataRow, BaseDetail, "Multi", (A, B) => A * B);
    }

    public static FunctionResult Div(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Fold(User, RunOption, Detail, DataRow, BaseDetail, "Div", (A, B) => A / B);
    }

    public static FunctionResult Mod(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Fold(User, RunOption, Detail, DataRow, BaseDetail, "Mod", (A, B) => A % B);
    }

    /// <summary>
    /// Subtraction (also registered as "Min"): the first number minus all the others.
    /// </summary>
    public static FunctionResult Minus(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Fold(User, RunOption, Detail, DataRow, BaseDetail, "Minus", (A, B) => A - B);
    }

    public static FunctionResult Added(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Fold(User, RunOption, Detail, DataRow, BaseDetail, "Added", (A, B) => A + B);
    }

    /// <summary>
    /// Rounds to DigitCount decimals (default 0) with the rounding function; halves round away
    /// from zero.
    /// </summary>
    private static FunctionResult RoundNumber(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, string Function, Func<decimal, decimal> Round)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!ParseNumber(User, RunOption, Value, out decimal Number))
            return NumberError(User, RunOption, Function, Value);
        int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "0"), out int Digit);
        if (Digit < 0) Digit = 0;
        if (Digit > 20) Digit = 20;
        decimal Scale = 1;
        for (int i = 0; i < Digit; i++)
            Scale *= 10;
        return NumberResult(User, Round(Number * Scale) / Scale);
    }

    public static FunctionResult Round(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return RoundNumber(User, RunOption, Detail, DataRow, BaseDetail, "Round", N => Math.Round(N, MidpointRounding.AwayFromZero));
    }

    public static FunctionResult Floor(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return RoundNumber(User, RunOption, Detail, DataRow, BaseDetail, "Floor", N => Math.Floor(N));
    }

    public static FunctionResult Ceiling(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return RoundNumber(User, RunOption, Detail, DataRow, BaseDetail, "Ceiling", N => Math.Ceiling(N));
    }

    public static FunctionResult Abs(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!ParseNumber(User, RunOption, Value, out decimal Number))
            return NumberError(User, RunOption, "Abs", Value);
        return NumberResult(User, Math.Abs(Number));
    }

    public static FunctionResult Sqrt(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (!ParseNumber(User, RunOption, Value, out decimal Number) || Number < 0)
            return NumberError(User, RunOption, "Sqrt", Value);
        return NumberResult(User, (decimal)Math.Sqrt((double)Number));
    }

    /// <summary>
    /// Name raised to Rate.
    /// </summary>
    public static FunctionResult Power(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string tRate = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (!ParseNumber(User, RunOption, Value, out decimal Number))
            return NumberError(User, RunOption, "Power", Value);
        if (!ParseNumber(User, RunOption, tRate, out decimal Rate))
            return NumberError(User, RunOption, "Power", tRate);
        double Result = Math.Pow((double)Number, (double)Rate);
        if (double.IsNaN(Result) || double.IsInfinity(Result) || Math.Abs(Result) > (double)decimal.MaxValue)
            return NumberError(User, RunOption, "Power", Value);
        return NumberResult(User, (decimal)Result);
    }

    /// <summary>
    /// Random digits of the given length (default 4), as used to stop caching ("[rand(8)]").
    /// </summary>
    public static FunctionResult Rand(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (!int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "4"), out int Size) || Size <= 0)
            Size = 4;
        if (Size > 64)
            Size = 64;
        StringBuilder Result = new StringBuilder(Size);
        for (int i = 0; i < Size; i++)
            Result.Append(System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 10));
        return new FunctionResult(Result.ToString());
    }

    /// <summary>
    /// A new upper-case guid cut to Size (the whole guid when Size is 0).
    /// </summary>
    public static FunctionResult RunGuid(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "0"), out int Size);
        return new FunctionResult(Code.GetGuid(Size < 0 ? 0 : Size));
    }

    #endregion

    #region Image / File

    /// <summary>
    /// Url of a resized image served by the image handler: the size folder ("W" or "W-H",
    /// prefixed "t-" for themes files and "s-" for secure files) is put before the file name.
    /// </summary>
    private static string ImageUrl(AdvUser User, RunOption RunOption, string Name, string Width, string Height, bool Themes)
    {
        string Prefix = Themes ? "t-" : string.Empty;
        string Path = Name.Replace("\\", "/");
        if (Path.StartsWith(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase))
        {
            Prefix = "t-";
            Path = Path.Substring(Application.DefaultThemesUrl.Length);
        }
        else if (!string.IsNullOrEmpty(Application.DefaultSecureUrl) && Path.StartsWith(Application.DefaultSecureUrl, StringComparison.OrdinalIgnoreCase))
        {
            Prefix = "s-";
            Path = Path.Substring(Application.DefaultSecureUrl.Length);
        }
        else if (Path.StartsWith(Application.DefaultFilesUrl, StringComparison.OrdinalIgnoreCase))
        {
            Path = Path.Substring(Application.DefaultFilesUrl.Length);
        }
        string Directory = string.Empty;
        string FileName = Path;
        if (Path.Contains('/'))
        {
            Directory = Path.Substring(0, Path.LastIndexOf('/'));
            FileName = Path.Substring(Path.LastIndexOf('/') + 1);
        }
        string Size = string.IsNullOrEmpty(Width) ? "0" : Width;
        if (!string.IsNullOrEmpty(Height))
            Size += "-" + Height;
        return User.GetUrl(RunOption, Application.DefaultImageUrl, (Directory + "/" + Prefix + Size + "/" + FileName).Replace("//", "/"));
    }

    /// <summary>
    /// Url of a files image at the given size (the original size without one).
    /// </summary>
    public static FunctionResult Image(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(User.GetUrl(RunOption, Application.NoImageAddress));
        return new FunctionResult(ImageUrl(User, RunOption, Name, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""), false));
    }

    /// <summary>
    /// Url of a static (themes) image at the given size.
    /// </summary>
    public static FunctionResult ImageStatic(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Name))
            return new FunctionResult(User.GetUrl(RunOption, Application.NoImageAddress));
        return new FunctionResult(ImageUrl(User, RunOption, Name, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""), FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""), true));
    }

    /// <summary>
    /// Writes an image (or any file) from Base64 data, with or without a "data:...;base64,"
    /// head. The file's url goes to the Result variable when one is named.
    /// </summary>
    public static FunctionResult ToImage(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Data = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string ResultName = FunctionBase.GetParam(Detail, 2, "");
        if (string.IsNullOrEmpty(FileName) || string.IsNullOrEmpty(Data))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (Data.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && Data.Contains(','))
            Data = Data.Substring(Data.IndexOf(',') + 1);
        try
        {
            AdvResult Result = UserFiles(User, RunOption).Write(User, RunOption, FileName, System.Convert.FromBase64String(Data), false);
            if (Result != null && Result.ResultType != ResultType.OK && Result.ResultType != ResultType.Success)
                return new FunctionResult(Result.ResultType, User.Message(Messages.ErrorInSaveFile));
            return SetResult(RunOption, ResultName, FileName);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "ToImage", Application.Message(Messages.ErrorInSaveFile), ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorBadData));
        }
    }

    /// <summary>
    /// Image Compress: the image is written again as lossy WebP (".webp" output) or JPEG at
    /// quality 75; Output defaults to the input file.
    /// </summary>
    public static FunctionResult ImageCompress(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Input = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Output = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (string.IsNullOrEmpty(Output))
            Output = Input;
        return SaveImage(User, RunOption, Input, Output, "ImageCompress");
    }

    /// <summary>
    /// Convert Image to another format (jpg, png, gif, bmp, webp); OutPut defaults to the input
    /// name with the new extension.
    /// </summary>
    public static FunctionResult ImageConvert(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Input = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Format = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim().TrimStart('.').ToLower();
        string Output = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        if (string.IsNullOrEmpty(Input) || string.IsNullOrEmpty(Format))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (string.IsNullOrEmpty(Output))
        {
            string Extension = Code.GetExtension(Input);
            Output = (string.IsNullOrEmpty(Extension) ? Input : Input.Substring(0, Input.Length - Extension.Length)) + "." + Format;
        }
        return SaveImage(User, RunOption, Input, Output, "ImageConvert");
    }

    /// <summary>
    /// Opens Input and saves it to Output in the format of Output's extension (System.Drawing and
    /// WebPWrapper, as AdvImage and the image handler use them).
    /// </summary>
    private static FunctionResult SaveImage(AdvUser User, RunOption RunOption, string Input, string Output, string Function)
    {
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(Input) || !Files.Exists(User, RunOption, Input))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        try
        {
            byte[] Bytes;
            using (System.Drawing.Image Img = AdvImage.OpenFile(User, RunOption, Files, Input))
            {
                if (Img == null)
                    return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorBadData));
                string Extension = (Code.GetExtension(Output) ?? string.Empty).ToLower();
                if (Extension == ".webp")
                {
                    using (WebPWrapper.WebP Web = new WebPWrapper.WebP())
                    using (System.Drawing.Bitmap Bitmap = new System.Drawing.Bitmap(Img))
                    {
                        Bytes = Web.EncodeLossy(Bitmap, 75);
                    }
                }
                else
                {
                    using MemoryStream Stream = new MemoryStream();
                    switch (Extension)
                    {
                        case ".png": Img.Save(Stream, System.Drawing.Imaging.ImageFormat.Png); break;
                        case ".gif": Img.Save(Stream, System.Drawing.Imaging.ImageFormat.Gif); break;
                        case ".bmp": Img.Save(Stream, System.Drawing.Imaging.ImageFormat.Bmp); break;
                        default:
                            {
                                var Encoder = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders().FirstOrDefault(E => E.MimeType == "image/jpeg");
                                using var Parameters = new System.Drawing.Imaging.EncoderParameters(1);
                                Parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 75L);
                                Img.Save(Stream, Encoder, Parameters);
                                break;
                            }
                    }
                    Bytes = Stream.ToArray();
                }
            }
            AdvResult Result = Files.Write(User, RunOption, Output, Bytes, false);
            if (Result != null && Result.ResultType != ResultType.OK && Result.ResultType != ResultType.Success)
                return new FunctionResult(Result.ResultType, User.Message(Messages.ErrorInSaveFile));
            return new FunctionResult(Output);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, Function, Input, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Check Validate File Url and Exist File: the checked url, or no-data when the file is
    /// missing.
    /// </summary>
    public static FunctionResult File(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(FileName))
            return new FunctionResult(ResultType.ErrorNonExistData);
        string Url = Application.CheckFileUrl(User, RunOption, FileName);
        if (!string.IsNullOrEmpty(Url) && Application.Files.Exists(User, RunOption, Url))
            return new FunctionResult(Url);
        return new FunctionResult(ResultType.ErrorNonExistData);
    }

    /// <summary>
    /// Information of a file: DataType names one field (name, extension, size/length, create,
    /// modify/lastwrite, access, hash); without it the file's json.
    /// </summary>
    public static FunctionResult FileInfo(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DataType = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim().ToLower();
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        AdvFile Info = Files.FileInfo(User, RunOption, FileName);
        if (Info == null)
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        switch (DataType)
        {
            case "name": return new FunctionResult(Info.FileName);
            case "extension": case "ext": return new FunctionResult(Info.Extension);
            case "size": case "length": return new FunctionResult(Info.Length.ToString());
            case "create": case "creationtime": return new FunctionResult(DateToString(Info.CreationTime));
            case "modify": case "lastwrite": case "lastwritetime": return new FunctionResult(DateToString(Info.LastWriteTime));
            case "access": case "lastaccess": case "lastaccesstime": return new FunctionResult(DateToString(Info.LastAccessTime));
            case "hash": return new FunctionResult(Info.FileHash);
            case "address": case "url": return new FunctionResult(Info.FileAddress);
        }
        return new FunctionResult(Info.ToJson().ToString());
    }

    public static FunctionResult FileExist(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        return new FunctionResult(Code.ToBoolean(!string.IsNullOrEmpty(FileName) && UserFiles(User, RunOption).Exists(User, RunOption, FileName)));
    }

    /// <summary>
    /// Get Type of Media(image/video/music,...) from the file's extension: image, video, music,
    /// document, archive, or file for anything else.
    /// </summary>
    public static FunctionResult Media(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Extension = (Code.GetExtension(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")) ?? string.Empty).TrimStart('.').ToLower();
        switch (Extension)
        {
            case "jpg": case "jpeg": case "png": case "gif": case "bmp": case "webp": case "svg": case "ico": case "tif": case "tiff":
                return new FunctionResult("image");
            case "mp4": case "webm": case "ogv": case "avi": case "mov": case "mkv": case "wmv": case "flv": case "3gp":
                return new FunctionResult("video");
            case "mp3": case "wav": case "ogg": case "oga": case "m4a": case "aac": case "flac": case "wma":
                return new FunctionResult("music");
            case "pdf": case "doc": case "docx": case "xls": case "xlsx": case "ppt": case "pptx": case "txt": case "rtf": case "csv": case "odt":
                return new FunctionResult("document");
            case "zip": case "rar": case "7z": case "tar": case "gz":
                return new FunctionResult("archive");
        }
        return new FunctionResult("file");
    }

    /// <summary>
    /// Makes a directory; "true"/"false" goes to ResultName when one is named.
    /// </summary>
    public static FunctionResult MakeDir(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string DirName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(DirName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        FileSystem Files = UserFiles(User, RunOption);
        bool Done = Files.DirectoryExists(User, RunOption, DirName) || Files.CreateDirectory(User, RunOption, DirName) != null;
        return SetResult(RunOption, FunctionBase.GetParam(Detail, 1, ""), Code.ToBoolean(Done), FieldType.Boolean);
    }

    private static FunctionResult FileResult(AdvUser User, RunOption RunOption, JsonList Detail, int ResultIndex, AdvResult Result)
    {
        bool Done = Result != null && (Result.ResultType == ResultType.OK || Result.ResultType == ResultType.Success);
        return SetResult(RunOption, FunctionBase.GetParam(Detail, ResultIndex, ""), Code.ToBoolean(Done), FieldType.Boolean);
    }

    public static FunctionResult DeleteDir(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string DirName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(DirName) || !Files.DirectoryExists(User, RunOption, DirName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return FileResult(User, RunOption, Detail, 1, Files.Delete(User, RunOption, DirName));
    }

    public static FunctionResult DeleteFile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return FileResult(User, RunOption, Detail, 1, Files.Delete(User, RunOption, FileName));
    }

    public static FunctionResult CopyFile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string BaseName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DescName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(BaseName) || string.IsNullOrEmpty(DescName) || !Files.Exists(User, RunOption, BaseName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return FileResult(User, RunOption, Detail, 2, Files.Copy(User, RunOption, BaseName, DescName));
    }

    public static FunctionResult MoveFile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string BaseName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DescName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(BaseName) || string.IsNullOrEmpty(DescName) || !Files.Exists(User, RunOption, BaseName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return FileResult(User, RunOption, Detail, 2, Files.Move(User, RunOption, BaseName, DescName));
    }

    /// <summary>
    /// Writes the text of FieldName into the file (UTF-8), appending when Append is true.
    /// </summary>
    public static FunctionResult SaveFile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileUrl = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Append = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        if (string.IsNullOrEmpty(FileUrl))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        AdvResult Result = UserFiles(User, RunOption).Write(User, RunOption, FileUrl, Encoding.UTF8.GetBytes(Text), Append);
        if (Result != null && Result.ResultType != ResultType.OK && Result.ResultType != ResultType.Success)
            return new FunctionResult(Result.ResultType, User.Message(Messages.ErrorInSaveFile));
        return ResultDone(RunOption);
    }

    /// <summary>
    /// OpenFile: the file's text; it goes to ResultName when one is named.
    /// </summary>
    public static FunctionResult FileOpen(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return SetResult(RunOption, ResultName, Files.ReadText(User, RunOption, FileName));
    }

    /// <summary>
    /// FileSize: the file's size in bytes; it goes to ResultName when one is named.
    /// </summary>
    public static FunctionResult FileSize(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        return SetResult(RunOption, ResultName, Files.FileInfo(User, RunOption, FileName).Length.ToString());
    }

    /// <summary>
    /// Text of one entry of a zip file; it goes to DetailName when one is named.
    /// </summary>
    public static FunctionResult OpenZip(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileZip = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string DetailName = FunctionBase.GetParam(Detail, 2, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileZip) || !Files.Exists(User, RunOption, FileZip))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        try
        {
            using MemoryStream Stream = new MemoryStream(Files.ReadBytes(User, RunOption, FileZip));
            using ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read);
            ZipArchiveEntry Entry = Zip.Entries.FirstOrDefault(E => string.Equals(E.FullName.Replace('\\', '/').TrimStart('/'), FileName.Replace('\\', '/').TrimStart('/'), StringComparison.OrdinalIgnoreCase));
            if (Entry == null)
                return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
            using StreamReader Reader = new StreamReader(Entry.Open(), Encoding.UTF8);
            return SetResult(RunOption, DetailName, Reader.ReadToEnd());
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "OpenZip", FileZip, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Content of a web page (Timeout in seconds, default 60); it goes to DetailName when one is
    /// named.
    /// </summary>
    public static FunctionResult OpenWeb(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Website = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DetailName = FunctionBase.GetParam(Detail, 1, "");
        if (!int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "60"), out int Timeout) || Timeout <= 0)
            Timeout = 60;
        if (!Uri.TryCreate(Website, UriKind.Absolute, out Uri Url))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        using AdvWeb Web = new AdvWeb();
        var WR = Web.Load(User, RunOption, Url, "", TimeSpan.FromSeconds(Timeout), BaseDetail);
        if (WR.ResultType != ResultType.OK)
            return new FunctionResult(WR.ResultType, WR.ToString());
        return SetResult(RunOption, DetailName, WR.ToString());
    }

    /// <summary>
    /// Reads one sheet of an xlsx file (DataSheet: its name or 1-based number, the first by
    /// default) into the run's data set of the sheet's name; the first row holds the column names.
    /// </summary>
    public static FunctionResult OpenExcel(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DataSheet = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        try
        {
            using MemoryStream Stream = new MemoryStream(Files.ReadBytes(User, RunOption, FileName));
            using ZipArchive Zip = new ZipArchive(Stream, ZipArchiveMode.Read);
            const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string Relation = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

            // Shared strings, one Excel.SharedString per <si> entry.
            var Shared = new System.Collections.Generic.List<Excel.SharedString>();
            ZipArchiveEntry SharedEntry = Zip.GetEntry("xl/sharedStrings.xml");
            if (SharedEntry != null)
            {
                XmlDocument SharedXml = new XmlDocument();
                using (Stream S = SharedEntry.Open()) SharedXml.Load(S);
                foreach (XmlNode Si in SharedXml.GetElementsByTagName("si", Main))
                    Shared.Add(new Excel.SharedString { t = string.Concat(Si.SelectNodes(".//*[local-name()='t']").Cast<XmlNode>().Select(N => N.InnerText)) });
            }

            // The sheet's part is found through workbook.xml and its relations.
            XmlDocument Workbook = new XmlDocument();
            using (Stream S = Zip.GetEntry("xl/workbook.xml").Open()) Workbook.Load(S);
            var Sheets = Workbook.GetElementsByTagName("sheet", Main).Cast<XmlElement>().ToList();
            if (Sheets.Count == 0)
                return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
            XmlElement Sheet = Sheets[0];
            if (!string.IsNullOrEmpty(DataSheet))
            {
                if (int.TryParse(DataSheet, out int SheetIndex) && SheetIndex >= 1 && SheetIndex <= Sheets.Count)
                    Sheet = Sheets[SheetIndex - 1];
                else
                    Sheet = Sheets.FirstOrDefault(E => string.Equals(E.GetAttribute("name"), DataSheet, StringComparison.OrdinalIgnoreCase));
                if (Sheet == null)
                    return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
            }
            string SheetName = Sheet.GetAttribute("name");
            string RelationId = Sheet.GetAttribute("id", Relation);
            string Target = "worksheets/sheet" + (Sheets.IndexOf(Sheet) + 1) + ".xml";
            ZipArchiveEntry RelEntry = Zip.GetEntry("xl/_rels/workbook.xml.rels");
            if (RelEntry != null)
            {
                XmlDocument Rels = new XmlDocument();
                using (Stream S = RelEntry.Open()) Rels.Load(S);
                foreach (XmlElement Rel in Rels.DocumentElement.ChildNodes.OfType<XmlElement>())
                    if (Rel.GetAttribute("Id") == RelationId)
                        Target = Rel.GetAttribute("Target").TrimStart('/');
            }
            if (Target.StartsWith("xl/"))
                Target = Target.Substring(3);
            XmlDocument SheetXml = new XmlDocument();
            using (Stream S = Zip.GetEntry("xl/" + Target).Open()) SheetXml.Load(S);

            using JsonArray Rows = new JsonArray();
            var Columns = new System.Collections.Generic.Dictionary<int, string>();
            bool Header = true;
            foreach (XmlElement Row in SheetXml.GetElementsByTagName("row", Main))
            {
                JsonObject Item = new JsonObject();
                foreach (XmlElement Cell in Row.GetElementsByTagName("c", Main))
                {
                    // The column number comes from the letters of the cell reference ("C7" is 3).
                    int Column = 0;
                    foreach (char Ch in Cell.GetAttribute("r").TakeWhile(char.IsLetter))
                        Column = Column * 26 + (char.ToUpper(Ch) - 'A' + 1);
                    XmlNode ValueNode = Cell.GetElementsByTagName("v", Main).Cast<XmlNode>().FirstOrDefault();
                    string Value = ValueNode?.InnerText ?? string.Empty;
                    string Type = Cell.GetAttribute("t");
                    if (Type == "s" && int.TryParse(Value, out int SharedIndex) && SharedIndex < Shared.Count)
                        Value = Shared[SharedIndex].t;
                    else if (Type == "inlineStr")
                        Value = string.Concat(Cell.SelectNodes(".//*[local-name()='t']").Cast<XmlNode>().Select(N => N.InnerText));
                    if (Header)
                        Columns[Column] = string.IsNullOrEmpty(Value) ? "Column" + Column : Value;
                    else
                        Item.AddReplace(Columns.ContainsKey(Column) ? Columns[Column] : "Column" + Column, Value);
                }
                if (!Header)
                    Rows.Add(new JsonItem(string.Empty, string.Empty) { Items = Item, Type = DataType.Object });
                Header = false;
            }
            RunOption.AddData(string.IsNullOrEmpty(SheetName) ? "Excel" : SheetName, JsonCompiler.ToData(User, RunOption, Rows, Rows.Count));
            return ResultDone(RunOption);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "OpenExcel", FileName, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Reads the json of a field into the run's data set ResultName.
    /// </summary>
    public static FunctionResult Import(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        if (string.IsNullOrEmpty(Text) || string.IsNullOrEmpty(ResultName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        AdvData Data = JsonCompiler.ParserData(User, RunOption, Text);
        if (Data == null)
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        RunOption.AddData(ResultName, Data);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// The run's data set of that name as json.
    /// </summary>
    public static FunctionResult Export(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        AdvData Data = RunOption.Data?[Name];
        if (Data == null)
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorNotFindItem));
        return new FunctionResult(JsonCompiler.ToJson(User, RunOption, Data).ToString());
    }

    /// <summary>
    /// Base64 of a file's bytes; it goes to DetailName when one is named.
    /// </summary>
    public static FunctionResult ToBase64(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string DetailName = FunctionBase.GetParam(Detail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorInternal, "ERROR:" + Application.Message(Messages.ErrorFindFile));
        return SetResult(RunOption, DetailName, System.Convert.ToBase64String(Files.ReadBytes(User, RunOption, FileName)));
    }

    /// <summary>
    /// Downloads Url into FileName; with checkExist true an existing file is kept.
    /// </summary>
    public static FunctionResult Download(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Url = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool CheckExist = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        if (!Uri.TryCreate(Url, UriKind.Absolute, out Uri Address) || string.IsNullOrEmpty(FileName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        FileSystem Files = UserFiles(User, RunOption);
        if (CheckExist && Files.Exists(User, RunOption, FileName))
            return new FunctionResult(FileName);
        try
        {
            using HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            byte[] Bytes = Client.GetByteArrayAsync(Address).GetAwaiter().GetResult();
            AdvResult Result = Files.Write(User, RunOption, FileName, Bytes, false);
            if (Result != null && Result.ResultType != ResultType.OK && Result.ResultType != ResultType.Success)
                return new FunctionResult(Result.ResultType, User.Message(Messages.ErrorInSaveFile));
            return new FunctionResult(FileName);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "Download", Url, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Upload File to url (multipart form, field "file"); the server's answer is the result.
    /// </summary>
    public static FunctionResult Upload(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FileName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Url = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        FileSystem Files = UserFiles(User, RunOption);
        if (!Uri.TryCreate(Url, UriKind.Absolute, out Uri Address))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (string.IsNullOrEmpty(FileName) || !Files.Exists(User, RunOption, FileName))
            return new FunctionResult(ResultType.ErrorNonExistData, User.Message(Messages.ErrorFindFile));
        try
        {
            using HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
            using MultipartFormDataContent Form = new MultipartFormDataContent();
            Form.Add(new ByteArrayContent(Files.ReadBytes(User, RunOption, FileName)), "file", System.IO.Path.GetFileName(FileName));
            using HttpResponseMessage Response = Client.PostAsync(Address, Form).GetAwaiter().GetResult();
            string Text = Response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            if (!Response.IsSuccessStatusCode)
                return new FunctionResult(Code.GetResultType(Response.StatusCode), Text);
            return new FunctionResult(Text);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "Upload", Url, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    #endregion

    #region Json / Text

    /// <summary>
    /// Text prepare to json Text (escaped, no quotes); empty text gives EmptyValue.
    /// </summary>
    public static FunctionResult Json(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrEmpty(Value))
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return new FunctionResult(Code.Json(Value, false));
    }

    /// <summary>
    /// A detail as json: one with sub items is written as a json object, a plain value as a
    /// quoted json string. A failure gives ErrorValue.
    /// </summary>
    public static FunctionResult ToJson(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            JsonItem Item = FunctionBase.GetItem(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
            if (Item.Items != null)
                return new FunctionResult(DetailCompiler.SaveToJson(Item.Items, DataType.DataColection, '"').ToString());
            return new FunctionResult(Code.Json(Item.ToString() ?? string.Empty, true) ?? "\"\"");
        }
        catch (Exception)
        {
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        }
    }

    private static JsonList ParseJsonText(AdvUser User, RunOption RunOption, string Text)
    {
        if (string.IsNullOrWhiteSpace(Text))
            return null;
        return JsonParser.Parser(Text, User.NumberFormat(RunOption), out ActionMessage _);
    }

    /// <summary>
    /// Prepare Text and get fieldname: the field of the json text; Result when it is missing.
    /// </summary>
    public static FunctionResult JsonValue(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FieldName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        using JsonList List = ParseJsonText(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
        JsonItem Item = List == null ? null : (int.TryParse(FieldName, out int Index) ? List[Index] : List[FieldName]);
        if (Item != null)
            return new FunctionResult(Item.Items != null ? DetailCompiler.SaveToJson(Item.Items, DataType.DataColection, '"').ToString() : Item.ToString());
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// Prepare Text and lookup fieldname: as JsonValue, but the field is looked up at any depth.
    /// </summary>
    public static FunctionResult JsonLookup(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string FieldName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        using JsonList List = ParseJsonText(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
        JsonItem Item = List?.Lookup(FieldName);
        if (Item != null)
            return new FunctionResult(Item.Items != null ? DetailCompiler.SaveToJson(Item.Items, DataType.DataColection, '"').ToString() : Item.ToString());
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// Data To Json Serialize: the named details (all of the form's details when none are found)
    /// as one json object; nothing to write gives EmptyValue.
    /// </summary>
    public static FunctionResult Serialize(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using JsonObject List = new JsonObject();
        string Names = FunctionBase.GetParam(Detail, 0, "");
        foreach (string Name in Names.Split(new char[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            JsonItem Item = RunOption.SelectDetail(Name.Trim(), DataRow, BaseDetail);
            if (Item != null)
                List.AddReplace(new JsonItem(Item) { Name = Name.Trim() });
        }
        if (List.Count == 0)
            return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
        return new FunctionResult(DetailCompiler.SaveToJson(List, DataType.DataColection, '"').ToString());
    }

    /// <summary>
    /// Json To Data: each field of the json text becomes a variable of the run.
    /// </summary>
    public static FunctionResult Deserialize(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using JsonList List = ParseJsonText(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
        if (List == null)
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        foreach (JsonItem Item in List)
            RunOption.ReplaceVariable(new JsonItem(Item));
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Parses the json text of Name into a variable named Result that holds its fields (read with
    /// SubSet/GetItem); Remove true removes Name afterwards.
    /// </summary>
    public static FunctionResult ParserJson(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        bool Remove = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        JsonList List = ParseJsonText(User, RunOption, FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
        if (List == null || string.IsNullOrEmpty(ResultName))
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        RunOption.ReplaceVariable(new JsonItem(ResultName, "") { Items = List, Type = DataType.TjRow });
        if (Remove)
            RunOption.RemoveDetail(Name, BaseDetail ?? new JsonObject());
        return ResultDone(RunOption);
    }

    /// <summary>
    /// As ParserJson, for xml text.
    /// </summary>
    public static FunctionResult ParserXml(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        bool Remove = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "false"));
        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        if (string.IsNullOrWhiteSpace(Text) || string.IsNullOrEmpty(ResultName))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        try
        {
            JsonList List = DetailCompiler.LoadFromXml(Text, IgnoreCase: true, IgnoreMarkSigh: true);
            if (List == null)
                return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
            RunOption.ReplaceVariable(new JsonItem(ResultName, "") { Items = List, Type = DataType.TjRow });
            if (Remove)
                RunOption.RemoveDetail(Name, BaseDetail ?? new JsonObject());
            return ResultDone(RunOption);
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorParser, "ParserXml", Name, ex.Message);
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorInParser));
        }
    }

    /// <summary>
    /// Text escaped for xml.
    /// </summary>
    public static FunctionResult Xml(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.Xml(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Text prepare to ultra Text: the characters that end an ultra argument are percent-encoded.
    /// </summary>
    public static FunctionResult Ultra(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(Code.UltraUrl(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    public static FunctionResult HtmlEncode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(HttpUtility.HtmlEncode(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    public static FunctionResult HtmlDecode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(HttpUtility.HtmlDecode(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")));
    }

    /// <summary>
    /// Every character outside ASCII as a \uXXXX escape, so "é" becomes "\u00E9".
    /// </summary>
    public static FunctionResult ToUnicode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        StringBuilder Result = new StringBuilder(Value.Length);
        foreach (char C in Value)
        {
            if (C > 127)
                Result.Append("\\u").Append(((int)C).ToString("X4"));
            else
                Result.Append(C);
        }
        return new FunctionResult(Result.ToString());
    }

    /// <summary>
    /// \uXXXX escapes turned back into characters.
    /// </summary>
    public static FunctionResult Unicode(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        return new FunctionResult(Regex.Replace(Value, @"\\u([0-9A-Fa-f]{4})", M => ((char)int.Parse(M.Groups[1].Value, NumberStyles.HexNumber)).ToString()));
    }

    /// <summary>
    /// Colour work: Type "change"/"light" (Params percent, negative darkens), "dark", "month",
    /// "index", "percent", "rgb", "hex", or a palette name (Week, Year, Hour, Month, Index) with
    /// value as the index.
    /// </summary>
    public static FunctionResult Color(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string Type = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "").Trim().ToLower();
        string Params = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "");
        ParseNumber(User, RunOption, Params, out decimal Percent);
        switch (Type)
        {
            case "change": case "light": case "lighten":
                return new FunctionResult(Colors.ToHtml(Colors.Change(Colors.FromHtml(Value), (float)Percent)));
            case "dark": case "darken":
                return new FunctionResult(Colors.ToHtml(Colors.Change(Colors.FromHtml(Value), -(float)Math.Abs(Percent))));
            case "hex":
                return new FunctionResult(Colors.ToHtml(Colors.FromHtml(Value)));
            case "rgb":
                {
                    System.Drawing.Color C = Colors.FromHtml(Value);
                    return new FunctionResult(C.IsEmpty ? string.Empty : "rgb(" + C.R + "," + C.G + "," + C.B + ")");
                }
            case "month":
                int.TryParse(Value, out int Month);
                return new FunctionResult(Colors.ToHtml(Colors.GetMonth(Month)));
            case "percent":
                if (!ParseNumber(User, RunOption, Value, out decimal Index))
                    return NumberError(User, RunOption, "Color", Value);
                return new FunctionResult(Colors.ToHtml(Colors.GetPersent(Index)));
        }
        if (Colors.List.ContainsKey(Type) && int.TryParse(Value, out int PaletteIndex))
        {
            System.Drawing.Color[] Palette = Colors.List[Type];
            return new FunctionResult(Colors.ToHtml(Palette[((PaletteIndex % Palette.Length) + Palette.Length) % Palette.Length]));
        }
        return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
    }

    /// <summary>
    /// Hash tags: each comma-separated tag becomes a link to LinkUrl + tag (a span without
    /// LinkUrl); Link false writes them as spans.
    /// </summary>
    public static FunctionResult Tag(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string LinkUrl = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        bool Link = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, "true"));
        StringBuilder Result = new StringBuilder();
        foreach (string Tag in Value.Split(new char[] { ',', '،', ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string Text = Tag.Trim().TrimStart('#');
            if (string.IsNullOrEmpty(Text))
                continue;
            if (Link && !string.IsNullOrEmpty(LinkUrl))
                Result.Append("<a class=\"sp-tag\" href=\"" + HttpUtility.HtmlAttributeEncode(User.GetUrl(RunOption, LinkUrl + HttpUtility.UrlEncode(Text))) + "\">#" + HttpUtility.HtmlEncode(Text) + "</a>");
            else
                Result.Append("<span class=\"sp-tag\">#" + HttpUtility.HtmlEncode(Text) + "</span>");
        }
        return new FunctionResult(Result.ToString());
    }

    /// <summary>
    /// The value as plain text: markup removed and html entities decoded.
    /// </summary>
    public static FunctionResult ToText(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(HttpUtility.HtmlDecode(Code.HtmlToString(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "")) ?? string.Empty));
    }

    /// <summary>
    /// Compiles text with short codes and functions against the current row and details.
    /// </summary>
    public static FunctionResult Compile(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Text = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        return new FunctionResult(UltraCompiler.Compile(User, RunOption, Text, DataRow, BaseDetail, RunOption.DeepLevel + 1));
    }

    /// <summary>
    /// Show Base,Temp,Data Detail: one "Name:Value" line per item of the form's details, the
    /// variables and the current row (only the named ones when names are passed).
    /// </summary>
    public static FunctionResult ShowDetail(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        StringBuilder Result = new StringBuilder();
        if (Detail != null && Detail.Count > 0 && !string.IsNullOrEmpty(FunctionBase.GetParam(Detail, 0, "")))
        {
            for (int i = 0; i < Detail.Count; i++)
            {
                string Name = FunctionBase.GetParam(Detail, i, "");
                JsonItem Item = RunOption.SelectDetail(Name, DataRow, BaseDetail);
                Result.Append(HttpUtility.HtmlEncode(Name + ":" + (Item == null ? "Not Found" : Item.ToString()))).Append("<br/>");
            }
            return new FunctionResult(Result.ToString());
        }
        if (BaseDetail != null)
        {
            Result.Append("<b>Base Detail</b><br/>");
            foreach (JsonItem Item in BaseDetail)
                Result.Append(HttpUtility.HtmlEncode(Item.Name + ":" + Item.ToString())).Append("<br/>");
        }
        if (RunOption.Variable != null)
        {
            Result.Append("<b>Variable</b><br/>");
            foreach (JsonItem Item in RunOption.Variable)
                Result.Append(HttpUtility.HtmlEncode(Item.Name + ":" + Item.ToString())).Append("<br/>");
        }
        if (DataRow != null)
        {
            Result.Append("<b>Data Row</b><br/>");
            foreach (JsonItem Item in DataRow)
                Result.Append(HttpUtility.HtmlEncode(Item.Name + ":" + Item.ToString())).Append("<br/>");
        }
        return new FunctionResult(Result.ToString());
    }

    /// <summary>
    /// Show Current Data: the current row's columns (or the named ones) as "Name:Value" lines.
    /// </summary>
    public static FunctionResult ShowData(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        StringBuilder Result = new StringBuilder();
        if (DataRow == null)
            return new FunctionResult(ResultType.ErrorNonExistData);
        string First = FunctionBase.GetParam(Detail, 0, "");
        foreach (JsonItem Item in DataRow)
        {
            if (!string.IsNullOrEmpty(First) && !Enumerable.Range(0, Detail.Count).Any(i => string.Equals(FunctionBase.GetParam(Detail, i, ""), Item.Name, StringComparison.OrdinalIgnoreCase)))
                continue;
            Result.Append(HttpUtility.HtmlEncode(Item.Name + ":" + Item.ToString())).Append("<br/>");
        }
        return new FunctionResult(Result.ToString());
    }

    #endregion

    #region Data / Run

    /// <summary>
    /// Begin: the current row is the first one. Type Row or Col checks the page's rows, Data
    /// (default) the whole data.
    /// </summary>
    public static FunctionResult Begin(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DataRow == null)
            return new FunctionResult(Code.ToBoolean(false));
        string Type = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "data").Trim().ToLower();
        if (Type == "row" || Type == "col")
            return new FunctionResult(Code.ToBoolean(DataRow.Index == 0));
        return new FunctionResult(Code.ToBoolean(DataRow.StartIndex + DataRow.Index == 0));
    }

    /// <summary>
    /// End: the current row is the last one (of the page's rows, or of the whole data).
    /// </summary>
    public static FunctionResult End(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DataRow == null)
            return new FunctionResult(Code.ToBoolean(false));
        string Type = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "data").Trim().ToLower();
        if (Type == "row" || Type == "col")
            return new FunctionResult(Code.ToBoolean(DataRow.Index == DataRow.ParentCount - 1));
        return new FunctionResult(Code.ToBoolean(DataRow.StartIndex + DataRow.Index == DataRow.DataCount - 1));
    }

    /// <summary>
    /// Count: the number of rows of the current data.
    /// </summary>
    public static FunctionResult DataCount(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult((DataRow?.DataCount ?? 0).ToString());
    }

    /// <summary>
    /// get Detail or Data By Name or ShortCode; a missing name gives Error.
    /// </summary>
    public static FunctionResult Get(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (Name.Contains('[') && Name.Contains(']'))
            return new FunctionResult(ShortCodes.Compile(User, RunOption, Name, DataRow, BaseDetail));
        JsonItem Item = RunOption.SelectDetail(Name, DataRow, BaseDetail);
        if (Item != null)
            return new FunctionResult(Item.ToString());
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
    }

    /// <summary>
    /// get Detail or Data By Index: the form's detail at that index, else the row's column.
    /// </summary>
    public static FunctionResult GetIndex(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), out int Index) && Index >= 0)
        {
            if (BaseDetail != null && Index < BaseDetail.Count && BaseDetail[Index] != null)
                return new FunctionResult(BaseDetail[Index].ToString());
            if (DataRow != null && Index < DataRow.Count)
                return new FunctionResult(DataRow[Index]?.ToString() ?? string.Empty);
        }
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
    }

    /// <summary>
    /// get Name Detail by Index
    /// </summary>
    public static FunctionResult Name(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""), out int Index) && Index >= 0)
        {
            if (BaseDetail != null && Index < BaseDetail.Count && BaseDetail[Index] != null)
                return new FunctionResult(BaseDetail[Index].Name);
            if (DataRow != null && Index < DataRow.Columns.Count)
                return new FunctionResult(DataRow.Columns[Index]);
        }
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
    }

    /// <summary>
    /// get Detail or Data By Name(without check Name): the row, the form's details and the
    /// variables are read directly.
    /// </summary>
    public static FunctionResult GetName(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Name = FunctionBase.GetParam(Detail, 0, "");
        if (DataRow != null && DataRow.ContainsKey(Name))
            return new FunctionResult(DataRow[Name]?.ToString() ?? string.Empty);
        if (BaseDetail != null && BaseDetail[Name] != null)
            return new FunctionResult(BaseDetail[Name].ToString());
        if (RunOption.Variable != null && RunOption.Variable[Name] != null)
            return new FunctionResult(RunOption.Variable[Name].ToString());
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, ""));
    }

    /// <summary>
    /// get Data Row Name
    /// </summary>
    public static FunctionResult RowName(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DataRow != null)
            return new FunctionResult(DataRow.RowName);
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, ""));
    }

    /// <summary>
    /// get Item: the ItemName sub item of a detail.
    /// </summary>
    public static FunctionResult GetItem(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonItem Item = RunOption.SelectDetail(FunctionBase.GetParam(Detail, 0, ""), DataRow, BaseDetail);
        string ItemName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        JsonItem Sub = Item?.Items == null ? null : (int.TryParse(ItemName, out int Index) ? Item.Items[Index] : Item.Items[ItemName]);
        if (Sub != null)
            return new FunctionResult(Sub.ToString());
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// get Attribute: the ItemName attribute of a detail.
    /// </summary>
    public static FunctionResult GetAttribute(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        JsonItem Item = RunOption.SelectDetail(FunctionBase.GetParam(Detail, 0, ""), DataRow, BaseDetail);
        string ItemName = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "");
        string Value = Item?.Attribute(ItemName);
        if (Value != null)
            return new FunctionResult(Value);
        return new FunctionResult(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 2, ""));
    }

    /// <summary>
    /// Run: runs an action with the form's details; its result goes to the FieldName variable
    /// when one is named.
    /// </summary>
    public static FunctionResult _Run(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Action = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string FieldName = FunctionBase.GetParam(Detail, 1, "");
        if (string.IsNullOrEmpty(Action))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (RunOption.DeepLevel >= Application.MaxActionRun)
            return new FunctionResult(ResultType.ErrorInternal, User.Message(Messages.ErrorNotFindAction));
        ActionResult Result = Application.Run(User, RunOption, Action, new Parameters(BaseDetail ?? new JsonObject()));
        if (string.IsNullOrEmpty(FieldName))
            return new FunctionResult(Result);
        RunOption.ReplaceVariable(FieldName, Result.ToString(), FieldType.nvarchar);
        return ResultDone(RunOption);
    }

    /// <summary>
    /// this: a value of the running object (name, action, program, form mode, themes, or one of
    /// its attributes); it goes to ResultName when one is named.
    /// </summary>
    public static FunctionResult _This(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Option = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        string ResultName = FunctionBase.GetParam(Detail, 1, "");
        string Value;
        switch (Option.Trim().ToLower())
        {
            case "action": case "objectaction": Value = RunOption.ObjectAction; break;
            case "programid": Value = RunOption.ProgramId.ToString(); break;
            case "formmode": Value = RunOption.FormMode.ToString(); break;
            case "themes": Value = RunOption.Themes; break;
            case "acttype": Value = RunOption.ActType.ToString(); break;
            case "debug": case "debugmode": Value = RunOption.DebugMode.ToString(); break;
            case "level": case "deeplevel": Value = RunOption.DeepLevel.ToString(); break;
            default:
                if (Enum.TryParse(Option.Trim(), true, out ObjectAttribute Attribute))
                    Value = RunOption.GetAttribute(User, RunOption, Attribute, DataRow, BaseDetail);
                else if (Enum.TryParse(Option.Trim(), true, out ItemAttribute ItemAttribute))
                    Value = RunOption.GetAttribute(User, RunOption, ItemAttribute, DataRow, BaseDetail);
                else
                    return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
                break;
        }
        return SetResult(RunOption, ResultName, Value ?? string.Empty);
    }

    /// <summary>
    /// Sleep: waits the given milliseconds (at most one minute).
    /// </summary>
    public static FunctionResult Sleep(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (!int.TryParse(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "0"), out int Milliseconds) || Milliseconds < 0)
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        System.Threading.Thread.Sleep(Math.Min(Milliseconds, 60000));
        return ResultDone(RunOption);
    }

    /// <summary>
    /// Redirects the response to the url; RedirectEnd ends the response there.
    /// </summary>
    public static FunctionResult Redirect(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Url = FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 0, "");
        bool RedirectEnd = Code.CheckBoolean(FunctionBase.GetValue(User, RunOption, Detail, DataRow, BaseDetail, 1, "false"));
        if (string.IsNullOrEmpty(Url))
            return new FunctionResult(ResultType.BadParam, User.Message(Messages.ErrorNotEnoughParam));
        if (Application.Redirect(User, RunOption, User.GetUrl(RunOption, Url), false, RedirectEnd))
            return ResultDone(RunOption);
        return new FunctionResult(ResultType.Failed);
    }

    #endregion
}
