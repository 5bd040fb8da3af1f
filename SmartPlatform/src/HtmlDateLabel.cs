/*
 * Renders a field's date value as read-only text in an element named after the chosen mode,
 * "datetime" or "date". Draw reads the value through GetValue, adds the label class, the item's
 * class and style, the read-only attribute set and data-* attributes, and may wrap the label in a
 * link; the markup then goes through DrawAppend. DrawList sends Excel, Word and Pdf output to the
 * base rendering, gives the export-options pass an empty Ok result, and otherwise calls Draw for
 * editable items or compiles a shortcode expression for the field. DrawReport routes through
 * DrawList.
 */
using System;
using System.Data;

/// <summary>
/// Read-only date label, optionally wrapped in a link, that renders the field's value as text.
/// </summary>
public class HtmlDateLabel : HtmlDateBase {
    /// <summary>
    /// Registers the component's identity: its id and name come from ComponentType.DateLabel, and
    /// it sits in the form category.
    /// </summary>
    public HtmlDateLabel() {
        _Id = (int)ComponentType.DateLabel;
        _Name = ComponentType.DateLabel.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/DateLabel.png";
        // These two names are the values that Draw's Type attribute is parsed against; any other
        // value falls back to DateTime.
        _Types = new string[] { HtmlDateLabelType.DateTime.ToString(), HtmlDateLabelType.Date.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string DefaultValue;
        string Value = GetValue(User, RunOption, Item, DrawOption, FieldName, DataRow, BaseDetail, out DefaultValue);

        // A missing or unparsable Type falls back to DateTime. The lower-cased mode name is used
        // both as the element's tag name and as its data-type.
        HtmlDateLabelType Mode = HtmlDateLabelType.DateTime;
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            Mode = Code.ToEnum(Item.GetAttribute(ItemAttribute.Type), HtmlDateLabelType.DateTime);
        }

        // A hidden item renders nothing rather than an empty tag.
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail)) {
            HtmlTag Tag = new HtmlTag(Item.Id.ToString(), Mode.ToString().ToLower(), "");

            try {
                // The id comes from the same GetName call with the same arguments that produced
                // FieldName.
                Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);

                Tag.Class.Append("sp-f-label");
                if (!Item.Class.IsNullOrEmpty()) {
                    Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }

                Tag.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);

                Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute, false);

                Tag.AddAttribute("data-name", FieldName);
                Tag.AddAttribute("data-type", Mode.ToString().ToLower());
                // The item's tab index goes out as data-order next to the data-name and data-type
                // attributes.
                Tag.AddAttribute("data-order", Item.ItemTabIndex.ToString());

                // The value is HTML-encoded before it is written, so markup stored in the field
                // shows up as text.
                Tag.InnerHtml.Append(System.Net.WebUtility.HtmlEncode(Value));

                // The link wrapper is added when the item has an ultra action or a non-empty
                // Action. The label's HTML is drawn into the link before the link itself is drawn.
                if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty())) {
                    using (HtmlTagA LinkTag = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail))) {
                        LinkTag.Class.Append("sp-link");
                        if (Item.CheckAttribute(ItemAttribute.ClassLink)) {
                            LinkTag.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                        }
                        LinkTag.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                        LinkTag.InnerHtml.Append(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

                        // DrawAppend receives the link's markup, so any content it appends comes
                        // after the whole link, not inside it.
                        return DrawAppend(User, RunOption, LinkTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
                    }
                } else {
                    return DrawAppend(User, RunOption, Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
                }
            } finally {
                // This finally block runs after either return expression has been evaluated, so
                // the label is fully drawn before it is disposed, on the link path and the plain
                // path alike.
                if (Tag != null) {
                    Tag.Dispose();
                }
            }
        } else {
            return new ActionResult(ResultType.Ok);
        }
    }

    /// <summary>
    /// Export positions get the base rendering, and the ExportOptions pass yields an empty Ok
    /// result, so a visible label adds nothing to that pass.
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
                if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail)) {
                    if (Item.ItemMode == InputMode.Editable) {
                        return this.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                    } else {
                        // Same fallback chain as the date board, except that no per-item calendar
                        // argument is added to the date shortcode.
                        ActionResult What = What = Item.Value;
                        if (What.Length == 0) {
                            string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                            if (FieldName.Contains("<") || FieldName.Contains('[')) {
                                What = new ActionResult(FieldName);
                            } else if (Code.IsDateTime(Item.FieldType)) {
                                // For example, a field "CreatedAt" of type Date becomes
                                // "[date(CreatedAt)]", a date-time field also gets "
                                // [time(CreatedAt)]", and a non-date field "Title" becomes
                                // "[Title]".
                                if (Item.FieldType == FieldType.Date) {
                                    What = new ActionResult("[date(" + FieldName + ")]");
                                } else {
                                    What = new ActionResult("[date(" + FieldName + ")] [time(" + FieldName + ")]");
                                }
                            } else {
                                What = new ActionResult("[" + FieldName + "]");
                            }
                        }

                        // This overload takes the ActionResult itself and its result is returned
                        // directly, whereas the date board compiles a string and wraps it in a new
                        // ActionResult.
                        return ShortCodes.Compile(User, RunOption, What, DataRow, BaseDetail, 0, false);
                    }
                } else {
                    // A hidden item here yields the content of Code.Empty(), while Draw returns a
                    // bare Ok result for the same case.
                    return new ActionResult(Code.Empty());
                }
        }
    }

    /// <summary>
    /// Reports follow the same position routing as lists, including the export cases.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        return this.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// This component exposes no designer options.
    /// </summary>
    public override JsonList Options() {
        // Unlike the date board, the base options from ObjectHandler are not included either.
        return new JsonArray();
    }

    /// <summary>
    /// Sets the disposed flag on the first call only and then always passes true to the base
    /// disposal.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if(!disposed) {
            disposed = true;
        }

        base.Dispose(true);
    }
}
