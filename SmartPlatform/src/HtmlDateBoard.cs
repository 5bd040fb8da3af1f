/*
 * Renders a form date input as a group of HTML select lists whose layout (year only, year and
 * month, month only, month and day, or full date) comes from the item's Type attribute. Draw
 * resolves the type, calls one of five builder methods and passes the resulting markup to
 * DrawAppend. Each builder picks the calendar, prepares the optional empty entry, reads the
 * current value through GetValue and trims it to the part that layout shows. It then emits the
 * selects and, unless a target field is configured, a hidden input that carries the value.
 * DrawList and DrawReport produce read-only and export output, and Condition chooses between range
 * and normal search conditions.
 */
using System;
using System.Data;

internal class HtmlDateBoard : HtmlDateBase {
    /// <summary>
    /// Registers the component's identity: its id and name come from the DateBoard enum member, and
    /// it declares the five layout names a designer can choose plus the four attributes it
    /// supports.
    /// </summary>
    public HtmlDateBoard() {
        _Id = (int)ComponentType.DateBoard;
        _Name = ComponentType.DateBoard.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/dateBoard.png";
        _Types = new string[] { HtmlDateBoardType.Normal.ToString(), HtmlDateBoardType.Year.ToString(), HtmlDateBoardType.YearMonth.ToString(), HtmlDateBoardType.Month.ToString(), HtmlDateBoardType.MonthDay.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        // Normal is the starting value and is also the fallback passed to Code.ToEnum, so an item
        // without a Type attribute draws the full date layout.
        HtmlDateBoardType DateType = HtmlDateBoardType.Normal;
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            DateType = Code.ToEnum(Item.GetAttribute(ItemAttribute.Type), HtmlDateBoardType.Normal);
        }

        ActionResult Result = new ActionResult(ResultType.Ok);

        // Every branch produces the complete markup for one layout, so DrawAppend below wraps the
        // output once whichever layout was drawn; the default branch, which covers Normal, uses
        // Platform.
        switch(DateType) {
            case HtmlDateBoardType.Year:
                Result.Append(this.Year(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                break;
            case HtmlDateBoardType.YearMonth:
                Result.Append(this.YearMonth(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                break;
            case HtmlDateBoardType.Month:
                Result.Append(this.Month(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                break;
            case HtmlDateBoardType.MonthDay:
                Result.Append(this.MonthDay(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                break;
            default:
                Result.Append(this.Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                break;
        }

        return DrawAppend(User, RunOption, Result.ToString(), Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Draws the full date as three selects (year, month, day). It expects the value in
    /// "yyyy/MM/dd" form, because each select takes its preselected part from fixed character
    /// positions.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        // The user's calendar for these run options is the default. A "CalendarType" entry in
        // BaseDetail overrides it, which changes both the year numbering and the month names
        // below.
        CalendarType CalendarType = User.CalendarType(RunOption);

        if(BaseDetail["CalendarType"] != null) {
            CalendarType = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        // The empty title and empty value may contain short codes, and these are compiled against
        // the current row before use.
        bool EmptyOption = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.EmptyOption));
        string EmptyTitle = "";
        string EmptyValue = "";
        if (EmptyOption) {
            EmptyTitle = Item.GetAttribute(ItemAttribute.EmptyTitle);
            if (Code.CheckShortCode(EmptyTitle)) {
                EmptyTitle = ShortCodes.Compile(User, RunOption, EmptyTitle, DataRow, BaseDetail);
            }
            EmptyValue = Item.GetAttribute(ItemAttribute.EmptyValue);
            if (Code.CheckShortCode(EmptyValue)) {
                EmptyValue = ShortCodes.Compile(User, RunOption, EmptyValue, DataRow, BaseDetail);
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        // GetValue also returns the field's default through the out parameter, and that default is
        // written to the hidden input's data-default attribute.
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        // With no stored value and no empty option, the value becomes the year 100 years back plus
        // "/01/01". That equals the first option the year loop below generates, so the first year,
        // January and day 01 are preselected.
        if (string.IsNullOrEmpty(Value)) {
            if (EmptyOption) {
                Value = EmptyValue;
            } else {
                int Year = AdvDate.Year(CalendarType, DateTime.Now.AddYears(-100));
                Value = Year.ToString() + "/01/01";
            }
        }

        // With a _Target attribute the board feeds the named field instead of its own, and no
        // hidden input is emitted for it (see the check below).
        string TargetName = FieldName;
        if (Item.CheckAttribute(ItemAttribute._Target)) {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        // The tag is disposed in finally even though the method returns inside try, so
        // DateboardTag.Draw has already produced the string before disposal.
        HtmlTag DateboardTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try {
            // Platform is the only layout that adds the "sp-" plus lowercased component name
            // class; the other layouts add just sp-f-group.
            DateboardTag.Class.Append("sp-" + this.Name.ToLower());
            DateboardTag.Class.Append("sp-f-group");

            DateboardTag.AddAttribute("ultra-role", "dateboard");
            DateboardTag.AddAttribute("ultra-target", TargetName);

            if (!Item.CheckAttribute(ItemAttribute._Target)) {
                // The hidden input holds the value in its original "yyyy/MM/dd" form, together
                // with its field name and default; its id is the same name that GetName returned
                // above.
                HtmlTagSingle DataTag = DateboardTag.AddSingle(Item.Id.ToString(), "input", "hidden");
                DataTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                DataTag.AddAttribute("data-name", FieldName);
                DataTag.AddAttribute("data-default", DefaultValue);
                DataTag.AddAttribute("value", Value);
            }

            HtmlTag RowTag = DateboardTag.Add(Item.Id.ToString(), "div");
            RowTag.Class.Append("sp-r sp-ltr");

            HtmlTag YearColTag = RowTag.Add(Item.Id.ToString(), "div");
            // Column widths 6, 3 and 3 fill a row of 12.
            YearColTag.Class.Append("sp-c-6");
            HtmlTag YearTag = YearColTag.Add(Item.Id.ToString(), "select");
            YearTag.AddAttribute("ultra-data", "year");
            // The guard requires all 4 characters that the substring reads.
            if(Value.Length >= 4) {
                // ultra-select names the option to preselect; for "2024/03/15" it is "2024".
                YearTag.AddAttribute("ultra-select", Value.Substring(0, 4));
            }
            // Offsets run from -100 to 9, which gives 110 years. Each year is converted through
            // AdvDate.Year, so the labels and values use the active calendar's numbering.
            for(int a = -100; a < 10; a++) {
                int Year = AdvDate.Year(CalendarType, DateTime.Now.AddYears(a));
                YearTag.InnerHtml.Append("<option value=\"" + Year.ToString() + "\">" + Year.ToString() + "</option>");
            }

            HtmlTag MonthColTag = RowTag.Add(Item.Id.ToString(), "div");
            MonthColTag.Class.Append("sp-c-3");
            HtmlTag MonthTag = MonthColTag.Add(Item.Id.ToString(), "select");
            MonthTag.AddAttribute("ultra-data", "month");
            // The guard requires the 7 characters needed to take 2 characters from position 5.
            if (Value.Length >= 7) {
                MonthTag.AddAttribute("ultra-select", Value.Substring(5, 2));
            }
            for (int a = 1; a <= 12; a++) {
                // Months[a - 1] needs at least 12 names from AdvDate.Months for this calendar.
                // Option values are zero-padded "01" to "12" so they match the two-character slice
                // used for ultra-select.
                string[] Months = AdvDate.Months(CalendarType);
                MonthTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + Months[a - 1] + "</option>");
            }

            HtmlTag DayColTag = RowTag.Add(Item.Id.ToString(), "div");
            DayColTag.Class.Append("sp-c-3");
            HtmlTag DayTag = DayColTag.Add(Item.Id.ToString(), "select");
            DayTag.AddAttribute("ultra-data", "day");
            // The slice at position 8 needs all 10 characters of "yyyy/MM/dd"; for "2024/03/15"
            // the day is "15".
            if (Value.Length >= 10) {
                DayTag.AddAttribute("ultra-select", Value.Substring(8, 2));
            }
            // All 31 days are listed whatever the month or calendar.
            for (int a = 1; a <= 31; a++) {
                DayTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + a.ToString("00") + "</option>");
            }
            return new ActionResult(DateboardTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        } finally {
            if (DateboardTag != null) {
                DateboardTag.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a single full-width year select. Values are cut to their first four characters, so
    /// "2024/03/15" is stored and shown as "2024".
    /// </summary>
    public ActionResult Year(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        CalendarType CalendarType = User.CalendarType(RunOption);

        if (BaseDetail["CalendarType"] != null) {
            CalendarType = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        bool EmptyOption = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.EmptyOption));
        string EmptyTitle = "";
        string EmptyValue = "";
        if (EmptyOption) {
            EmptyTitle = Item.GetAttribute(ItemAttribute.EmptyTitle);
            if (Code.CheckShortCode(EmptyTitle)) {
                EmptyTitle = ShortCodes.Compile(User, RunOption, EmptyTitle, DataRow, BaseDetail);
            }
            EmptyValue = Item.GetAttribute(ItemAttribute.EmptyValue);
            if (Code.CheckShortCode(EmptyValue)) {
                EmptyValue = ShortCodes.Compile(User, RunOption, EmptyValue, DataRow, BaseDetail);
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        if(string.IsNullOrEmpty(Value)) {
            if (EmptyOption) {
                Value = EmptyValue;
            } else {
                // The fallback is the year 100 years back, which equals the first generated
                // option.
                Value = AdvDate.Year(CalendarType, DateTime.Now.AddYears(-100)).ToString();
            }
        } else if(Value.Length > 4) {
            Value = Value.Substring(0, 4);
        }

        string TargetName = FieldName;
        if (Item.CheckAttribute(ItemAttribute._Target)) {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        // The using block disposes the tag after Draw has produced the markup, which matches the
        // try/finally used by the other layouts.
        using (HtmlTag DateboardTag = new HtmlTag(Item.Id.ToString(), "div", "")) {
            DateboardTag.Class.Append("sp-f-group");

            DateboardTag.AddAttribute("ultra-role", "dateboard");
            DateboardTag.AddAttribute("ultra-target", TargetName);

            if (!Item.CheckAttribute(ItemAttribute._Target)) {
                HtmlTagSingle DataTag = DateboardTag.AddSingle(Item.Id.ToString(), "input", "hidden");
                DataTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                DataTag.AddAttribute("data-name", FieldName);
                DataTag.AddAttribute("data-default", DefaultValue);
                DataTag.AddAttribute("value", Value);
            }

            HtmlTag RowTag = DateboardTag.Add(Item.Id.ToString(), "div");
            RowTag.Class.Append("sp-r sp-ltr");

            HtmlTag YearColTag = RowTag.Add(Item.Id.ToString(), "div");
            YearColTag.Class.Append("sp-c-12");
            HtmlTag YearTag = YearColTag.Add(Item.Id.ToString(), "select");
            YearTag.AddAttribute("ultra-data", "year");
            // Any non-empty value is preselected as it is, including an empty value that came from
            // EmptyValue.
            if (!string.IsNullOrEmpty(Value)) {
                YearTag.AddAttribute("ultra-select", Value);
            }
            // The empty entry is appended before the year loop, so it is the first option.
            if (EmptyOption) {
                YearTag.InnerHtml.Append("<option value=\"" + EmptyValue + "\">" + EmptyTitle + "</option>");
            }
            for (int a = -100; a < 10; a++) {
                int Year = AdvDate.Year(CalendarType, DateTime.Now.AddYears(a));
                YearTag.InnerHtml.Append("<option value=\"" + Year.ToString() + "\">" + Year.ToString() + "</option>");
            }
            return new ActionResult(DateboardTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Draws a year select and a month select side by side, each six columns wide, with the value
    /// kept in "yyyy/MM" form.
    /// </summary>
    public ActionResult YearMonth(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        CalendarType CalendarType = User.CalendarType(RunOption);

        if (BaseDetail["CalendarType"] != null) {
            CalendarType = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        bool EmptyOption = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.EmptyOption));
        string EmptyTitle = "";
        string EmptyValue = "";
        if (EmptyOption) {
            EmptyTitle = Item.GetAttribute(ItemAttribute.EmptyTitle);
            if (Code.CheckShortCode(EmptyTitle)) {
                EmptyTitle = ShortCodes.Compile(User, RunOption, EmptyTitle, DataRow, BaseDetail);
            }
            EmptyValue = Item.GetAttribute(ItemAttribute.EmptyValue);
            if (Code.CheckShortCode(EmptyValue)) {
                EmptyValue = ShortCodes.Compile(User, RunOption, EmptyValue, DataRow, BaseDetail);
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        if(string.IsNullOrEmpty(Value)) {
            if (EmptyOption) {
                Value = EmptyValue;
            } else {
                int Year = AdvDate.Year(CalendarType, DateTime.Now.AddYears(-100));
                // The fallback "yyyy/01" (100 years back, January) matches the first option of
                // each select.
                Value = Year.ToString() + "/01";
            }
        } else if(Value.Length > 7) {
            Value = Value.Substring(0, 7);
        }

        string TargetName = FieldName;
        if (Item.CheckAttribute(ItemAttribute._Target)) {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        HtmlTag DateboardTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try {
            DateboardTag.Class.Append("sp-f-group");

            DateboardTag.AddAttribute("ultra-role", "dateboard");
            DateboardTag.AddAttribute("ultra-target", TargetName);

            if (!Item.CheckAttribute(ItemAttribute._Target)) {
                HtmlTagSingle DataTag = DateboardTag.AddSingle(Item.Id.ToString(), "input", "hidden");
                DataTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                DataTag.AddAttribute("data-name", FieldName);
                DataTag.AddAttribute("data-default", DefaultValue);
                DataTag.AddAttribute("value", Value);
            }

            HtmlTag RowTag = DateboardTag.Add(Item.Id.ToString(), "div");
            RowTag.Class.Append("sp-r sp-ltr");

            HtmlTag YearColTag = RowTag.Add(Item.Id.ToString(), "div");
            YearColTag.Class.Append("sp-c-6");
            HtmlTag YearTag = YearColTag.Add(Item.Id.ToString(), "select");
            YearTag.AddAttribute("ultra-data", "year");
            // The year comes from characters 0 to 3 and the month from characters 5 and 6, so
            // "2024/03" yields "2024" and "03".
            if (Value.Length >= 4) {
                YearTag.AddAttribute("ultra-select", Value.Substring(0, 4));
            }
            // When EmptyOption is on, the empty entry heads both the year list and the month list.
            if (EmptyOption) {
                YearTag.InnerHtml.Append("<option value=\"" + EmptyValue + "\">" + EmptyTitle + "</option>");
            }
            for (int a = -100; a < 10; a++) {
                int Year = AdvDate.Year(CalendarType, DateTime.Now.AddYears(a));
                YearTag.InnerHtml.Append("<option value=\"" + Year.ToString() + "\">" + Year.ToString() + "</option>");
            }

            HtmlTag MonthColTag = RowTag.Add(Item.Id.ToString(), "div");
            MonthColTag.Class.Append("sp-c-6");
            HtmlTag MonthTag = MonthColTag.Add(Item.Id.ToString(), "select");
            MonthTag.AddAttribute("ultra-data", "month");
            if (Value.Length >= 7) {
                MonthTag.AddAttribute("ultra-select", Value.Substring(5, 2));
            }
            if (EmptyOption) {
                MonthTag.InnerHtml.Append("<option value=\"" + EmptyValue + "\">" + EmptyTitle + "</option>");
            }
            for (int a = 1; a <= 12; a++) {
                string[] Months = AdvDate.Months(CalendarType);
                MonthTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + Months[a - 1] + "</option>");
            }
            return new ActionResult(DateboardTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        } finally {
            if (DateboardTag != null) {
                DateboardTag.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws one full-width month select, and its stored value is a two-character month number.
    /// </summary>
    public ActionResult Month(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        CalendarType CalendarType = User.CalendarType(RunOption);

        if (BaseDetail["CalendarType"] != null) {
            CalendarType = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        bool EmptyOption = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.EmptyOption));
        string EmptyTitle = "";
        string EmptyValue = "";
        if (EmptyOption) {
            EmptyTitle = Item.GetAttribute(ItemAttribute.EmptyTitle);
            if (Code.CheckShortCode(EmptyTitle)) {
                EmptyTitle = ShortCodes.Compile(User, RunOption, EmptyTitle, DataRow, BaseDetail);
            }
            EmptyValue = Item.GetAttribute(ItemAttribute.EmptyValue);
            if (Code.CheckShortCode(EmptyValue)) {
                EmptyValue = ShortCodes.Compile(User, RunOption, EmptyValue, DataRow, BaseDetail);
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        if(string.IsNullOrEmpty(Value)) {
            if (EmptyOption) {
                Value = EmptyValue;
            } else {
                // "01" matches the first option value produced by the month loop.
                Value = "01";
            }
        } else if(Value.Length > 7) {
            // A value longer than seven characters is cut to "yyyy/MM" and then reduced to the
            // month, so "2024/03/15" gives "2024/03" and then "03".
            Value = Value.Substring(0, 7).Substring(5, 2);
        }

        string TargetName = FieldName;
        if (Item.CheckAttribute(ItemAttribute._Target)) {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        HtmlTag DateboardTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try {
            DateboardTag.Class.Append("sp-f-group");

            DateboardTag.AddAttribute("ultra-role", "dateboard");
            DateboardTag.AddAttribute("ultra-target", TargetName);

            if (!Item.CheckAttribute(ItemAttribute._Target)) {
                HtmlTagSingle DataTag = DateboardTag.AddSingle(Item.Id.ToString(), "input", "hidden");
                DataTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                DataTag.AddAttribute("data-name", FieldName);
                DataTag.AddAttribute("data-default", DefaultValue);
                DataTag.AddAttribute("value", Value);
            }

            HtmlTag RowTag = DateboardTag.Add(Item.Id.ToString(), "div");
            RowTag.Class.Append("sp-r sp-ltr");

            HtmlTag MonthColTag = RowTag.Add(Item.Id.ToString(), "div");
            MonthColTag.Class.Append("sp-c-12");
            HtmlTag MonthTag = MonthColTag.Add(Item.Id.ToString(), "select");
            MonthTag.AddAttribute("ultra-data", "month");
            // The whole value, for example "03", is used as the preselected option value.
            if (!string.IsNullOrEmpty(Value)) {
                MonthTag.AddAttribute("ultra-select", Value);
            }
            if (EmptyOption) {
                MonthTag.InnerHtml.Append("<option value=\"" + EmptyValue + "\">" + EmptyTitle + "</option>");
            }
            for (int a = 1; a <= 12; a++) {
                string[] Months = AdvDate.Months(CalendarType);
                MonthTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + Months[a - 1] + "</option>");
            }
            return new ActionResult(DateboardTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        } finally {
            if(DateboardTag != null) {
                DateboardTag.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws a month select and a day select, each six columns wide, with the value in "MM/dd"
    /// form.
    /// </summary>
    public ActionResult MonthDay(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        CalendarType CalendarType = User.CalendarType(RunOption);

        if (BaseDetail["CalendarType"] != null) {
            CalendarType = Application.GetCalendarType(BaseDetail["CalendarType"].ToString());
        }

        bool EmptyOption = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.EmptyOption));
        string EmptyTitle = "";
        string EmptyValue = "";
        if (EmptyOption) {
            EmptyTitle = Item.GetAttribute(ItemAttribute.EmptyTitle);
            if (Code.CheckShortCode(EmptyTitle)) {
                EmptyTitle = ShortCodes.Compile(User, RunOption, EmptyTitle, DataRow, BaseDetail);
            }
            EmptyValue = Item.GetAttribute(ItemAttribute.EmptyValue);
            if (Code.CheckShortCode(EmptyValue)) {
                EmptyValue = ShortCodes.Compile(User, RunOption, EmptyValue, DataRow, BaseDetail);
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        if(string.IsNullOrEmpty(Value)) {
            if (EmptyOption) {
                Value = EmptyValue;
            } else {
                // "01/01" preselects the first option of both lists.
                Value = "01/01";
            }
        } else if(Value.Length > 5) {
            // Everything after the first five characters is kept, so "2024/03/15" becomes "03/15".
            // A 5-character value that is already "MM/dd" is kept as it is.
            Value = Value.Substring(5);
        }

        string TargetName = FieldName;
        if (Item.CheckAttribute(ItemAttribute._Target)) {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        HtmlTag DateboardTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try {
            DateboardTag.Class.Append("sp-f-group");

            DateboardTag.AddAttribute("ultra-role", "dateboard");
            DateboardTag.AddAttribute("ultra-target", TargetName);

            if (!Item.CheckAttribute(ItemAttribute._Target)) {
                HtmlTagSingle DataTag = DateboardTag.AddSingle(Item.Id.ToString(), "input", "hidden");
                DataTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                DataTag.AddAttribute("data-name", FieldName);
                DataTag.AddAttribute("data-default", DefaultValue);
                DataTag.AddAttribute("value", Value);
            }

            HtmlTag RowTag = DateboardTag.Add(Item.Id.ToString(), "div");
            RowTag.Class.Append("sp-r sp-ltr");

            HtmlTag MonthColTag = RowTag.Add(Item.Id.ToString(), "div");
            MonthColTag.Class.Append("sp-c-6");
            HtmlTag MonthTag = MonthColTag.Add(Item.Id.ToString(), "select");
            MonthTag.AddAttribute("ultra-data", "month");
            // Parts are read only from an exact five-character "MM/dd" value; "03/15" gives month
            // "03" from position 0 and day "15" from position 3.
            if (Value.Length == 5) {
                MonthTag.AddAttribute("ultra-select", Value.Substring(0, 2));
            }
            for (int a = 1; a <= 12; a++) {
                string[] Months = AdvDate.Months(CalendarType);
                MonthTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + Months[a - 1] + "</option>");
            }

            HtmlTag DayColTag = RowTag.Add(Item.Id.ToString(), "div");
            DayColTag.Class.Append("sp-c-6");
            HtmlTag DayTag = DayColTag.Add(Item.Id.ToString(), "select");
            DayTag.AddAttribute("ultra-data", "day");
            if (Value.Length == 5) {
                DayTag.AddAttribute("ultra-select", Value.Substring(3, 2));
            }
            // In this layout the empty entry is added only to the day list, not to the month list.
            if (EmptyOption) {
                DayTag.InnerHtml.Append("<option value=\"" + EmptyValue + "\">" + EmptyTitle + "</option>");
            }
            for (int a = 1; a <= 31; a++) {
                DayTag.InnerHtml.Append("<option value=\"" + a.ToString("00") + "\">" + a.ToString("00") + "</option>");
            }
            return new ActionResult(DateboardTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        } finally {
            if (DateboardTag != null) {
                DateboardTag.Dispose();
            }
        }
    }

    /// <summary>
    /// Excel, Word and PDF output is handled by the base class, and ExportOptions yields an empty
    /// successful result. Every other position either draws the editable control, renders a
    /// read-only value through short codes, or returns empty when the item is hidden.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        switch(DrawOption.Position) {
            case DrawPosition.Excel:
            case DrawPosition.Word:
            case DrawPosition.Pdf:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.ExportOptions:
                return new ActionResult(ResultType.Ok);
            default:
                // An empty ItemVisible expression means the item is always shown; otherwise
                // CheckVisible decides for this row.
                if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail)) {
                    if (Item.ItemMode == InputMode.Editable) {
                        return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    } else {
                        // A configured item value takes precedence over the expression built from
                        // the field name.
                        ActionResult What = Item.Value;
                        if (What.Length == 0) {
                            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                            // A field name that contains "<" or "[" is used as the expression
                            // verbatim.
                            if (FieldName.Contains("<") || FieldName.Contains('[')) {
                                What = new ActionResult(FieldName);
                            } else if (Code.IsDateTime(Item.FieldType)) {
                                string CalendarName = null;
                                if (Item.CheckAttribute(ItemAttribute._CalendarType))
                                    CalendarName = Item.GetAttribute(User, RunOption, ItemAttribute._CalendarType, DataRow, BaseDetail);
                                if (!string.IsNullOrEmpty(CalendarName)) {
                                    if (Item.FieldType == FieldType.Date) {
                                        What = new ActionResult("[date(" + FieldName + "," + CalendarName + ")]");
                                    } else {
                                        What = new ActionResult("[date(" + FieldName + "," + CalendarName + ")] [time(" + FieldName + ")]");
                                    }
                                } else {
                                    if (Item.FieldType == FieldType.Date) {
                                        What = new ActionResult("[date(" + FieldName + ")]");
                                    } else {
                                        What = new ActionResult("[date(" + FieldName + ")] [time(" + FieldName + ")]");
                                    }
                                }
                            } else {
                                // Fields of any other type render their raw value through the
                                // "[FieldName]" short code.
                                What = new ActionResult("[" + FieldName + "]");
                            }
                        }

                        // The expression is compiled against the current row, which turns the
                        // short codes into the displayed text.
                        return new ActionResult(ShortCodes.Compile(User, RunOption, What.ToString(), DataRow, BaseDetail));
                    }
                } else {
                    return new ActionResult(Code.Empty());
                }
        }
    }

    /// <summary>
    /// Reports reuse the list rendering, including the export and visibility rules.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        return this.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Only a Type of "range", in any letter case, uses RangeCondition. A missing Type and any of
    /// the five layout names from the constructor fall back to NormalCondition.
    /// </summary>
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        string Type = "normal";
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            Type = Item.GetAttribute(ItemAttribute.Type);
        }
        if (Type.ToLower() == "range") {
            return RangeCondition(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        } else {
            return NormalCondition(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Starts from the shared base options and adds defaults for the empty entry settings, with
    /// location set to search; each value keeps the "Name:=value;" text form of the entries around
    /// it.
    /// </summary>
    public override JsonList Options() {
        JsonList Result = ObjectHandler.BaseOptions();

        Result.Add("EmptyOption", "EmptyOption:=;");
        Result.Add("EmptyTitle", "EmptyTitle:=;");
        Result.Add("EmptyValue", "EmptyValue:=;");
        Result.Add("location", "location:=search");

        return Result;
    }

    /// <summary>
    /// Sets the disposed flag on the first call and then passes true to the base disposal on every
    /// call.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if(!disposed) {
            disposed = true;
        }

        base.Dispose(true);
    }
}
