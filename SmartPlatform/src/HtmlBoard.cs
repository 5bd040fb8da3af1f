/// <summary>
/// Plain content board: the data-bound, child-item or raw-value content is placed in one element.
/// </summary>
public class HtmlBoard : ComponentElement
{
    /// <summary>
    /// Registers the board as a page component with the same allowed attributes as the banner.
    /// Read-only is rendered through "disabled".
    /// </summary>
    public HtmlBoard()
    {
        _Id = (int)ComponentType.Board;
        _Name = ComponentType.Board.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Board.png";

        _Types = new string[] { HtmlBoardType.Board.ToString(), HtmlBoardType.NoContainer.ToString() };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    /// <summary>
    /// Deferred loading is handled the same way as in the banner. A set loading mode returns a
    /// loading helper, and otherwise DrawWeb draws the board now.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            // The item URL is computed only while ItemLoadingUrl is empty, so it is built once and
            // reused.
            if (Item.ItemLoading != DrawLoading.None && Code.IsEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.Dynamic: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Type NoContainer gives the bare board. Anything else goes to Platform, which wraps it when
    /// the container option allows.
    /// </summary>
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlBoardType HtmlType = HtmlBoardType.Board;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Type is compiled per row; unknown values fall back to Board.
            HtmlType = Code.ToEnum(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlBoardType.Board);
        }

        if (HtmlType == HtmlBoardType.NoContainer)
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        return Platform(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Builds the board element: its compiled name as id, class sp-board, then the compiled Class
    /// and Style and the allowed attributes.
    /// </summary>
    public ActionResult NoContainer(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (HtmlTag Tag = new HtmlTag(Item.Id.ToString(), "board", ""))
        {
            Tag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Tag.Class.Append("sp-board");
            if (!Code.IsEmpty(Item.Class))
            {
                Tag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (!Code.IsEmpty(Item.Style))
            {
                Tag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }
            Tag.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

            // Content comes from the first source that applies: data binding, then child items,
            // then Value compiled as markup. With none of these the board is drawn empty.
            if (Item.HasData())
            {
                // With data, children are repeated per row; without children, Value is compiled as
                // a per-row template.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    // This Compile overload receives the child list, so the children are the
                    // per-row template and Value is not used.
                    Tag.InnerHtml.Append(Compile(User, RunOption, Item, Item.GetItems(), null, "", DrawOption, DataRow, BaseDetail));
                }
                else
                {
                    // This overload takes Value with a Success result as the template. It runs
                    // only when a data-bound board has no children.
                    Tag.InnerHtml.Append(Compile(User, RunOption, Item, Item.Value, new ActionResult(ResultType.Success), DataRow, BaseDetail));
                }
            }
            else if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Without data, the children are parsed once against the current DataRow, with no
                // repetition.
                Tag.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail));
            }
            else if (Item.Value != null)
            {
                // Value is compiled by UltraCompiler against the current row, so it may contain
                // markup and row placeholders.
                Tag.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
            }

            return new ActionResult(Tag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Same wrapping rule as the banner's DrawBanner: an app-board tag with class sp-d-board and
    /// data-parent "0" when DrawOption.IsContainer allows it. Otherwise the bare board is returned.
    /// </summary>
    public ActionResult Platform(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The wrapper id is "div" plus the item name, so the inner board keeps the plain name.
        if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
        {
            using (HtmlTag HtmlConainer = new HtmlTag(Item.Id.ToString(), "app-board", ""))
            {
                HtmlConainer.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                HtmlConainer.Class.Append("sp-d-board");
                if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                {
                    // The container classes are compiled through short codes, so they can depend
                    // on the row.
                    HtmlConainer.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                }
                // The complete bare board is drawn first and then nested inside the wrapper.
                HtmlConainer.InnerHtml.Append(NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
                HtmlConainer.AddAttribute("data-parent", "0");
                return new ActionResult(HtmlConainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            return NoContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Form output bypasses deferred loading by calling DrawWeb directly.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Unlike the other components, page output goes to DrawWeb directly and skips the
    /// deferred-loading check.
    /// </summary>
    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Offers only ClassContainer, the attribute Platform reads for the wrapper's classes.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray Result = new JsonArray();
        Result.Add(ItemAttribute.ClassContainer.ToString(), "ClassContainer:=;");
        return Result;
    }
    /// <summary>
    /// Marks the board disposed once. The base class is always called with true, whatever disposing
    /// holds.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }
}
