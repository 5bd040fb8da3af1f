/// <summary>
/// Renders grid and card layouts as HTML tag trees for a container item and its child column items,
/// and returns the drawn markup wrapped in an ActionResult. HtmlGridBase draws grids without data
/// rows. UltraClear resolves the element tag names from the base item's attributes, then adds a
/// header (ShowHeader), a filter form (ShowFilter) when IsShowFilter finds a column marked for
/// filtering, and RowCount placeholder rows from ShowEmpty. DrawSkeleton draws a header, EmptyCount
/// loading rows and a footer. ShowHeader also attaches sort and filter requests to the column items
/// through HtmlUltra, aimed at the paging container named by UltraPaging. HtmlGridCard draws one
/// card per data row and packs each section's items into 12-column rows.
/// </summary>
internal static class HtmlGridBase
{
    /// <summary>
    /// Prefix for the grid-level class names, such as "sp-g-body", "sp-g-header" and "sp-g-rtl". It
    /// is a mutable static field, so any change to it is seen by every later call in the process.
    /// </summary>
    private static string GridClass = "sp-g";
    /// <summary>
    /// Class added to each column cell drawn by ShowHeader, ShowEmpty, ShowFilter and DrawSkeleton.
    /// </summary>
    private static string CellClass = "sp-g-cell";

