/*
 * Renders three page components as HTML: a page container, a pager of numbered page links, and an
 * image that can be drawn as a picture, image or figure. Each constructor fills in the component's
 * id, name, category, icon, allowed types and attribute list. Each Draw builds a tree of HtmlTag
 * objects, compiles class, style and value text through ShortCodes against the current DataRow and
 * BaseDetail, and returns the drawn markup in an ActionResult. The tags are disposed in finally
 * blocks or using statements once they are drawn. The pager counts rows from a data source, works
 * out a window of page numbers around the current page, and asks DrawItem for each cell. The image
 * component resolves its source, swaps in the no-image address when the source is not a valid
 * image, and in list and report views leaves the image check to an UltraCondition.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using SmartPortal;

/// <summary>
/// Page container whose children are drawn either from its own Value text or by compiling its child
/// items.
/// </summary>
public class HtmlPage : ComponentElement
{
    /// <summary>
    /// Sets the component metadata; the _ReadOnlyAttribute set here is the attribute name that Draw
    /// passes to AddAttribute along with the attribute list.
    /// </summary>
    public HtmlPage()
    {
        _Id = (int)ComponentType.Page;
        _Name = ComponentType.Page.ToString();
        _Category = ComponentCategory.Global;
        _Icon = Application.DefaultThemesBaseUrl + "/components/Page.png";
        _Types = new String[] { HtmlPageType.Normal.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Builds a "page" tag, adds the id, name, classes, style and attributes, then fills the inner
    /// HTML from either the item's Value or its child items. Output is disposed in the finally
    /// block on every path, including when an exception is thrown.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Created before the try block so that the finally block can always dispose it.
        HtmlTag Output = new HtmlTag(Item.Id.ToString(), "page", "");
        try
        {
            // The resolved item name becomes both the element id and its name attribute, so the
            // two always match.
            Output.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Output.AddAttribute("name", Output.Id);
            Output.Class.Append("sp-p");
            // The RTL class is added on top of "sp-p", not in its place, so right-to-left pages
            // keep the base styling.
            if (User.Language.IsRightToLeft)
            {
                Output.Class.Append("sp-p-rtl");
            }

            if (!Item.Class.IsNullOrEmpty())
            {
                // The item's class text is compiled with the current row, so it can hold
                // shortcodes that differ from row to row.
                Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            if (!Item.Style.IsNullOrEmpty())
            {
                Output.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }

            // Writes the attributes from the component's own list, using "disabled" as the
            // read-only attribute name.
            Output.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);

            // Children are rendered when the item has any. Without children the tag shows its Value,
            // compiled unless the item is marked not compiled.
            if ((Item.GetItems() == null || Item.GetItems().Count == 0) && Item.Value != null)
            {
                Output.InnerHtml.Append(Item.ItemIsCompiled ? ShortCodes.Compile(User, RunOption, Item.Value, DataRow, BaseDetail) : Item.Value);
            }
            else if (Item.GetItems() != null && Item.GetItems().Count > 0)
            {
                // Children are drawn with a derived option of type Render that names this item as
                // its Container. The using block disposes that option once the children are drawn.
                using (DrawOption NewDrawOption = new DrawOption(DrawOption, DrawType.Render))
                {
                    NewDrawOption.Container = Item;

                    // For an item with data, a non-empty Value is used as the body and the child
                    // items are skipped. Otherwise the child items are compiled.
                    if (Item.HasData())
                    {
                        if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                        {
                            // The Value text is compiled with a fresh ActionResult, so no earlier
                            // result is carried into it.
                            Output.InnerHtml.Append(Compile(User, RunOption, Item, Item.Value, new ActionResult(), DataRow, BaseDetail));
                        }
                        else if (Item.GetItems() != null && Item.GetItems().Count > 0)
                        {
                            // The child list is split using the same value, 83. The items that
                            // Except leaves go in as the first list and those that Where picks go
                            // in as the second, both under the "sp-p" class.
                            Output.InnerHtml.Append(Compile(User, RunOption, Item, Item.GetItems().Except(new int[] { 83 }), Item.GetItems().Where(new int[] { 83 }), "sp-p", NewDrawOption, DataRow, BaseDetail));
                        }
                    }
                    else
                    {
                        // An item without data sends its children to ElementCompiler.Parser with
                        // the derived draw option.
                        Output.InnerHtml.Append(ElementCompiler.Parser(User, RunOption, Item, NewDrawOption, true, DataRow, BaseDetail));
                    }
                }
            }

            // The drawn markup is captured in the return value before the finally block disposes
            // Output.
            return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (Output != null)
            {
                Output.Dispose();
            }
        }
    }

    /// <summary>
    /// The page component has no options, so an empty array is returned.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }

    /// <summary>
    /// Sets the disposed flag only once, then always hands the call on to the base class with true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }

        base.Dispose(true);
    }
}

/// <summary>
/// Pager that shows the row count and a window of links to pages of a data source.
/// </summary>
public class HtmlPager : ComponentElement
{
    /// <summary>
    /// Four pager types are listed, and the category is Page rather than Global.
    /// </summary>
    public HtmlPager()
    {
        _Id = (int)ComponentType.Pager;
        _Name = ComponentType.Pager.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/pager.png";
        _Types = new String[] { HtmlPagerType.Numeric.ToString(), HtmlPagerType.NextPrevious.ToString(), HtmlPagerType.NextPreviousFirstLast.ToString(), HtmlPagerType.NumericFirstLast.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Resolves the row count, the paging URL, the current page and the page size, then builds a
    /// row of cells. The first cell shows the row count, and the rest are page cells from DrawItem.
    /// The row is optionally wrapped in a container tag. When the row count is 0 only the empty row
    /// is drawn.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ClassStyle = "sp-paging";

        // The outer and row tags default to div unless the item sets RowTag. Cells default to div
        // unless it sets CellTag.
        string RowTag = "div";
        if (Item.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = Item.GetAttribute(ItemAttribute.RowTag);
        }

        string CellTag = "div";
        if (Item.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = Item.GetAttribute(ItemAttribute.CellTag);
        }

        // The outer tag and the row nested inside it both use RowTag.
        HtmlTag Output = new HtmlTag(Item.Id.ToString(), RowTag, "");

        try
        {
            Output.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Output.Class.Append(ClassStyle);
            if (User.Language.IsRightToLeft)
            {
                Output.Class.Append($"{ClassStyle}-rtl");
            }

            // Every page cell and "..." separator is appended to this row's inner HTML as a
            // string.
            HtmlTag RowTagOutput = Output.Add(Item.Id.ToString(), RowTag);
            RowTagOutput.Class.Append($"{ClassStyle}-row");

            // This stays 0 when no source is found or when the table index does not parse, and
            // then no page cells are drawn.
            int RowCount = 0;

            // A named dataset is looked up in RunOption.Data. If it is null, the count stays 0.
            if (Item.CheckAttribute(ItemAttribute._DataSet))
            {
                string DataSetName = Item.GetAttribute(User, RunOption, ItemAttribute._DataSet, DataRow, BaseDetail);
                AdvData Data = RunOption.Data[DataSetName];
                if (Data != null)
                {
                    if (Item.CheckAttribute(ItemAttribute._TableIndex))
                    {
                        // The table index is compiled with the current row before it is parsed. A
                        // value that does not parse leaves the count at 0 and does not fall back
                        // to the default table.
                        if (int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._TableIndex, DataRow, BaseDetail), out int TableIndex))
                        {
                            if (Data.Tables[TableIndex] != null)
                            {
                                RowCount = Data.Tables[TableIndex].DataCount;
                            }
                        }
                    }
                    else if (Data.Table != null)
                    {
                        // Without a table index, the dataset's default table is counted.
                        RowCount = Data.Table.DataCount;
                    }
                }
            }
            else
            {
                // A table index with no dataset name reads from the dataset named "Global".
                if (Item.CheckAttribute(ItemAttribute._TableIndex))
                {
                    AdvData Data = RunOption.Data["Global"];
                    if (int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._TableIndex, DataRow, BaseDetail), out int TableIndex))
                    {
                        if (Data.Tables[TableIndex] != null)
                        {
                            RowCount = Data.Tables[TableIndex].DataCount;
                        }
                    }
                }
                else
                {
                    // With neither attribute set, the rows come from the item's own data.
                    if (Item.Data != null && Item.Data.Table != null)
                    {
                        RowCount = Item.Data.Table.DataCount;
                    }
                }
            }

            if (RowCount != 0)
            {
                // The link base is chosen in this order: the item's Action, then the PagingUrl
                // attribute, then the current request's path and query. The request path is only
                // used when Action is empty and no PagingUrl attribute is set.
                string PagingUrl = Item.Action.ToString();
                bool IsRequestUrl = false;
                if (string.IsNullOrEmpty(PagingUrl) && Item.CheckAttribute(ItemAttribute.PagingUrl))
                {
                    PagingUrl = Item.GetAttribute(ItemAttribute.PagingUrl);
                }
                else if (string.IsNullOrEmpty(PagingUrl))
                {
                    // The flag marks that this URL came from the request, which keeps it out of
                    // shortcode compiling below.
                    PagingUrl = RunOption.Page.PathAndQuery(RunOption, BaseDetail);
                    IsRequestUrl = true;
                }

                // Shortcodes are compiled only when the URL contains both '[' and ']' and does not
                // come from the current request.
                if (!IsRequestUrl && PagingUrl.Contains('[') && PagingUrl.Contains(']'))
                {
                    PagingUrl = ShortCodes.Compile(User, RunOption, PagingUrl, DataRow, BaseDetail);
                }

                // The current page comes from BaseDetail unless the item's Value, compiled when it
                // holds a shortcode, parses as an integer. A Value that does not parse leaves the
                // BaseDetail page in place.
                int PageIndex = Code.GetPageIndex(BaseDetail);

                if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    string ItemValue = Item.Value.ToString();
                    if (Code.CheckShortCode(ItemValue))
                    {
                        ItemValue = ShortCodes.Compile(User, RunOption, ItemValue, DataRow, BaseDetail);
                    }

                    if (int.TryParse(ItemValue, out int MyPageIndex))
                    {
                        PageIndex = MyPageIndex;
                    }
                }

                // The page size is chosen in this order: the item attribute, then the run-option
                // attribute, then Application.MaxRowCount. A value that does not parse, or is 0,
                // falls through to the next source.
                int PagingCount = Application.MaxRowCount;
                if (Item.CheckAttribute(ItemAttribute.PagingCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute.PagingCount, DataRow, BaseDetail), out int X_PagingCount) && X_PagingCount != 0)
                {
                    PagingCount = X_PagingCount;
                }
                else if (RunOption.CheckAttribute(ItemAttribute.PagingCount) && int.TryParse(RunOption.GetAttribute(User, RunOption, ItemAttribute.PagingCount, DataRow, BaseDetail), out int M_PagingCount) && M_PagingCount != 0)
                {
                    PagingCount = M_PagingCount;
                }

                // Total is the page count, rounded up. For example, 95 rows at 20 per page gives
                // 95 / 20 = 4.75, so Total is 5. The float division keeps the remainder, where int
                // division would drop the last partial page. A PagingCount of 0 is never used here,
                // since it falls through to the next source above.
                int Total = Convert.ToInt32(Math.Ceiling(RowCount / Convert.ToSingle(PagingCount)));
                // The window reaches five pages on each side of the current page, or runs 1 to 10
                // near the start. For example, with Total 30 and page 12 this gives 7 to 17, and
                // with page 3 it gives 1 to 10.
                int StartPage = PageIndex > 5 ? PageIndex - 5 : 1;
                int EndPage = PageIndex > 5 ? PageIndex + 5 : 10;

                // With 10 pages or fewer every page fits in the window, so it starts at 1.
                if (Total <= 10)
                {
                    StartPage = 1;
                }
                else if ((Total > 10) && (StartPage + 10 > Total))
                {
                    // Near the end the window is moved back so that it ends on the last page. For
                    // example, with Total 30 and page 28, 23 + 10 = 33 is over 30, so the window
                    // becomes 20 to 30.
                    StartPage = Total - 10;
                    EndPage = Total;
                }

                // Keeps the window inside the real page count. For example, with Total 8 and page
                // 3 the window of 1 to 10 becomes 1 to 8.
                if (EndPage > Total)
                {
                    EndPage = Total;
                }

                string PagingParam;
                // The page parameter is joined with "&" when the URL already has a query string.
                // For example, "/list?cat=2" becomes "/list?cat=2&Page=" and "/list" becomes
                // "/list?Page=". DrawItem then appends the page number.
                if (PagingUrl.Contains('?'))
                {
                    PagingParam = PagingUrl + "&Page=";
                }
                else
                {
                    PagingParam = PagingUrl + "?Page=";
                }

                // The summary cell is always the first cell in the row, before any page link.
                HtmlTag Total1Ouput = RowTagOutput.Add(Item.Id.ToString(), CellTag);
                Total1Ouput.Class.Append("sp-paging-item");
                // The title shows the page size and the page count, for example "20-5" for 95 rows
                // at 20 per page.
                Total1Ouput.AddAttribute("title", PagingCount.ToString() + "-" + Total.ToString());
                Total1Ouput.InnerHtml.Append(User.Title(Titles.Rows) + ":" + RowCount.ToString());

                // When the window does not start at page 1, a link to page 1 and a "..." separator
                // come before it.
                if (StartPage > 1)
                {
                    RowTagOutput.InnerHtml.Append(DrawItem(User, RunOption, Item, PagingCount, PageIndex, 1, PagingParam, DrawOption, DataRow, BaseDetail));
                    RowTagOutput.InnerHtml.Append("...");
                }

                // Both ends of the window are inclusive, so the window from 7 to 17 draws 11
                // cells.
                for (int i = StartPage; i <= EndPage; i++)
                {
                    RowTagOutput.InnerHtml.Append(DrawItem(User, RunOption, Item, PagingCount, PageIndex, i, PagingParam, DrawOption, DataRow, BaseDetail));
                }

                // A link to the last page follows when the window stops short of it.
                if (EndPage < Total)
                {
                    // The separator is left out when only one page is skipped over. For example,
                    // with Total 11 and a window of 1 to 10, page 11 follows page 10 directly.
                    // With Total 12 and a window of 1 to 10, "..." marks the gap before page 12.
                    if (Total > 11)
                    {
                        RowTagOutput.InnerHtml.Append("...");
                    }

                    RowTagOutput.InnerHtml.Append(DrawItem(User, RunOption, Item, PagingCount, PageIndex, Total, PagingParam, DrawOption, DataRow, BaseDetail));
                }
            }


            // In a container context the pager row is wrapped in an "app-paging" tag, and that
            // outer markup is returned instead.
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                using (HtmlTag OutputTable = new HtmlTag(Item.Id.ToString(), "app-paging", ""))
                {
                    // The wrapper id is the item name prefixed with "div", so it differs from the
                    // inner tag's id.
                    OutputTable.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);
                    OutputTable.Class.Append("sp-d-paging");
                    if (Item.CheckAttribute(ItemAttribute.ClassContainer))
                    {
                        OutputTable.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
                    }

                    OutputTable.InnerHtml.Append(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                    OutputTable.AddAttribute("data-parent", "0");
                    // The result is drawn before the using block disposes the wrapper, and Output
                    // is then disposed by the finally block.
                    return new ActionResult(OutputTable.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        finally
        {
            if (Output != null)
            {
                Output.Dispose();
            }
        }
    }

    /// <summary>
    /// Draws one page cell. Every page other than the current one becomes a link to PagingUrl plus
    /// the page number, and the current page is shown as a selected cell with no link.
    /// </summary>
    public ActionResult DrawItem(AdvUser User, RunOption RunOption, ObjectItem Item, int PagingCount, int PageIndex, int Page, string PagingUrl, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string CellTag = "div";
        if (Item.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = Item.GetAttribute(ItemAttribute.CellTag);
        }

        // A current page of 0 is treated as page 1, so page 1 is shown as selected when no page
        // index was given.
        if (PageIndex == 0)
            PageIndex = 1;

        // The cell tag is resolved here again, the same way Draw resolves it, so that every cell
        // matches.
        if (Page != PageIndex)
        {
            using (HtmlTag PageTotalOutput = new HtmlTag(Item.Id.ToString(), CellTag))
            {
                PageTotalOutput.Class.Append("sp-paging-item");
                // For example, a PagingUrl of "/list?Page=" and page 4 build the link
                // "/list?Page=4" before it is passed through Code.UltraUrl.
                HtmlTagA Link = PageTotalOutput.AddTagA(Item.Id.ToString(), Code.UltraUrl(PagingUrl + Page.ToString()));
                Link.Class.Append("sp-link");
                if (Item.CheckAttribute(ItemAttribute.ClassLink))
                {
                    Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                }

                // The link type comes from the Ultra_Type attribute and defaults to Page.
                Link.UltraLink.UltraModel = Ultra_Model.Ultra;
                if (Item.CheckAttribute(ItemAttribute.Ultra_Type))
                {
                    Link.UltraLink.UltraType = Code.GetUltraType(Item.GetAttribute(ItemAttribute.Ultra_Type));
                }
                else
                {
                    Link.UltraLink.UltraType = Ultra_Type.Page;
                }

                // PagingTarget takes precedence over Ultra_Target. If neither is set, no target is
                // given.
                if (Item.CheckAttribute(ItemAttribute.PagingTarget))
                {
                    Link.UltraLink.Target = Item.GetAttribute(ItemAttribute.PagingTarget);
                }
                else if (Item.CheckAttribute(ItemAttribute.Ultra_Target))
                {
                    Link.UltraLink.Target = Item.GetAttribute(ItemAttribute.Ultra_Target);
                }

                // The page size travels with the link as a parameter, alongside the page number in
                // the URL.
                Link.UltraLink.Param = "PagingCount=" + PagingCount.ToString();

                HtmlTag PageTag = Link.Add(Item.Id.ToString(), "span");
                PageTag.InnerHtml.Append(Page.ToString());
                return new ActionResult(PageTotalOutput.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        else
        {
            // The current page gets the extra "sp-paging-select" class and a bare span instead of
            // a link.
            using (HtmlTag PageTotalOutput = new HtmlTag(Item.Id.ToString(), CellTag))
            {
                PageTotalOutput.Class.Append("sp-paging-item");
                PageTotalOutput.Class.Append("sp-paging-select");
                HtmlTag PageTag = PageTotalOutput.Add(Item.Id.ToString(), "span");
                PageTag.InnerHtml.Append(Page.ToString());
                return new ActionResult(PageTotalOutput.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
    }

    /// <summary>
    /// The pager draws the same way in form and page positions.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    public override ActionResult DrawPage(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// Lists a single option entry under the key "PagingUrl".
    /// </summary>
    public override JsonList Options()
    {
        var Output = new JsonArray();
        Output.Add("PagingUrl", "PagingUrl:=");

        return Output;
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }

        base.Dispose(true);
    }
}

/// <summary>
/// Image component that draws as a picture, img or figure element and checks the image at render
/// time in list and report views.
/// </summary>
public class HtmlPicture : ComponentElement
{
    /// <summary>
    /// The Type attribute chooses among the three listed types. Draw falls back to Picture for any
    /// other value.
    /// </summary>
    public HtmlPicture()
    {
        _Id = (int)ComponentType.Picture;
        _Name = ComponentType.Picture.ToString();
        _Category = ComponentCategory.Page;
        _Icon = "/themes/base/images/elements/Picture.png";
        _Types = new String[] { HtmlPictureType.Picture.ToString(), HtmlPictureType.Image.ToString(), HtmlPictureType.Figure.ToString() };
        _Attributes = new[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }

    /// <summary>
    /// Resolves the image source, replaces it with the no-image address when it is not a valid
    /// image, and sends it to Picture, Image or Figure according to the Type attribute.
    /// </summary>
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = string.Empty;
        // The Image property is compiled as shortcodes first. If that is empty, or compiles to an
        // empty string, the item's trimmed value is used instead.
        if (Item.Image != null)
        {
            Value = Item.Image.ToString();
        }

        if (!string.IsNullOrEmpty(Value))
        {
            Value = ShortCodes.Compile(User, RunOption, Value, DataRow, BaseDetail);
        }

        if (string.IsNullOrEmpty(Value))
        {
            Value = Code.Trim(Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail));
        }

        string Comment = "";

        // An invalid source is kept only as an HTML comment, and the placeholder address, resolved
        // for the user by GetUrl, is drawn instead.
        if (!ValidationCompiler.IsValidImage(User, RunOption, Value))
        {
            // HtmlEncode turns ">" into an entity, so a source that contains "-->" cannot close
            // the comment early.
            Comment = "<!--source:" + WebUtility.HtmlEncode(Value) + "-->";
            Value = User.GetUrl(RunOption, Application.NoImageAddress);
        }

        // An unknown or missing Type value parses to Picture.
        HtmlPictureType PictureType = HtmlPictureType.Picture;
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            PictureType = Code.ToEnum<HtmlPictureType>(Item.GetAttribute(ItemAttribute.Type), HtmlPictureType.Picture);
        }

        ActionResult Output = new ActionResult();
        switch (PictureType)
        {
            case HtmlPictureType.Image:
                Output.Append(Image(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value, Comment));
                break;
            case HtmlPictureType.Figure:
                Output.Append(Figure(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value, Comment));
                break;
            default:
                Output.Append(Picture(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value, Comment));
                break;
        }

        return Output;
    }

    /// <summary>
    /// Builds a picture element with two media sources and an img fallback that all point to the
    /// same URL. If the item has an Ultra link or an Action, the element is wrapped in a link.
    /// </summary>
    private ActionResult Picture(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Comment)
    {
        HtmlTag Output = new HtmlTag(Item.Id.ToString(), "picture", "");

        try
        {
            Output.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Output.Class.Append("sp-picture");
            if (!Item.Class.IsNullOrEmpty())
            {
                Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            Output.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            // Encoded once and reused in all three attributes, so quotes or angle brackets in the
            // URL cannot break out of the attribute values.
            string EncodedValue = WebUtility.HtmlEncode(Value);
            // The 650px source is listed first, so it wins on wide screens. Both sources give the
            // same URL, so only the media match differs.
            Output.InnerHtml.Append("<source media=\"(min-width:650px)\" srcset=\"" + EncodedValue + "\" />");
            Output.InnerHtml.Append("<source media=\"(min-width:465px)\" srcset=\"" + EncodedValue + "\" />");
            Output.InnerHtml.Append("<img src=\"" + EncodedValue + "\" alt=\"" + WebUtility.HtmlEncode(Item.Title?.ToString()) + "\" style=\"width:auto;\" />");

            // The comment holding the invalid source goes inside the picture element, after the
            // img.
            if (!string.IsNullOrEmpty(Comment))
            {
                Output.InnerHtml.Append(Comment);
            }

            // A link is drawn when the item has Ultra settings or a non-empty Action. Otherwise
            // the element is returned on its own.
            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA Link = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    Link.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }

                    if (Item.Title != null)
                    {
                        Link.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }

                    Link.ShowTitle = false;

                    // The picture tag becomes the link's child and is drawn through Link.Draw.
                    // Output is disposed by the finally block only after that.
                    Link.Add(Output);
                    return new ActionResult(Link.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        finally
        {
            if (Output != null)
            {
                Output.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds a single img tag. When it is not linked, the tag is marked as a preview with an extra
    /// class and role.
    /// </summary>
    private ActionResult Image(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Comment)
    {
        HtmlTagImg Output = new HtmlTagImg(Item.Id.ToString());

        try
        {
            Output.Source = Value;
            // Source is always set, but Value is only set when the source is not exactly
            // Application.NoImageAddress.
            if (Value != Application.NoImageAddress)
            {
                Output.Value = Value;
            }

            if (Item.Title != null)
            {
                Output.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            if (!string.IsNullOrEmpty(Comment))
            {
                // The invalid-source comment is kept on the img tag itself.
                Output.Comment = Comment;
            }

            Output.Class.Append("sp-picture");
            if (!Item.Class.IsNullOrEmpty())
            {
                Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            Output.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));

            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA Link = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    Link.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }

                    if (Item.Title != null)
                    {
                        Link.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }

                    Link.ShowTitle = false;

                    Link.Add(Output);
                    return new ActionResult(Link.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                // The preview class and role are only added when there is no link, so a linked
                // image is not also marked as a preview.
                Output.Class.Append("sp-image-preview");
                Output.Role = "preview";
                return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        finally
        {
            if (Output != null)
            {
                Output.Dispose();
            }
        }
    }

    /// <summary>
    /// Builds a figure element with an img child. The item title is set on the image, and the
    /// figure may be wrapped in a link.
    /// </summary>
    private ActionResult Figure(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value, string Comment)
    {
        HtmlTag Output = new HtmlTag(Item.Id.ToString(), "figure", "");

        try
        {
            Output.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Output.Class.Append("sp-figure");
            if (!Item.Class.IsNullOrEmpty())
            {
                Output.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }

            Output.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            // The img is created as a child of the figure, so drawing the figure also draws the
            // image.
            HtmlTagImg Image = Output.AddImage(Item.Id.ToString());
            Image.Source = Value;
            Image.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

            // As in Image, Value is left unset when the source equals Application.NoImageAddress.
            if (Value != Application.NoImageAddress)
            {
                Image.Value = Value;
            }

            Image.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

            if (!string.IsNullOrEmpty(Comment))
            {
                Image.Comment = Comment;
            }

            // The image gets "sp-figure-image", while the item's own class and style go on the
            // figure.
            Image.Class.Append("sp-figure-image");

            if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
            {
                using (HtmlTagA Link = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                {
                    Link.Class.Append("sp-link");
                    if (Item.CheckAttribute(ItemAttribute.ClassLink))
                    {
                        Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                    }

                    if (Item.Title != null)
                    {
                        Link.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    }

                    Link.ShowTitle = false;

                    Link.Add(Output);
                    return new ActionResult(Link.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                // Without a link, the preview class and role go on the inner image rather than on
                // the figure.
                Image.Class.Append("sp-figure-preview");
                Image.Role = "preview";
                return new ActionResult(Output.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }
        finally
        {
            if (Output != null)
            {
                Output.Dispose();
            }
        }
    }

    /// <summary>
    /// In form and page positions the base list drawing is used, and in tab and accordion positions
    /// nothing is drawn. Otherwise a visible item is drawn, either as an editable image or as a
    /// condition that chooses between the real image and the no-image placeholder.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Any position not listed falls through to the visibility check below.
        switch (DrawOption.Position)
        {
            case DrawPosition.Form:
            case DrawPosition.Page:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Tab:
            case DrawPosition.Accordion:
                return new ActionResult();
        }

        // An empty visibility expression counts as visible. A hidden item returns the empty value
        // from Code.Empty().
        if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            // Editable items skip the image check and use the normal Draw path.
            if (Item.ItemMode == InputMode.Editable)
            {
                return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                // The field text is chosen in this order: a non-empty Value, then a non-empty
                // Image, then the field name. For example, with FieldName "Photo" and no Value or
                // Image, the condition becomes check('Photo',image).
                string Field = Item.FieldName;
                if ((Item.Value != null) && !Item.Value.IsNullOrEmpty())
                {
                    Field = Item.Value.ToString();
                }
                else if ((Item.Image != null) && !Item.Image.IsNullOrEmpty())
                {
                    Field = Item.Image.ToString();
                }

                if (Code.CheckShortCode(Field))
                {
                    Field = ShortCodes.Compile(User, RunOption, Field, DataRow, BaseDetail);
                    // The row's data stays one literal argument in the quotes below.
                    Field = Code.UltraLiteral(Field);
                }

                // The field text is placed inside single quotes in the condition and the image
                // shortcodes, so a quote in a literal Value or Image changes those expressions.
                using (UltraCondition UC = new UltraCondition("check('" + Field + "',image)"))
                {
                    // The true branch shows the real image, with Source taken from the
                    // two-argument image shortcode and Value from the one-argument form, both
                    // built from the same field text.
                    using (HtmlTagImg TrueValue = new HtmlTagImg(Item.Id.ToString()))
                    {
                        TrueValue.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                        TrueValue.Source = ShortCodes.Compile(User, RunOption, "[image('" + Field + "',64)]", DataRow, BaseDetail);
                        TrueValue.Value = ShortCodes.Compile(User, RunOption, "[image('" + Field + "')]", DataRow, BaseDetail);

                        if (Item.Title != null)
                        {
                            TrueValue.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }

                        TrueValue.Class.Append("sp-picture");
                        if (!Item.Class.IsNullOrEmpty())
                        {
                            TrueValue.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                        }

                        // A linked image gets a link of its own in each branch, so the link
                        // appears whether or not the check passes.
                        if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                        {
                            using (HtmlTagA Link = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                            {
                                Link.Class.Append("sp-link");
                                if (Item.CheckAttribute(ItemAttribute.ClassLink))
                                {
                                    Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                                }

                                if (Item.Title != null)
                                {
                                    Link.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                                }

                                Link.ShowTitle = false;

                                Link.Add(TrueValue);
                                UC.TrueValue = new ActionResult(Link.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                        else
                        {
                            // Without a link, the real image is marked as a preview.
                            TrueValue.Class.Append("sp-picture-preview");
                            TrueValue.Role = "preview";
                            UC.TrueValue = new ActionResult(TrueValue.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }

                    // The false branch uses Application.NoImageAddress directly as its source and
                    // does not set Value.
                    using (HtmlTagImg FalseValue = new HtmlTagImg(Item.Id.ToString()))
                    {
                        FalseValue.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                        FalseValue.Source = Application.NoImageAddress;
                        if (Item.Title != null)
                        {
                            FalseValue.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }

                        FalseValue.Class.Append("sp-picture");
                        if (!Item.Class.IsNullOrEmpty())
                        {
                            FalseValue.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                        }

                        if (!Item.Style.IsNullOrEmpty())
                        {
                            FalseValue.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
                        }

                        if (Item.HasUltra() || (Item.Action != null && !Item.Action.IsNullOrEmpty()))
                        {
                            using (HtmlTagA Link = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail)))
                            {
                                Link.Class.Append("sp-link");
                                if (Item.CheckAttribute(ItemAttribute.ClassLink))
                                {
                                    Link.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                                }

                                if (Item.Title != null)
                                {
                                    Link.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                                }

                                Link.ShowTitle = false;

                                Link.Add(FalseValue);
                                UC.FalseValue = new ActionResult(Link.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }
                        else
                        {
                            // The placeholder is drawn without the preview class or role.
                            UC.FalseValue = new ActionResult(FalseValue.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }

                    // The condition's markup still holds shortcodes such as check and image, so it
                    // is compiled once more with the current row to turn them into final HTML.
                    return ShortCodes.Compile(User, RunOption, UC.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail);
                }
            }
        }
        else
        {
            return new ActionResult(Code.Empty());
        }
    }

    /// <summary>
    /// Report views draw the same way as list views, using the same position and visibility rules.
    /// </summary>
    public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }

    /// <summary>
    /// The picture component has no options, so an empty array is returned.
    /// </summary>
    public override JsonList Options()
    {
        return new JsonArray();
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }

        base.Dispose(true);
    }
}
