/*
 * Renders a grid item as table markup in two ways. DrawList fills report pages for printing and
 * splits rows across pages by a line budget. Draw returns one HTML table for screen use. Both
 * first take the item's shown, non-toolbar children as columns, then build a header row, body rows
 * and an optional footer row, with each cell compiled by ElementCompiler and DrawOption.Position
 * saying which part is being drawn. A failed query yields an error element instead of rows, and an
 * empty result can yield placeholder rows.
 */
using System;

using Smart;

/// <summary>
/// Holds no fields; each method receives the user, run options, parent row and detail list and
/// hands them on, so shortcodes, visibility and events resolve against the same context.
/// </summary>
internal static class HtmlGridReport
{

    /// <summary>
    /// Builds the print version of the grid into Report: it appends a new page, then fills that
    /// page (and any pages opened during pagination) with a header, body rows and a footer. The
    /// body rows are stored on the pages, while the returned ReportRows carries the error or
    /// empty-row markup and the final footer.
    /// </summary>
    public static ReportRows DrawList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Column list for every later step: a child counts only if CheckShow passes and it is not
        // a toolbar, so header, body and footer cells line up one to one.
        AdvObjectItems Items = new AdvObjectItems();
        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            foreach (ObjectItem vItem in Item.GetItems())
            {
                if (ObjectCompiler.CheckShow(User, RunOption, vItem, DrawOption, DataRow, BaseDetail))
                {
                    if (vItem.ElementId != (int)SystemElementType.Toolbar)
                    {
                        Items.Add(vItem);
                    }
                }
            }
        }
        ReportRows output = new ReportRows();
        // The page index is the page count before appending, so on a report with no pages the
        // first page gets index 0.
        ReportPage Page = Report.Pages.Append(new ReportPage(Report, Report.Pages.Count));
        // Data is disposed when this block ends, so every step that reads rows (including
        // DrawMainList) has to run inside it.
        using (AdvData Data = Item.GetData(User, RunOption, DataRow, BaseDetail))
        {
            string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
            bool IsDrawn = false;
            // A failed query replaces the whole grid with one compiled error element, and IsDrawn
            // stops the empty and normal branches from also drawing.
            if (Data.SqlResult.ResultType != ResultType.Success)
            {
                // Logs the query's note through RunOption.SaveToJson before building the visible
                // error.
                Application.Savelog(User, RunOption, LogType.General, ResultType.Unknown, "Draw Grid", Name, RunOption.SaveToJson(User, Data.SqlResult.Note));
                using (DrawOption vDrawOption = new DrawOption(DrawType.NoneTag))
                {
                    using (AdvObjectItem ErrorItem = new AdvObjectItem("Error", SystemElementType.ErrorPage, HtmlErrorPageType.ErrorFrame))
                    {
                        // The title text is looked up from the failing result type, so different
                        // failures show different messages.
                        ErrorItem.Title = new AdvObjectPart(User.Message(Code.Message(Data.SqlResult.ResultType)));
                        ErrorItem.Footer = new AdvObjectPart(User.Message(Messages.ErrorBadData) + ":" + Name);
                        // Only admin-group users see the raw query note as the error body; other
                        // users get only the title and footer.
                        if (User.IsAdminGroup)
                        {
                            ErrorItem.Value = new ActionResult(Data.SqlResult.Note);
                        }
                        output.Append(ElementCompiler.Compile(User, RunOption, ErrorItem, vDrawOption, DataRow, BaseDetail).ToString());
                        // The error markup goes both into output and onto the page, so the caller
                        // sees it either way.
                        Page.Append(output);
                        IsDrawn = true;
                    }
                }

            }
            if (!IsDrawn && (Data == null || Data.Empty()))
            {
                // Placeholder handling runs when _IsEmptyRow is true or an OnNoSection event
                // exists; if neither is present, control falls through to the normal path and
                // draws a header with no body rows.
                if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute._IsEmptyRow, DataRow, BaseDetail)) || Item.CheckEvent(ItemEvent.OnNoSection))
                {
                    // OnNoSection takes precedence over _IsEmptyRow: its script is compiled and
                    // placed on the page, and no header or blank rows are drawn.
                    if (Item.CheckEvent(ItemEvent.OnNoSection))
                    {
                        Page.Append(UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString(), DataRow, BaseDetail));
                    }
                    else
                    {
                        Page.Header = new ReportRows();
                        Page.Header.Append(DrawHeader(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail));
                        // The blank-row count starts at 10. A parsable _EmptyCount wins. Otherwise
                        // a parsable _MinimumRow is used. For example, no _EmptyCount and
                        // _MinimumRow "5" gives 5 blank rows.
                        int vEmptyCount = 10;
                        if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int vEmptyValue))
                        {
                            vEmptyCount = vEmptyValue;
                        }
                        else
                        {
                            if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int vMinimumValue))
                            {
                                vEmptyCount = vMinimumValue;
                            }
                        }
                        // ReportClear returns the same blank row repeated vEmptyCount times.
                        output.Append(ReportClear(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, vEmptyCount));
                        Page.Append(output);
                    }
                    IsDrawn = true;
                }
            }

            // Normal path: the header is stored on the page and the body rows are appended to
            // pages inside DrawMainList, which may open further pages.
            if (!IsDrawn)
            {
                Page.Header = new ReportRows();
                Page.Header.Append(DrawHeader(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail));
                output.Append(DrawMainList(User, RunOption, Item, Items, Data, Report, Page, DrawOption, DataRow, BaseDetail));
            }
        }

        // When the page collection has a current Page, a footer built with the outer DataRow is
        // stored on it and also added to output.
        if (Report.Pages.Page != null)
        {
            Report.Pages.Page.Footer = DrawFooter(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail);
            output.Append(Report.Pages.Page.Footer);
        }

        return output;
    }
    /// <summary>
    /// Screen version: a single table element with id Item.Id whose inner HTML is the header row,
    /// then the body rows from DrawMain, then the footer row, with no paging.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {

        AdvObjectItems Items = new AdvObjectItems();

        if (Item.GetItems() != null && Item.GetItems().Count > 0)
        {
            foreach (ObjectItem vItem in Item.GetItems())
            {
                if (ObjectCompiler.CheckShow(User, RunOption, vItem, DrawOption, DataRow, BaseDetail))
                {
                    if (vItem.ElementId != (int)SystemElementType.Toolbar)
                    {
                        Items.Add(vItem);
                    }
                }
            }
        }
        // Class and Style may hold shortcodes, so each is compiled against the current row and
        // details before being added to the table tag.
        using (HtmlTag controlTag = new HtmlTag(Item.Id.ToString(), "table", ""))
        {
            if (!Item.Class.IsNullOrEmpty())
            {
                controlTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
            }
            if (!Item.Style.IsNullOrEmpty())
            {
                controlTag.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail));
            }

            // The header comes first in the inner HTML so the table reads header, body, footer in
            // that order.
            controlTag.InnerHtml.Append(DrawHeader(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail).ToString());
            using (AdvData data = Item.GetData(User, RunOption, DataRow, BaseDetail))
            {

                // 主要表格內容新行填入
                controlTag.InnerHtml.Append(DrawMain(User, RunOption, Item, Items, data, DrawOption, DataRow, BaseDetail));
            }
            // DrawFooter returns an empty ReportRows when no footer is defined, so this may add
            // nothing.
            controlTag.InnerHtml.Append(DrawFooter(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail).ToString());

            //  控件產生的總HTML
            return new ActionResult(controlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }


    #region private
    /// <summary>
    /// Places the body rows onto report pages. A nested grid (non-empty DataRow) puts all rows on
    /// the current page. A top-level grid counts lines and starts a new page when the budget is
    /// reached. It then pads to _MinimumRow and adds the OnSummary text. The returned ReportRows is
    /// the empty collection created below, because the rows land on the pages.
    /// </summary>
    private static ReportRows DrawMainList(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items, AdvData Data, Report Report, ReportPage Page, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ReportRows output = new ReportRows();
        // Line height of the current row. It is 1 unless an OnDrawRow handler returns a numeric
        // _RowCount.
        int RowCountItem = 1;

        #region 【明細列表產生】

        // A non-empty DataRow means this grid is drawn inside a parent row, so handlers receive
        // the base details plus the parent row's details.
        if (DataRow != null && DataRow.Count > 0)
        {
            // DetailList is built from BaseDetail and then extended, so the parent row's values
            // are visible alongside the base details for every row.
            using (JsonList DetailList = new JsonArray(BaseDetail))
            {
                DetailList.Append(DataRow.ToDetailList());
                foreach (AdvDataRow curRow in Data)
                {

                    RowCountItem = 1;
                    // When an OnDrawRow handler exists, its returned list becomes the row's detail
                    // context, and its _RowCount sets both the CSS span class and the page entry's
                    // Size.
                    if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                    {
                        using (JsonList vData = ElementCompiler.OnDrawRow(User, RunOption, Item, curRow, DetailList))
                        {
                            if (!vData.IsNullOrEmpty("_RowCount") && int.TryParse(vData["_RowCount"].ToString(), out int vRowCount))
                            {
                                RowCountItem = vRowCount;
                            }
                            Page.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, vData)).Size = RowCountItem;



                            // Skips the plain append below, so each row is added exactly once.
                            continue;
                        }

                    }
                    Page.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, DetailList));
                }
            }

        }
        else
        {
            #region 【處理分頁計算】

            // 計算列印項目
            // 每個欄位行距
            float scale = 1f;
            // With scale 1 this reserves 30 for margins, another 10 beside them, and 7 per line.
            // Scale is fixed here, so these become 30, 10 and 7.
            int margins = Convert.ToInt32(Math.Round(scale * 30f));
            int geaders = Convert.ToInt32(Math.Round(scale * 10f));
            int ItemCount;

            PageOrientation orientation = Page.PageOrientation;
            if (orientation == PageOrientation.Portrait || orientation == PageOrientation.Portrait180)
            {
                // The lines-per-page budget comes from the width in portrait and from the height
                // otherwise. For example, width 595 gives (595 - 30 - 10) / 7 = 79.28, which
                // rounds to 79 lines.
                ItemCount = Convert.ToInt32((Page.PageLayout.Width - margins - geaders) / Math.Round(scale * 7f));
            }
            else
            {
                ItemCount = Convert.ToInt32((Page.PageLayout.Height - margins - geaders) / Math.Round(scale * 7f));
            }
            int RowTotal = 0;
            foreach (AdvDataRow curRow in Data)
            {

                // Records whether the current row already went onto the current page. If it did
                // not, the break logic below moves it to the next page.
                bool AddCurrentPage = false;
                ActionResult vCode;
                RowCountItem = 1;
                if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                {
                    using (JsonList vData = ElementCompiler.OnDrawRow(User, RunOption, Item, curRow, BaseDetail))
                    {
                        if (!vData.IsNullOrEmpty("_RowCount") && int.TryParse(vData["_RowCount"].ToString(), out int vRowCount))
                        {
                            RowCountItem = vRowCount;
                        }
                        vCode = ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, vData);
                        // 確保,如果增加后的行數加上當前處理的行數不大於分頁大小,則不換頁
                        if (RowTotal + RowCountItem <= ItemCount)
                        {
                            // With an OnDrawRow handler, a row is placed only if all of its lines
                            // fit. For example, with a budget of 79 and 77 lines used, a 3-line
                            // row (80) is held back.
                            Page.Append(vCode).Size = RowCountItem;
                            AddCurrentPage = true;
                        }
                    }
                }
                else
                {
                    // Rows without a handler are always one line and are appended unconditionally,
                    // so they fill the page exactly to the budget.
                    vCode = ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, BaseDetail);
                    Page.Append(vCode);
                    AddCurrentPage = true;
                }
                // The line count grows even for a held-back row, which is what triggers the break
                // below.
                RowTotal = RowTotal + RowCountItem;
                // 當累積的行數達到或超過分頁大小時,執行以下操作
                if (RowTotal != 0 && RowTotal >= ItemCount)
                {
                    // 分頁線
                    Page.Footer = DrawFooter(User, RunOption, Item, Items, DrawOption, curRow, BaseDetail);
                    // The finished page gets its own footer, drawn with the row that closed it,
                    // and is marked to break before the next page.
                    Page.PageBreak = true;
                    // 創建新的頁面並添加到報表中
                    Page = Report.Pages.Append(new ReportPage(Report, Report.Pages.Count));
                    // 設置新頁面的表頭
                    Page.Header = new ReportRows();
                    Page.Header.Append(DrawHeader(User, RunOption, Item, Items, DrawOption, curRow, BaseDetail));
                    // A held-back row opens the new page and its lines start the new count. In the
                    // example above, the 3-line row goes to the new page and RowTotal becomes 3;
                    // otherwise the count restarts at 0.
                    if (!AddCurrentPage)
                    {
                        Page.Append(vCode).Size = RowCountItem;
                        RowTotal = RowCountItem;
                    }
                    else
                    {
                        RowTotal = 0;
                    }
                }
            }
            // Counts data rows, not lines, modulo the page budget. For example, 170 rows with a
            // budget of 79 gives 12.
            Report.LastCount = (Data.Count % ItemCount);
            #endregion
        }
        #endregion

        #region 【不足行處理】

        // 簡報類型表格用
        if (Item.CheckAttribute(ItemAttribute._MinimumRow))
        {
            // A present but unparsable _MinimumRow falls back to 10 rows.
            if (!int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int vEmptyCount))
            {
                vEmptyCount = 10;
            }

            // Pads by data-row count on the last page. For example, 3 rows with a minimum of 10
            // append 7 ReportEmpty rows; 12 rows append none.
            if (vEmptyCount > Data.Count)
            {
                for (int i = Data.Count; i < vEmptyCount; i++)
                {
                    Page.Append(ReportEmpty(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail));
                }
            }
        }

        #endregion

        #region 【迆計行】

        if (Item.CheckEvent(ObjectEvent.OnSummary))
        {
            // The OnSummary event text is appended as-is, without being compiled, after any
            // padding rows.
            Page.Append(new ActionResult(Item.GetEvent(ItemEvent.OnSummary).ToString()));
        }

        #endregion
        return output;
    }

    /// <summary>
    /// Builds the body rows for the screen table as one ActionResult. It has the same error, empty,
    /// nested and padding rules as the print path but no line budget or pages. It also has no
    /// OnNoSection branch, so an empty result without _IsEmptyRow draws no body rows.
    /// </summary>
    private static ActionResult DrawMain(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items, AdvData Data, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string vDataName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        ActionResult output = new ActionResult(ResultType.Success);

        // A failed query returns only the compiled error element, which Draw then wraps between
        // the header and footer.
        if (Data.SqlResult.ResultType != ResultType.Success)
        {
            Application.Savelog(User, RunOption, LogType.General, ResultType.Unknown, "Draw Grid", "Data is Error", vDataName);
            using (DrawOption vDrawOption = new DrawOption(DrawType.NoneTag))
            {
                using (AdvObjectItem ErrorItem = new AdvObjectItem("Error", SystemElementType.ErrorPage))
                {
                    ErrorItem.Footer = new AdvObjectPart(User.Message(Messages.ErrorBadData) + ":" + vDataName);
                    ErrorItem.Value = new ActionResult(User.Message(Messages.ErrorBadData));
                    // The return comes from inside both using blocks, so the error item and its
                    // draw option are disposed after compiling.
                    return ElementCompiler.Compile(User, RunOption, ErrorItem, vDrawOption, DataRow, BaseDetail);
                }

            }


        }



        // An empty result with _IsEmptyRow returns only the blank rows, skipping the _MinimumRow
        // padding and OnSummary below.
        if (Data == null || Data.Empty())
        {
            if (Code.CheckBoolean(Item.GetAttribute(User, RunOption, ItemAttribute._IsEmptyRow, DataRow, BaseDetail)))
            {
                // Same precedence as DrawList: a default of 10, then _EmptyCount, then
                // _MinimumRow.
                int vEmptyCount = 10;

                if (Item.CheckAttribute(ItemAttribute._EmptyCount) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._EmptyCount, DataRow, BaseDetail), out int vEmptyValue))
                {
                    vEmptyCount = vEmptyValue;
                }
                else if (Item.CheckAttribute(ItemAttribute._MinimumRow) && int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int vMinimumValue))
                {
                    vEmptyCount = vMinimumValue;
                }

                return new ActionResult(ReportClear(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail, vEmptyCount).ToString());
            }
        }

        #region 【明細列表產生】
        // Nested grid: rows see the base details plus the parent row's details, as in
        // DrawMainList.
        if (DataRow != null && DataRow.Count > 0)
        {
            using (JsonList DetailList = new JsonArray(BaseDetail))
            {
                DetailList.Append(DataRow.ToDetailList());

                foreach (AdvDataRow curRow in Data)
                {

                    int RowCountItem = 1;
                    if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                    {
                        // In the nested branch the OnDrawRow call is given DetailList, so
                        // handlers see the parent row's details here.
                        // _RowCount is ignored and every row is one line high.
                        using (JsonList vData = ElementCompiler.OnDrawRow(User, RunOption, Item, curRow, DetailList))
                        {
                            output.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, vData));
                            continue;
                        }

                    }
                    output.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, DetailList));
                }
            }

        }
        else
        {
            // Top-level grid: each row's context is BaseDetail, replaced by the handler's list
            // when an OnDrawRow event exists.
            foreach (AdvDataRow curRow in Data)
            {

                int RowCountItem = 1;
                if (Item.CheckEvent(ObjectEvent.OnDrawRow))
                {
                    using (JsonList vData = ElementCompiler.OnDrawRow(User, RunOption, Item, curRow, BaseDetail))
                    {
                        output.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, vData));
                        continue;
                    }

                }
                output.Append(ReportCode(User, RunOption, Item, Items, RowCountItem, DrawOption, curRow, BaseDetail));
            }
        }

        #endregion

        #region 【不足行處理】

        // 簡報類型表格用
        if (Item.CheckAttribute(ItemAttribute._MinimumRow))
        {
            if (!int.TryParse(Item.GetAttribute(User, RunOption, ItemAttribute._MinimumRow, DataRow, BaseDetail), out int vEmptyCount))
            {
                vEmptyCount = 10;
            }

            // Pads the table up to the _MinimumRow count using data-row counts. For example, 4
            // rows with a minimum of 10 add 6 blank rows.
            if (vEmptyCount > Data.Count)
            {
                for (int i = Data.Count; i < vEmptyCount; i++)
                {
                    output.Append(ReportEmpty(User, RunOption, Item, Items, DrawOption, DataRow, BaseDetail));
                }
            }
        }

        #endregion

        #region 【迆計行】

        if (Item.CheckEvent(ObjectEvent.OnSummary))
        {
            // The OnSummary text is appended raw, as the last part of the body.
            output.Append(new ActionResult(Item.GetEvent(ItemEvent.OnSummary).ToString()));
        }

        #endregion
        return output;
    }

    /// <summary>
    /// Draws one placeholder row with a cell per shown, non-toolbar column. Each cell is compiled
    /// with Position Empty on a copy of DrawOption, so the caller's option is left unchanged.
    /// </summary>
    private static ActionResult ReportEmpty(AdvUser User, RunOption RunOption, ObjectItem BaseItem, AdvObjectItems Items, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SectionTag = "tr";
        string DataTag = "td";

        using (HtmlTag SectionHtmlTag = new HtmlTag(BaseItem.Id.ToString(), SectionTag, ""))
        {

            SectionHtmlTag.Class.Append("sp-page-row");
            if (Items != null && Items.Count > 0)
            {
                foreach (ObjectItem vItem in Items)
                {
                    if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        if (vItem.ElementId != (int)SystemElementType.Toolbar)
                        {
                            using (DrawOption vDrawOption = new DrawOption(DrawOption))
                            {
                                vDrawOption.Position = DrawPosition.Empty;
                                // Every cell takes its id from the grid item rather than from the
                                // column.
                                HtmlTag DataHtmlTag = SectionHtmlTag.Add(BaseItem.Id.ToString(), DataTag);
                                // @section 【 一起】
                                DataHtmlTag.Class.Append("sp-page-cell");

                                if (!vItem.Class.IsNullOrEmpty())
                                {
                                    DataHtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, vItem.Class.ToString(), DataRow, BaseDetail));
                                }
                                if (vItem.CheckAttribute(ItemAttribute.ClassBody))
                                {
                                    DataHtmlTag.Class.Append(vItem.GetAttribute(ItemAttribute.ClassBody));
                                }
                                // Unlike the other row builders, the width style is added even
                                // when RealWidth is 0, and the column's Style is not applied.
                                DataHtmlTag.Style.Append("width:" + vItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%");
                                DataHtmlTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, vItem, vDrawOption, DataRow, BaseDetail));
                            }
                        }
                    }
                }
            }

            return new ActionResult(SectionHtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    // MainList

    private static ActionResult ReportCode(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items, int RowCountItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SectionTag = "tr";
        string DataTag = "td";
        // Draws one body row. The row gets class sp-page-row plus sp-page-rowN when it spans N
        // lines; for example, a row count of 3 adds sp-page-row3.
        using (HtmlTagMeta HtmlMeta = new HtmlTagMeta(""))
        {
            HtmlTag SectionHtmlTag = HtmlMeta.Add("", SectionTag);

             

            // @section 【 ROW】
            SectionHtmlTag.Class.Append("sp-page-row");
            // 當合併行1時,讓合併的跨距行數反應到div上 特別是動態表格時專用
            if (RowCountItem != 1)
            {
                // @section 【 ROW 合併 2】
                SectionHtmlTag.Class.Append("sp-page-row" + RowCountItem);
            }

            // Columns are rechecked with CheckVisible against this row, so a column can be hidden
            // for one row but not others; its cell is then left out of the row.
            if (Items != null && Items.Count > 0)
            {
                foreach (ObjectItem vItem in Items)
                {
                    if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        if (vItem.ElementId != (int)SystemElementType.Toolbar)
                        {
                            // Sets Position on the caller's DrawOption itself, not on a copy, so
                            // the caller's option stays at Body after this returns.
                            DrawOption.Position = DrawPosition.Body;
                            ActionResult Body = ElementCompiler.Compile(User, RunOption, vItem, DrawOption, DataRow, BaseDetail);
                            // A column whose compile returns null gets no cell at all.
                            if (Body != null)
                            {
                                HtmlTag DataHtmlTag = SectionHtmlTag.Add(vItem.Id.ToString(), DataTag);
                                // Each cell carries the column's ItemName in an ultra-name
                                // attribute, alongside the column id.
                                DataHtmlTag.AddAttribute("ultra-name", vItem.ItemName);
                                // @section 【 一起】
                                DataHtmlTag.Class.Append("sp-page-cell");

                                if (!vItem.Class.IsNullOrEmpty())
                                {
                                    // 畫面上普通樣式
                                    DataHtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, vItem.Class.ToString(), DataRow, BaseDetail));
                                }

                                if (vItem.CheckAttribute(ItemAttribute.ClassBody))
                                {
                                    // 畫面上普通樣式
                                    DataHtmlTag.Class.Append(vItem.GetAttribute(ItemAttribute.ClassBody));
                                }

                                // Width is written as a percentage formatted by the user's number
                                // format, and only when non-zero.
                                if (vItem.RealWidth != 0)
                                {
                                    DataHtmlTag.Style.Append("width:" + vItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%");
                                }

                                if (!vItem.Style.IsNullOrEmpty())
                                {
                                    DataHtmlTag.Style.Append(vItem.Style);
                                }

                                // @section 【產生控件內容】
                                DataHtmlTag.InnerHtml.Append(Body);
                            }
                        }
                    }
                }
            }

            return new ActionResult(HtmlMeta.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Builds one blank row with Position Empty and repeats its markup EmptyCount times in one
    /// ReportPart, whose RowCount is EmptyCount. For example, 10 yields ten identical rows; 0 or
    /// less yields none.
    /// </summary>
    public static ReportPart  ReportClear(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items,
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, int EmptyCount)
    {
        string SectionTag = "tr";
        string DataTag = "td";
        // The row is built once and drawn in the loop below, so every copy has identical content.
        HtmlTag SectionHtmlTag = new HtmlTag("", SectionTag, "");
        SectionHtmlTag.Class.Append("sp-page-row");
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem vItem in Items)
            {
                if (vItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                {
                    if (vItem.ElementId != (int)SystemElementType.Toolbar)
                    {
                        // Changes Position on the caller's DrawOption, so the caller's option
                        // stays at Empty afterward.
                        DrawOption.Position = DrawPosition.Empty;
                        ActionResult Body = ElementCompiler.Compile(User, RunOption, vItem, DrawOption, DataRow, BaseDetail);
                        if (Body != null)
                        {
                            HtmlTag DataHtmlTag = SectionHtmlTag.Add(vItem.Id.ToString(), DataTag);
                            // @section 【 一起】
                            DataHtmlTag.Class.Append("sp-page-cell");

                            if (!vItem.Class.IsNullOrEmpty())
                            {
                                // 畫面上普通樣式
                                DataHtmlTag.Class.Append(ShortCodes.Compile(User, RunOption, vItem.Class.ToString(), DataRow, BaseDetail));
                            }

                            if (vItem.CheckAttribute(ItemAttribute.ClassBody))
                            {
                                // 畫面上普通樣式
                                DataHtmlTag.Class.Append(vItem.GetAttribute(ItemAttribute.ClassBody));
                            }

                            if (vItem.RealWidth != 0)
                            {
                                DataHtmlTag.Style.Append("width:" + vItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%");
                            }

                            if (!vItem.Style.IsNullOrEmpty())
                            {
                                DataHtmlTag.Style.Append(vItem.Style);
                            }
                            DataHtmlTag.InnerHtml.Append(Body);
                        }
                    }
                }
            }
        }

        // RowCount records how many lines the part occupies, matching the number of copies
        // appended.
        var itemP =  new ReportPart();
        itemP.RowCount = EmptyCount;
        for (int i = 0; i < EmptyCount; i++)
        {
            itemP.Append(SectionHtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
        return itemP;
    }

    /// <summary>
    /// Builds the header row of th cells using a copy of DrawOption set to Head. It returns the row
    /// together with a header line count, which defaults to 2. For example, a RowCount attribute of
    /// "3", or a shortcode that compiles to 3, gives 3; a value that does not parse keeps 2.
    /// </summary>
    public static ReportPart DrawHeader(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items,
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {


        string SectionTag = "tr";
        string DataTag = "th";
        HtmlTag SectionHtmlTag = new HtmlTag("", SectionTag, "");
        SectionHtmlTag.Class.Append("sp-page-row");

        int HeadRowCount = 2;

        if (Item.CheckAttribute(ItemAttribute.RowCount))
        {
            string vSource = Item.GetAttribute(ItemAttribute.RowCount);
            // The attribute value is compiled only when it contains a shortcode, so plain numbers
            // are parsed directly.
            if (Code.CheckShortCode(vSource))
            {
                vSource = ShortCodes.Compile(User, RunOption, vSource, DataRow, BaseDetail);
            }
            if (int.TryParse(vSource, out int temp))
            {
                HeadRowCount = temp;
            }
        }

        if (Items != null && Items.Count > 0)
        {
            // Uses a copy of DrawOption, so the Head position does not reach the caller's option.
            using (DrawOption vDrawOption = new DrawOption(DrawOption))
            {
                vDrawOption.Position = DrawPosition.Head;

                foreach (ObjectItem vItem in Items)
                {
                    if (vItem.CheckVisible(User, RunOption, vDrawOption, DataRow, BaseDetail))
                    {
                        if (vItem.ElementId != (int)SystemElementType.Toolbar)
                        {
                            ActionResult Body = ElementCompiler.Compile(User, RunOption,
                                vItem, vDrawOption, DataRow, BaseDetail);
                            if (Body != null)
                            {
                                HtmlTag DataHtmlTag = SectionHtmlTag.Add(vItem.Id.ToString(), DataTag);
                                // @section 【一起】
                                DataHtmlTag.Class.Append("sp-page-cell");
                                if (vItem.CheckAttribute(ItemAttribute.ClassTitle))
                                {
                                    // 畫面上普通樣式
                                    DataHtmlTag.Class.Append(vItem.GetAttribute(ItemAttribute.ClassTitle));
                                }
                                if (vItem.RealWidth != 0)
                                {
                                    DataHtmlTag.Style.Append("width:" + vItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;");
                                }

                                // Compiled header content is compiled again when it still contains
                                // a shortcode, so titles can refer to row or detail values.
                                if (Code.CheckShortCode(Body.ToString()))
                                {
                                    DataHtmlTag.InnerHtml.Append(ShortCodes.Compile(User, RunOption, Body, DataRow, BaseDetail));
                                }
                                else
                                {
                                    DataHtmlTag.InnerHtml.Append(Body);
                                }

                            }
                        }
                    }
                }
            }

        }

        // The row is drawn with the caller's DrawOption, not the Head copy used for the cells.
        return new ReportPart(SectionHtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), HeadRowCount);
    }

    /// <summary>
    /// Returns a single footer row, or an empty collection when there is no footer.
    /// </summary>
    public static ReportRows DrawFooter(AdvUser User, RunOption RunOption, ObjectItem Item, AdvObjectItems Items,
        DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        ReportRows output = new ReportRows();
        // A footer exists if the grid's own footer has content or a non-null Items list.
        bool IsFooter = (!(Item.Footer.IsNullOrEmpty()) || Item.Footer.Items != null);
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectItem vItem in Items)
            {
                // A footer also exists if any column has a Footer attribute, whether or not that
                // column is currently visible.
                if (vItem.CheckAttribute(ItemAttribute.Footer))
                {
                    IsFooter = true;
                }
            }
        }
        if (IsFooter)
        {
            string SectionTag = "tr";
            string DataTag = "td";
            // Cells are compiled with Position Foot on a copy, so the caller's option is
            // unchanged.
            using (DrawOption vDrawOption = new DrawOption(DrawOption))
            {
                vDrawOption.Position = DrawPosition.Foot;
                HtmlTag SectionHtmlTag = new HtmlTag("", SectionTag, "");
                SectionHtmlTag.Class.Append("sp-page-row");
                if (Items != null && Items.Count > 0)
                {
                    foreach (ObjectItem vItem in Items)
                    {
                        if (vItem.CheckVisible(User, RunOption, vDrawOption, DataRow, BaseDetail))
                        {
                            if (vItem.ElementId != (int)SystemElementType.Toolbar)
                            {
                                ActionResult Body = ElementCompiler.Compile(User, RunOption, vItem, vDrawOption, DataRow, BaseDetail);
                                if (Body != null)
                                {
                                    HtmlTag DataHtmlTag = SectionHtmlTag.Add(vItem.Id.ToString(), DataTag);
                                    // @section 【一起】
                                    DataHtmlTag.Class.Append("sp-page-cell");
                                    if (vItem.CheckAttribute(ItemAttribute.ClassFooter))
                                    {
                                        // 畫面上普通樣式
                                        DataHtmlTag.Class.Append(vItem.GetAttribute(ItemAttribute.ClassFooter));
                                    }
                                    if (vItem.RealWidth != 0)
                                    {
                                        DataHtmlTag.Style.Append("width:" + vItem.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%;");
                                    }

                                    if (Code.CheckShortCode(Body.ToString()))
                                    {
                                        DataHtmlTag.InnerHtml.Append(ShortCodes.Compile(User, RunOption, Body, DataRow, BaseDetail));
                                    }
                                    else
                                    {
                                        DataHtmlTag.InnerHtml.Append(Body);
                                    }

                                }

                            }
                        }
                    }
                }
                // The footer row becomes one ReportPart built without a row count, appended as the
                // only entry in output.
                output.Append(new ReportPart(SectionHtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail)));
            }
        }
        return output;
    }

    #endregion



}