    /// <summary>
    /// Draws the grid shell with no data rows: an optional header, an optional filter section and
    /// RowCount empty body rows. A null or empty Items list gives only the "item not found"
    /// message. The four tag names resolved here are passed down to the helpers, so header, filter
    /// and body all use the same elements. A RowCount of zero or less leaves the body section
    /// empty.
    /// </summary>
    public static ActionResult UltraClear(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, int RowCount, UltraPaging ItemPaging)
    {
        // Each tag name keeps its default unless CheckAttribute reports the matching attribute on
        // the base item. In that case GetAttribute's text is used as the element name.
        string GridTag = "grid";
        if (BaseItem.CheckAttribute(ItemAttribute.GridTag))
        {
            GridTag = BaseItem.GetAttribute(ItemAttribute.GridTag);
        }
        string SectionTag = "grid-section";
        if (BaseItem.CheckAttribute(ItemAttribute.SectionTag))
        {
            SectionTag = BaseItem.GetAttribute(ItemAttribute.SectionTag);
        }
        string RowTag = "grid-row";
        if (BaseItem.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = BaseItem.GetAttribute(ItemAttribute.RowTag);
        }
        string CellTag = "grid-cell";
        if (BaseItem.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = BaseItem.GetAttribute(ItemAttribute.CellTag);
        }

        using HtmlTag oTag = new HtmlTag(BaseItem.Id.ToString(), GridTag, "");
        // The DOM id is the item's ItemName, while the constructor receives the numeric Id.
        oTag.Id = BaseItem.ItemName;

        oTag.Class.Append(GridClass);
        // The presence test and the class suffix both read the item attribute.
        if (BaseItem.CheckAttribute(ItemAttribute._ResponsiveType) && !string.IsNullOrEmpty(BaseItem.GetAttribute(ItemAttribute._ResponsiveType)))
        {
            // For example, a ResponsiveType of "stack" adds the class "sp-g-stack" next to "sp-g".
            oTag.Class.Append(GridClass+"-" + BaseItem.GetAttribute(ItemAttribute._ResponsiveType));
        }

        // sp-g-multi is added only when the attribute is present and Code.CheckBoolean accepts its
        // text.
        if (BaseItem.CheckAttribute(ItemAttribute._IsMultiLine) && Code.CheckBoolean(BaseItem.GetAttribute(ItemAttribute._IsMultiLine)))
        {
            oTag.Class.Append(GridClass + "-multi");
        }
        // Right-to-left user languages add sp-g-rtl. DrawSkeleton applies the same rule to its
        // skeleton grid.
        if (User.Language.IsRightToLeft)
        {
            oTag.Class.Append(GridClass + "-rtl");
        }

        if (!BaseItem.Style.IsNullOrEmpty())
        {
            oTag.Style.Append(BaseItem.Style);
        }

        // With no child items, header, filter and body are all skipped, and the grid holds only
        // the error text.
        if (Items != null && Items.Count > 0)
        {
            // The header is shown by default. It is hidden only when an IsShowHeader attribute is
            // present and CheckBoolean rejects its text.
            bool isShowHeader = true;
            if (BaseItem.CheckAttribute(ItemAttribute.IsShowHeader))
            {
                isShowHeader = Code.CheckBoolean(BaseItem.GetAttribute(ItemAttribute.IsShowHeader));
            }
            if (isShowHeader)
            {
                oTag.AddText(ShowHeader(User, RunOption, BaseItem, Items, DrawOption, DataRow, BaseDetail, SectionTag, RowTag, CellTag, ItemPaging));
            }
            // IsShowFilter tests every item, hidden ones included, so a hidden column marked
            // "filter" still brings in the filter section.
            if (IsShowFilter(Items))
            {
                oTag.AddText(ShowFilter(User, RunOption, BaseItem, Items, DataRow, BaseDetail, SectionTag, CellTag));
            }


            HtmlTag oSection = oTag.Add(BaseItem.Id.ToString(), SectionTag);
            oSection.Class.Append(GridClass + "-body");
            // Each pass calls ShowEmpty again and builds the row from scratch, so the work grows
            // with RowCount times the column count. Each row is drawn to a string and appended as
            // raw inner HTML.
            for (int i = 0; i < RowCount; i++)
            {
                oSection.InnerHtml.Append(ShowEmpty(User, RunOption, BaseItem, Items, DrawOption, DataRow, BaseDetail, RowTag, CellTag).ToString());
            }
        }
        else
        {
            oTag.AddText(User.Message(Messages.ErrorNotFindItem));
        }

        // Only the outer tree is drawn here. Header, filter and rows were already drawn by their
        // own calls and added as text.
        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// Builds the header section. If the base item has title items, they are compiled and returned
    /// in place of the generated header. Otherwise each visible, non-editor column gets one cell
    /// with its classes, sort state, data-* position attributes, width styles and its title drawn
    /// at DrawPosition.Title. Sortable and filter columns also get their OnOrder and OnFilter
    /// events set on the column item itself, so this call changes the Items it is given.
    /// </summary>
    public static ActionResult ShowHeader(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string SectionTag, string RowTag, string CellTag, UltraPaging ItemPaging)
    {
        // Any non-null title item list takes this branch, even an empty one.
        if (BaseItem.Title.Items!=null)
        {
            return ElementCompiler.Compiles(User, RunOption, BaseItem.Title.Items, DrawOption, DataRow, BaseDetail);
        }
        

        using HtmlTag oTag = new HtmlTag(BaseItem.Id.ToString(), SectionTag, "");
        oTag.Class.Append(GridClass + "-header");

        if (Items != null && Items.Count > 0)
        {
            // iCol is increased for every item, hidden and editor ones included, because the
            // increment sits outside the visibility test. data-col therefore matches the position
            // in Items. For example, if the first column is hidden, the first drawn cell gets
            // data-col 1.
            int iCol = 0;
            foreach (ObjectItem Item in Items)
            {
                // Hidden columns and Editor components get no header cell.
                if (!Item.ItemIsHidden && Item.ElementId!= (int)ComponentType.Editor)
                {
                    HtmlTag cell = oTag.Add(Item.Id.ToString(), CellTag);
                    cell.Class.Append(CellClass);
                    if (!Item.Class.IsNullOrEmpty())
                    {
                        // The item's class text goes through ShortCodes.Compile, so it can depend
                        // on the row and on the detail values.
                        cell.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                    }
                    if (Item.CheckAttribute(ItemAttribute.ClassHeader))
                    {
                        cell.Class.Append(Item.GetAttribute(ItemAttribute.ClassHeader));
                    }


                    // A column is sortable when its Location attribute contains "orderby", in any
                    // case. The current sort comes from the "orderby" detail. A case-insensitive
                    // match with ItemName gives sp-g-sorting-asc, and the same name with a leading
                    // "-" gives sp-g-sorting-desc. For example, "-Price" on column Price gives the
                    // desc class. Any other value, or no detail at all, gives the plain
                    // sp-g-sorting class.
                    if (Item.GetAttribute(ItemAttribute.Location).Contains("orderby", StringComparison.OrdinalIgnoreCase))
                    {
                        JsonItem jItem = RunOption.SelectDetail("orderby", null, BaseDetail);
                        if (jItem != null)
                        {
                            if (string.Equals(jItem.ToString(), Item.ItemName, StringComparison.OrdinalIgnoreCase))
                            {
                                cell.Class.Append("sp-g-sorting-asc");
                            }
                            else if (string.Equals(jItem.ToString(), "-" + Item.ItemName, StringComparison.OrdinalIgnoreCase))
                            {
                                cell.Class.Append("sp-g-sorting-desc");
                            }
                            else
                            {
                                cell.Class.Append("sp-g-sorting");
                            }
                        }
                        else
                        {
                            cell.Class.Append("sp-g-sorting");
                        }

                    }

                    // The min-width and max-width parts are left out when their value is zero. The
                    // base width written below is always present, so with the number format
                    // printing plain digits, RealWidth 25 and ItemMinWidth 80 give
                    // "width:25%;min-width:80px;max-width:25%;", and RealWidth 0 gives
                    // "width:0%;".
                    var MinWidth = Item.ItemMinWidth == 0 ? "" : "min-width:" + Item.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                    var RealWidth = Item.RealWidth == 0 ? "" : "max-width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                    // Line components get no data-name. Header cells always carry data-row 0.
                    if (Item.ElementId != (int)ComponentType.Line)
                    {
                        cell.AddAttribute("data-name", Item.GetName(User, RunOption, DataRow, BaseDetail));
                    }
                    cell.AddAttribute("data-parent", Item.ParentId.ToString());
                    cell.AddAttribute("data-col", iCol.ToString());
                    cell.AddAttribute("data-row", "0");
                    if (!Item.Style.IsNullOrEmpty())
                    {
                        cell.Style.Append(Item.Style + ";");
                    }
                    cell.Style.Append("width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + RealWidth);


                    using DrawOption ColDrawOption = new DrawOption(DrawOption);
                    // The title is drawn with a new DrawOption built from the caller's one,
                    // switched to table type and title position, and disposed at the end of the
                    // iteration.
                    ColDrawOption.Type = DrawType.Table;
                    ColDrawOption.Position = DrawPosition.Title;
                    // The sort request URL is taken from the base item's OnOrder event when it has
                    // one, and from the paging OrderUrl otherwise.
                    if (Item.GetAttribute(ItemAttribute.Location).Contains("orderby", StringComparison.OrdinalIgnoreCase))
                    {
                        string Url;
                        if (BaseItem.CheckEvent(ObjectEvent.OnOrder))
                        {
                            Url = BaseItem.GetEvent(ItemEvent.OnOrder).ToString();
                        }
                        else
                        {
                            Url = ItemPaging.OrderUrl;
                        }

                        // The requested order is built from the column's field name. When the
                        // current orderby equals it, case-insensitively, a "-" is prefixed to
                        // request the reverse order. For example, current "Price" and field
                        // "Price" request OrderBy=-Price. Any other state requests the plain field
                        // name.
                        string sOrderBy = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
                        JsonItem jItem = RunOption.SelectDetail("orderby", null, BaseDetail);
                        if (jItem != null)
                        {
                            if (string.Equals(jItem.ToString(), sOrderBy, StringComparison.OrdinalIgnoreCase))
                            {
                                sOrderBy = "-" + sOrderBy;
                            }
                        }
                        // The OrderBy parameter is joined with "&" when the URL already has a
                        // query string, and with "?" otherwise.
                        if (Url.Contains('?'))
                        {
                            Url += "&OrderBy=" + sOrderBy;
                        }
                        else
                        {
                            Url += "?OrderBy=" + sOrderBy;
                        }


                        using HtmlUltra oUltra = new HtmlUltra(RunOption, Item, Url);
                        // The request refreshes the paging container, unless the column sets its
                        // own Ultra_Type. The script built by Create is stored on the column as
                        // its OnOrder event through AddReplaceEvent.
                        oUltra.UltraModel = Ultra_Model.Ultra;
                        if (!Item.CheckAttribute(ItemAttribute.Ultra_Type))
                        {
                            oUltra.UltraType = Ultra_Type.Refresh;
                        }
                        oUltra.Target = ItemPaging.PagingDivName;
                        Item.AddReplaceEvent(ItemEvent.OnOrder, oUltra.Create(User, RunOption, ColDrawOption, DataRow, BaseDetail, true));


                    }
                    // A column marked "filter" gets a built-in OnFilter request only when it has
                    // no OnFilter event of its own. Select and ListBox components trigger on
                    // "change", every other component on "search". The column's ItemName is sent
                    // as the parameter, and the paging container is refreshed from PagingUrl.
                    if (Item.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!Item.CheckEvent(ObjectEvent.OnFilter))
                        {
                            using HtmlUltra oUltra = new HtmlUltra(RunOption, Item, ItemPaging.PagingUrl);
                            if (Item.ElementId == (int)ComponentType.Select || Item.ElementId == (int)ComponentType.ListBox)
                            {
                                oUltra.BaseAction = "change";
                            }
                            else
                            {
                                oUltra.BaseAction = "search";
                            }

                            oUltra.UltraModel = Ultra_Model.Ultra;
                            if (!Item.CheckAttribute(ItemAttribute.Ultra_Type))
                            {
                                oUltra.UltraType = Ultra_Type.Refresh;
                            }
                            oUltra.Target = ItemPaging.PagingDivName;
                            oUltra.Param = Item.ItemName;
                            Item.AddEvent(ItemEvent.OnFilter.ToString(), oUltra.Create(User, RunOption, ColDrawOption, DataRow, BaseDetail, false));
                        }

                    }

                    // Filter columns wrap their title in a div with an icon toggle. Its
                    // ultra-target is "Filter" followed by the base item's ItemName, and the cell
                    // also gets the sp-g-hasfilter class.
                    if (Item.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase))
                    {
                        cell.Class.Append("sp-g-hasfilter");
                        using HtmlTag divFilter = new HtmlTag((Item.Id).ToString(), "div", "");
                        divFilter.AddText(ElementCompiler.ParserWebList(User, RunOption, Item, ColDrawOption, DataRow, BaseDetail));
                        divFilter.Class.Append("sp-g-title");

                        HtmlTag divBtnFilter = divFilter.Add(Item.Id.ToString(), "div");
                        divBtnFilter.Class.Append("sp-g-icon");
                        divBtnFilter.AddAttribute("ultra-role", "toggle");
                        divBtnFilter.AddAttribute("ultra-target", "Filter" + BaseItem.ItemName);
                        HtmlTagImg img = divBtnFilter.AddImage(Item.Id.ToString());
                        img.Source = User.GetIcon(RunOption, "/object/filter.png");
                        img.Title = User.Title(Titles.Filter);

                        cell.InnerHtml.Append(divFilter.Draw(User, RunOption, ColDrawOption, DataRow, BaseDetail));
                    }
                    else
                    {
                        cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item, ColDrawOption, DataRow, BaseDetail));
                    }
                }
                iCol++;
            }
        }
        // The section is drawn with the caller's DrawOption. Only the cell contents used the
        // title-mode copy.
        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    /// <summary>
    /// Builds one placeholder body row: a RowTag element classed "&lt;GridClass&gt;-row" with one
    /// cell per visible, non-editor column. Each cell is sized by RealWidth and holds the column
    /// drawn at DrawPosition.EmptyRow against the given DataRow. With no columns the row is drawn
    /// empty. UltraClear calls it once per placeholder row, and UltraEmpty calls it for a single
    /// row.
    /// </summary>
    public static ActionResult ShowEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string RowTag, string CellTag)
    {
        if (string.IsNullOrEmpty(GridClass))
        {
            GridClass = "sp-paging";
        }
        using DrawOption ColDrawOption = new DrawOption(DrawOption);
        // The row tag itself is also drawn with this EmptyRow option, not with the caller's one.
        ColDrawOption.Position = DrawPosition.EmptyRow;
        using HtmlTag oTag = new HtmlTag(BaseItem.Id.ToString(), RowTag, "");
        oTag.Class.Append(GridClass + "-row");
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem Item in Items)
            {
                if (!Item.ItemIsHidden && Item.ElementId != (int)ComponentType.Editor)
                {
                    // Body cells take the grid item's Id, while header and filter cells take the
                    // column's Id.
                    HtmlTag cell = oTag.Add(BaseItem.Id.ToString(), CellTag);
                    // Unlike the header, body cells get only the base width, with no min-width,
                    // max-width or item Style.
                    cell.Style.Append("width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%");
                    cell.Class.Append(CellClass);
                    if (!Item.Class.IsNullOrEmpty())
                    {
                        cell.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                    }
                    // ClassBody adds classes that apply only to body cells, next to the general
                    // item class.
                    if (Item.CheckAttribute(ItemAttribute.ClassBody))
                    {
                        cell.Class.Append(Item.GetAttribute(ItemAttribute.ClassBody));
                    }
                    cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item, ColDrawOption, DataRow, BaseDetail));

                }
            }
        }
        return new ActionResult(oTag.Draw(User, RunOption, ColDrawOption, DataRow, BaseDetail));
    }

    /// <summary>
    /// Returns true as soon as any item's Location attribute contains "filter", in any case. Null
    /// or empty Items gives false. Hidden and editor items are tested too, unlike in the loops that
    /// draw cells.
    /// </summary>
    public static bool IsShowFilter(ObjectItems Items)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem Item in Items)
            {
                if (Item.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Builds the filter section and returns the drawn string. It is an ultra-form classed
    /// "&lt;GridClass&gt;-filter" with one cell per visible, non-editor column. The cells are drawn
    /// at DrawPosition.ClearFilter with a new table DrawOption, not the caller's one. The section's
    /// id is "Filter" followed by the grid item's GetName.
    /// </summary>
    public static string ShowFilter(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail, string SectionTag, string CellTag)
    {
        using DrawOption oDrawOption = new DrawOption(DrawType.Table);
        using HtmlTag Tag = new HtmlTag(Item.Id.ToString(), SectionTag, "");

        Tag.Id = "Filter" + Item.GetName(User, RunOption, DataRow, BaseDetail);


        // The position must be set before the loop, because every cell and the final Draw use this
        // option.
        oDrawOption.Position = DrawPosition.ClearFilter;

        HtmlTag formTag = Tag.Add(Item.Id.ToString(), "ultra-form");
        formTag.Class.Append(GridClass + "-filter");
        formTag.AddAttribute("form-action", "");

        // Becomes true once a filter column has a non-empty current value, and decides whether the
        // section starts shown (sp-block) or hidden (sp-none). For example, a non-empty value in a
        // "filter" column opens the filter row. With no such value it stays hidden until toggled.
        bool filterClear = false;
        if (Items != null && Items.Count > 0)
        {
            // i advances only for cells that are drawn, so data-col here runs 0, 1, 2 over the
            // visible columns.
            int i = 0;
            foreach (ObjectItem Item2 in Items)
            {
                if (!Item2.ItemIsHidden && Item2.ElementId != (int)ComponentType.Editor)
                {
                    string MinWidth = Item2.ItemMinWidth == 0 ? "" : "min-width:" + Item2.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                    string RealWidth = Item2.RealWidth == 0 ? "" : "max-width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                    HtmlClass oClass = new HtmlClass(CellClass);
                    if (!Item2.Class.IsNullOrEmpty())
                    {
                        // Here the item class is added as it is, without ShortCodes.Compile.
                        oClass.Append(Item2.Class);
                    }

                    if (Item2.CheckAttribute(ItemAttribute.ClassFilter))
                    {
                        oClass.Append(Item2.GetAttribute(ItemAttribute.ClassFilter));
                    }




                    HtmlTag cell = formTag.Add(Item2.Id.ToString(), CellTag);
                    if (Item2.ElementId != (int)ComponentType.Line)
                    {
                        cell.AddAttribute("data-name", Item2.GetName(User, RunOption, DataRow, BaseDetail));
                    }
                    cell.AddAttribute("data-parent", Item2.ParentId.ToString());
                    cell.AddAttribute("data-col", i++.ToString());
                    cell.AddAttribute("data-row", "0");
                    cell.Class.Append(oClass.ToString());
                    if (!Item2.Style.IsNullOrEmpty())
                    {
                        cell.Style.Append(Item2.Style + ";");
                    }
                    cell.Style.Append("width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + RealWidth);
                    cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item2, oDrawOption, DataRow, BaseDetail));
                    // After the first active filter is found, GetValue is no longer evaluated for
                    // the remaining columns.
                    if (!filterClear)
                    {
                        if (Item2.GetAttribute(ItemAttribute.Location).Contains("filter", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(Item2.GetValue(User, RunOption, oDrawOption, DataRow, BaseDetail)))
                        {
                            filterClear = true;
                        }
                    }
                }
            }
        }

        if (!filterClear)
        {
            Tag.Class.Append("sp-none");
        }
        else
        {
            Tag.Class.Append("sp-block");
        }

        return Tag.Draw(User, RunOption, oDrawOption, DataRow, BaseDetail);

    }
    /// <summary>
    /// Builds a footer row classed "&lt;BaseClass&gt;-row", with BaseClass set to "sp-paging" when
    /// it is null or empty. If the base item has footer items, they are parsed into the row in
    /// place of per-column cells. Otherwise each visible, non-editor column gets a cell drawn at
    /// DrawPosition.Footer, with its general class and ClassFooter class.
    /// </summary>
    public static ActionResult ShowFooter(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail,string BaseClass, string SectionTag, string RowTag, string CellTag)
    {
        if (string.IsNullOrEmpty(BaseClass))
        {
            BaseClass = "sp-paging";
        }
        using DrawOption ColDrawOption = new DrawOption(DrawType.Table);
        ColDrawOption.Position = DrawPosition.Footer;

        using HtmlTag oTag = new HtmlTag(BaseItem.Id.ToString(), RowTag, "");
        oTag.Class.Append(BaseClass + "-row");
        if (BaseItem.Footer.Items != null)
        {
            oTag.AddText(ElementCompiler.ParserObjects(User, RunOption, BaseItem.Footer.Items, DrawOption, DataRow, BaseDetail));
        }
        else
        {
            // A literal class name, so footer cells do not follow the CellClass field.
            string Class = "sp-g-cell";
            if (Items != null && Items.Count > 0)
            {
                foreach (ObjectItem Item in Items)
                {
                    if (!Item.ItemIsHidden && Item.ElementId != (int)ComponentType.Editor)
                    {
                        // As in body rows, footer cells take the grid item's Id.
                        HtmlTag cell = oTag.Add(BaseItem.Id.ToString(), CellTag);
                        cell.Style.Append("width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;");
                        cell.Class.Append(Class);
                        if (!Item.Class.IsNullOrEmpty())
                        {
                            cell.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                        }
                        if (Item.CheckAttribute(ItemAttribute.ClassFooter))
                        {
                            cell.Class.Append(Item.GetAttribute(ItemAttribute.ClassFooter));
                        }
                                                cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item, ColDrawOption, DataRow, BaseDetail));
                    }
                }
            }
        }
        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    /// <summary>
    /// Returns a single placeholder row for the grid. Its row and cell tags default to "div", not
    /// to the grid-row and grid-cell defaults of UltraClear. A null or empty item list returns the
    /// not-found message instead of a row.
    /// </summary>
    public static ActionResult UltraEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string RowTag = "div";
        if (BaseItem.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = BaseItem.GetAttribute(ItemAttribute.RowTag);
        }
        string CellTag = "div";
        if (BaseItem.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = BaseItem.GetAttribute(ItemAttribute.CellTag);
        }
        if (Items != null && Items.Count > 0)
        {
            return ShowEmpty(User, RunOption, BaseItem, Items, DrawOption, DataRow, BaseDetail, RowTag, CellTag);
        }
        else
        {
            return new ActionResult(User.Message(Messages.ErrorNotFindItem));
        }
    }

    /// <summary>
    /// Draws a loading placeholder for a grid item: a header row with each visible column's title,
    /// EmptyCount body rows of skeleton cells, and a footer row with each column's footer content.
    /// The columns come from Item.GetItems(). Visibility is decided by CheckVisible against the row
    /// and detail, not by the ItemIsHidden flag used by the other methods. Header, body container
    /// and footer all use RowTag, and the body container gets "&lt;GridClass&gt;-body".
    /// </summary>
    internal static ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, int EmptyCount)
    {
        string GridTag = "grid";
        if (Item.CheckAttribute(ItemAttribute.GridTag))
        {
            GridTag = Item.GetAttribute(ItemAttribute.GridTag);
        }

        string RowTag = "grid-row";
        if (Item.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = Item.GetAttribute(ItemAttribute.RowTag);
        }
        string CellTag = "grid-cell";
        if (Item.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = Item.GetAttribute(ItemAttribute.CellTag);
        }

        using HtmlTag oTag = new HtmlTag(Item.Id.ToString(), GridTag, "");
        // The id here comes from GetName, while UltraClear uses ItemName.
        oTag.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
        oTag.Class.Append(GridClass);
        if (User.Language.IsRightToLeft)
        {
            oTag.Class.Append(GridClass + "-rtl");
        }




        // The header's DrawOption lives only inside this block and is disposed before the body
        // rows are built.
        using (DrawOption ColDrawOption = new DrawOption(DrawOption)) { 
            ColDrawOption.Position = DrawPosition.Title;
            ColDrawOption.Type = DrawType.Table;
            HtmlTag oRowTag = oTag.Add(Item.Id.ToString(), RowTag);
            oRowTag.Class.Append(GridClass + "-header");
            // CheckVisible runs once per column for the header, once per column in each Cell-type
            // skeleton row, and once per column for the footer.
            foreach (ObjectItem Item2 in Item.GetItems())
            {
                if (Item2.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) && Item2.ElementId != (int)ComponentType.Editor)
                {
                    HtmlTag cell = oRowTag.Add(Item.Id.ToString(), CellTag);
                    var MinWidth = Item2.ItemMinWidth == 0 ? "" : "min-width:" + Item2.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                    var RealWidth = Item2.RealWidth == 0 ? "" : "max-width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                    if (!Item2.Style.IsNullOrEmpty())
                    {
                        cell.Style.Append(Item2.Style + ";");
                    }
                    cell.Style.Append("width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + RealWidth);
                    cell.Class.Append(CellClass);






                    cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item2, ColDrawOption, DataRow, BaseDetail));
                }
            }


        }




        //ردیفها
        HtmlTag oSection = oTag.Add(Item.Id.ToString(), RowTag);
        oSection.Class.Append(GridClass + "-body");

        // The Cell type gives one skeleton cell per visible column in each row. Any other type
        // parsed from the attribute gives a single full-width sp-skeleton-row cell per row.
        // Code.ToEnum is given Cell as its second argument.
        SkeletonType SKType = SkeletonType.Cell;
        if (Item.CheckAttribute(ItemAttribute.SkeletonType))
        {
            SKType = Code.ToEnum(Item.GetAttribute(ItemAttribute.SkeletonType), SkeletonType.Cell);
        }

        // An EmptyCount of zero or less leaves the body container empty, while header and footer
        // are still drawn.
        for (int i = 0; i < EmptyCount; i++)
        {
            HtmlTag oRowTag = oSection.Add(Item.Id.ToString(), RowTag);
            oRowTag.Class.Append(GridClass + "-row");

            if (SKType == SkeletonType.Cell)
            {
                foreach (ObjectItem Item2 in Item.GetItems())
                {
                    if (Item2.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) && Item2.ElementId != (int)ComponentType.Editor)
                    {
                        HtmlTag cell = oRowTag.Add(Item.Id.ToString(), CellTag);
                        var MinWidth = Item2.ItemMinWidth == 0 ? "" : "min-width:" + Item2.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                        var RealWidth = Item2.RealWidth == 0 ? "" : "max-width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                        if (!Item2.Style.IsNullOrEmpty())
                        {
                            cell.Style.Append(Item2.Style + ";");
                        }
                        cell.Style.Append("width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + RealWidth);
                        cell.Class.Append(CellClass);
                        cell.Class.Append("sp-skeleton-cell");
                    }
                }
            }
            else
            {
                var cell = oRowTag.Add(Item.Id.ToString(), CellTag);
                cell.Style.Append("width:100%");

                cell.Class.Append(CellClass);
                cell.Class.Append("sp-skeleton-row");
            }

        }




        using (DrawOption ColDrawOption = new DrawOption(DrawOption))
        {
            // Footer cells are drawn at DrawPosition.Footer with a separate DrawOption, disposed
            // when this block ends.
            ColDrawOption.Position = DrawPosition.Footer;
            ColDrawOption.Type = DrawType.EmptyRow;
            HtmlTag oFooterTag = oTag.Add(Item.Id.ToString(), RowTag);
            oFooterTag.Class.Append(GridClass + "-footer");
            foreach (ObjectItem Item2 in Item.GetItems())
            {
                if (Item2.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) && Item2.ElementId != (int)ComponentType.Editor)
                {
                    HtmlTag cell = oFooterTag.Add(Item.Id.ToString(), CellTag);
                    var MinWidth = Item2.ItemMinWidth == 0 ? "" : "min-width:" + Item2.ItemMinWidth.ToString(User.NumberFormat(RunOption).Format) + "px;";
                    var RealWidth = Item2.RealWidth == 0 ? "" : "max-width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;";

                    if (!Item2.Style.IsNullOrEmpty())
                    {
                        cell.Style.Append(Item2.Style + ";");
                    }
                    cell.Style.Append("width:" + Item2.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;" + MinWidth + RealWidth);
                    cell.Class.Append(CellClass);


                    cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item2, ColDrawOption, DataRow, BaseDetail));
                }
            }







        }


        // The whole skeleton is drawn with the caller's DrawOption.
        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }

}
/// <summary>
/// Card layout for grid items: each data row becomes its own "grid" element. Its header, body and
/// footer sections show the child items as title and value pairs.
/// </summary>
internal static class HtmlGridCard
{
        /// <summary>
        /// Component attributes listed for this layout: class, style, readonly and disable.
        /// </summary>
        private static ComponentAttribute[] Attributes = new ComponentAttribute[] {
            ComponentAttribute.Class,ComponentAttribute.Style,ComponentAttribute.Readonly,ComponentAttribute.Disable
            };



    


