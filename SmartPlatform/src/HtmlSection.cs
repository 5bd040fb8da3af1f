/// <summary>
/// Section container (element id 32): draws its children once, or once per row when the item
/// holds data, so the children can show the row's fields. Type Section wraps them in a section
/// tag with the title and footer; NoTag and NoContainer draw the children alone.
/// </summary>
public class HtmlSection : ComponentElement
{
    public HtmlSection()
    {
        _Id = (int)ComponentType.Section;
        _Name = ComponentType.Section.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Section.png";
        // Only Section draws a wrapper. NoTag and NoContainer behave the same way and return the
        // children's output alone.
        _Types = new string[] { HtmlSectionType.Section.ToString(), HtmlSectionType.NoTag.ToString(), HtmlSectionType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // Loading modes other than Default get their item URL built once and stored on the
            // item. Modes not listed fall through to DrawWeb.
            if (Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl)) Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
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
        // Form and page drawing skip the loading modes and always draw in full.
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlSectionType vType = HtmlSectionType.Section;
        // The Type attribute is resolved against the row. Without it the section draws as Section,
        // which is also the fallback given to Code.ToEnum.
        if (Item.CheckAttribute(ItemAttribute.Type)) vType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlSectionType.Section);
        // Rows are drawn first, so the non-Section types can return the body without building any
        // tag.
        ActionResult vBody = DrawRows(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        if (vType != HtmlSectionType.Section) return vBody;

        // The section tag takes the item's resolved name as its id. It is disposed in finally,
        // after its drawn text has been put into the result.
        HtmlTag vTag = new HtmlTag(Item.Id.ToString(), "section", "");
        try
        {
            vTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            vTag.Class.Append("sp-section");
            // Class and style pass through ShortCodes.Compile and follow the fixed sp-section
            // class.
            if (!Item.Class.IsNullOrEmpty()) vTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            if (!Item.Style.IsNullOrEmpty()) vTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            vTag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, _Attributes, _ReadOnlyAttribute, false, "");
            vTag.CopyAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            // Header and footer each use their own child items when present, else their plain text
            // from GetTitle or GetFooter.
            if (Item.HasTitle())
            {
                HtmlTag vTitle = vTag.Add(Item.Id.ToString(), "header");
                vTitle.Class.Append("sp-section-header");
                if (Item.Title.Items != null) vTitle.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Title.Items, DrawOption, DataRow, BaseDetail));
                else vTitle.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            // The body is appended to the section's inner HTML directly, with no body element of
            // its own, unlike HtmlPortlet.
            vTag.InnerHtml.Append(vBody);
            if (Item.HasFooter())
            {
                HtmlTag vFooter = vTag.Add(Item.Id.ToString(), "footer");
                vFooter.Class.Append("sp-section-footer");
                if (Item.Footer.Items != null) vFooter.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.Footer.Items, DrawOption, DataRow, BaseDetail));
                else vFooter.InnerHtml.Append(Item.GetFooter(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
            return new ActionResult(vTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            vTag?.Dispose();
        }
    }

    /// <summary>
    /// The children once per data row of the item (none for no rows), or once with the caller's row
    /// when it is bound to no data; a section without children shows its Value.
    /// </summary>
    private ActionResult DrawRows(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Value is used only when the item has no children, and then no rows are read. For
        // example, a section with Value set and one child draws the child, not the Value.
        if ((Item.GetItems() == null || Item.GetItems().Count == 0) && Item.Value != null)
            return ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail);
        // When the item is bound to no data, the children are compiled once with the caller's row.
        if (Item.Data == null)
            return ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
        // Each row's output is appended in the order Item.Data yields the rows, and all rows share
        // the same BaseDetail. Zero rows give an empty successful result.
        ActionResult vResult = new ActionResult(ResultType.Success);
        foreach (AdvDataRow vRow in Item.Data)
            vResult.Append(ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, vRow, BaseDetail));
        return vResult;
    }

    public override JsonList Options()
    {
        return new JsonArray();
    }
}
