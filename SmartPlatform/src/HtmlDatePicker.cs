/*
 * Renders a date input in one of three layouts, chosen by the item's Type attribute. Picker is a
 * single masked text box with optional reset and calendar icons. Range is a pair of From/To boxes
 * side by side. Board is a text box with an embedded date board that writes into it. Each layout
 * reads its value through GetValue, builds nested HtmlTag elements and attaches client behaviour
 * through ActionEditor and UltraRole. List and report output either defers to the base, returns
 * DBNull, or compiles a date shortcode built from the field name. Condition uses the same Type
 * attribute to choose between the base's range and normal filters.
 */
using System;
using System.Data;
using static Code;

public class HtmlDatePicker : HtmlDateBase
{
    public HtmlDatePicker()
    {
        // Registers the component's identity and category. _Types holds the names of the three
        // layouts that the Type attribute can select, and _Attributes lists the standard
        // attributes the component offers.
        _Id = (int)ComponentType.DatePicker;
        _Name = ComponentType.DatePicker.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/DatePicker.png";
        _Types = new string[] { HtmlDatePickerType.Picker.ToString(), HtmlDatePickerType.Range.ToString(), HtmlDatePickerType.Board.ToString() };
        _Attributes = new ComponentAttribute[] {
            ComponentAttribute.Class,
            ComponentAttribute.Style,
            ComponentAttribute.Readonly,
            ComponentAttribute.Disable,
            ComponentAttribute.Required,
            ComponentAttribute.Autocomplete,
            ComponentAttribute.Placeholder,
            ComponentAttribute.TabIndex,
            ComponentAttribute.DataIndex,
            ComponentAttribute.MinValue,
            ComponentAttribute.MaxValue
        };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlDatePickerType DatePickerType = HtmlDatePickerType.Picker;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Reads the raw attribute without user or row context, unlike Condition. Picker is
            // passed as the fallback when the text does not convert to a layout.
            DatePickerType = ToEnum<HtmlDatePickerType>(Item.GetAttribute(ItemAttribute.Type), HtmlDatePickerType.Picker);
        }
        switch (DatePickerType)
        {
            case HtmlDatePickerType.Range:
                return Range(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case HtmlDatePickerType.Board:
                return Board(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // Picker, and any layout value other than Range or Board, draws the single text box.
            default:
                return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Builds a group div holding the masked input and a widget div. When nothing is configured
    /// under the item, it also adds a reset icon and a calendar icon whose click handlers address
    /// the input by the item's name.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // GetValue returns the value to display and, through the out parameter, the default that
        // is later written to data-default.
        string DateValue = GetValue(User, RunOption, Item, DrawOption, ItemName, DataRow, BaseDetail, out string DefaultValue);

        using (HtmlTag Grp = new HtmlTag(Item.Id.ToString(), "div"))
        {
            Grp.Class.Append("sp-" + Name.ToLower());
            if (DrawOption.Type == DrawType.Form)
            {
                Grp.Class.Append("sp-f-date");
            }
            if (Item.Class != null && !Item.Class.IsNullOrEmpty())
            {
                Grp.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            // Date-only fields get the mask "9999/99/99". SmallDateTime fields append the time
            // part, giving "9999/99/99 99:99". The mask is the last argument to AddAttribute.
            string Mask = "9999/99/99";
            if (Item.FieldType == FieldType.SmallDateTime)
            {
                Mask += " 99:99";
            }

            // Uses the same FieldType test as the mask, so data-type and the mask agree: "date"
            // with the short mask, "datetime" with the time-suffixed one.
            string Type = "date";
            if (Item.FieldType == FieldType.SmallDateTime)
            {
                Type = "datetime";
            }

            HtmlTagSingle Txt = Grp.AddSingle(Item.Id.ToString(), "input", "text");
            // The input's id is the item name, which is also written to data-name and used by the
            // clear and calendar click handlers.
            Txt.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Txt.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, Mask);

            string UltraData = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
            {
                UltraData = Item.Ultra.ToString();
            }
            // The "datepicker,format" roles are passed here. Board passes "picker,format" instead.
            Txt.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "datepicker,format", false), UltraData, DataRow, BaseDetail);

            Txt.AddAttribute("data-type", Type);
            Txt.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
            Txt.AddAttribute("data-default", DefaultValue);
            Txt.AddAttribute("value", DateValue);
            if (Item.CheckAttribute(ItemAttribute._CalendarType))
            {
                Txt.AddAttribute("calendar-type", Item.GetAttribute(User, RunOption, ItemAttribute._CalendarType, DataRow, BaseDetail));
            }
            if (Item.CheckAttribute(ItemAttribute._CalendarMode))
            {
                Txt.AddAttribute("calendar-mode", Item.GetAttribute(User, RunOption, ItemAttribute._CalendarMode, DataRow, BaseDetail));
            }

            HtmlTag Widget = Grp.Add(Item.Id.ToString(), "div");
            Widget.Class.Append("sp-widget-items");
            // The reset icon shows by default everywhere except report filters. The IsShowReset
            // attribute, when present, overrides that in either direction.
            bool IsShowReset = DrawOption.Position != DrawPosition.ReportFilter;
            if (Item.CheckAttribute(ItemAttribute.IsShowReset))
            {
                IsShowReset = CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));
            }
            // Icons are built only when the item has no child items yet and is neither disabled
            // nor read-only. SetItems stores the new collection on the Item, so later draws of the
            // same Item find it non-null and reuse it. Items configured by the user suppress both
            // icons.
            if (Item.GetItems() == null && IsShowReset && !Item.ItemIsDisabled && !Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                Item.SetItems(new AdvObjectItems());
                using (AdvObjectItem MenuItem = new AdvObjectItem("Reset", ComponentType.Icon))
                {
                    string ResetTitle = User.Title(Titles.Reset);
                    if (Item.CheckAttribute(ItemAttribute.ResetTitle))
                    {
                        // A ResetTitle attribute replaces the user's localized reset title for the
                        // tooltip and the value.
                        ResetTitle = Item.GetAttribute(ItemAttribute.ResetTitle);
                    }
                    MenuItem.Title = new AdvObjectPart(ResetTitle);
                    MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
                    MenuItem.Value = new ActionResult(ResetTitle);
                    MenuItem.Class.Append("sp-icon-clear");
                    // Example: for an item named "Start", the handler becomes
                    // click(clear('Start'));.
                    MenuItem.Ultra = new HtmlUltra("click(clear('" + Item.GetName(User, RunOption, DataRow, BaseDetail) + "'));");
                    Item.GetItems().Add(MenuItem);
                }
                using (AdvObjectItem MenuItem = new AdvObjectItem("Calendar", ComponentType.Icon))
                {
                    string CalTitle = User.Title(Titles.Calendar);
                    MenuItem.Title = new AdvObjectPart(CalTitle);
                    MenuItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/calendar.png"));
                    MenuItem.Value = new ActionResult(CalTitle);
                    MenuItem.Class.Append("sp-icon-calendar");
                    MenuItem.Ultra = new HtmlUltra("click(calendar('" + Item.GetName(User, RunOption, DataRow, BaseDetail) + "'));");
                    Item.GetItems().Add(MenuItem);
                }

            }
            // With child items, the group is handed to DrawAppend together with the widget
            // classes. Without them, the same classes go onto the group itself and it is drawn as
            // is.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                HtmlClass WidgetClass = new HtmlClass();
                WidgetClass.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                {
                    WidgetClass.Append("sp-f-widget");
                }
                return DrawAppend(User, RunOption, Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), WidgetClass, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                Grp.Class.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                {
                    Grp.Class.Append("sp-f-widget");
                }
                return new ActionResult(Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }

