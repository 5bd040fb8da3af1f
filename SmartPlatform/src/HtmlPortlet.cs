/// <summary>
/// Portlet container (element id 31): a box with a title bar over its children. Type NoContainer
/// draws the children alone.
/// </summary>
public class HtmlPortlet : ComponentElement
{
    public HtmlPortlet()
    {
        _Id = (int)ComponentType.Portlet;
        _Name = ComponentType.Portlet.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Portlet.png";
        // The Type attribute accepts these names: Portlet draws the box, and NoContainer draws
        // only the children.
        _Types = new string[] { HtmlPortletType.Portlet.ToString(), HtmlPortletType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // For a loading mode other than Default, the item's loading URL is built once and
            // stored on the item, so later draws reuse it.
            if (Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl)) Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // Modes not matched here fall through to a full draw by DrawWeb.
            switch (Item.ItemLoading)
            {
                case DrawLoading.None: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Forms and pages always draw in full and ignore the loading mode.
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlPortletType vType = HtmlPortletType.Portlet;
        // Without a Type attribute the portlet draws as Portlet. A value that is read is resolved
        // against the row and converted with Portlet as the fallback given to Code.ToEnum.
        if (Item.CheckAttribute(ItemAttribute.Type)) vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlPortletType.Portlet);
        // Children are compiled before the type is checked, so NoContainer can return their output
        // with nothing around it.
        ActionResult vBody = ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
        if (vType == HtmlPortletType.NoContainer) return vBody;

        // The tag is disposed in the finally block, so its output must be drawn into the result
        // before the method returns.
        HtmlTag vTag = new HtmlTag(Item.Id.ToString(), "div", "");
        try
        {
            // The element id is the item's resolved name, not its numeric Id.
            vTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            vTag.Class.Append("sp-portlet");
            // Class and style text go through ShortCodes.Compile, so they may depend on the row;
            // sp-portlet always comes first.
            if (!Item.Class.IsNullOrEmpty()) vTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) vTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            vTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _Attributes, _ReadOnlyAttribute, false, "");
            vTag.CopyAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // A title that has its own child items is drawn from them; otherwise the plain title
            // text is used.
            if (Item.HasTitle())
            {
                HtmlTag vTitle = vTag.Add(Item.Id.ToString(), "div");
                vTitle.Class.Append("sp-portlet-title");
                if (Item.Title.Items != null) vTitle.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DrawOption, DataRow, BaseDetail));
                else vTitle.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            // Children go into an sp-portlet-body div, added after the title div.
            HtmlTag vContent = vTag.Add(Item.Id.ToString(), "div");
            vContent.Class.Append("sp-portlet-body");
            vContent.InnerHtml.Append(vBody);
            // As a division, a portlet without child items shows its Value (the setting pages' form).
            if ((Item.GetItems() == null || Item.GetItems().Count == 0) && Item.Value != null) vContent.InnerHtml.Append(ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail));
            return new ActionResult(vTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTag?.Dispose();
        }
    }

    public override JsonList Options()
    {
        return new JsonArray();
    }
}
