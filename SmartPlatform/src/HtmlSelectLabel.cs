/*
 * Renders a read-only form label that shows the title matching a field's stored value, looked up
 * in the item's data rows. Draw builds a label tag and fills its text through LookupValue. When
 * the item has ultra data or an action, Draw wraps the label in a link. DrawList and DrawReport
 * use the draw position to choose between the base list rendering, no output, and Draw.
 * LookupValue fills Item.Data on first use, so later renders of the same item reuse those rows.
 */
using System;
using System.Linq;
using System.Web;

public class HtmlSelectLabel : ComponentElement
{
    /// <summary>
    /// Registers the component's id, name, form category, icon and single Normal type, plus the
    /// attribute list that Draw passes to AddAttribute.
    /// </summary>
    public HtmlSelectLabel ()
    {
        _Id = (int)ComponentType.SelectLabel;
        _Name = ComponentType.SelectLabel.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/SelectLabel.png";
        _Types = new string[] { HtmlSelectLabelType.Normal.ToString() };
        _Attributes = new ComponentAttribute[] 
            { 
                ComponentAttribute.Class,ComponentAttribute.Style,
                ComponentAttribute.Readonly, ComponentAttribute.Disable
            };
        // Draw passes this to AddAttribute together with Attributes as the name of the read-only
        // attribute.
        _ReadOnlyAttribute = "disabled";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item,
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        using (HtmlTag Labels = new HtmlTag(Item.Id.ToString(), "label"))
        {
            // The label id and its data-name both come from the resolved item name, not from the
            // numeric Item.Id.
            Labels.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Labels.Class.Append("sp-f-label");
            if (!Item.Class.IsNullOrEmpty())
                Labels.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, 
                    BaseDetail));
            Labels.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            Labels.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, 
                _ReadOnlyAttribute, false);
            Labels.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
            string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
            Labels.InnerHtml.Append(LookupValue(User, RunOption, DrawOption, Item, Value, 
                DataRow, BaseDetail));
            // The link is added when HasUltra is true or when Action is non-null and non-empty.
            // The finished label HTML becomes the anchor's inner HTML, so the anchor is the outer
            // element that gets returned.
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty())) {
                using (HtmlTagA HtmlTagA = new HtmlTagA(RunOption, Item, Item.Id.ToString(),
                        Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    HtmlTagA.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink)) {
                        HtmlTagA.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }
                    if (Item.Title != null)
                        HtmlTagA.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, 
                            BaseDetail);
                    HtmlTagA.InnerHtml.Append(Labels.Draw(User, RunOption, DrawOption, DataRow, 
                        BaseDetail));
                    return (new ActionResult(HtmlTagA.Draw(User, RunOption, DrawOption, DataRow, 
                        BaseDetail)));
                }
            }
            else {
                return (new ActionResult(Labels.Draw(User, RunOption, DrawOption, DataRow,
                    BaseDetail)));
            }
        }
    }

    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, 
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Bottom, Top and FixTop go to the base list rendering. NoneBottom yields a success result
        // with no HTML, and every other position draws the label inline.
        switch (DrawOption.Position)
        {
            case DrawPosition.Bottom:
            case DrawPosition.Top:
            case DrawPosition.FixTop:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.NoneBottom:
                return new ActionResult(ResultType.Success);
            default:
                return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }

    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, 
        ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Reports follow the same position rules as lists.
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Returns the title of the first data row whose value column, compared as a string, equals
    /// Value. For example, Value "2" against rows (1, "A") and (2, "B") gives "B". A matching row
    /// with no title gives the ErrorFindItem message, and no match gives an empty string.
    /// </summary>
    private string LookupValue(AdvUser User, RunOption RunOption, DrawOption DrawOption,
        ObjectItem Item, string Value, AdvDataRow DataRow, JsonList BaseDetail) {
        if (Item.Data == null)
            Item.Data = Item.GetData(User, RunOption, DataRow, BaseDetail);
        // Column names default to Title and Value, and the Title and Value item attributes can
        // replace them.
        string FieldTitle = "Title";
        string FieldValue = "Value";
        if (Item.CheckAttribute(ItemAttribute.Value))
            FieldValue = Item.GetAttribute(ItemAttribute.Value);
        if (Item.CheckAttribute(ItemAttribute.Title))
            FieldTitle = Item.GetAttribute(ItemAttribute.Title);
        foreach (AdvDataRow Row in Item.Data) {
            // The comparison is ordinal and case-sensitive, and rows whose value column is null
            // are skipped.
            if (Row[FieldValue] != null && Row[FieldValue].ToString() == Value) {
                if(Row[FieldTitle] != null)
                    return Row[FieldTitle].ToString();
                else 
                    return User.Message(Messages.ErrorFindItem);
            }
        }
        return string.Empty;
    }

    public override JsonList Options() {
        return ObjectHandler.BaseOptions();
    }

    protected override void Dispose(bool disposing) {
        if (!disposed) {
            // Note disposing has been done.
            disposed = true;
        }
        // Call base class implementation.
        base.Dispose(true);
    }
}
