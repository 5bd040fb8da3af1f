/*
 * Renders a data-bound grid object into HTML through the platform's HtmlTag and ElementCompiler
 * helpers. Draw first rejects failed query results with a compiled error page. It then splits the
 * item's children into main, header and footer columns. An empty result can be replaced by an
 * event script or a block of placeholder rows. Otherwise Draw emits header, filter, one body row
 * per data row, optional padding rows, and a footer with an optional pager. DrawSkeleton produces
 * a loading outline from the same children, and the static class-name fields are shared by every
 * method here.
 */
using System;

internal class HtmlGridPro
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, AdvData Data, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, UltraPaging ItemPaging)
    {
        // The name is resolved against the current row and detail list, so it can differ per call;
        // it is reused for the log entry, the error footer and the grid element id.
        String Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
        // A null Data or a SqlResult that Code.IsSuccess rejects stops rendering here, so every
        // later step can assume Data is non-null.
        if (Data == null || !Code.IsSuccess(Data.SqlResult))
        {
            //Write log error
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Draw Grid", "Data is Error", Name);

            using (DrawOption NewDrawOption = new DrawOption(DrawType.Web))
            using (AdvObjectItem ResultItem = new AdvObjectItem("Error", SystemElementType.ErrorPage))
            {
                // With no Data the title uses the generic Error message; otherwise it uses the
                // message for the query's own ResultType.
                ResultItem.Title = new AdvObjectPart(User.Message(Code.Message(Data == null ? ResultType.Error : Data.SqlResult.ResultType)));
                ResultItem.Footer = new AdvObjectPart(User.Message(Messages.ErrorBadData) + ":" + Name);
                // Only admin-group users get the SQL result note as the error page value, and only
                // when there is a result to read it from.
                if (User.IsAdminGroup && Data != null) { ResultItem.Value = new ActionResult(Data.SqlResult.Note); }
                return ElementCompiler.Compile(User, RunOption, ResultItem, NewDrawOption, DataRow, BaseDetail);
            }
        }

        //Collect Column
        ObjectItems MainItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Main, DrawPosition.None }, false, false);

        if (MainItems == null || MainItems.Count == 0)
        {
            // Without main-position or unpositioned children there are no columns, so a plain
            // not-found message is returned instead of markup.
            return new ActionResult(User.Message(Messages.ErrorNotFindItem));
        }

        ObjectItems HeaderItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Header }, false, false);
        // When no child is placed in the header, the header is built from a copy of the main
        // columns.
        if (HeaderItems == null || HeaderItems.Count == 0)
        {
            HeaderItems = new AdvObjectItems(MainItems);
        }

        ObjectItems FooterItems = Item.GetItems().GetByLocation(new DrawPosition[] { DrawPosition.Footer }, false, false);

        // Likewise the footer falls back to a copy of the main columns, which makes FooterItems
        // non-empty from here on.
        if (FooterItems == null || FooterItems.Count == 0)
        {
            FooterItems = new AdvObjectItems(MainItems);
        }

        if (Data == null || Data.Empty())
        {
            // An OnNoSection event takes priority over empty-row placeholders; its script is
            // compiled and returned in place of the whole grid.
            if (Item.CheckEvent(ItemEvent.OnNoSection))
            {
                return UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString(), DataRow, BaseDetail, 0, false);
            }

            // Only when _IsEmptyRow resolves to true is an empty grid drawn as placeholder rows;
            // otherwise rendering continues and yields a grid with an empty body.
            if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute._IsEmptyRow, DataRow, BaseDetail)))
            {
                // Placeholder count: _EmptyCount wins if it parses, then _MinimumRow, else 10. For
                // example, _EmptyCount "5" gives 5 rows; _EmptyCount "abc" with _MinimumRow "3"
                // gives 3.
                int RowCount = 10;

                if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int EmptyCount))
                {
                    RowCount = EmptyCount;
                }
                else if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int RowMin))
                {
                    RowCount = RowMin;
                }
                return UltraClear(User, RunOption, Item, HeaderItems, MainItems, DrawOption, DataRow, BaseDetail, RowCount, ItemPaging);
            }
        }

        // Each of the four tag names can be overridden by an attribute, so the grid can be emitted
        // as custom elements or ordinary HTML tags.
        String GridTag = "grid";
        if (Item.CheckAttribute(ItemAttribute.GridTag))
        {
            GridTag = Item.GetAttribute(ItemAttribute.GridTag);
        }
        String SectionTag = "grid-section";
        if (Item.CheckAttribute(ItemAttribute.SectionTag))
        {
            SectionTag = Item.GetAttribute(ItemAttribute.SectionTag);
        }
        String RowTag = "grid-row";
        if (Item.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = Item.GetAttribute(ItemAttribute.RowTag);
        }

        String CellTag = "grid-cell";
        if (Item.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = Item.GetAttribute(ItemAttribute.CellTag);
        }

        // Start table.
        using (HtmlTag MyDiv = new HtmlTag(Item.Id.ToString(), GridTag, ""))
        {
            // The element id is the resolved item name, which replaces the id passed to the
            // HtmlTag constructor.
            MyDiv.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            MyDiv.Class.Append(GridClass);

            // Right-to-left languages add an extra class next to the base grid class.
            if (User.Language.IsRightToLeft) { MyDiv.Class.Append(GridClass + "-rtl"); }

            if (Item.CheckAttribute(ItemAttribute._ResponsiveType) && !String.IsNullOrEmpty(Item.GetAttribute(ItemAttribute._ResponsiveType)))
            {
                // A responsive type such as "stack" becomes the class "sp-g-stack"; an empty value
                // adds nothing.
                MyDiv.Class.Append("sp-g-" + Item.GetAttribute(ItemAttribute._ResponsiveType));
            }
            if (Item.CheckAttribute(ItemAttribute._IsMultiLine) && Code.CheckBoolean(Item.GetAttribute(ItemAttribute._IsMultiLine)))
            {
                MyDiv.Class.Append("sp-g-multi");
            }

            if (!Item.Style.IsNullOrEmpty())
            {
                // The item style may contain short codes, so it is expanded against the current
                // row and details before being appended.
                MyDiv.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }

            //NAttributes
            MyDiv.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, HtmlGridPro.Attributes, ReadOnlyAttribute, false, "");

            //Main Rows
            if (MainItems != null)
            {
                // Despite its name, this flag is read from IsShowHeader and decides whether the
                // header section is drawn; it defaults to shown.
                bool IsShowFooter = true;
                if (Item.CheckAttribute(ItemAttribute.IsShowHeader))
                {
                    IsShowFooter = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowHeader));
                }

                if (IsShowFooter)
                {
                    MyDiv.AddText(ShowHeader(User, RunOption, Item, HeaderItems, DataRow, BaseDetail, SectionTag, RowTag, CellTag, ItemPaging));
                }
                // Filter controls are drawn whenever any header item asks for a filter location,
                // whether or not the header itself is shown.
                if (IsShowFilter(HeaderItems))
                {
                    MyDiv.AddText(ShowFilter(User, RunOption, Item, HeaderItems, DataRow, BaseDetail));
                }
            }

            using (HtmlTag MtainTable = new HtmlTag(Item.Id.ToString(), SectionTag, ""))
            {
                MtainTable.Class.Append(GridClass + "-body");
                // Data cannot be null here because the failure branch above returned, so only
                // emptiness needs checking.
                if (!Data.Empty())
                {
                    // The detail list starts from BaseDetail and adds the outer DataRow's details
                    // once; every body row then sees the same combined list.
                    using (JsonList Details = new JsonArray(BaseDetail))
                    {
                        if (DataRow != null && DataRow.Count > 0)
                        {
                            Details.Append(DataRow.ToDetailList());
                        }

                        foreach (AdvDataRow SectionRow in Data)
                        {
                            if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                            {
                                // When an OnDrawRow event exists, it builds a per-row property
                                // list that replaces the shared details for that row only.
                                using (JsonList Property = ElementCompiler.OnDrawRow(User, RunOption, Item, SectionRow, Details))
                                {
                                    // ShowMain sets the caller's DrawOption position to Main, so
                                    // that option stays at Main for the later draws in this
                                    // method.
                                    MtainTable.InnerHtml.Append(ShowMain(User, RunOption, Item, MainItems, DrawOption, SectionRow, Property, RowTag, CellTag));
                                }
                            }
                            else
                            {
                                MtainTable.InnerHtml.Append(ShowMain(User, RunOption, Item, MainItems, DrawOption, SectionRow, Details, RowTag, CellTag));
                            }
                        }
                    }
                }

                if (Item.CheckAttribute(ItemAttribute._MinimumRow))
                {
                    // An unparsable _MinimumRow falls back to 10 padding rows rather than being
                    // ignored.
                    if (!int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int RowCount))
                    {
                        RowCount = 10;
                    }

                    // Padding fills the body up to the minimum. With _MinimumRow 10 and 3 data
                    // rows, indices 3 through 9 add 7 empty rows; with 12 data rows none are
                    // added.
                    if (RowCount > Data.Count)
                    {
                        for (Int32 i = Data.Count; i < RowCount; i++)
                        {
                            // Padding rows come from UltraEmpty, which uses its own default tag
                            // names rather than the grid's RowTag and CellTag.
                            MtainTable.InnerHtml.Append(UltraEmpty(User, RunOption, Item, MainItems, DataRow, BaseDetail).ToString());
                        }
                    }
                }

                MyDiv.InnerHtml.Append(MtainTable.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }

            bool CheckFooter = true;

            // An explicit IsShowFooter attribute decides outright. Without it, the footer is shown
            // if the item has a footer part, footer part items, or any footer column marked with
            // the Footer attribute.
            if (Item.CheckAttribute(ItemAttribute.IsShowFooter))
            {
                CheckFooter = Code.CheckBoolean(Item.GetAttribute(ItemAttribute.IsShowFooter));
            }
            else
            {
                CheckFooter = !Item.Footer.IsNullOrEmpty() || Item.Footer.Items != null;
                if (!CheckFooter && FooterItems != null && FooterItems.Count > 0)
                {
                    foreach (var FItem in FooterItems)
                    {
                        if (FItem.CheckAttribute(ItemAttribute.Footer))
                        {
                            CheckFooter = true;
                        }
                    }
                }
            }

            // Paging forces the footer section to exist even when there is no footer content,
            // because the pager is placed inside it.
            if (CheckFooter || ItemPaging.IsPaging)
            {
                using (HtmlTag ResultTable = new HtmlTag(Item.Id.ToString(), SectionTag, ""))
                {
                    ResultTable.Class.Append(GridClass + "-footer");

                    // This check ignores the IsShowFooter attribute, so a forced footer with no
                    // footer content holds only the pager or nothing.
                    bool CheckResult = !Item.Footer.IsNullOrEmpty() || Item.Footer.Items != null;
                    if (FooterItems != null && FooterItems.Count > 0)
                    {
                        foreach (var FItem in FooterItems)
                        {
                            if (FItem.CheckAttribute(ItemAttribute.Footer))
                            {
                                CheckResult = true;
                            }
                        }
                    }

                    if (CheckResult)
                    {
                        // GridClass is passed as the base class, so footer rows get the class
                        // "sp-g-row".
                        ResultTable.AddText(ShowFooter(User, RunOption, Item, FooterItems, DataRow, BaseDetail, GridClass, SectionTag, RowTag, CellTag));
                    }

                    if (ItemPaging.IsPaging)
                    {
                        using (AdvObjectItem PItem = new AdvObjectItem("Pager", ComponentType.Pager))
                        {
                            // The pager gets its own copy of the data, the current page index read
                            // from BaseDetail, and the paging URL as its action.
                            PItem.Data = new AdvData(Data);
                            PItem.Value = new ActionResult(Code.GetPageIndex(BaseDetail).ToString());
                            PItem.Action = new ActionResult(ItemPaging.PagingUrl);
                            // The pager is set to refresh only the configured target div, with
                            // PagingCount passed through for page calculation.
                            PItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Refresh.ToString());
                            PItem.AddAttribute(ItemAttribute.Ultra_Target, ItemPaging.PagingDivName);
                            PItem.AddAttribute(ItemAttribute.PagingCount, ItemPaging.PagingCount);
                            ResultTable.AddText(ElementCompiler.Compile(User, RunOption, PItem, DrawOption, DataRow, BaseDetail));
                        }
                    }

                    MyDiv.InnerHtml.Append(ResultTable.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            return new ActionResult(MyDiv.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private static ActionResult ShowFooter(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail, String BaseClass, String SectionTag, String RowTag, String CellTag)
    {
        ActionResult Result = new ActionResult(ResultType.Success);

        // An empty base class falls back to "sp-paging", so rows become "sp-paging-row".
        if (String.IsNullOrEmpty(BaseClass))
        {
            BaseClass = "sp-paging";
        }

        using (DrawOption NewDrawOption = new DrawOption(DrawType.Web))
        {
            // A fresh web DrawOption positioned at Footer is used, so the caller's option is left
            // unchanged.
            NewDrawOption.Position = DrawPosition.Footer;

            foreach (ObjectItem SItem in Items)
            {
                using (HtmlTag ResultRow = new HtmlTag(BaseItem.Id.ToString(), RowTag, ""))
                {
                    ResultRow.Class.Append(BaseClass + "-row");
                    ResultRow.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, SItem, NewDrawOption, DataRow, BaseDetail));
                    Result.Append(ResultRow.Draw(User, RunOption, NewDrawOption, DataRow, BaseDetail));
                }
            }

            return Result;
        }
    }

    private static ActionResult UltraClear(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems HeaderItems, ObjectItems MainItems, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, int RowCount, UltraPaging ItemPaging)
    {
        String GridTag = "grid";
        if (BaseItem.CheckAttribute(ItemAttribute.GridTag))
        {
            GridTag = BaseItem.GetAttribute(ItemAttribute.GridTag);
        }
        String SectionTag = "grid-section";
        if (BaseItem.CheckAttribute(ItemAttribute.SectionTag))
        {
            SectionTag = BaseItem.GetAttribute(ItemAttribute.SectionTag);
        }
        String RowTag = "grid-row";
        if (BaseItem.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = BaseItem.GetAttribute(ItemAttribute.RowTag);
        }

        String CellTag = "grid-cell";
        if (BaseItem.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = BaseItem.GetAttribute(ItemAttribute.CellTag);
        }

        //Start table.
        using (HtmlTag Result = new HtmlTag(BaseItem.Id.ToString(), GridTag, ""))
        {
            // Unlike Draw, the id here is the raw ItemName and not the resolved name.
            Result.Id = BaseItem.ItemName;
            Result.Class.Append(GridClass);

            if (BaseItem.CheckAttribute(ItemAttribute._ResponsiveType) && !String.IsNullOrEmpty(BaseItem.GetAttribute(ItemAttribute._ResponsiveType)))
            {
                // This yields the same "sp-g-" prefix as Draw while GridClass keeps its default
                // value.
                Result.Class.Append(GridClass + "-" + BaseItem.GetAttribute(ItemAttribute._ResponsiveType));
            }
            if (BaseItem.CheckAttribute(ItemAttribute._IsMultiLine) && Code.CheckBoolean(BaseItem.GetAttribute(ItemAttribute._IsMultiLine)))
            {
                Result.Class.Append(GridClass + "-multi");
            }

            if (User.Language.IsRightToLeft) { Result.Class.Append(GridClass + "-rtl"); }

            if (!BaseItem.Style.IsNullOrEmpty())
            {
                // The style is appended as written, without the short-code expansion Draw applies.
                Result.Style.Append(BaseItem.Style.ToString());
            }

            //Main Rows
            if (MainItems != null && MainItems.Count > 0)
            {
                bool IsShowFooter = true;
                if (BaseItem.CheckAttribute(ItemAttribute.IsShowHeader))
                {
                    IsShowFooter = Code.CheckBoolean(BaseItem.GetAttribute(ItemAttribute.IsShowHeader));
                }
                if (IsShowFooter)
                {
                    Result.AddText(ShowHeader(User, RunOption, BaseItem, HeaderItems, DataRow, BaseDetail, SectionTag, RowTag, CellTag, ItemPaging));
                }
                if (IsShowFilter(HeaderItems))
                {
                    Result.AddText(ShowFilter(User, RunOption, BaseItem, HeaderItems, DataRow, BaseDetail));
                }

                // The body section is added as a child of Result, so it is drawn together with the
                // grid rather than appended as text.
                HtmlTag MtainTable = Result.Add(BaseItem.Id.ToString(), SectionTag);
                MtainTable.Class.Append(GridClass + "-body");

                // RowCount comes from Draw's placeholder rule; zero or a negative value leaves the
                // body empty.
                for (Int32 i = 0; i < RowCount; i++)
                {
                    MtainTable.InnerHtml.Append(ShowEmpty(User, RunOption, BaseItem, MainItems, DataRow, BaseDetail, RowTag, CellTag).ToString());
                }
            }
            else
            {
                // Without columns, the grid element holds only the not-found message.
                Result.AddText(User.Message(Messages.ErrorNotFindItem));
            }

            return new ActionResult(Result.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    private static ActionResult UltraEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail)
    {
        String RowTag = "div";
        if (BaseItem.CheckAttribute(ItemAttribute.RowTag))
        {
            RowTag = BaseItem.GetAttribute(ItemAttribute.RowTag);
        }

        String CellTag = "div";
        if (BaseItem.CheckAttribute(ItemAttribute.CellTag))
        {
            CellTag = BaseItem.GetAttribute(ItemAttribute.CellTag);
        }

        if (Items != null && Items.Count > 0)
        {
            return ShowEmpty(User, RunOption, BaseItem, Items, DataRow, BaseDetail, RowTag, CellTag);
        }

        return new ActionResult(User.Message(Messages.ErrorNotFindItem));
    }

    static bool IsShowFilter(ObjectItems Items)
    {
        bool IsShow = false;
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

        return IsShow;
    }

    #region Custom

    private static ActionResult ShowHeader(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail, String SectionTag, String RowTag, String CellTag, UltraPaging ItemPaging)
    {
        using (DrawOption NewDrawOption = new DrawOption(DrawType.Web))
        {
            NewDrawOption.Position = DrawPosition.Header;
            return ElementCompiler.Compiles(User, RunOption, Items, NewDrawOption, DataRow, BaseDetail);
        }
    }

    private static ActionResult ShowFilter(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using (DrawOption NewDrawOption = new DrawOption(DrawType.Web))
        {
            NewDrawOption.Position = DrawPosition.Filter;
            return ElementCompiler.Compiles(User, RunOption, Items, NewDrawOption, DataRow, BaseDetail);
        }
    }

    private static ActionResult ShowMain(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems MainItems, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, String RowTag, String CellTag)
    {
        DrawOption.Position = DrawPosition.Main;
        return ElementCompiler.Compiles(User, RunOption, MainItems, DrawOption, DataRow, BaseDetail);
    }

    static ActionResult ShowEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail, String RowTag, String CellTag)
    {
        // GridClass is a static field shared by every method here; if it is empty, this assigns
        // "sp-paging", and later calls see that value.
        if (String.IsNullOrEmpty(GridClass))
        {
            GridClass = "sp-paging";
        }

        using (HtmlTag MyDiv = new HtmlTag(BaseItem.Id.ToString(), RowTag, ""))
        {
            MyDiv.Class.Append(GridClass + "-row");
            if (Items != null && Items.Count > 0)
            {
                foreach (ObjectItem Item in Items)
                {
                    // Items hidden by flag or by the Hidden component type get no cell, so
                    // placeholder rows have the same cells as visible columns.
                    if (!Item.ItemIsHidden && Item.ElementId != (int)ComponentType.Hidden)
                    {
                        using (DrawOption ItemDrawOption = new DrawOption(DrawType.Web))
                        {
                            ItemDrawOption.Position = DrawPosition.Empty;
                            HtmlTag MyCell = MyDiv.Add(BaseItem.Id.ToString(), CellTag);
                            // The cell width is the item's RealWidth as a percentage; a RealWidth
                            // of 25 gives "width:25%", with digits formatted by the user's number
                            // format.
                            MyCell.Style.Append("width:" + Item.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%");
                            MyCell.Class.Append(CellClass);
                            // Item classes may contain short codes and are expanded against the
                            // row; ClassBody is resolved as an attribute against the same row.
                            if (!Item.Class.IsNullOrEmpty()) { MyCell.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
                            if (Item.CheckAttribute(ItemAttribute.ClassBody)) { MyCell.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassBody, DataRow, BaseDetail)); }
                            MyCell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Item, ItemDrawOption, DataRow, BaseDetail));
                        }
                    }
                }
            }
            // The row is drawn with RunOption.DrawOption and not with a caller-supplied option.
            return new ActionResult(MyDiv.Draw(User, RunOption, RunOption.DrawOption, DataRow, BaseDetail));
        }
    }
    #endregion
    #region Skeleton 
    internal static ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Column widths are calculated only once per item; the _CalculateWidth flag makes later
        // skeleton calls skip the calculation.
        if (!Item.CheckAttribute(ItemAttribute._CalculateWidth))
        {
            ElementCompiler.CalculateWidth(User, RunOption, Item.GetItems(), DataRow, BaseDetail);
            Item.AddAttribute(ItemAttribute._CalculateWidth, true);
        }

        // The skeleton always uses the plain "grid" tag and ignores the GridTag, responsive and
        // style attributes that Draw applies.
        using (HtmlTag Result = new HtmlTag(Item.Id.ToString(), "grid", ""))
        {
            Result.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            Result.Class.Append(GridClass);

            if (User.Language.IsRightToLeft) { Result.Class.Append(GridClass + "-rtl"); }

            using (DrawOption HeaderDrawOption = new DrawOption(DrawType.Skeleton))
            {
                HeaderDrawOption.Position = DrawPosition.Header;
                // All children go to every pass, and each one decides from the position whether it
                // renders anything.
                Result.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Item.GetItems(), HeaderDrawOption, DataRow, BaseDetail));
            }

            using (DrawOption BodyDrawOption = new DrawOption(DrawType.Skeleton))
            {
                BodyDrawOption.Position = DrawPosition.Main;
                Result.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Item.GetItems(), BodyDrawOption, DataRow, BaseDetail));
            }

            using (DrawOption FootDrawOption = new DrawOption(DrawType.Skeleton))
            {
                FootDrawOption.Position = DrawPosition.Footer;
                Result.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Item.GetItems(), FootDrawOption, DataRow, BaseDetail));
            }

            return new ActionResult(Result.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    #endregion
    #region Setting
    /// <summary>
    /// Whitelist of component attributes that Draw copies onto the grid element through
    /// AddAttribute.
    /// </summary>
    private static ComponentAttribute[] Attributes = {
        ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable};

    /// <summary>
    /// Attribute written to mark the grid as read-only when AddAttribute applies read-only state.
    /// </summary>
    private static String ReadOnlyAttribute = "disabled";
    /// <summary>
    /// Base CSS class; the suffixes "-rtl", "-body", "-footer", "-row" and "-multi" are built from
    /// it throughout the file.
    /// </summary>
    static String GridClass = "sp-g";
    /// <summary>
    /// Class given to every placeholder cell drawn by ShowEmpty.
    /// </summary>
    static String CellClass = "sp-g-cell";
    #endregion
}
