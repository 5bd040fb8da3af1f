/// <summary>
/// Renders the item as a label element with the sp-f-label class, plus the item's compiled class
/// and style and its value as content. The constructor registers the element's id, name, category,
/// icon, one type and the attributes it supports.
/// </summary>
internal class HtmlLabelError : SystemElement
{
    public HtmlLabelError()
    {
        _Id = (int)SystemElementType.LabelError;
        _Name = SystemElementType.LabelError.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/LabelError.png";
        _Types = new string[] { HtmlLabelErrorType.Platform.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var r = new HtmlTag(Item.Id.ToString(), "label"))
        {
            r.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            r.Class.Append("sp-f-label");
            // Class shortcodes are compiled against the current row and detail only when a class
            // is set, so an item with no class carries just sp-f-label.
            if (!Item.Class.IsNullOrEmpty())
                r.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            r.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);
            // A null value leaves the label with no content.
            if (Item.Value != null)
                r.InnerHtml.Append(Item.Value.ToString());
            // The tag is drawn inside the using block, before it is disposed, and the markup is
            // wrapped in an ActionResult.
            var o = r.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(o);
        }
    }
    public override JsonList Options()
    {
        return null;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
            disposed = true;
        base.Dispose(true);
    }
}
