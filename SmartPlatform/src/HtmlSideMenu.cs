/// <summary>
/// Renders a side-menu element holding an unordered list with one entry per child, each showing a
/// plus-circle icon and the child's title inside a link. The item's class is compiled for
/// shortcodes, while width and position are fixed inline values.
/// </summary>
public class HtmlSideMenu : SystemElement
{
    public HtmlSideMenu()
    {
        _Id = (int)SystemElementType.SideMenu;
        _Name = SystemElementType.SideMenu.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/SideMenu.png";
        _Types = new string[] { HtmlSideMenuType.Platform.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var r = new HtmlTag(Item.Id.ToString(), "side-menu"))
        {
            r.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            r.Class.Append("sp-directory-popup");
            if (!Item.Class.IsNullOrEmpty())
                r.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            // The width and position are constant and appended after any item class. Item.Style is
            // not read here.
            r.Style.Append("width: 150px; top: 515px; left: 1047px;");
            // The ul is always emitted, so an item with no children renders an empty list.
            var h = r.Add(Item.Id.ToString(), "ul");
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                foreach (var o in Item.GetItems())
                {
                    var u = h.Add(Item.Id.ToString(), "li");
                    // Every list entry gets the same onclick handler, calling
                    // Media.CreateDirectory with '/files/' whichever child it came from.
                    u.AddAttribute("onclick", "javascript:Media.CreateDirectory('/files/'); return false;");
                    u.InnerHtml.Append("<i class=\"fa fa-fw fa-plus-circle\"></i>");
                    // The child's Title is placed into the anchor as it stands.
                    u.InnerHtml.Append("<a href=\"javascript:void(0);\">" + o.Title + "</a>");
                }
            }
            var t = r.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(t);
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
