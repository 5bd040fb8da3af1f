/*
 * Renders one kanban column as HTML: a header with the title and an optional dropdown menu,
 * followed by a body. Draw picks NoContainer or Platform from the Type attribute in the same way
 * as the board element, and Platform can wrap the column in an app-kanban element. Dropdown
 * children go only to the header menu. KanbanColumn children and all remaining children are passed
 * separately to the inherited Compile inside a single card in the body. When the column has no
 * children, its own Value is compiled into the body instead.
 */
using System;

public class HtmlKanbanColumn : SystemElement
{
    /// <summary>
    /// Registers the metadata for the KanbanColumn element: the Global category, the Platform and
    /// NoContainer types, the Class, Style and Disable attributes, and "disabled" as the read-only
    /// marker.
    /// </summary>
    public HtmlKanbanColumn()
    {
        _Id = (int)SystemElementType.KanbanColumn;
        _Name = SystemElementType.KanbanColumn.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/NotePage.png";
        _Types = new string[] { HtmlKanbanColumnType.Platform.ToString(), HtmlKanbanColumnType.NoContainer.ToString() };

        _Attributes = new ComponentAttribute[] {
            ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Disable
        };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // A missing or unconvertible Type falls back to Panel, and that value leads to Platform.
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
    private ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The column element always carries sp-kanban-column, followed by any class from the item.
        using (HtmlTag Output = new HtmlTag(Item.Id.ToString(), "kanban-column", ""))
        {
            Output.Class.Append("sp-kanban-column");

            // Both Class and Style are expanded through ShortCodes against the current data row
            // before they are appended. Empty values add nothing.
            if (Item.Class.IsNullOrEmpty() == false)
            {
                Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (Item.Style.IsNullOrEmpty() == false)
            {
                Output.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }
            // The header and its title are always rendered, even when the item has no data.
            HtmlTag Header = Output.Add(string.Empty, "kanban-header");
            Header.Class.Append("sp-kanban-header");

            HtmlTag Title = Header.Add(string.Empty, "kanban-title");
            Title.Class.Append("sp-kanban-title");
            Title.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            // The menu element is created only when at least one Dropdown child exists. Those
            // dropdowns are compiled without the DataRow.
            if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                ObjectItems Dropdown = Item.GetItems().Where(new int[] { (int)ComponentType.Dropdown });
                if (Dropdown != null && Dropdown.Count > 0)
                {
                    HtmlTag Menu = Header.Add(string.Empty, "kanban-menu");
                    Menu.Class.Append("sp-kanban-menu");
                    Menu.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Dropdown, DrawOption, BaseDetail));

                }
            }
            // The body element is always present. It stays empty when the item has no data.
            HtmlTag Body = Output.Add(string.Empty, "kanban-body");
            Body.Class.Append("sp-kanban-body");
            if (Item.HasData() == true)
            {
                // With children present, the body holds exactly one card, no matter how many
                // children there are.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    HtmlTag Card = Body.Add(string.Empty, "kanban-card");
                    Card.Class.Append("sp-kanban-card");
                    if (Item.Attributes != null)
                    {
                        // Every item attribute except ClassContainer is copied onto the card, with
                        // the name compared case-insensitively. Values are expanded through
                        // ShortCodes only when the item is already compiled; otherwise they are
                        // copied as literal text.
                        foreach (JsonItem Attribute in Item.Attributes)
                        {
                            if (string.Equals(Attribute.Name, ItemAttribute.ClassContainer.ToString(), StringComparison.OrdinalIgnoreCase) == false)
                            {
                                if (Item.ItemIsCompiled == true)
                                {
                                    Card.AddAttribute(Attribute.Name, ShortCodes.Compile(User, RunOption, Attribute.Value.ToString(), DataRow, BaseDetail));
                                }
                                else
                                {
                                    Card.AddAttribute(Attribute.Name, Attribute.Value.ToString());
                                }

                            }
                        }
                    }

                    AdvObjectItems ChildItems = new AdvObjectItems();
                    // Dropdown children are excluded here because the header menu has already
                    // rendered them, and KanbanColumn children are excluded so that they can be
                    // passed as a separate group.
                    foreach (ObjectItem ChildItem in Item.GetItems().Except(new int[] { (int)ComponentType.KanbanColumn, (int)ComponentType.Dropdown }))
                    {
                        ChildItems.Add(ChildItem);
                    }
                    // The card's content is assigned rather than appended, so the attributes set
                    // above remain on the card element itself.
                    Card.InnerHtml = Compile(User, RunOption, Item, ChildItems, Item.GetItems().Where(new int[] { (int)ComponentType.KanbanColumn }), "sp-kanban", DrawOption, DataRow, BaseDetail);

                }
                else
                {
                    // A data item without children compiles its own Value straight into the body,
                    // without a card.
                    Body.InnerHtml = Compile(User, RunOption, Item, Item.Value, new ActionResult(ResultType.Success), DataRow, BaseDetail);
                }
            }
            return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }


    }
    /// <summary>
    /// The column wrapper uses the same app-kanban tag, sp-d-kanban class, "div"-prefixed id and
    /// data-parent value of "0" as the board wrapper.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail) == true)
        {
            using (HtmlTag Output = new HtmlTag(Item.Id.ToString(), "app-kanban", ""))
            {
                Output.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                Output.Class.Append("sp-d-kanban");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer) == true)
                {
                    Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                if (Item.CheckAttribute(ItemAttribute.ColCount) == true)
                {
                    // ColCount is appended unprocessed, so a value of 2 becomes the class sp-c-2.
                    Output.Class.Append("sp-c-" + Item.GetAttribute(ItemAttribute.ColCount));
                }
                Output.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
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
    /// The column has no configurable options and returns an empty JsonObject.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonObject();
    }
}
