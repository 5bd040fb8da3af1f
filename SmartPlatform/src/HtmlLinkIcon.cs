/// <summary>
/// Builds a link-icon block in which an image link and a text link share one action URL, plus an
/// optional hover panel that renders each child element in turn. The image path comes from the
/// item's Image, or failing that from its title, and then passes through Application.DefaultIcon
/// together with the item name. The action comes from the item's Action, or else its Value, and is
/// compiled for shortcodes before double slashes are collapsed.
/// </summary>
internal class HtmlLinkIcon : SystemElement
{
    public HtmlLinkIcon()
    {
        _Id = (int)SystemElementType.LinkIcon;
        _Name = SystemElementType.LinkIcon.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/LinkIcon.png";
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var t = Item.GetName(User, RunOption, DataRow, BaseDetail);
        var i = string.Empty;
        if (Item.Image != null)
            i = Item.Image.ToString();
        // An image path that does not start with '/' is taken as relative to the user's theme
        // images folder, so "home.png" becomes the theme path followed by "/images/home.png".
        if (!string.IsNullOrEmpty(i))
        {
            if (i[0] != '/')
                i = User.Themes(RunOption, RunOption.ThemesType) + "/images/" + i;
        }
        else if (Item.Title != null && !Item.Title.IsNullOrEmpty())
        {
            // With no image, the compiled title becomes the path. It is prefixed with the default
            // files URL unless it already contains the themes or files URL, compared
            // case-insensitively.
            i = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            if (!i.Contains(Application.DefaultThemesUrl, StringComparison.OrdinalIgnoreCase) && !i.Contains(Application.DefaultFilesUrl, StringComparison.OrdinalIgnoreCase))
                i = Application.DefaultFilesUrl + i;
        }
        // DefaultIcon gets the resolved path, which may still be empty, along with the item name,
        // and its result is what the image shows.
        i = Application.DefaultIcon(User, RunOption, i, t);
        using (var d = new HtmlTag(Item.Id.ToString(), "app-linkicon"))
        {
            d.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            d.Class.Append("sp-linkicon");
            var m = d.Add(Item.Id.ToString(), "link-main");
            m.Class.Append("sp-linkicon-main");
            using (var u = new HtmlUltra(RunOption, Item, string.Empty))
            {
                if (Item.Action != null && !Item.Action.IsNullOrEmpty())
                    u.Action = Item.Action.ToString();
                else if (Item.Value != null)
                    u.Action = Item.Value.ToString();
                u.Action = System.Text.RegularExpressions.Regex.Replace(ShortCodes.Compile(User, RunOption, u.Action, DataRow, BaseDetail), "(?<!:)//", "/");
                u.UltraModel = Ultra_Model.Ultra;
                var e = m.Add(Item.Id.ToString(), "link-icon");
                e.Class.Append("sp-linkicon-icon");
                var t1 = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                // Both anchors get the same HtmlUltra object and title, so the icon and the text
                // navigate the same way.
                var h = e.AddTagA(RunOption, Item, Item.Id.ToString(), u.Action);
                h.UltraLink = u;
                h.Title = t1;
                var n = h.AddImage(Item.Id.ToString());
                n.Source = i;
                n.Title = t1;
                var f = m.Add(Item.Id.ToString(), "link-text");
                f.Class.Append("sp-linkicon-text");
                var l = f.AddTagA(RunOption, Item, Item.Id.ToString(), u.Action);
                l.UltraLink = u;
                l.Title = t1;
                l.InnerHtml.Append("<span>" + t1 + "</span>");
            }
            // The hover panel is emitted only when the item has children, and each child is parsed
            // with the same row and detail as the parent.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                var b = d.Add(Item.Id.ToString(), "link-hover");
                b.Class.Append("sp-linkicon-hover");
                foreach (var s in Item.GetItems())
                    b.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, s, DrawOption, DataRow, BaseDetail));
            }
            var o = d.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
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
