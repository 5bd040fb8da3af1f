/// <summary>
/// Html Jquery Tree View
/// </summary>
using System.Linq;
using System.Web;
using System;

/// <summary>
/// Renders an item and its nested child items as a tree of ul/li HTML, either immediately or
/// through one of the deferred loading modes.
/// </summary>
internal class HtmlTreeView : ComponentElement
{

    #region "Constractors"

    /// <summary>
    /// Create Component Tree Detail
    /// </summary>
    public HtmlTreeView()
    {
        // Fixed metadata that describes the component to the platform: its id, name, page
        // category, icon path, selectable type names and supported attributes.
        _Id = 143;
        _Name = ComponentType.TreeView.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Tree.png";
        _Types = new string[] { HtmlTreeType.Tree.ToString(), HtmlTreeType.Level.ToString(), HtmlTreeType.Hierarchy.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    #endregion

    #region "Draw"

    /// <summary>
    /// Show Object to Client (Html/Text/Byte)
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // When the item is loaded separately, a loading URL is filled in if one is missing, and
        // the output comes from the matching loading renderer. Any other ItemLoading value falls
        // through to a direct render.
        if (Item.IsLoading(DrawOption))
        {
            if (Item.ItemLoading != DrawLoading.No && string.IsNullOrEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = Item.GetLodingUrl(RunOption, DrawOption);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.Same: // 4
                    return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Inline: // 1
                    return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: // 2
                    return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: // 3
                    return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
        var Type = HtmlTreeViewType.Tree;
        if (Item.CheckAttribute(ItemAttribute.Type)) {
            // Tree is passed as the fallback, so a value that does not convert still gives the
            // plain sp-tree class.
            Type = Code.ToEnum<HtmlTreeViewType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlTreeViewType.Tree);
        }
        using (var Args = new HtmlTag(Item.Id.ToString(), "tree"))
        {

            Args.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            if (Type == HtmlTreeViewType.Level)
            {
                Args.Class.Append("sp-tree-level");
            }
            else if (Type == HtmlTreeViewType.Hierarchy)
            {
                Args.Class.Append("sp-tree-hierarchy");
            }
            else
            {
                Args.Class.Append("sp-tree");
            }
            // sp-tree-right is added when the item is explicitly RightToLeft, or when it is
            // Automatic and the user's language reads right to left.
            if (Item.Direction == HtmlDirection.Automatic && User.Language.IsRightToLeft)
            {
                Args.Class.Append("sp-tree-right");
            }
            else
            {
                if (Item.Direction == HtmlDirection.RightToLeft) { Args.Class.Append("sp-tree-right"); }
            }
            if (!Item.Class.IsNullOrEmpty())
            {
                // Class and style text may contain short codes, so they are compiled against the
                // current row and details before being appended.
                Args.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail, 0, false));
            }
            if (!Item.Style.IsNullOrEmpty())
            {
                Args.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail, 0, false));
            }
            // Marks the root element with the tree role. Nested toggles use the tree-collection
            // and tree-load roles instead.
            Args.AddAttribute("ultra-role", "tree");
            // The root list holds a single li for Item itself, and ShowTreeDetail nests the
            // children inside that li.
            var Folder = Args.Add(Item.Id.ToString(), "ul");
            Folder.Class.Append("sp-tree-folder");
            Folder.InnerHtml.Append(ShowTreeDetail(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
            return new ActionResult(Args.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Renders one node as an li with an optional icon, a div holding the toggle and label, and
    /// then a nested ul of children. It recurses once per child, so the depth follows the item
    /// nesting.
    /// </summary>
    private string ShowTreeDetail(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (var Details = new HtmlTag(Item.Id.ToString(), "li"))
        {
            Details.Class.Append("sp-tree-item");
            var Action = Item.GetAttribute(ItemAttribute.Ultra_Action);
            if (Code.CheckShortCode(Action))
            {
                Action = ShortCodes.Compile(User, RunOption, Action, DataRow, BaseDetail);
            }

            // Create ultra
            var Li_Ultra = "";
            // The same ultra markup is attached to both the icon and the label, so either one
            // triggers the node's action. When Item.Ultra is null or has neither content nor an
            // action, a default HtmlUltra built from the item is used instead.
            if (Item.Ultra != null)
            {
                if (!Item.Ultra.IsNullOrEmpty() || !string.IsNullOrEmpty(Item.Ultra.Action))
                {
                    Li_Ultra = Item.Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
                else
                {
                    using (var HtmlUltra = new HtmlUltra(RunOption, Item, ""))
                    {
                        Li_Ultra = HtmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                    }
                }
            }
            else
            {
                using (var HtmlUltra = new HtmlUltra(RunOption, Item, ""))
                {
                    Li_Ultra = HtmlUltra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
                }
            }
            
            // Tree Icon
            if (!Item.Image.IsNullOrEmpty()) {
                var Image = new HtmlTagImg(Item.Id.ToString());
                Image.Source = Item.Image.ToString();
                // The width is set both as an attribute and as an inline style to keep the icon at
                // 24 pixels.
                Image.AddAttribute("width", "24");
                Image.Style.Append("width:24px");
                Image.Title = User.Title(Titles.Select);
                Image.Class.Append("sp-tree-icon");
                Image.Ultra = Li_Ultra;


                Details.Add(Image);
            }
            var Sub_Tag = Details.Add(Item.Id.ToString(), "div");
            Sub_Tag.Class.Append("sp-tree-level");

            // A non-null child collection, even an empty one, makes the node expandable with a
            // local toggle. Otherwise an Ultra_Extend attribute makes it expandable with a toggle
            // that carries that attribute as its action.
            if (Item.GetItems() != null) {
                Details.Class.Append("sp-tree-collection");
                var Button_Select = Sub_Tag.Add(Item.Id.ToString(), "i");
                Button_Select.Class.Append("sp-tree-collect");
                Button_Select.AddAttribute("ultra-role", "tree-collection");
                Button_Select.InnerHtml.Append("+");

            }
            else if(Item.CheckAttribute(ItemAttribute.Ultra_Extend)) {
                Details.Class.Append("sp-tree-collection");
                var Button_Select = Sub_Tag.Add(Item.Id.ToString(), "i");
                Button_Select.Class.Append("sp-tree-collect");
                Button_Select.AddAttribute("ultra-role", "tree-load");
                Button_Select.AddAttribute("ultra-action",  Item.GetAttribute(ItemAttribute.Ultra_Extend));
                Button_Select.AddAttribute("ultra-target", "~~ul");;
                Button_Select.InnerHtml.Append("+");
            }

            var Title = Item.Title.ToString();
            // For example, if the localized Unknown title is "Unknown", an untitled node shows
            // "-(Unknown)-".
            if (string.IsNullOrEmpty(Title)) { Title = "-(" + User.Title(Titles.Unknown) + ")-"; }
            var Level_Title = Sub_Tag.Add(Item.Id.ToString(), "label");
            Level_Title.InnerHtml.Append(Title);
            Level_Title.Ultra = Li_Ultra;

            // This is checked in the same order as the toggle above, so the toggle kind and the
            // nested list always agree.
            if (Item.GetItems() != null)
            {
                var Folder = Details.Add(Item.Id.ToString(), "ul");
                Folder.Class.Append("sp-tree-folder sp-tree-nested");
                foreach (var sItem in Item.GetItems())
                {
                    // Each child's markup is rendered as a string and appended to this node's
                    // nested list.
                    Folder.InnerHtml.Append(ShowTreeDetail(User, RunOption, sItem, DrawOption, DataRow, DataRow));
                }
            }
            else if (Item.CheckAttribute(ItemAttribute.Ultra_Extend)) {

                // A node extended through Ultra_Extend still gets a nested ul with the same
                // classes as a node with children, only empty.
                var Folder = Details.Add(Item.Id.ToString(), "ul");
                Folder.Class.Append("sp-tree-folder sp-tree-nested");
            }
            // Drawing the li also draws the tags added to it, including the icon, the div and the
            // nested ul.
            return Details.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);
        }
    }
    #endregion
    /// <summary>
    /// The tree view offers no extra settings of its own.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }
}