    /// <summary>
    /// Splits the child items by location once, then draws one card per row of Data, each with its
    /// non-empty sections in the order header, body, footer. When Data is null or empty, the result
    /// is an empty div.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, AdvData Data, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, UltraPaging ItemPaging)
    {
        string sItemName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        ObjectItems HeaderItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Header }, false, false);
        // The body section takes items placed at both Body and EmptyRow.
        ObjectItems BodyItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Body, DrawPosition.EmptyRow }, false, false);
        ObjectItems FooterItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Footer }, false, false);
        using HtmlTag oTag = new HtmlTag(Item.Id.ToString(), "div", "");


        if (Data != null && Data.Count > 0)
        {
            using JsonArray BaseParam = new JsonArray(BaseDetail);
            // BaseParam starts from BaseDetail. When the outer DataRow has fields, that row's
            // detail list is appended, so every card sees both sets of values.
            if (DataRow != null && DataRow.Count > 0)
            {
                BaseParam.Append(DataRow.ToDetailList());
            }
            foreach (AdvDataRow Row in Data)
            {
                HtmlTag RowTag = oTag.Add("", "grid");

                RowTag.Class.Append("sp-grid");
                RowTag.Class.Append("sp-grid-card");


                // When the grid has an OnDrawRow event, each row gets its own parameter list from
                // ElementCompiler.OnDrawRow, disposed when the row is done. Otherwise all rows
                // share BaseParam.
                if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                {
                    using JsonList Param1 = ElementCompiler.OnDrawRow(User, RunOption, Item, Row, BaseParam);

                    if (HeaderItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, HeaderItems, DrawPosition.Header, DrawOption, Row, Param1));
                    }
                    if (BodyItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, BodyItems, DrawPosition.Body, DrawOption, Row,  Param1));
                    }
                    if (FooterItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, FooterItems, DrawPosition.Footer, DrawOption, Row, Param1));
                    }
                }
                else
                {

                    if (HeaderItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, HeaderItems, DrawPosition.Header, DrawOption, Row, BaseParam));
                    }
                    if (BodyItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, BodyItems, DrawPosition.Body, DrawOption, Row, BaseParam));
                    }
                    if (FooterItems.Count > 0)
                    {
                        RowTag.AddText(ShowSection(User, RunOption, Item, FooterItems, DrawPosition.Footer, DrawOption, Row, BaseParam));
                    }
                }                                
            }
        }




        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }
    /// <summary>
    /// Draws one card section: a div classed sp-g-section plus sp-g-body, or "sp-g-" followed by
    /// the lowercased position name, such as sp-g-header. Editor items are added first, and only
    /// when the grid has an input mode. Every other visible item becomes a cell holding a title div
    /// and a value div, packed into 12-column rows.
    /// </summary>
    private static ActionResult ShowSection(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, DrawPosition DrawPosition ,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using HtmlTag oTag = new HtmlTag("", "div", "");
        oTag.Class.Append("sp-g-section");

        if(DrawPosition == DrawPosition.Body)
        {
            oTag.Class.Append("sp-g-body");
        }
        else
        {
            oTag.Class.Append("sp-g-" + DrawPosition.ToString().ToLower());

        }


        using DrawOption ColDrawOption = new DrawOption(DrawOption, DrawPosition.Body);


        // Editor items sit directly in the section, outside the row divs, and are skipped when
        // ItemMode is None.
        if(BaseItem.ItemMode != InputMode.None)
        {
            foreach (ObjectItem Title in Items)
            {
                if (Title.ElementId == (int)ComponentType.Editor)
                {
                    oTag.AddText(ElementCompiler.ParserWebList(User, RunOption, Title, ColDrawOption, DataRow, BaseDetail));
                }
            }
        }


        HtmlTag RowTag = oTag.Add("", "div");
        RowTag.Class.Append("sp-g-row");
        // The first row div already exists, so NewRow starts false and CurWidth starts at 0.
        bool NewRow = false;
        int CurWidth = 0;
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem Item in Items)
            {
                if (!Item.ItemIsHidden && Item.ElementId != (int)ComponentType.Editor)
                {
                    // A cell spans all 12 columns unless a ColCount attribute parses as an
                    // integer. Non-numeric values are ignored. A first cell of exactly 12 stays in
                    // the first row (0+12 is not over 12). A first cell of 15 opens a new row at
                    // once and leaves the first row div empty.
                    int Width = 12;
                    if (Item.CheckAttribute(ItemAttribute.ColCount) && int.TryParse(Item.GetAttribute(ItemAttribute.ColCount), out int Result))
                    {
                        Width = Result;
                    }

                    // Each section row is a 12-column grid; a cell whose width would push the
                    // running total past 12 starts a new row. Example: widths 6, 4, 4 give 6 then
                    // 10, and the third cell (10+4=14) opens a new row. The running total is reset
                    // to the overflowing cell's width, so the next cell on the new row is
                    // measured after the space this one takes.
                    if (CurWidth + Width > 12)
                    {
                        NewRow = true;
                        CurWidth = Width;

                    }
                    else
                    {
                        CurWidth += Width;
                    }


                    if (NewRow)
                    {
                        RowTag = oTag.Add("", "div");
                        RowTag.Class.Append("sp-g-row");
                        NewRow = false;
                    }

                    HtmlTag CellTag = RowTag.Add("", "div");
                    CellTag.Class.Append("sp-g-cell");
                    // The width becomes a class such as sp-c-6.
                    CellTag.Class.Append("sp-c-" + Width.ToString());


                    HtmlTag oRowTag = CellTag.Add("", "div");
                    oRowTag.Class.Append("sp-row");

                    HtmlTag TitleTag = oRowTag.Add("", "div");
                    TitleTag.Class.Append("sp-title");

                    // The title is drawn with the caller's DrawOption, while the value below uses
                    // the body-position option.
                    TitleTag.InnerHtml = new ActionResult(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));



                    // The value div carries the grid item's Id.
                    HtmlTag ValueTag = oRowTag.Add(BaseItem.Id.ToString(), "div");
                    HtmlClass oClass = new HtmlClass("sp-value");
                    // An explicit item class, compiled through ShortCodes, replaces the default.
                    // Without one, CheckBox, Toggle and Control items are centered with sp-center.
                    if (!Item.Class.IsNullOrEmpty())
                    {
                        oClass.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                    }
                    else
                    {
                        if (Item.ElementId == (int)ComponentType.CheckBox || Item.ElementId == (int)SystemElementType.Toggle || Item.ElementId == (int)ComponentType.Control)
                        {
                            oClass.Append("sp-center");

                        }
                    }
                    ValueTag.Class.Append(oClass.ToString());
                    // Values are rendered with ElementCompiler.Compile, while the grid methods use
                    // ParserWebList.
                    ValueTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Item, ColDrawOption, DataRow, BaseDetail));
                }
            }
        }

        return new ActionResult(oTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
    }



    //*************************************** Skeleton *********************************

    internal static ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The skeleton row count is 10 by default. It is replaced by _EmptyCount when that
        // attribute parses as an integer, else by _MinimumRow. For example, _EmptyCount "abc" with
        // _MinimumRow "5" gives 5 rows. Both values are read through the GetAttribute overload
        // that takes the user, row and detail.
        int iEmptyCount = 10;//پیش فرض تعداد ردیفهای خالی
        if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int Result))
        {
            iEmptyCount = Result;
        }
        else
        {
            if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int Result2))
            {
                iEmptyCount = Result2;
            }
        }

        // Card grids reuse the table-style skeleton from HtmlGridBase, so the loading view has
        // header, rows and footer, not cards.
        return HtmlGridBase.DrawSkeleton(User, RunOption, Item, DrawOption, DataRow, BaseDetail, iEmptyCount);
    }

}