    /// <summary>
    /// Renders two inputs whose names are the item name prefixed with "From" and "To". For example,
    /// "Birth" gives "FromBirth" and "ToBirth". Each input's value is fetched separately under that
    /// prefixed name.
    /// </summary>
    public ActionResult Range(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string FromValue = GetValue(User, RunOption, Item, DrawOption, "From" + ItemName, DataRow, BaseDetail, out string DefaultFromValue);
        string ToValue = GetValue(User, RunOption, Item, DrawOption, "To" + ItemName, DataRow, BaseDetail, out string DefaultToValue);

        HtmlClass Cls = new HtmlClass("sp-f-range");
        if (Item.Class != null && !Item.Class.IsNullOrEmpty())
        {
            Cls.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
        }
        // The mask follows the same rule as the single picker: the time part is added only for
        // SmallDateTime.
        string Mask = "9999/99/99";
        if (Item.FieldType == FieldType.SmallDateTime)
        {
            Mask += " 99:99";
        }

        using (HtmlTag Grp = new HtmlTag(Item.Id.ToString(), "div"))
        {
            // A row holding two half-width columns, one for each end of the range.
            Grp.Class.Append("sp-r");

            HtmlTag FromDiv = Grp.Add(Item.Id.ToString(), "div");
            FromDiv.Class.Append("sp-c-6");
            // ClassContainer is compiled through ShortCodes and applied to both columns, so either
            // end can be styled without touching the inputs.
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
            {
                FromDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            }
            HtmlTagSingle FromTxt = FromDiv.AddSingle(Item.Id.ToString(), "input", "text");
            FromTxt.Id = "From" + ItemName;
            FromTxt.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, Mask);
            // The ultra text is read once and reused for both inputs, so both ends carry the same
            // client behaviour.
            string UltraData = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
            {
                UltraData = Item.Ultra.ToString();
            }
            FromTxt.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "datepicker,format", false), UltraData, DataRow, BaseDetail);
            FromTxt.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            // data-type is fixed to "date" here, whatever the field type, while the mask above
            // still varies with SmallDateTime.
            FromTxt.AddAttribute("data-type", "date");
            FromTxt.AddAttribute("value", FromValue);
            // calendar-type is written on both inputs in every case, as an empty value when the
            // attribute is absent. The single picker omits it instead.
            string CalType = string.Empty;
            if (Item.CheckAttribute(ItemAttribute._CalendarType))
            {
                CalType = Item.GetAttribute(User, RunOption, ItemAttribute._CalendarType, DataRow, BaseDetail);
            }
            FromTxt.AddAttribute("calendar-type", CalType);

            HtmlTag ToDiv = Grp.Add(Item.Id.ToString(), "div");
            ToDiv.Class.Append("sp-c-6");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
            {
                ToDiv.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            }
            HtmlTagSingle ToTxt = ToDiv.AddSingle(Item.Id.ToString(), "input", "text");
            ToTxt.Id = "To" + ItemName;
            ToTxt.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, Mask);
            ToTxt.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "datepicker,format", false), UltraData, DataRow, BaseDetail);
            ToTxt.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            ToTxt.AddAttribute("data-type", "date");
            ToTxt.AddAttribute("value", ToValue);
            ToTxt.AddAttribute("calendar-type", CalType);
            // Unlike Platform and Board, this uses the DrawAppend overload without a widget class
            // and never adds reset or calendar icons.
            return DrawAppend(User, RunOption, Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    /// <summary>
    /// Like Platform, this draws a masked input, but the widget div holds an embedded DateBoard
    /// component instead of reset and calendar icons.
    /// </summary>
    public ActionResult Board(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string DateValue = GetValue(User, RunOption, Item, DrawOption, ItemName, DataRow, BaseDetail, out string DefaultValue);

        using (HtmlTag Grp = new HtmlTag(Item.Id.ToString(), "div"))
        {
            Grp.Class.Append("sp-" + Name.ToLower());
            HtmlClass Cls = new HtmlClass("sp-f-date");
            if (Item.Class != null && !Item.Class.IsNullOrEmpty())
            {
                Cls.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            string Mask = "9999/99/99";
            if (Item.FieldType == FieldType.SmallDateTime)
            {
                Mask += " 99:99";
            }
            string Type = "date";
            if (Item.FieldType == FieldType.SmallDateTime)
            {
                Type = "datetime";
            }

            string TargetName = Item.GetName(User, RunOption, DataRow, BaseDetail);

            HtmlTagSingle Txt = Grp.AddSingle(Item.Id.ToString(), "input", "text");
            Txt.Id = TargetName;
            Txt.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, Mask);

            string UltraData = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
            {
                UltraData = Item.Ultra.ToString();
            }
            // The "picker,format" roles are passed here, not the "datepicker,format" pair used by
            // the other two layouts.
            Txt.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "picker,format", false), UltraData, DataRow, BaseDetail);

            Txt.AddAttribute("data-type", Type);
            Txt.AddAttribute("data-name", TargetName);
            Txt.AddAttribute("data-default", DefaultValue);
            Txt.AddAttribute("value", DateValue);

            if (Item.CheckAttribute(ItemAttribute._CalendarType))
            {
                Txt.AddAttribute("calendar-type", Item.GetAttribute(User, RunOption, ItemAttribute._CalendarType, DataRow, BaseDetail));
            }

            HtmlTag Widget = Grp.Add(Item.Id.ToString(), "div");
            Widget.Class.Append("sp-widget-items");
            // The board's id is the target name plus "-board", so "Start" gives "Start-board". Its
            // _Target attribute names the input, linking the board to the text box above. The
            // board is rendered with the same draw context and inlined into the widget div.
            using (AdvObjectItem Board = new AdvObjectItem(TargetName + "-board", ComponentType.DateBoard))
            {
                Board.AddAttribute(ItemAttribute._Target, TargetName);
                // The calendar type is copied onto the board as well as the input, so both use the
                // same calendar.
                if (Item.CheckAttribute(ItemAttribute._CalendarType))
                {
                    Board.AddAttribute(ItemAttribute._CalendarType, Item.GetAttribute(User, RunOption, ItemAttribute._CalendarType, DataRow, BaseDetail));
                }
                Widget.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, Board, DrawOption, DataRow, BaseDetail));
            }

            // Child items only decide the wrapping, exactly as in Platform. The board is already
            // inside the widget div whichever branch runs.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                HtmlClass WidgetClass = new HtmlClass();
                WidgetClass.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                {
                    WidgetClass.Append("sp-f-widget");
                }
                return DrawAppend(User, RunOption, Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), WidgetClass, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                Grp.Class.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                {
                    Grp.Class.Append("sp-f-widget");
                }
                return new ActionResult(Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }

    /// <summary>
    /// Detail, list, report-filter, title and footer positions go to the base. Cells yield DBNull.
    /// In every other position the item is drawn, as the editor when it is editable and otherwise
    /// as a compiled date expression.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Detail:
            case DrawPosition.List:
            case DrawPosition.ReportFilter:
            // A grid's head and foot show the column's title and footer, not a date of no row.
            case DrawPosition.Title:
            case DrawPosition.Footer:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Cell:
                return new ActionResult(ResultType.DBNull);
            default:
                {
                    // An item with no visibility rule is always shown. Otherwise CheckVisible
                    // decides, and a hidden item yields Empty().
                    if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        ActionResult Value = new ActionResult(ResultType.DBNull);
                        if (Item.ItemMode == InputMode.Editable)
                        {
                            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                        }
                        else
                        {
                            Value = Item.Value;
                        }
                        // When no explicit value is set, a shortcode is built from the field name.
                        if (Value.Length == 0)
                        {
                            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                            // A field name that already contains "<" or "[" is taken as a
                            // ready-made expression and used unchanged.
                            if (FieldName.Contains("<") || FieldName.Contains('['))
                            {
                                Value = new ActionResult(FieldName);
                            }
                            else
                            {
                                if (IsDateTime(Item.FieldType))
                                {
                                    // Example: a Date field "Created" gives "[date(Created)]". Any
                                    // other date-time field type gives "[date(Created)]
                                    // [time(Created)]". A non-date field gives "[Created]".
                                    if (Item.FieldType == FieldType.Date)
                                    {
                                        Value = new ActionResult("[date(" + FieldName + ")]");
                                    }
                                    else
                                    {
                                        Value = new ActionResult("[date(" + FieldName + ")] [time(" + FieldName + ")]");
                                    }
                                }
                                else
                                {
                                    Value = new ActionResult("[" + FieldName + "]");
                                }
                            }
                        }
                        return ShortCodes.Compile(User, RunOption, Value, DataRow, BaseDetail, 0, false);
                    }
                    return new ActionResult(Empty());
                }
        }
    }

    /// <summary>
    /// Reports reuse DrawList, so report output follows the same position rules.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlDatePickerType DatePickerType = HtmlDatePickerType.Picker;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Unlike Draw, the Type attribute is evaluated here with user and row context. Only
            // Range changes the filter; Picker, Board and unrecognised values all use the normal
            // condition.
            DatePickerType = ToEnum<HtmlDatePickerType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlDatePickerType.Picker);
        }
        if (DatePickerType == HtmlDatePickerType.Range)
        {
            return RangeCondition(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return NormalCondition(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Adds this component's option defaults to the base set, each written as a "name:=value"
    /// template. Location defaults to search, and the calendar and reset options start empty.
    /// </summary>
    public override JsonList Options()
    {
        JsonList Options = ObjectHandler.BaseOptions();
        Options.Add("location", $"location:=search");
        Options.Add("_CalendarType", $"_CalendarType:=");
        Options.Add("_CalendarMode", $"_CalendarMode:=");
        Options.Add("IsShowReset", $"IsShowReset:=");
        Options.Add("ResetTitle", $"ResetTitle:=");
        return Options;
    }

    // IDisposable
    protected override void Dispose(bool disposing)
    {
        // Sets the flag on the first call only; the base Dispose runs on every call.
        if (!disposed)
        {
            disposed = true;
        }
        // Call Dispose in the base class.
        base.Dispose(true);
    }
}
