/// <summary>
/// Renders label and value lines inside a property element. When the item has data, one line is
/// built as a temporary tree of Division items, a line holding a label and a value, filled from the
/// item's Title and Value attributes and rendered through the base Compile. Otherwise each child
/// item becomes one line built directly from div tags. With neither data nor children, the property
/// element is emitted empty.
/// </summary>
public class HtmlPropertySheet : SystemElement
{
    public HtmlPropertySheet()
    {
        _Id = (int)SystemElementType.PropertySheet;
        _Name = SystemElementType.PropertySheet.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Property.png";
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var o = new HtmlTag(Item.Id.ToString(), "property"))
        {
            o.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            o.Class.Append("sp-property");
            if (Item.HasData())
            {
                using (var p = new AdvObjectItems())
                {
                    // The temporary item tree lives only for this compile and is disposed right
                    // after its markup is appended.
                    var x = p.Add(Item.Id.ToString(), ComponentType.Division);
                    x.Class.Append("sp-property-line");
                    x.Items = new AdvObjectItems();
                    // All three divisions are given the NoContainer type, the same as the outer
                    // line division.
                    x.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    var f = x.Items.Add(Item.Id.ToString(), ComponentType.Division);
                    f.Class.Append("sp-property-label");
                    // Title and Value are read with the single-argument GetAttribute overload,
                    // unlike the context-taking overload used for attributes elsewhere in these
                    // elements.
                    f.Value = new ActionResult(Item.GetAttribute(ItemAttribute.Title));
                    f.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    var e = x.Items.Add(Item.Id.ToString(), ComponentType.Division);
                    e.Class.Append("sp-property-value");
                    e.Value = new ActionResult(Item.GetAttribute(ItemAttribute.Value));
                    e.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    o.InnerHtml.Append(Compile(User, RunOption, Item, p, null, string.Empty, DrawOption, DataRow, BaseDetail));
                }
            }
            else if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (var t in Item.GetItems())
                {
                    var q = o.Add(Item.Id.ToString(), "div");
                    q.Class.Append("sp-property-line");
                    var u = q.Add(Item.Id.ToString(), "div");
                    u.Class.Append("sp-property-label");
                    // Each child's label is its own compiled title.
                    u.InnerHtml.Append(t.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    var a = q.Add(Item.Id.ToString(), "div");
                    a.Class.Append("sp-property-value");
                    // Children with InputMode.None go through ElementCompiler.Compile and all
                    // others through ParserObject. Either result fills the value cell.
                    if (t.ItemMode == InputMode.None)
                        a.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, t, DrawOption, DataRow, BaseDetail));
                    else
                        a.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, t, DrawOption, DataRow, BaseDetail));
                }
            }
            var i = o.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(i);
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
