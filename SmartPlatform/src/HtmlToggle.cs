/// <summary>
/// Renders a two-pane toggle: a left pane from the first child, a resize bar, and a body pane from
/// the second child. Draw first checks for a loading mode and hands off to the None, After,
/// Continuous or Manual handler. Otherwise DrawWeb picks NoContainer or Platform from the Type
/// attribute, and Platform may wrap the NoContainer output in an app-toggle container. Options
/// exposes the ClassContainer attribute.
/// </summary>
public class HtmlToggle : SystemElement
{
    public HtmlToggle()
    {
        _Id = (int)SystemElementType.Toggle;
        _Name = SystemElementType.Toggle.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Toggle.png";
        _Types = new string[] { HtmlToggleType.Normal.ToString(), HtmlToggleType.NoContainer.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // The item URL is fetched only when a loading mode other than None is set and no URL
            // exists yet, so an existing ItemLoadingUrl is kept.
            if (Item.ItemLoading != DrawLoading.None && string.IsNullOrEmpty(Item.ItemLoadingUrl))
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            switch (Item.ItemLoading)
            {
                case DrawLoading.None: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            // An ItemLoading value that no case matches falls through to the normal web rendering.
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
            return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Normal is the default. Code.ToEnum also falls back to Normal, so a missing or
        // unrecognised Type renders through Platform.
        var e = HtmlToggleType.Normal;
        if (Item.CheckAttribute(ItemAttribute.Type))
            e = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlToggleType.Normal);
        if (e == HtmlToggleType.NoContainer)
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        else
            return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // When IsContainer is false, Platform returns exactly what NoContainer produces.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (var t = new HtmlTag(Item.Id.ToString(), "app-toggle"))
            {
                // The container id is the item name prefixed with "div", so a name "t1" gives a
                // container "divt1" around an inner toggle "t1".
                t.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                t.Class.Append("sp-d-toggle");
                // The toggle's own ClassContainer is compiled for shortcodes and applied to the
                // outer container only, never to the inner toggle element.
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    t.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                t.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                t.AddAttribute("data-parent", "0");
                var i = t.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
                return new ActionResult(i);
            }
        }
        else
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
        using (var t = new HtmlTag(Item.Id.ToString(), "toggle"))
        {
            t.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            t.Class.Append("sp-toggle");
            // sp-toggle-right is added for a LeftToRight item under a right-to-left language, or
            // for any RightToLeft item. A LeftToRight item under a left-to-right language, or any
            // other direction, gets no extra class.
            if (Item.Direction == HtmlDirection.LeftToRight && User.Language.IsRightToLeft)
                t.Class.Append("sp-toggle-right");
            else if (Item.Direction == HtmlDirection.RightToLeft)
                t.Class.Append("sp-toggle-right");
            if (!Item.Class.IsNullOrEmpty())
                t.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty())
                t.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            // Only the children at index 0 and 1 are used, and any further children are ignored.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                var o = Item.GetItems().GetByIndex(0);
                // A null first child skips the left pane, but the resize bar below is still added.
                if (o != null)
                {
                    var u = t.Add(Item.Id.ToString(), "toggle-left");
                    u.Class.Append("sp-toggle-left");
                    if (o.CheckAttribute(ItemAttribute.ClassContainer))
                        u.Class.Append(o.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
                    u.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, o, DrawOption, DataRow, BaseDetail));
                }
                // The resize bar is emitted whenever the item has at least one child, even when
                // there is no second child for the body.
                var s = t.Add(Item.Id.ToString(), "toggle-resize");
                s.Class.Append("sp-toggle-resize");
                var m = Item.GetItems().GetByIndex(1);
                if (m != null)
                {
                    var e = t.Add(Item.Id.ToString(), "toggle-body");
                    e.Class.Append("sp-toggle-body");
                    if (m.CheckAttribute(ItemAttribute.ClassContainer))
                        e.Class.Append(m.GetAttribute(User, RunOption, ItemAttribute.ClassContainer, DataRow, BaseDetail));
                    e.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, m, DrawOption, DataRow, BaseDetail));
                }
            }
            var i = t.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
            return new ActionResult(i);
        }
    }
    public override JsonList Options()
    {
        var o = new JsonArray();
        // Returns a single option, keyed by the ClassContainer enum name, with the value
        // "ClassContainer:=;". The other elements here return null instead.
        o.Add(ItemAttribute.ClassContainer.ToString(), "ClassContainer:=;");
        return o;
    }
    protected override void Dispose(bool disposing)
    {
        // Marks this instance as disposed, then forwards to the base Dispose with true, whatever
        // the disposing argument is.
        if (!disposed)
            disposed = true;
        base.Dispose(true);
    }
}
