/*
 * Registers four small user-facing actions: a calendar widget, a date formatter, a time formatter
 * and a GUID generator. Their output is either plain text or UI elements compiled from
 * AdvObjectItem trees. Date and Time dispatch on a sub-action: "select" gives a dropdown of
 * calendar types and "picker" gives a calendar or an hour/minute grid. Any other sub-action
 * formats a DateTime taken from the request's Date value or the current time. Request keys such as
 * CalendarType, DatePart, TimePart and format override the user's defaults. GetNISTDate stands
 * apart from the actions: it queries public NIST time servers over TCP and falls back to the
 * sentinel from GetDummyDate.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

internal static class ShowCalendar {
    public static void Initial()
    {
        // Calendar and Guid carry the Widget type besides Systemic and Base, while Date and Time
        // do not; all four use high security and the user theme.
        ActionItem actionItem = Application.Add("platform.Calendar", "Calendar", new BaseRun(ShowCalendar.Calendar), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Widget }, SecurityType.High, ThemesType.UserThemes, "/platform/Calendar/", "");
        actionItem.ActTitle = new AdvObjectPart("language.Calendar");
        actionItem = Application.Add("platform.Date", "Date", new BaseRun(ShowCalendar.ShowDate), new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/date/", "");
        actionItem.ActTitle = new AdvObjectPart("language.Date");
        actionItem = Application.Add("platform.Time", "Time", new BaseRun(ShowCalendar.ShowTime), new ActionType[] { ActionType.Systemic, ActionType.Base }, SecurityType.High, ThemesType.UserThemes, "/platform/Time/", "");
        actionItem.ActTitle = new AdvObjectPart("language.Time");
        actionItem = Application.Add("platform.Guid", "Guid", new BaseRun(ShowCalendar.ShowGuid), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Widget }, SecurityType.High, ThemesType.UserThemes, "/platform/Guid/", "");
        actionItem.ActTitle = new AdvObjectPart("language.Guid");
    }

    private static ActionResult Calendar(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult result;
        using (AdvObjectItem advObjectItem = new AdvObjectItem("Page", ComponentType.Division, null))
        {
            advObjectItem.Items = new AdvObjectItems();
            // The full-width page division holds a single Calendar component, rendered by the
            // element compiler with the current draw options.
            advObjectItem.Class.Append("sp-c-12");
            AdvObjectItem calendarItem = advObjectItem.Items.Add("divCalendar", ComponentType.Calendar, null);
            result = (ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail));
        }
        return result;
    }

    private static ActionResult ShowDate(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string actionType = Code.GetActionType(User, RunOption, BaseDetail, "/platform/date/");
        if ((actionType == "select"))
        {
            return ShowCalendar.ShowDateSelect(User, RunOption, BaseDetail);
        }
        if ((actionType == "picker"))
        {
            return ShowCalendar.ShowDatePicker(User, RunOption, BaseDetail);
        }
        // Starts from the user's calendar. A CalendarType value overrides it, compared
        // case-insensitively, with "persian"/"jalali" and "arabic"/"hijri" as aliases; any other
        // non-empty value, e.g. "Julian", gives Gregorian.
        CalendarType calendarType = User.CalendarType(RunOption);
        if ((!BaseDetail.IsNullOrEmpty("CalendarType")))
        {
            string calendarName = BaseDetail["CalendarType"].ToString().ToLower();
            if (((calendarName == "persian") || (calendarName == "jalali")))
            {
                calendarType = CalendarType.Persian;
            }
            else if (((calendarName == "arabic") || (calendarName == "hijri")))
            {
                calendarType = CalendarType.Hijri;
            }
            else
            {
                calendarType = CalendarType.Gregorian;
            }
        }
        DateTime date = DateTime.Now;
        if (!BaseDetail.IsNullOrEmpty("Date"))
        {
            // DateTime.TryParse sets date to DateTime.MinValue when parsing fails, so an
            // unparseable Date does not fall back to the current time.
            DateTime.TryParse(BaseDetail["Date"].ToString(), out date);
        }
        // DatePart takes precedence over format. With neither, the date is rendered in the user's
        // zone by the default overload.
        string dateFormat = !BaseDetail.IsNullOrEmpty("DatePart") ? BaseDetail["DatePart"].ToString() : "";
        if (string.IsNullOrEmpty(dateFormat) && !BaseDetail.IsNullOrEmpty("format"))
        {
            dateFormat = BaseDetail["format"].ToString();
        }
        if ((!string.IsNullOrEmpty(dateFormat)))
        {
            return new ActionResult(AdvDate.ToString(User, RunOption, calendarType, date, dateFormat));
        }
        return new ActionResult(AdvDate.ToString(User.Zone, calendarType, date, false));
    }

    private static ActionResult ShowTime(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string actionType = Code.GetActionType(User, RunOption, BaseDetail, "/platform/time/");
        ActionResult result;
        if ((actionType == "select"))
        {
            result = (ShowCalendar.ShowDateSelect(User, RunOption, BaseDetail));
        }
        else if ((actionType == "picker"))
        {
            using (AdvObjectItem advObjectItem = new AdvObjectItem("TimePicker", ComponentType.TimePicker, null))
            {
                result = (ShowCalendar.ShowTimePicker(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail));
            }
        }
        else
        {
            DateTime now = DateTime.Now;
            if ((!BaseDetail.IsNullOrEmpty("Date")))
            {
                // Convert.ToDateTime throws a FormatException on an unparseable Date, unlike the
                // TryParse used in ShowDate.
                now = Convert.ToDateTime(BaseDetail["Date"].ToString());
            }
            // TimePart wins over format. With neither, "HH:mm:ss" gives 24-hour time such as
            // 14:05:09.
            string timeFormat = !BaseDetail.IsNullOrEmpty("TimePart") ? BaseDetail["TimePart"].ToString() : "";
            if (string.IsNullOrEmpty(timeFormat) && !BaseDetail.IsNullOrEmpty("format"))
            {
                timeFormat = BaseDetail["format"].ToString();
            }
            if ((!string.IsNullOrEmpty(timeFormat)))
            {
                return new ActionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), now, timeFormat));
            }
            return new ActionResult(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), now, "HH:mm:ss"));
        }
        return result;
    }

    private static ActionResult ShowDateSelect(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The element name defaults to "Date" unless SelectId is given. The preselected value is
        // the application's calendar type as an integer, replaced by Value when it is present.
        string name = BaseDetail.IsNullOrEmpty("SelectId") ? "Date" : BaseDetail["SelectId"].ToString();
        string value = ((int)Application.CalendarType).ToString();
        if ((!BaseDetail.IsNullOrEmpty("Value")))
        {
            value = BaseDetail["Value"].ToString();
        }
        using (AdvObjectItem advObjectItem = new AdvObjectItem(name, ComponentType.Select, null))
        {
            advObjectItem.Data = CalendarTypes.ToData(User, RunOption);
            advObjectItem.Value = new ActionResult(value);
            // The empty option is enabled whenever the EmptyOption key exists, whatever its value;
            // it has no title and submits "0".
            advObjectItem.AddAttribute(ItemAttribute.EmptyOption, BaseDetail["EmptyOption"] != null);
            advObjectItem.AddAttribute(ItemAttribute.EmptyTitle, "");
            advObjectItem.AddAttribute(ItemAttribute.EmptyValue, "0");
            return ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail);
        }
    }

    private static ActionResult ShowDatePicker(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult result;
        using (AdvObjectItem advObjectItem = new AdvObjectItem("Calendar", ComponentType.Calendar, null))
        {
            result = (ElementCompiler.Compile(User, RunOption, advObjectItem, RunOption.DrawOption, BaseDetail));
        }
        return result;
    }

    private static ActionResult ShowTimePicker(AdvUser User, RunOption RunOption, AdvObjectItem Item, DrawOption DrawOption, DetailList BaseDetail)
    {
        // Each TryParse overwrites date in turn, so Value decides over Date. A failed parse leaves
        // DateTime.MinValue, so a bad Value discards a good Date and highlights 00 and 00.
        DateTime date = DateTime.Now;
        if ((!BaseDetail.IsNullOrEmpty("Date")))
        {
            DateTime.TryParse(BaseDetail["Date"].ToString(), out date);
        }
        if ((!BaseDetail.IsNullOrEmpty("Value")))
        {
            DateTime.TryParse(BaseDetail["Value"].ToString(), out date);
        }
        // The outer div id becomes "div" followed by the Result value, or just "div" when Result
        // is absent.
        string id = "";
        if ((!BaseDetail.IsNullOrEmpty("Result")))
        {
            id += BaseDetail["Result"].ToString();
        }
        using (HtmlTag htmlTag = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            htmlTag.Id = "div" + id;
            htmlTag.Class.Append("sp-time");
            HtmlTag titleTag = htmlTag.Add(Item.Id.ToString(), "div");
            titleTag.Class.Append("sp-time-title");
            titleTag.InnerHtml.Append(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), date, "HH:mm:ss"));
            HtmlTag hoursTag = htmlTag.Add(Item.Id.ToString(), "div");
            hoursTag.Class.Append("sp-time-left");
            // Builds twenty-four hour cells 00–23, each with its hour in an ultra-hour attribute;
            // the cell equal to date.Hour is marked selected.
            for (int i = 0; i < 24; i++)
            {
                HtmlTag hourTag = hoursTag.Add(Item.Id.ToString(), "div");
                hourTag.Class.Append("sp-time-hour");
                if (i == date.Hour)
                {
                    hourTag.Class.Append("sp-time-selected");
                }
                hourTag.AddAttribute("ultra-hour", i.ToString("00"));
                hourTag.InnerHtml.Append(i.ToString("00"));
            }
            HtmlTag minutesTag = htmlTag.Add(Item.Id.ToString(), "div");
            minutesTag.Class.Append("sp-time-right");
            for (int j = 0; j < 12; j++)
            {
                HtmlTag minuteTag = minutesTag.Add(Item.Id.ToString(), "div");
                minuteTag.Class.Append("sp-time-minute");
                // Minutes come in 5-minute steps, and the selected cell is the first multiple of
                // five at or above the current minute: minute 7 selects 10, minute 10 selects 10,
                // and minute 0 selects 00.
                if (j * 5 >= date.Minute && j * 5 < date.Minute + 5)
                {
                    minuteTag.Class.Append("sp-time-selected");
                }
                minuteTag.AddAttribute("ultra-minute", (j * 5).ToString("00"));
                minuteTag.InnerHtml.Append((j * 5).ToString("00"));
            }
            return new ActionResult(htmlTag.Draw(User, RunOption, DrawOption, null, BaseDetail));
        }
    }

    private static ActionResult ShowGuid(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Switches the theme off, so the GUID is returned as bare text without page chrome.
        RunOption.ThemesType = ThemesType.NoneThemes;
        int size = 0;
        // A missing Count leaves size at 0, while a present but non-numeric Count becomes 32; a
        // numeric Count is used as parsed.
        if ((BaseDetail["Count"] != null && !int.TryParse(BaseDetail["Count"].ToString(), out size)))
        {
            size = 32;
        }
        return new ActionResult(Code.GetGuid(size, "-"));
    }

    public static DateTime GetDummyDate()
    {
        // Year 1000, January 1, serves as the "no time obtained" value that GetNISTDate returns
        // when no attempt succeeds, so callers can compare against this method.
        return new DateTime(1000, 1, 1);
    }

    public static DateTime GetNISTDate()
    {
        // Seeding with the current millisecond (0–999) gives a pseudo-random server order. Each of
        // the five attempts draws on its own, so a server can be tried twice and another not at
        // all.
        Random random = new Random(DateTime.Now.Millisecond);
        DateTime dummyDate = ShowCalendar.GetDummyDate();
        string serverReply = string.Empty;
        string[] timeServers = new string[]
        {
            "nist1-ny.ustiming.org",
            "time-a.nist.gov",
            "nist1-chi.ustiming.org",
            "time.nist.gov",
            "ntp-nist.ldsbc.edu",
            "nist1-la.ustiming.org"
        };
        for (int i = 0; i < 5; i++)
        {
            try
            {
                // Connects to TCP port 13, the daytime service, and reads until the server closes.
                // Any connection, read or parse error is swallowed by the empty catch, and the
                // next attempt starts.
                StreamReader streamReader = new StreamReader(new TcpClient(timeServers[random.Next(0, timeServers.Length)], 13).GetStream());
                serverReply = streamReader.ReadToEnd();
                streamReader.Close();
                // A reply is accepted only if it is longer than 47 characters and has "UTC(NIST)"
                // at offset 38. The fields are then cut at fixed offsets: day number at 1,
                // two-digit year at 7, month at 10, day at 13, hour at 16, minute at 19 and second
                // at 22.
                if (serverReply.Length > 47 && serverReply.Substring(38, 9).Equals("UTC(NIST)"))
                {
                    int julianDay = int.Parse(serverReply.Substring(1, 5));
                    int year = int.Parse(serverReply.Substring(7, 2));
                    int month = int.Parse(serverReply.Substring(10, 2));
                    int day = int.Parse(serverReply.Substring(13, 2));
                    int hour = int.Parse(serverReply.Substring(16, 2));
                    int minute = int.Parse(serverReply.Substring(19, 2));
                    int second = int.Parse(serverReply.Substring(22, 2));
                    // The two-digit year is widened according to the day number: above 51544 it
                    // adds 2000, so "24" becomes 2024, and otherwise it adds 1999.
                    if (julianDay > 51544)
                    {
                        year += 2000;
                    }
                    else
                    {
                        year += 1999;
                    }
                    // The DateTime is built with Unspecified kind even though the reply is marked
                    // UTC, so callers must treat it as UTC themselves.
                    dummyDate = new DateTime(year, month, day, hour, minute, second);
                    return dummyDate;
                }
            }
            catch (Exception)
            {
            }
        }
        // Reached when all five attempts fail or return replies without the expected marker,
        // leaving the sentinel date.
        return dummyDate;
    }
}
