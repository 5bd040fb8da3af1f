/*
 * Renders a time input element in one of three layouts and builds its list output and search
 * condition. Draw first rewrites a date or time value as HH:mm, or HH:mm:ss. It then reads the
 * Type attribute and hands both the raw and the formatted value to Platform, Range or Board.
 * Platform draws one masked input, adding a reset icon item when allowed. Range draws From and To
 * inputs side by side, and Board draws an input paired with a TimeBoard object. DrawList and
 * DrawReport produce grid or report text, and Condition turns the value into a SQL where clause
 * compared on the time only.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;

public class HtmlTimePicker : ComponentElement
{
    /// <summary>
    /// Registers the element as TimePicker in the Form category. It offers the Picker, Range and
    /// Board types and eleven attributes, including MinValue and MaxValue.
    /// </summary>
    public HtmlTimePicker()
    {
        _Id = (int)ComponentType.TimePicker;
        _Name = ComponentType.TimePicker.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/TimePicker.png";
        _Types = new string[] { HtmlTimePickerType.Picker.ToString(), HtmlTimePickerType.Range.ToString(), HtmlTimePickerType.Board.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required
            , ComponentAttribute.Autocomplete, ComponentAttribute.Placeholder, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex
            , ComponentAttribute.MinValue, ComponentAttribute.MaxValue };
    }
    #region Public Override
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // _V keeps the raw value, which is later written to data-default, while Value is rewritten
        // below for display.
        string _V = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Value = _V;

        if (Code.IsDateOrTime(Item.FieldType) && !String.IsNullOrEmpty(Value))
        {
            DateTime _ShowTime;
            // Values longer than eight characters, such as ones that also carry a date, are parsed
            // as full Gregorian dates, and shorter ones such as 14:30:05 are parsed as times. A
            // failed parse leaves DateTime.MinValue, which shows as 00:00.
            if (Value.Length > 8)
            {
                if (!AdvDate.TryParse(User, RunOption, CalendarType.Gregorian, Value, out _ShowTime))
                    _ShowTime = DateTime.MinValue;
            }
            else
            {
                if (!AdvDate.TryParseTime(Value, out _ShowTime))
                    _ShowTime = DateTime.MinValue;
            }
            // Example: 9:05:07 becomes 09:05, or 09:05:07 when HasSecond is set. Non-date field
            // types keep their value unchanged.
            Value = _ShowTime.Hour.ToString("00") + ":" + _ShowTime.Minute.ToString("00");
            if (Item.CheckAttribute(ItemAttribute.HasSecond))
                Value += ":" + _ShowTime.Second.ToString("00");
        }

        // Picker is both the starting layout and the fallback passed to ToEnum. The choice comes
        // from the Type attribute, not from Item.Type.
        HtmlTimePickerType HtmlTimePickerType = HtmlTimePickerType.Picker;
        if (Item.CheckAttribute(ItemAttribute.Type))
            HtmlTimePickerType = Code.ToEnum<HtmlTimePickerType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTimePickerType.Picker);
        switch (HtmlTimePickerType)
        {
            case HtmlTimePickerType.Range: return Range(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _V, Value);
            case HtmlTimePickerType.Board: return Board(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _V, Value);
            default: return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _V, Value);
        }
    }
    #endregion
    #region Private
    /// <summary>
    /// Draws a single masked input inside a div, together with a widget div. When the reset rules
    /// allow it, this also gives the item a Reset icon item, so whether DrawAppend or a plain
    /// ActionResult is returned depends on the item's items after that step.
    /// </summary>
    private ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string BaseValue, string Value)
    {
        // The mask grows to 99:99:99 when seconds are shown, matching the HH:mm:ss display from
        // Draw.
        string _Mask = "99:99";
        if (Item.CheckAttribute(ItemAttribute.HasSecond))
            _Mask += ":99";

        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div"))
        {
            Tag.Class.Append("sp-" + Name.ToLower());
            if (DrawOption.Type == DrawType.Form)
                Tag.Class.Append("sp-f-time");
            if (!Item.Class.IsNullOrEmpty())
                Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

            // A read-only item gets an empty role, so the picker and format roles are not attached
            // to its input.
            string Role = "timepicker,format";
            if (Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
                Role = "";
            string _Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            HtmlTagSingle _Text = Tag.AddSingle(Item.Id.ToString(), "input", "text");
            _Text.Id = _Name;
            _Text.Class.Append("sp-f-time");

            string _Ultra = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
                _Ultra = Item.Ultra.ToString();
            _Text.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Role, false), _Ultra, DataRow, BaseDetail);
            _Text.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, _Mask);

            _Text.AddAttribute("data-name", _Name);
            _Text.AddAttribute("data-default", BaseValue);
            // data-default holds the raw value, while value holds the formatted HH:mm text built
            // in Draw.
            _Text.AddAttribute("value", Value);

            if (Item.CheckAttribute(ItemAttribute._TimeMode))
                _Text.AddAttribute("time-mode", Item.GetAttribute(User, RunOption, ItemAttribute._TimeMode, DataRow, BaseDetail));

            HtmlTag _Widget = Tag.Add(Item.Id.ToString(), "div");
            _Widget.Class.Append("sp-widget-items");

            // The reset icon is on by default, and an IsShowReset attribute can switch it off
            // through CheckBoolean.
            bool _ShowReset = true;
            if (Item.CheckAttribute(ItemAttribute.IsShowReset))
                _ShowReset = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowReset));

            // The reset is only added while the item has no items yet, so redrawing the same item
            // does not add a second reset. Disabled and read-only items get none. SetItems changes
            // the item itself, so the next check sees a non-null collection.
            if (_ShowReset && Item.GetItems() == null && !Item.ItemIsDisabled && !Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                Item.SetItems(new AdvObjectItems());
                using (AdvObjectItem _R = new AdvObjectItem("Reset", ComponentType.Icon))
                {
                    string _Title = User.Title(Titles.Reset);
                    // A ResetTitle attribute replaces the user's Reset title, both as the visible
                    // title and as the item's value.
                    if (!String.IsNullOrEmpty(Item.GetAttribute(ItemAttribute.ResetTitle)))
                        _Title = Item.GetAttribute(ItemAttribute.ResetTitle);

                    _R.Title = new AdvObjectPart(_Title);
                    _R.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/black/clear.png"));
                    _R.Value = new ActionResult(_Title);
                    _R.Class.Append("sp-icon-clear");
                    // The click clears the input by its name, the same string used as the input's
                    // id and data-name.
                    _R.Ultra = new HtmlUltra("click(clear('" + _Name + "'));");
                    Item.GetItems().Add(_R);
                }
            }

            // With items present, the wrapper's widget classes go to DrawAppend. Without items,
            // the same classes go on the tag itself and DrawAppend is skipped.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                HtmlClass WidgetClass = new HtmlClass();
                WidgetClass.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                    WidgetClass.Append("sp-f-widget");
                return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), WidgetClass, Item, DrawOption, DataRow, BaseDetail);
            }

            Tag.Class.Append("sp-widget");
            if (DrawOption.Type == DrawType.Form)
                Tag.Class.Append("sp-f-widget");
            return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Draws two masked inputs in an sp-r row of two sp-c-6 cells, with ids prefixed From and To.
    /// Their values come from run variables, not from the value built in Draw.
    /// </summary>
    private ActionResult Range(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string BaseValue, string Value)
    {
        string _Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string _FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);

        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div"))
        {
            string _Mask = "99:99";
            if (Item.CheckAttribute(ItemAttribute.HasSecond))
                _Mask += ":99";

            // Example: for field StartTime, the variable looked up is FromStartTime. An empty
            // result falls back to the FromValue attribute. Compiling happens after the fallback,
            // so an attribute value may hold short codes too.
            string _FromValue = RunOption.SelectVariable("From" + _FieldName, DataRow, BaseDetail, Item.Value.ToString(), Item.ItemDefault);
            if (string.IsNullOrEmpty(_FromValue))
                _FromValue = Item.GetAttribute(ItemAttribute.FromValue);
            _FromValue = ShortCodes.Compile(User, RunOption, _FromValue, DataRow, BaseDetail);

            // The same lookup as the From value, using the To prefix and the ToValue attribute.
            string _ToValue = RunOption.SelectVariable("To" + _FieldName, DataRow, BaseDetail, Item.Value.ToString(), Item.ItemDefault);
            if (string.IsNullOrEmpty(_ToValue))
                _ToValue = Item.GetAttribute(ItemAttribute.ToValue);
            _ToValue = ShortCodes.Compile(User, RunOption, _ToValue, DataRow, BaseDetail);

            Tag.Class.Append("sp-r");
            HtmlTag Cell1 = Tag.Add(Item.Id.ToString(), "div");
            Cell1.Class.Append("sp-c-6");
            // Each cell gets the compiled ClassContainer classes separately, so both halves are
            // styled alike.
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                Cell1.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            HtmlTagSingle _From = Cell1.AddSingle(Item.Id.ToString(), "input", "text");
            _From.Id = "From" + _Name;
            _From.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, _Mask);
            string _Ultra = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
                _Ultra = Item.Ultra.ToString();
            // The ultra text and role are built the same way for both inputs, so From and To
            // behave alike. The role here is always timepicker,format.
            _From.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "timepicker,format", false), _Ultra, DataRow, BaseDetail);
            _From.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            _From.AddAttribute("data-type", "time");
            _From.AddAttribute("value", _FromValue);

            HtmlTag Cell2 = Tag.Add(Item.Id.ToString(), "div");
            Cell2.Class.Append("sp-c-6");
            if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                Cell2.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
            HtmlTagSingle _To = Cell2.AddSingle(Item.Id.ToString(), "input", "text");
            _To.Id = "To" + _Name;
            _To.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, _Mask);
            _To.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "timepicker,format", false), _Ultra, DataRow, BaseDetail);
            _To.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            _To.AddAttribute("data-type", "time");
            _To.AddAttribute("value", _ToValue);
            return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Draws one masked input plus a TimeBoard object placed in the widget div. The input uses the
    /// picker,format role instead of timepicker,format. Item.Class goes on the input, not on the
    /// wrapper.
    /// </summary>
    private ActionResult Board(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string BaseValue, string Value)
    {
        string _Mask = "99:99";
        if (Item.CheckAttribute(ItemAttribute.HasSecond))
            _Mask += ":99";

        string _Name = Item.GetName(User, RunOption, DataRow, BaseDetail);

        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "div"))
        {
            HtmlTagSingle _Text = Tag.AddSingle(Item.Id.ToString(), "input", "text");
            _Text.Id = _Name;
            _Text.Class.Append("sp-f-time");
            if (!Item.Class.IsNullOrEmpty())
                _Text.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            _Text.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false, _Mask);

            string _Ultra = string.Empty;
            if (Item.Ultra != null && !Item.Ultra.IsNullOrEmpty())
                _Ultra = Item.Ultra.ToString();
            _Text.Ultra = ActionEditor(User, RunOption, Item, UltraRole(User, RunOption, Item, DrawOption, DataRow, BaseDetail, "picker,format", false), _Ultra, DataRow, BaseDetail);

            _Text.AddAttribute("data-type", "time");
            _Text.AddAttribute("data-name", _Name);
            _Text.AddAttribute("data-default", BaseValue);
            _Text.AddAttribute("value", Value);

            HtmlTag _Widget = Tag.Add(Item.Id.ToString(), "div");
            _Widget.Class.Append("sp-widget-items");
            // The board is named after the input plus -board, and its _Target attribute holds the
            // input's name. ElementCompiler.ParserObject renders it straight into the widget div.
            using (AdvObjectItem _Board = new AdvObjectItem(_Name + "-board", ComponentType.TimeBoard))
            {
                _Board.AddAttribute(ItemAttribute._Target, _Name);
                _Widget.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, _Board, DrawOption, DataRow, BaseDetail));
            }

            // No reset is added in this layout, so the DrawAppend path is taken only when the item
            // already has items.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                HtmlClass WidgetClass = new HtmlClass();
                WidgetClass.Append("sp-widget");
                if (DrawOption.Type == DrawType.Form)
                    WidgetClass.Append("sp-f-widget");
                return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), WidgetClass, Item, DrawOption, DataRow, BaseDetail);
            }

            Tag.Class.Append("sp-widget");
            if (DrawOption.Type == DrawType.Form)
                Tag.Class.Append("sp-f-widget");
            return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    #endregion
    #region List
    /// <summary>
    /// Cells, editors, Excel output and column titles and footers use the base list drawing. Group
    /// rows are ignored. Every other position renders the item's value or a short code built from
    /// its field name.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Cell:
            case DrawPosition.Editor:
            case DrawPosition.Excel:
            // A grid's head and foot show the column's title and footer, not a time of no row.
            case DrawPosition.Title:
            case DrawPosition.Footer:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Group:
                return new ActionResult(ResultType.Ignore);
            default:
                // An item with no visibility rule counts as visible. One whose rule fails renders
                // Code.Empty().
                if (String.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    string _Value = Item.Value.ToString();
                    if (String.IsNullOrEmpty(_Value))
                    {
                        string _FN = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                        // A field name that already holds markup or a short code, with a < or a [,
                        // is used as it is. Otherwise it is wrapped: a date or time field StartAt
                        // becomes [time(StartAt)], and a plain field Note becomes [Note].
                        if (_FN.Contains("<") || _FN.Contains('['))
                            _Value = _FN;
                        else
                        {
                            if (Code.IsDateOrTime(Item.FieldType))
                                _Value = "[time(" + _FN + ")]";
                            else
                                _Value = "[" + _FN + "]";
                        }
                    }
                    // The text is run through ShortCodes only when the item is marked compiled.
                    // Otherwise the short code is returned unexpanded.
                    if (Item.ItemIsCompiled)
                        return new ActionResult(ShortCodes.Compile(User, RunOption, _Value, DataRow, BaseDetail));
                    return new ActionResult(_Value);
                }
                return new ActionResult(Code.Empty());
        }
    }
    /// <summary>
    /// Reports use the list rendering, with the same position rules.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    #endregion
    #region Condition
    /// <summary>
    /// Builds a filter from the item's value. It returns null when the value is empty or is a date
    /// or time that does not parse, so no condition is added in that case.
    /// </summary>
    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string _Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string _Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string _SqlFieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
        // A SmallDateTime column is cast to time so that only the time of day is compared.
        // Example: the field becomes cast(F as time).
        if (Item.FieldType == FieldType.SmallDateTime)
            _SqlFieldName = "cast(" + _SqlFieldName + " as time)";
        // The comparison operator defaults to equality and can be replaced by the Condition
        // attribute.
        string _Compare = "=";
        if (Item.CheckAttribute(ItemAttribute.Condition))
            _Compare = Item.GetAttribute(ItemAttribute.Condition);

        if (Code.IsDateOrTime(Item.FieldType))
        {
            DateTime _DateTime;
            // Example: a value of 9:05 is parsed and formatted as HH:mm:ss through the user's zone
            // and calendar type. A value that does not parse becomes empty, which drops the
            // condition.
            if (DateTime.TryParse(_Value, out _DateTime))
                _Value = AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), _DateTime, "HH:mm:ss");
            else
                _Value = "";
        }
        if (!string.IsNullOrEmpty(_Value))
        {
            // The value is wrapped by Code.Quote with a single quote. The condition also carries a
            // name=value pair, a readable title of item title, operator title and value, the bare
            // value and the and joiner.
            string _Where = "(" + _SqlFieldName + _Compare + Code.Quote(_Value, "'") + ")";
            string _Text = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new AdvObjectCondition(Item, _Where, _Name + "=" + _Value, _Text + " " + Code.ConditionTitle(User, _Compare) + " " + _Value, _Value, "and");
        }
        return null;
    }
    #endregion
    #region Option
    /// <summary>
    /// The time picker has no extra settings, so an empty array is returned instead of null.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }
    #endregion
    #region Dispose...
    /// <summary>
    /// Sets the disposed flag on the first call only, then calls base.Dispose with true on every
    /// call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }// end Dispose()
    #endregion
}
