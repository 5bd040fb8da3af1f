/*
 * Renders a calendar picker that shows a month of days, a year of months or a block of years, with
 * links that request another view of the same calendar. DrawWeb resolves the calendar system,
 * mode, shown date and selection from BaseDetail, builds a link base and a query suffix, and hands
 * them to Month, Months or Year. Each view gives its root the unique name and points every link's
 * calendar-target at "div" plus that name, which is the id DrawWeb gives the outer wrapper, so a
 * returned view can replace the wrapper's content. The suffix carries Mode and Result into every
 * link, so both survive navigation.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Net.NetworkInformation;

public class HtmlCalendar:ComponentElement
{
  public HtmlCalendar()
  {
    _Id = (int)ComponentType.Calendar;
    _Name = ComponentType.Calendar.ToString();     //组件名称
    _Category = ComponentCategory.Global; //本组件分类
    _Icon="/themes/base/images/elements/Calendar.png"; //本组件显示图标
    // Same attribute set as the audio component, but the category is Global rather than Page.
    _Attributes=new ComponentAttribute[]{ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Readonly,ComponentAttribute.Disable};
    _ReadOnlyAttribute="disabled";  //只读属性兼容: 代表BroadcastUpdate的$Readony成员
  }
  /// <summary>
  /// Deferred loading modes use the base class's After, Continuous and Manual outputs; everything
  /// else, including an unknown ItemLoading, draws the calendar directly.
  /// </summary>
  public override ActionResult Draw(AdvUser User,RunOption RunOption,ObjectItem Item,DrawOption DrawOption,AdvDataRow DataRow,JsonList BaseDetail)
  {
    if(Item.IsLoading(DrawOption))
    {
        switch(Item.ItemLoading)
        {
            case DrawLoading.After:
                return After(User, RunOption, Item,DrawOption, DataRow, BaseDetail);    //调用父类方法输出异步组件
            case DrawLoading.Continuous:
                return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);      //连续模式输出本组件
            case DrawLoading.Manual:
                return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);  //输出伪代码
            default:
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail); //非连续模式输出
        }
    }
    return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);  //其他情况（非异步加载下AJAX及Child、Sync加载）
  }
  public ActionResult DrawWeb(AdvUser User,RunOption RunOption,ObjectItem Item, DrawOption DrawOption,AdvDataRow DataRow,JsonList BaseDetail)
  {
    string _name = Item.GetName(User, RunOption, DataRow, BaseDetail);
    // The user's calendar system is the default, and a CalendarType entry replaces it; the result
    // is passed to every view, so all year, month and weekday values follow it.
    CalendarType _type = User.CalendarType(RunOption);
    if(BaseDetail["CalendarType"] != null)
        _type = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
    CalendarMode _mode = CalendarMode.Picker;
    // CalendarMode takes precedence over the shorter Mode key, and a value ToEnum cannot map
    // leaves Picker.
    if(BaseDetail["CalendarMode"] != null)
        _mode = Code.ToEnum(BaseDetail["CalendarMode"].ToString(), CalendarMode.Picker);
    else if(BaseDetail["Mode"] != null)
        _mode = Code.ToEnum(BaseDetail["Mode"].ToString(), CalendarMode.Picker);
    // Both dates start at now, so without a Value entry the current day is drawn as selected as
    // well as today.
    DateTime _date = DateTime.Now;
    DateTime _seleted = DateTime.Now;
    // Year, Month and Value are applied in that order, each one overwriting _date. Month arrives
    // as "year/month" from the views' links, so "2024/5" is parsed as "2024/5/01". The parse
    // messages are discarded.
    if(BaseDetail["Year"] != null)
    {
        ActionMessage oMessage;
        _date = AdvDate.StringToDate(User, RunOption, _type, BaseDetail["Year"] + "/01/01", out oMessage);
    }
    if(BaseDetail["Month"] != null)
    {
        ActionMessage oMessage;
        _date = AdvDate.StringToDate(User, RunOption, _type, BaseDetail["Month"] + "/" + "01", out oMessage);
    }
    // Only a Value that TryParse accepts moves both the shown month and the selected day; an
    // unparseable Value keeps the earlier results.
    if(BaseDetail["Value"] != null && AdvDate.TryParse(User, RunOption, _type, BaseDetail["Value"].ToString(), out DateTime _vdate))
    {
        _seleted =_vdate;
        _date =_vdate;
    }
    StringBuilder _param = new StringBuilder();
    // Picker is the default mode and is left out of the query; any other mode is appended as
    // &Mode=.
    if(_mode != CalendarMode.Picker)
        _param.Append("&Mode=" + _mode.ToString());
    string _uniqueName = _name;
    // Result names the target a chosen day is written to. It is appended to the query and to the
    // unique name, so two calendars with the same item name but different targets get different
    // ids; for example, name "Start" with Result "Due" gives "StartDue".
    if(BaseDetail["Result"] != null)
    {
        _param.Append("&Result=" + BaseDetail["Result"].ToString());
        _uniqueName += BaseDetail["Result"].ToString();
    }
    // The view type comes from Code.GetActionType, which is given the picker path; an explicit
    // Type entry overrides it, and its lowercased value selects the view below.
    string _type1 = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultPlatformUrl + "date/picker/");
    if(BaseDetail["Type"] != null)
        _type1 = BaseDetail["Type"].ToString();
    // Without a running object, links use the bare platform picker path; with one, the object's
    // URL is combined with the platform URL and the unique name as a final segment.
    string _url = Application.DefaultPlatformUrl + "date/picker/";
    if(RunOption.Object != null)
        _url = UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), Application.DefaultPlatformUrl, "/" + _uniqueName + "/");
    ActionResult oResult = new ActionResult();
    // "months" and "year" select those views; "day", an empty string and any other value fall
    // through to the month-of-days view.
    switch(_type1.ToLower())
    {
        case "months":
            oResult = Months(User,RunOption,Item, DrawOption,_type, _mode,_date, _seleted,_uniqueName,_url,_param.ToString(), DataRow, BaseDetail);
            break;
        case "year":
            oResult = Year(User,RunOption,Item, DrawOption,_type, _mode,_date, _seleted,_uniqueName,_url,_param.ToString(), DataRow, BaseDetail);
            break;
        case "day":
        default:
            oResult = Month(User,RunOption,Item, DrawOption,_type, _mode,_date, _seleted,_uniqueName,_url,_param.ToString(), DataRow, BaseDetail);
            break;
    }
    if(!string.IsNullOrEmpty(_type1))   //如果有新的类型要求，则按printForm命令返回，否则按当前组件返回
        return oResult;
    // The wrapper is built only when _type1 is empty. Its id, "div" plus the unique name, is the
    // calendar-target that every inner link names.
    HtmlTag Tag = new HtmlTag(Item.Id.ToString(),"calendar","");
    try
    {
        Tag.Id = "div" + _uniqueName;
        Tag.Class.Append("sp-calendar");
        if(!Item.Class.IsNullOrEmpty())
            Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        if(!Item.Style.IsNullOrEmpty())
            Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
        // Applies the declared attributes, using disabled as the read-only attribute.
        Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, "");
        Tag.InnerHtml.Append(oResult);
        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    finally
    {
        if(Tag is IDisposable)
            Tag.Dispose();
    }
  }
  /// <summary>
  /// Draws a month grid: a title, a selector row with year and month arrows, a weekday header and
  /// five or six weeks of day cells. Date picks the month shown and Selected the highlighted day.
  /// With a Result entry each day is a link that writes its date to that target; otherwise it is a
  /// plain span.
  /// </summary>
  public ActionResult Month(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, CalendarType CalendarType, CalendarMode CalendarMode, DateTime Date, DateTime Selected, string Name, string Url, string ReturnUrl, AdvDataRow DataRow, JsonList BaseDetail)
  {
    HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "");
    try
    {
        Tag.Id = Name;
        HtmlTag Title = Tag.Add(Item.Id.ToString(), "div");
        Title.Class.Append("sp-calendar-title");
        HtmlTag TitleA = Title.Add(Item.Id.ToString(), "a");
        // The title links to the months view at the current year and month, with its output aimed
        // at the wrapper named by calendar-target.
        TitleA.AddAttribute("calendar-url", Url + "/months/?Month=" + AdvDate.Year(CalendarType, Date) + "/" + AdvDate.Month(CalendarType, Date) + ReturnUrl);
        TitleA.AddAttribute("calendar-target", "div" + Name);
        TitleA.AddAttribute("ultra-value", "");
        TitleA.InnerHtml.Append(AdvDate.ToString(User.Zone, CalendarType, Date, false));
        HtmlTag Selector = Tag.Add(Item.Id.ToString(), "div");
        Selector.Class.Append("sp-calendar-selector");
        HtmlTag SelectorUp = Selector.Add(Item.Id.ToString(), "div");
        SelectorUp.Class.Append("sp-calendar-up");
        HtmlTag SelectorUpA = SelectorUp.Add(Item.Id.ToString(), "a");
        SelectorUpA.Class.Append("sp-calendar-arrow");
        // The arrows run next year, next month, previous month and previous year. Each computes
        // its target date with AdvDate in the chosen calendar and links back to the month view
        // with ?Month=year/month plus the carried query.
        SelectorUpA.AddAttribute("calendar-url", Url + "/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)) + ReturnUrl);
        SelectorUpA.AddAttribute("calendar-target", "div" + Name);
        SelectorUpA.AddAttribute("ultra-value", "");
        SelectorUpA.AddAttribute("title", User.Title(Titles.NextYear) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)));
        HtmlTagImg SelectorUpIcon = SelectorUpA.AddImage(Item.Id.ToString());
        SelectorUpIcon.Class.Append("sp-icon-small");
        SelectorUpIcon.Source = User.GetIcon(RunOption, "/images/DoubleRight.png");
        SelectorUpIcon.AddAttribute("ultra-value", "");
        HtmlTag SelectorUpM = Selector.Add(Item.Id.ToString(), "div");
        SelectorUpM.Class.Append("sp-calendar-up");
        HtmlTag SelectorUpMA = SelectorUpM.Add(Item.Id.ToString(), "a");
        SelectorUpMA.Class.Append("sp-calendar-arrow");
        SelectorUpMA.AddAttribute("calendar-url", Url + "/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, 1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddMonths(CalendarType, Date, 1)) + ReturnUrl);
        SelectorUpMA.AddAttribute("calendar-target", "div" + Name);
        SelectorUpMA.AddAttribute("ultra-value", "");
        SelectorUpMA.AddAttribute("title", User.Title(Titles.NextMonth) + ":" + AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, 1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddMonths(CalendarType, Date, 1)));
        HtmlTagImg SelectorUpMIcon = SelectorUpMA.AddImage(Item.Id.ToString());
        SelectorUpMIcon.Class.Append("sp-icon-small");
        SelectorUpMIcon.Source = User.GetIcon(RunOption, "/images/Right.png");
        SelectorUpMIcon.AddAttribute("ultra-value", "");
        HtmlTag SelectorMonth = Selector.Add(Item.Id.ToString(), "div");
        SelectorMonth.Class.Append("sp-calendar-month");
        HtmlTag SelectorMonthA = SelectorMonth.Add(Item.Id.ToString(), "a");
        SelectorMonthA.AddAttribute("calendar-url", Url + "/months/?Month=" + AdvDate.Year(CalendarType, Date) + "/" + AdvDate.Month(CalendarType, Date) + ReturnUrl);
        SelectorMonthA.AddAttribute("calendar-target", "div" + Name);
        SelectorMonthA.AddAttribute("ultra-value", "");
        // Adding zero months leaves Date unchanged, so the middle label reads the shown year and
        // month and links to the months view like the title.
        SelectorMonthA.InnerHtml.Append(AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, 0)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddMonths(CalendarType, Date, 0)));
        HtmlTag SelectorDM = Selector.Add(Item.Id.ToString(), "div");
        SelectorDM.Class.Append("sp-calendar-down");
        HtmlTag SelectorDMA = SelectorDM.Add(Item.Id.ToString(), "a");
        SelectorDMA.Class.Append("sp-calendar-arrow");
        SelectorDMA.AddAttribute("calendar-url", Url + "/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, -1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddMonths(CalendarType, Date, -1)) + ReturnUrl);
        SelectorDMA.AddAttribute("calendar-target", "div" + Name);
        SelectorDMA.AddAttribute("ultra-value", "");
        SelectorDMA.AddAttribute("title", User.Title(Titles.PrevMonth) + ":" + AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, -1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddMonths(CalendarType, Date, -1)));
        HtmlTagImg SelectorDMIcon = SelectorDMA.AddImage(Item.Id.ToString());
        SelectorDMIcon.Class.Append("sp-icon-small");
        SelectorDMIcon.Source = User.GetIcon(RunOption, "/images/left.png");
        SelectorDMIcon.AddAttribute("ultra-value", "");
        HtmlTag SelectorDown = Selector.Add(Item.Id.ToString(), "div");
        SelectorDown.Class.Append("sp-calendar-down");
        HtmlTag SelectorDownA = SelectorDown.Add(Item.Id.ToString(), "a");
        SelectorDownA.Class.Append("sp-calendar-arrow");
        SelectorDownA.AddAttribute("calendar-url", Url + "/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)) + ReturnUrl);
        SelectorDownA.AddAttribute("calendar-target", "div" + Name);
        SelectorDownA.AddAttribute("ultra-value", "");
        SelectorDownA.AddAttribute("title", User.Title(Titles.PrevYear) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)));
        HtmlTagImg SelectorDownIcon = SelectorDownA.AddImage(Item.Id.ToString());
        SelectorDownIcon.Class.Append("sp-icon-small");
        SelectorDownIcon.Source = User.GetIcon(RunOption, "/images/DoubleLeft.png");
        SelectorDownIcon.AddAttribute("ultra-value", "");
        HtmlTag Days = Tag.Add(Item.Id.ToString(), "div");
        Days.Id = "div" + Name + "Indicator";
        HtmlTag DayTitle = Days.Add(Item.Id.ToString(), "div");
        DayTitle.Class.Append("sp-calendar-indicator");
        // The header starts at the calendar's first day of the week and counts seven days; it uses
        // the Week3 labels when a Result target is set and Week otherwise.
        for (int i = 0; i < 7; i++)
        {
            HtmlTag Day = DayTitle.Add(Item.Id.ToString(), "div");
            Day.Class.Append("sp-calendar-day");
            if(BaseDetail["Result"] != null)
                Day.InnerHtml.Append(AdvDate.Week3(CalendarType, i + (int)AdvDate.FirstDayOfWeek(CalendarType)));
            else
                Day.InnerHtml.Append(AdvDate.Week(CalendarType, i + (int)AdvDate.FirstDayOfWeek(CalendarType)));
        }
        // The grid starts at the first day of the week holding the month's first day, so leading
        // cells can belong to the previous month.
        DateTime _date = AdvDate.FirstWeek(AdvDate.FirstMonth(CalendarType, Date), AdvDate.FirstDayOfWeek(CalendarType));
        int _weeks = 5;//分5行或6行
        // Five rows cover 35 days; a sixth row is added when the cell 35 days after the first is
        // still on or before LastMonth. For example, a 31-day month whose 1st is the last weekday
        // starts six days early, so that cell is the 30th, on or before a LastMonth of the 31st,
        // and six rows are drawn.
        if(_date.AddDays(35) <= AdvDate.LastMonth(CalendarType, Date))  //微软好像取的是当天所在月的后15天而不是平均一周一行，没问题
            _weeks =6;
        for (int j = 0; j < _weeks; j++)
        {
            HtmlTag Week = Days.Add(Item.Id.ToString(), "div");
            Week.Class.Append("sp-calendar-week");
            for (int k = 0; k < 7; k++)
            {
                HtmlTag Day = Week.Add(Item.Id.ToString(), "div");
                Day.Class.Append("sp-calendar-day");
                // A cell can carry several classes at once: holiday for the calendar's last
                // weekday, InActive for days outside the shown month, selected for Selected's date
                // and today for the current date. The selected and today checks compare .Date, so
                // times are ignored.
                if(_date.DayOfWeek == AdvDate.LastDayOfWeek(CalendarType))
                    Day.Class.Append("sp-calendar-holiday");
                if(AdvDate.Month(CalendarType, _date) != AdvDate.Month(CalendarType, Date))
                    Day.Class.Append("sp-calendar-InActive");
                if(_date.Date == Selected.Date)
                    Day.Class.Append("sp-calendar-selected");
                if(_date.Date == DateTime.Now.Date)
                    Day.Class.Append("sp-calendar-today");
                Day.AddAttribute("ultra-day", "true");
                // ultra-value is the formatted date written to the Result target; Dialog mode also
                // adds ultra-close, and the day number is printed with "dd".
                if(BaseDetail["Result"] != null)
                {
                    HtmlTag A = Day.Add(Item.Id.ToString(), "a");
                    A.AddAttribute("href", "javascript:void(0);");
                    A.AddAttribute("ultra-target", BaseDetail["Result"].ToString());
                    A.AddAttribute("ultra-value", AdvDate.ToString(User.Zone, CalendarType, _date, false));
                    if(CalendarMode == CalendarMode.Dialog)
                        A.AddAttribute("ultra-close", "true");
                    // The day number uses the CalendarType passed in, the same as the grid.
                    A.InnerHtml.Append(AdvDate.ToString(User, RunOption, CalendarType, _date, "dd"));
                }
                else
                {
                    // With no target, the span carries the formatted date only as its title and
                    // ultra-value.
                    HtmlTag A = Day.Add(Item.Id.ToString(), "span");
                    A.AddAttribute("title", AdvDate.ToString(User.Zone, CalendarType, _date, false));
                    A.AddAttribute("ultra-value", AdvDate.ToString(User.Zone, CalendarType, _date, false));
                    A.InnerHtml.Append(AdvDate.ToString(User, RunOption, CalendarType, _date, "dd"));

                }
              // _date advances one day per cell, so the grid covers exactly seven times the row
              // count of consecutive days.
              _date = _date.AddDays(1);
            }
        }
        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    finally
    {
        if(Tag is IDisposable)
            Tag.Dispose();
    }
  }
  /// <summary>
  /// Draws the months of one year as a 4 by 4 grid under a title and a selector row; the arrows
  /// step a whole year and the middle label opens the year view.
  /// </summary>
  public ActionResult Months(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, CalendarType CalendarType, CalendarMode CalendarMode, DateTime Date, DateTime Selected, string Name, string Url, string ReturnUrl, AdvDataRow DataRow, JsonList BaseDetail)
  {
    HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "");
    try
    {
        Tag.Id = Name;
        HtmlTag Title = Tag.Add(Item.Id.ToString(), "div");
        Title.Class.Append("sp-calendar-title");
        HtmlTag TitleA = Title.Add(Item.Id.ToString(), "a");
        TitleA.AddAttribute("calendar-url", Url + "/months/?Month=" + AdvDate.Year(CalendarType, Date) + "/" + AdvDate.Month(CalendarType, Date) + ReturnUrl);
        TitleA.AddAttribute("calendar-target", "div" + Name);
        TitleA.AddAttribute("ultra-value", "");
        TitleA.InnerHtml.Append(AdvDate.ToString(User.Zone, CalendarType, Date, false));

        HtmlTag Selector = Tag.Add(Item.Id.ToString(), "div");
        Selector.Class.Append("sp-calendar-selector");

        HtmlTag SelectorUp = Selector.Add(Item.Id.ToString(), "div");
        SelectorUp.Class.Append("sp-calendar-up");
        HtmlTag SelectorUpA = SelectorUp.Add(Item.Id.ToString(), "a");
        SelectorUpA.Class.Append("sp-calendar-arrow");
        // Both arrows move by one year with AdvDate.AddYear and stay in the months view, keeping
        // the same month in the Month value.
        SelectorUpA.AddAttribute("calendar-url", Url + "/months/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)) + ReturnUrl);
        SelectorUpA.AddAttribute("calendar-target", "div" + Name);
        SelectorUpA.AddAttribute("ultra-value", "");
        SelectorUpA.AddAttribute("title", User.Title(Titles.NextMonth) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, 1)));
        HtmlTagImg SelectorUpIcon = SelectorUpA.AddImage(Item.Id.ToString());
        SelectorUpIcon.Class.Append("sp-icon-small");
        SelectorUpIcon.Source = User.GetIcon(RunOption, "/images/right.png");
        SelectorUpIcon.AddAttribute("ultra-value", "");

        HtmlTag SelectorMonth = Selector.Add(Item.Id.ToString(), "div");
        SelectorMonth.Class.Append("sp-calendar-month");
        HtmlTag SelectorMonthA = SelectorMonth.Add(Item.Id.ToString(), "a");
        // The year label links on to the year view and carries the current year and month.
        SelectorMonthA.AddAttribute("calendar-url", Url + "/year/?Month=" + AdvDate.Year(CalendarType, Date) + "/" + AdvDate.Month(CalendarType, Date) + ReturnUrl);
        SelectorMonthA.AddAttribute("calendar-target", "div" + Name);
        SelectorMonthA.AddAttribute("ultra-value", "");
        SelectorMonthA.InnerHtml.Append(AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType,Date, 0)).ToString());

        HtmlTag SelectorDM = Selector.Add(Item.Id.ToString(), "div");
        SelectorDM.Class.Append("sp-calendar-down");
        HtmlTag SelectorDMA = SelectorDM.Add(Item.Id.ToString(), "a");
        SelectorDMA.Class.Append("sp-calendar-arrow");
        SelectorDMA.AddAttribute("calendar-url", Url + "/months/?Month=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)) + ReturnUrl);
        SelectorDMA.AddAttribute("calendar-target", "div" + Name);
        SelectorDMA.AddAttribute("ultra-value", "");
        SelectorDMA.AddAttribute("title", User.Title(Titles.PrevMonth) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)) + "/" + AdvDate.Month(CalendarType, AdvDate.AddYear(CalendarType, Date, -1)));
        HtmlTagImg SelectorDMIcon = SelectorDMA.AddImage(Item.Id.ToString());
        SelectorDMIcon.Class.Append("sp-icon-small");
        SelectorDMIcon.Source = User.GetIcon(RunOption, "/images/left.png");
        SelectorDMIcon.AddAttribute("ultra-value", "");
        // Cells start from AdvDate.FirstYear of Date and advance one month each, so the 16 cells
        // run past twelve months into the next year.
        DateTime _date = AdvDate.FirstYear(CalendarType,Date);
        for (int i = 0; i < 4; i++)
        {
            HtmlTag Row = Tag.Add(Item.Id.ToString(), "div");
            Row.Class.Append("sp-calendar-months");
            for (int j = 0; j < 4; j++)
            {
                // Single-digit months are zero-padded, so month 5 of 2024 gives "2024/05" for both
                // the link and the title.
                string _month = AdvDate.Month(CalendarType, _date).ToString();
                if(_month.Length == 1)
                    _month = "0" + _month;
                string _urlDate = AdvDate.Year(CalendarType, _date).ToString()+ "/" +_month;
                HtmlTag Col = Row.Add(Item.Id.ToString(), "div");
                Col.Class.Append("sp-calendar-month4");
                // Cells whose year differs from the shown year get the InActive class; when
                // counting starts at the first month, these are the last four.
                if(AdvDate.Year(CalendarType, _date) != AdvDate.Year(CalendarType, Date))
                    Col.Class.Append("sp-calendar-InActive");
                HtmlTag Month = Col.Add(Item.Id.ToString(), "a");
                // Choosing a month opens the month-of-days view for it.
                Month.AddAttribute("calendar-url", Url + "/?Month=" + _urlDate + ReturnUrl);
                Month.AddAttribute("calendar-target", "div" + Name);
                Month.AddAttribute("ultra-value", "");
                Month.AddAttribute("title", _urlDate);
                // The label index wraps modulo 12, so cells 12 to 15 reuse the first four month
                // names, matching the next year's first four months.
                Month.InnerHtml.Append(AdvDate.Months(CalendarType)[(i*4 + j) % 12]);
                _date = AdvDate.AddMonths(CalendarType, _date, 1);
            }
        }
        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    finally
    {
        if(Tag is IDisposable)
            Tag.Dispose();
    }
  }
  /// <summary>
  /// Draws 16 consecutive years in a 4 by 4 grid, starting at Date's year, with arrows that step
  /// ten years and a middle label that opens the months view.
  /// </summary>
  public ActionResult Year(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, CalendarType CalendarType, CalendarMode CalendarMode, DateTime Date, DateTime Selected, string Name, string Url, string ReturnUrl, AdvDataRow DataRow, JsonList BaseDetail)
  {
    HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div", "");
    try
    {
        Tag.Id = Name;
        HtmlTag Title = Tag.Add(Item.Id.ToString(), "div");
        Title.Class.Append("sp-calendar-title");
        HtmlTag TitleA = Title.Add(Item.Id.ToString(), "a");
        // This view's links name their parameters year and Year, not the Month key that
        // DrawWeb reads.
        TitleA.AddAttribute("calendar-url", Url + "/year/?year=" + AdvDate.ToString(User.Zone, CalendarType, Date, false) + ReturnUrl);
        TitleA.AddAttribute("calendar-target", "div" + Name);
        TitleA.AddAttribute("ultra-value", "");
        TitleA.InnerHtml.Append(AdvDate.ToString(User.Zone, CalendarType, Date, false));
        HtmlTag Selector = Tag.Add(Item.Id.ToString(), "div");
        Selector.Class.Append("sp-calendar-selector");
        HtmlTag SelectorUp = Selector.Add(Item.Id.ToString(), "div");
        SelectorUp.Class.Append("sp-calendar-up");
        HtmlTag SelectorUpA = SelectorUp.Add(Item.Id.ToString(), "a");
        SelectorUpA.Class.Append("sp-calendar-arrow");
        // The arrows move ten years while the grid shows sixteen, so a page starting at Y covers Y
        // to Y+15 and the next page starts at Y+10, overlapping by six years.
        SelectorUpA.AddAttribute("calendar-url", Url + "/year/?year=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 10)) + ReturnUrl);
        SelectorUpA.AddAttribute("calendar-target", "div" + Name);
        SelectorUpA.AddAttribute("ultra-value", "");
        SelectorUpA.AddAttribute("title", User.Title(Titles.NextYear) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, 10)));
        HtmlTagImg SelectorUpIcon = SelectorUpA.AddImage(Item.Id.ToString());
        SelectorUpIcon.Class.Append("sp-icon-small");
        SelectorUpIcon.Source = User.GetIcon(RunOption, "/images/right.png");
        SelectorUpIcon.AddAttribute("ultra-value", "");
        HtmlTag SelectorMonth = Selector.Add(Item.Id.ToString(), "div");
        SelectorMonth.Class.Append("sp-calendar-month");
        HtmlTag SelectorMonthA = SelectorMonth.Add(Item.Id.ToString(), "a");
        // The middle label passes only the year, under the Year key, to the months view.
        SelectorMonthA.AddAttribute("calendar-url", Url + "/months/?Year=" + AdvDate.Year(CalendarType, Date).ToString() + ReturnUrl);
        SelectorMonthA.AddAttribute("calendar-target", "div" + Name);
        SelectorMonthA.AddAttribute("ultra-value", "");
        SelectorMonthA.InnerHtml.Append(AdvDate.Year(CalendarType, AdvDate.AddMonths(CalendarType, Date, 0)).ToString());

        HtmlTag SelectorDM = Selector.Add(Item.Id.ToString(), "div");
        SelectorDM.Class.Append("sp-calendar-down");
        HtmlTag SelectorDMA = SelectorDM.Add(Item.Id.ToString(), "a");
        SelectorDMA.Class.Append("sp-calendar-arrow");
        SelectorDMA.AddAttribute("calendar-url", Url + "/year/?Year=" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -10)) + ReturnUrl);
        SelectorDMA.AddAttribute("calendar-target", "div" + Name);
        SelectorDMA.AddAttribute("ultra-value", "");
        SelectorDMA.AddAttribute("title", User.Title(Titles.PrevYear) + ":" + AdvDate.Year(CalendarType, AdvDate.AddYear(CalendarType, Date, -10)));
        HtmlTagImg SelectorDMIcon = SelectorDMA.AddImage(Item.Id.ToString());
        SelectorDMIcon.Class.Append("sp-icon-small");
        SelectorDMIcon.Source = User.GetIcon(RunOption, "/images/left.png");
        SelectorDMIcon.AddAttribute("ultra-value", "");
        // Date is a by-value parameter, and the inner loop advances it one year per cell, so it
        // ends 16 years later; only this method's copy changes.
        for (int i = 0; i < 4; i++)
        {
            HtmlTag Row = Tag.Add(Item.Id.ToString(), "div");
            Row.Class.Append("sp-calendar-years");
            for (int j = 0; j < 4; j++)
            {
                HtmlTag Col = Row.Add(Item.Id.ToString(), "div");
                Col.Class.Append("sp-calendar-year4");
                HtmlTag Year = Col.Add(Item.Id.ToString(), "a");
                // Each cell links to the months view with Year set to that cell's year, which is
                // also its title and label.
                Year.AddAttribute("calendar-url", Url + "/months/?Year=" + AdvDate.Year(CalendarType, Date).ToString() + ReturnUrl);
                Year.AddAttribute("calendar-target", "div" + Name);
                Year.AddAttribute("ultra-value", "");
                Year.AddAttribute("title", AdvDate.Year(CalendarType, Date).ToString());
                Year.InnerHtml.Append(AdvDate.Year(CalendarType, Date).ToString());
                Date = AdvDate.AddYear(CalendarType, Date, 1);
            }
        }
        return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    finally
    {
        if(Tag is IDisposable)
            Tag.Dispose();
    }
  }
  /// <summary>
  /// The calendar offers no design options, so an empty array is returned.
  /// </summary>
  public override JsonList Options()
  {
    return new JsonArray();
  }
  /// <summary>
  /// Marks the instance disposed once and then defers to the base class.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if(!disposed)
    {
      disposed=true;
    }
    base.Dispose(true);
  }
}
