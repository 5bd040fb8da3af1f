/*
 * Renders a time selector as hour and minute dropdowns, plus a seconds dropdown when HasSecond is
 * set, inside a group marked with the "timeboard" ultra role. The group is bound either to its own
 * hidden input or, through _Target, to another element. Draw first normalises the stored value to
 * HH:mm or HH:mm:ss, which the dropdowns use as their preselection. DrawList builds a time
 * shortcode, compiled only when the item asks for it. Condition turns the value into a quoted
 * comparison on the field, casting Time fields to time.
 */
using System;
using static Code;

public class HtmlTimeBoard : ComponentElement
{
    public HtmlTimeBoard()
    {
        _Id = (int)ComponentType.TimeBoard;
        _Name = ComponentType.TimeBoard.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/TimeBoard.png";
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // TimeValue stays raw for data-default. ActualValue becomes the normalised text used for
        // the input value and the dropdown preselection.
        string TimeValue = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

        string ActualValue = TimeValue;

        if (IsDateOrTime(Item.FieldType) && !string.IsNullOrEmpty(ActualValue))
        {
            DateTime Dt;
            // Strings longer than eight characters are parsed as a full date-time in the solar
            // calendar. Shorter ones, such as "14:05:30", are parsed as a time only. Either
            // failure falls back to DateTime.MinValue, which yields "00:00".
            if (ActualValue.Length > 8)
            {
                if (!AdvDate.TryParse(User, RunOption, CalendarType.SolarCalendar, ActualValue, out Dt))
                {
                    Dt = DateTime.MinValue;
                }
            }
            else if (!AdvDate.TryParseTime(ActualValue, out Dt))
            {
                Dt = DateTime.MinValue;
            }
            // Example: a parsed time of 9:05:07 becomes "09:05", or "09:05:07" when HasSecond is
            // set.
            ActualValue = Dt.Hour.ToString("00") + ":" + Dt.Minute.ToString("00");
            if (Item.CheckAttribute(ItemAttribute.HasSecond))
            {
                ActualValue += ":" + Dt.Second.ToString("00");
            }
        }
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // The client target defaults to the item's own name. _Target points the board at another
        // element instead.
        string TargetName = ItemName;
        if (Item.CheckAttribute(ItemAttribute._Target))
        {
            TargetName = Item.GetAttribute(ItemAttribute._Target);
        }

        using (HtmlTag Grp = new HtmlTag(Item.Id.ToString(), "div"))
        {
            Grp.Class.Append("sp-f-group");
            Grp.AddAttribute("ultra-role", "timeboard");
            Grp.AddAttribute("ultra-target", TargetName);

            // The hidden input exists only when no external target is given. With _Target set, the
            // selection is written to that element, so no own input is needed.
            if (!Item.CheckAttribute(ItemAttribute._Target))
            {
                HtmlTagSingle Text = Grp.AddSingle(Item.Id.ToString(), "input", "hidden");
                Text.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                Text.AddAttribute("data-name", ItemName);
                Text.AddAttribute("data-default", TimeValue);
                Text.AddAttribute("value", ActualValue);
            }

            HtmlTag Grd = Grp.Add(Item.Id.ToString(), "div");
            Grd.Class.Append("sp-r sp-ltr");
            HtmlTag C1 = Grd.Add(Item.Id.ToString(), "div");
            C1.Class.Append("sp-c-4");
            HtmlTag Select = C1.Add(Item.Id.ToString(), "select");
            Select.AddAttribute("ultra-data", "hour");
            // The substring positions assume the normalised "HH:mm:ss" layout: hour at 0, minute
            // at 3, second at 6. The length guards skip preselection when the value is shorter,
            // for example a raw value left unnormalised because the field type is neither date nor
            // time.
            if (ActualValue.Length >= 2)
            {
                Select.AddAttribute("ultra-select", ActualValue.Substring(0, 2));
            }
            // Hour options run from 00 to 23. Values and labels are both two-digit, so they match
            // the preselected text.
            for (int i = 0; i < 24; i++)
            {
                Select.InnerHtml.Append("<option value=\"" + i.ToString("00") + "\">" + i.ToString("00") + "</option>");
            }
            HtmlTag C2 = Grd.Add(Item.Id.ToString(), "div");
            C2.Class.Append("sp-c-4");
            Select = C2.Add(Item.Id.ToString(), "select");
            Select.AddAttribute("ultra-data", "minute");
            if (ActualValue.Length >= 5)
            {
                Select.AddAttribute("ultra-select", ActualValue.Substring(3, 2));
            }
            for (int i = 0; i < 60; i++)
            {
                Select.InnerHtml.Append("<option value=\"" + i.ToString("00") + "\">" + i.ToString("00") + "</option>");
            }
            HtmlTag C3 = Grd.Add(Item.Id.ToString(), "div");
            C3.Class.Append("sp-c-4");
            // The third column is always added to keep the grid in thirds; it holds a seconds
            // dropdown only when HasSecond is set.
            if (Item.CheckAttribute(ItemAttribute.HasSecond))
            {
                Select = C3.Add(Item.Id.ToString(), "select");
                Select.AddAttribute("ultra-data", "second");
                if (ActualValue.Length >= 8)
                {
                    Select.AddAttribute("ultra-select", ActualValue.Substring(6, 2));
                }
                for (int i = 0; i < 60; i++)
                {
                    Select.InnerHtml.Append("<option value=\"" + i.ToString("00") + "\">" + i.ToString("00") + "</option>");
                }
            }
            return DrawAppend(User, RunOption, Grp.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only the detail, list and report-filter positions go to the base. Title and footer
        // positions fall through to the default branch, unlike in the date picker.
        switch (DrawOption.Position)
        {
            case DrawPosition.Detail:
            case DrawPosition.List:
            case DrawPosition.ReportFilter:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Cell:
                return new ActionResult(ResultType.DBNull);
            default:
                {
                    if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        if (Item.ItemMode == InputMode.Editable)
                        {
                            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                        }
                        string Value = Item.Value.ToString();
                        if (string.IsNullOrEmpty(Value))
                        {
                            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                            if (FieldName.Contains("<") || FieldName.Contains('['))
                            {
                                Value = FieldName;
                            }
                            else
                            {
                                // Date or time fields render through "[time(Field)]"; other fields
                                // through "[Field]".
                                if (IsDateOrTime(Item.FieldType))
                                {
                                    Value = "[time(" + FieldName + ")]";
                                }
                                else
                                {
                                    Value = "[" + FieldName + "]";
                                }
                            }
                        }
                        // Without ItemIsCompiled, the shortcode text such as "[time(StartAt)]" is
                        // returned literally, not evaluated.
                        if (Item.ItemIsCompiled)
                        {
                            return new ActionResult(ShortCodes.Compile(User, RunOption, Value, DataRow, BaseDetail));
                        }
                        return new ActionResult(Value);
                    }
                    return new ActionResult(Empty());
                }
        }
    }

    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        string Field = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
        // Time fields are cast to time so the comparison works on the time of day.
        if (Item.FieldType == FieldType.Time)
        {
            Field = "cast(" + Field + " as time)";
        }
        // The Condition attribute replaces the default "=" operator. It is inserted as given
        // between the field and the quoted value.
        string Operator = "=";
        if (Item.CheckAttribute(ItemAttribute.Condition))
        {
            Operator = Item.GetAttribute(ItemAttribute.Condition);
        }

        if (IsDateOrTime(Item.FieldType))
        {
            // Date and time values are reparsed and reformatted as HH:mm:ss in the user's zone and
            // calendar. A value that does not parse becomes empty, and so adds no filter.
            if (DateTime.TryParse(Value, out DateTime Dt))
            {
                Value = AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), Dt, "HH:mm:ss");
            }
            else
            {
                Value = string.Empty;
            }
        }

        if (!string.IsNullOrEmpty(Value))
        {
            // The result takes the form (Field Operator 'value'). It is paired with an
            // ItemName=value key, a readable title built from the item title and the operator's
            // label, and the "and" joiner.
            string Condition = "(" + Field + Operator + Quote(Value, "'") + ")";
            string Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new AdvObjectCondition(Item, Condition, ItemName + "=" + Value, Title + " " + Code.ConditionTitle(User, Operator) + " " + Value, Value, "and");
        }
        return null;
    }

    /// <summary>
    /// Adds defaults for the empty option, its title and value, the search location and HasSecond
    /// to the base set of options.
    /// </summary>
    public override JsonList Options()
    {
        JsonList Options = ObjectHandler.BaseOptions();
        Options.Add("EmptyOption", $"EmptyOption:=;");
        Options.Add("EmptyTitle", $"EmptyTitle:=;");
        Options.Add("EmptyValue", $"EmptyValue:=;");
        Options.Add("location", $"location:=search");
        Options.Add("HasSecond", $"HasSecond:=");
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
