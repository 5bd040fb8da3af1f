/// <summary>
/// Renders a sidebar as a ul, draws it to markup, and then passes that markup through an Ultra
/// compile. When the item has data, the ul holds a SECTION/DATA block with a single li template
/// whose square-bracket placeholders are left for Ultra to resolve against the item's data. Without
/// data, the plain list is compiled with null data.
/// </summary>
public class HtmlSidebar : SystemElement
{
    public HtmlSidebar()
    {
        _Id = (int)SystemElementType.Sidebar;
        _Name = SystemElementType.Sidebar.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Sidebar.png";
        _Types = new string[] { HtmlSidebarType.Platform.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var r = new HtmlTag(Item.Id.ToString(), "ul"))
        {
            r.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            r.Class.Append("sp-sidebar");
            if (Item.HasData())
            {
                // The opening markers are added as text before the li template, and the closing
                // markers are appended to the inner HTML after it, so the template sits between
                // them.
                r.AddText("[SECTION][DATA]");
                var o = r.Add(Item.Id.ToString(), "li");
                o.Class.Append("[MenuClass]");
                // The ultra and title attributes carry placeholders, not values. They are filled
                // only when Ultra compiles the drawn markup.
                o.AddAttribute("ultra", "[MenuUltra]");
                o.AddAttribute("title", "[MenuTitle]");
                var u = o.Add(Item.Id.ToString(), "div");
                u.Class.Append("sp-sidebar-icon");
                u.AddAttribute("name", "[UserMenuId]");
                var t = u.Add(Item.Id.ToString(), "a");
                t.AddAttribute("name", "[UserMenuId]");
                t.AddAttribute("href", "[MenuValue]");
                t.AddAttribute("title", "[MenuTitle]");
                var i = u.AddImage(Item.Id.ToString());
                // The image source is the placeholder "[image(MenuImg)]", and the image carries a
                // name and an href placeholder like the anchors do.
                i.Source = "[image(MenuImg)]";
                i.AddAttribute("name", "[UserMenuId]");
                i.AddAttribute("href", "[MenuTitle]");
                var a = o.Add(Item.Id.ToString(), "div");
                a.Class.Append("sp-sidebar-title");
                a.AddAttribute("name", "[UserMenuId]");
                var l = a.Add(Item.Id.ToString(), "a");
                l.AddAttribute("name", "[UserMenuId]");
                l.AddAttribute("href", "[MenuValue]");
                l.AddAttribute("title", "[MenuTitle]");
                r.InnerHtml.Append("[/DATA][/SECTION]");
            }
            // The tag must be drawn to a string first, because Ultra works on that markup rather
            // than on the tag object.
            var e = r.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            var s = string.Empty;
            if (Item.HasData())
            {
                // The data from GetData and the Ultra instance are each disposed once compilation
                // has produced the string.
                using (var v = Item.GetData(User, RunOption, DataRow, BaseDetail))
                {
                    using (var f = new Ultra(e, RunOption.Object, 1, 1))
                        s = f.Compile(User, RunOption, v, DataRow, BaseDetail).ToString();
                }
            }
            else
            {
                // Without data, Ultra still compiles the markup, with null as the data source.
                using (var v1 = new Ultra(e, RunOption.Object, 1, 1))
                    s = v1.Compile(User, RunOption, null, DataRow, BaseDetail).ToString();
            }
            return new ActionResult(s);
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
