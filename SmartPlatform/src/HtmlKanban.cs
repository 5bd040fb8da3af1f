/// <summary>
/// Renders a kanban board as HTML for a platform item. Draw chooses a mode from the item's Type
/// attribute: NoContainer emits the bare kanban element, and Platform may also wrap it in an outer
/// app-kanban element. In both modes the board's content comes from NoTag. NoTag splits the item's
/// children into KanbanColumn items and all other items before passing them to the inherited
/// Compile, or it falls back to the item's own Value.
/// </summary>
public class HtmlKanban : SystemElement
{
    /// <summary>
    /// Registers the element's metadata: an id and name taken from SystemElementType.Kanban, the
    /// Global category, an icon, the two type names Platform and NoContainer, and the Class, Style
    /// and Disable attributes, with "disabled" as the read-only marker.
    /// </summary>
    public HtmlKanban()
    {
        _Id = (int)SystemElementType.Kanban;
        _Name = SystemElementType.Kanban.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/NotePage.png";
        _Types = new string[] { HtmlKanbanType.Platform.ToString(), HtmlKanbanType.NoContainer.ToString() };

        _Attributes = new ComponentAttribute[] {
            ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Disable
        };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The Type attribute is read as an HtmlPanelType and defaults to Panel, both when the
        // attribute is absent and when it fails to convert. Only NoContainer skips the wrapper;
        // every other value, including Panel, goes to Platform.
        HtmlPanelType PanelType = HtmlPanelType.Panel;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            PanelType = Code.ToEnum<HtmlPanelType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlPanelType.Panel);
        }
        if (PanelType == HtmlPanelType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The element always gets the sp-kanban class. Without data it is drawn with no Ultra and
        // no inner content.
        using (HtmlTag Output = new HtmlTag(Item.Id.ToString(), "kanban", ""))
        {
            Output.Class.Append("sp-kanban");
            if (Item.HasData() == true)
            {
                // The Ultra object is created and disposed inside this block, so Output keeps only
                // the result of Create.
                using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, string.Empty))
                {
                    Output.Ultra = Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
                // The inner HTML replaces whatever the tag held and comes entirely from NoTag.
                Output.InnerHtml = NoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    public ActionResult NoTag(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.HasData() == true)
        {
            // A non-null but empty Value with at least one child means the board is built from its
            // children. Non-column children are collected into ChildItems, and KanbanColumn
            // children are passed separately with the "sp-kanban" class.
            if (Item.Value != null && Item.Value.IsNullOrEmpty() == true && Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                AdvObjectItems ChildItems = new AdvObjectItems();
                foreach (ObjectItem ChildItem in Item.GetItems().Except(new int[] { (int)ComponentType.KanbanColumn }))
                {
                    ChildItems.Add(ChildItem);
                }
                return Compile(User, RunOption, Item, ChildItems, Item.GetItems().Where(new int[] { (int)ComponentType.KanbanColumn }), "sp-kanban", DrawOption, DataRow, BaseDetail);
            }
            // Data items with no usable child list are compiled from their own Value instead,
            // starting from a Success result.
            return Compile(User, RunOption, Item, Item.Value, new ActionResult(ResultType.Success), DataRow, BaseDetail);
        }
        else if (Item.ItemIsCompiled == true && Item.Value != null && Item.Value.IsNullOrEmpty() == true && Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            // An item without data that is already compiled, has an empty Value and has children
            // is parsed child by child through ElementCompiler.
            return ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
        }
        // In every other case the item's Value is returned as is, and it may be null.
        return Item.Value;
    }
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Whether to wrap is decided by DrawOption.IsContainer. When it returns false, the output
        // is identical to NoContainer.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail) == true)
        {
            using (HtmlTag Output = new HtmlTag(Item.Id.ToString(), "app-kanban", ""))
            {
                // The wrapper id is "div" plus the item's name, so an item named Board gets the id
                // divBoard.
                Output.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                Output.Class.Append("sp-d-kanban");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer) == true)
                {
                    // ClassContainer is expanded through ShortCodes before it is appended, but
                    // ColCount is appended raw. A ColCount of 3 adds the class sp-c-3.
                    Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                if (Item.CheckAttribute(ItemAttribute.ColCount) == true)
                {
                    Output.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                }
                Output.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                // The data-parent attribute is always "0" on the wrapper.
                Output.AddAttribute("data-parent", "0");
                return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// The element exposes no options and returns an empty JsonObject.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonObject();
    }
}
