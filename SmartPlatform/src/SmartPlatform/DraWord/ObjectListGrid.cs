/*
 * Renders a list object as a data grid page and returns the markup as an ActionResult. Draw picks
 * a path from the action name. Print and export go to ObjectReportGrid, using its HTML variant
 * when the object has template text. A search under a non-Normal ActType returns only the data
 * section. Any other action combines the search form and the data section in the page shell.
 * ShowData loads the dataset into the shared RunOption.Data and builds a Division tree whose last
 * child, the section, holds either a Grid item or Ultra template output. The grid's paging event
 * points back at the object's search URL, which comes into Draw as a search action.
 */
using SmartPlatform.DraWord;
using System;

namespace SmartPlatform.DraWord
{
    /// <summary>
    /// Grid drawer built on ObjectListBase, from which it takes the four-argument CreateSearch,
    /// ShowWebList and the disposed flag.
    /// </summary>
    public class ObjectListGrid : ObjectListBase
    {
        /// <summary>
        /// หน้า Show แสดงตามรูปแบบ
        /// </summary>
        public new ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, string ActionName, Parameters BaseDetail)
        {
            // The page header is created first, and every branch appends to it. It is returned
            // to the caller, which owns it.
            ActionResult result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
            {
                if (string.Equals(ActionName, "print", StringComparison.OrdinalIgnoreCase))
                {
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    // Print uses CreateReportHtml when the object has template text and
                    // CreateReport when it has none. In both cases themes are turned off first on
                    // the shared RunOption.
                    if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        result.Append(new ObjectReportGrid().CreateReportHtml(User, RunOption, BaseDetail.GetList()));
                    }
                    else
                    {
                        result.Append(new ObjectReportGrid().CreateReport(User, RunOption, BaseDetail.GetList()));
                    }
                }
                else if (string.Equals(ActionName, "export", StringComparison.OrdinalIgnoreCase))
                {
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    // Export makes the same split as print: CreateExportHtml for template text and
                    // CreateExport otherwise.
                    if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        result.Append(new ObjectReportGrid().CreateExportHtml(User, RunOption, BaseDetail.GetList()));
                    }
                    else
                    {
                        result.Append(new ObjectReportGrid().CreateExport(User, RunOption, BaseDetail.GetList()));
                    }
                }
                else if (string.Equals(ActionName, "search", StringComparison.OrdinalIgnoreCase) && RunOption.ActType != ActType.Normal)
                {
                    // This is the branch reached by the grid's paging event. It appends only the
                    // data section, without the search form or page shell.
                    result.Append(ShowData(User, RunOption, ActionName, BaseDetail.GetList()));
                }
                else
                {
                    // The search form and the data section are disposed once the page built from
                    // them has been appended to result.
                    using (ActionResult search = CreateSearch(User, RunOption, BaseDetail))
                    {
                        using (ActionResult data = ShowData(User, RunOption, ActionName, BaseDetail.GetList()))
                        {
                            result.Append(UltraPage.Show(User, RunOption, Object,
                                ShowWebList(User, RunOption, search, data, BaseDetail.GetList()), BaseDetail));
                        }
                    }
                }

                // The page is cached only when an ActionItem exists with an ActionCache other than
                // None. This check covers every branch above.
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
                {
                    return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), result);
                }
                else
                {
                    return result;
                }
            }
        }
        
        /// <summary>
        /// Draws the search form from the items at the Search location, and returns an empty result
        /// when the object has no items.
        /// </summary>
        public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (RunOption.Object.Items != null)
            {
                using (var DrawObjects = new AdvObjectItems(RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, false)))
                {
                    return CreateSearch(User, RunOption, DrawObjects, BaseDetail);
                }
            }
            return new ActionResult();
        }
        /// <summary>
        /// แสดงข้อมูลที่ค้นหา
        /// </summary>
        private ActionResult ShowData(AdvUser User, RunOption RunOption, string ActionType, JsonList BaseDetail)
        {
            var maxPaging = Application.MaxRowCount; //Records per page.
            // Print and export use Application.MaxDataCount as the row limit. Every other action
            // uses the object's PagingCount.
            if (string.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(ActionType, "print", StringComparison.OrdinalIgnoreCase))
            {
                maxPaging = Application.MaxDataCount;
            }
            else
            {
                maxPaging = RunOption.Object.PagingCount;
            }

            int intPage = 0;
            // The "Page" detail is parsed with TryParse. A missing or non-numeric value leaves
            // intPage at 0, while "3" gives 3.
            JsonItem gridPageIndex = RunOption.SelectDetail("Page", null, BaseDetail);
            if (gridPageIndex != null)
            {
                int.TryParse(gridPageIndex.ToString(), out intPage);
            }

            JsonItem sortCol = RunOption.SelectDetail("OrderBy", null, BaseDetail);

            string strOrderBy = "";
            if (sortCol != null)
            {
                if (sortCol.ToString().StartsWith("-"))
                {
                    strOrderBy = " Order by " + sortCol.ToString() + " desc";
                }
                else
                {
                    strOrderBy = " Order by " + sortCol.ToString();
                }
            }

            var value = RunOption.Object.ObjectValue.ToString();
            // The dataset is disposed when this block ends, while RunOption.Data still refers to
            // it. Everything that reads it must therefore stay inside this block.
            using (AdvDataset dsData = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, maxPaging, null, BaseDetail))
            {
                using (var to = new AdvObjectItem("", ComponentType.Division))
                {
                    // Outside Editor mode the root is named after the object, for example
                    // "OrdersBody" for "Orders".
                    if (RunOption.ActType != ActType.Editor)
                    {
                        to.ItemName = RunOption.Object.ObjectName + "Body";
                    }

                    if (RunOption.CheckAttribute(ObjectAttribute.ClassBody))
                    {
                        to.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassBody));
                    }
                    to.Items = new AdvObjectItems();

                    string style = "";
                    if (RunOption.CheckAttribute(ObjectAttribute.RowStyle))
                    {
                        style = RunOption.GetAttribute(ObjectAttribute.ColCount);
                    }

                    _ = RunOption.CheckAttribute(ObjectAttribute.RowOption) ? RunOption.GetAttribute(ObjectAttribute.RowOption) : "";

                    // The filter-title row appears only when _IsFilterTitle is true and the
                    // condition yields a non-empty title.
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
                    {
                        var strFilter = RunOption.Object.Condition.FilterTitle(User);
                        if (!string.IsNullOrEmpty(strFilter))
                        {
                            var toItem = to.Items.Add(RunOption.Object.ObjectName + "FilterTitle", ComponentType.Division, HtmlDivisionType.NoContainer);
                            toItem.Value = new ActionResult(strFilter);
                            toItem.Class.Append("sp-c-12");
                            if (RunOption.CheckAttribute(ObjectAttribute.ClassFilter))
                            {
                                toItem.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassFilter));
                            }
                        }
                    }

                    // The group tags are built from the main filter, and the row is skipped when
                    // the tag view is null or empty.
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupData)))
                    {
                        var tagView = ObjectHandler.CreateTagView(User, RunOption, FilterType.MainFilter, BaseDetail);
                        if (!tagView.IsNullOrEmpty())
                        {
                            var toItem = to.Items.Add(RunOption.Object.ObjectName + "Group", ComponentType.Division);
                            toItem.Value = tagView;
                            toItem.Class.Append("sp-c-12");
                            if (RunOption.CheckAttribute(ObjectAttribute.ClassGroup))
                            {
                                toItem.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassGroup));
                            }
                            toItem.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                        }
                    }

                    // The section is always added last. Unlike the chart version, it also takes
                    // ClassGrid when that attribute is set.
                    var toSection = to.Items.Add(RunOption.Object.ObjectName + "Section", ComponentType.Division);
                    toSection.Items = new AdvObjectItems();
                    toSection.Class.Append("sp-c-12 sp-pt-1");
                    if (RunOption.CheckAttribute(ObjectAttribute.ClassGrid))
                    {
                        toSection.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassGrid));
                    }
                    toSection.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    if (string.IsNullOrEmpty(value))
                    {
                        // The grid item is renamed after the object, for example "GridOrders" for
                        // "Orders".
                        var gridItem = toSection.Items.Add("Grid", ComponentType.Grid);
                        gridItem.ItemName = "Grid" + RunOption.Object.ObjectName;
                        gridItem.Style.Append(style);
                        // Paging requests go to the object's URL with "/search/" appended, which
                        // brings them into Draw's search branch. Their output goes to the element
                        // named after the object plus "Data", for example "OrdersData".
                        gridItem.AddEvent(ItemEvent.OnPaging, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/search/"));
                        gridItem.AddAttribute(ItemAttribute.PagingTarget, RunOption.Object.ObjectName + "Data");

                        // The row-draw, no-section and click events are copied only when RunOption
                        // defines them.
                        if (RunOption.CheckEvent(ObjectEvent.OnDrawRow))
                        {
                            gridItem.AddEvent(ItemEvent.OnDrawRow, RunOption.GetEvent(ObjectEvent.OnDrawRow));
                        }

                        if (RunOption.CheckEvent(ObjectEvent.OnNoSection))
                        {
                            gridItem.AddEvent(ItemEvent.OnNoSection, RunOption.GetEvent(ObjectEvent.OnNoSection));
                        }

                        if (RunOption.CheckEvent(ObjectEvent.OnClick))
                        {
                            gridItem.AddEvent(ItemEvent.OnClick, RunOption.GetEvent(ObjectEvent.OnClick));
                        }

                        //ข้อมูลแบบกลุ่ม
                        if (RunOption.CheckAttribute(ObjectAttribute._IsMultiLine))
                        {
                            gridItem.AddAttribute(ItemAttribute._IsMultiLine, RunOption.GetAttribute(ObjectAttribute._IsMultiLine));
                        }

                        //ปรับรูปแบบการแสดงผล
                        if (RunOption.CheckAttribute(ObjectAttribute._ResponsiveType))
                        {
                            gridItem.AddAttribute(ItemAttribute._ResponsiveType, RunOption.GetAttribute(ObjectAttribute._ResponsiveType));
                        }

                        //แสดงแถวว่าง
                        if (RunOption.CheckAttribute(ObjectAttribute._IsEmptyRow))
                        {
                            // _EmptyCount is read only when _IsEmptyRow is set, so a count given
                            // on its own is ignored.
                            gridItem.AddAttribute(ItemAttribute._IsEmptyRow, RunOption.GetAttribute(ObjectAttribute._IsEmptyRow));

                            if (RunOption.CheckAttribute(ObjectAttribute._EmptyCount))
                            {
                                gridItem.AddAttribute(ItemAttribute._EmptyCount, RunOption.GetAttribute(ObjectAttribute._EmptyCount));
                            }
                        }

                        //แสดงบรรทัดต่ำสุด
                        if (RunOption.CheckAttribute(ObjectAttribute._MinimumRow))
                        {
                            gridItem.AddAttribute(ItemAttribute._MinimumRow, RunOption.GetAttribute(ObjectAttribute._MinimumRow));
                        }

                        //แสดง หัว
                        if (RunOption.CheckAttribute(ObjectAttribute.IsShowHeader))
                        {
                            gridItem.AddAttribute(ItemAttribute.IsShowHeader, RunOption.GetAttribute(ObjectAttribute.IsShowHeader));
                        }

                        //แสดง ท้าย
                        if (RunOption.CheckAttribute(ObjectAttribute.IsShowFooter))
                        {
                            // An explicit IsShowFooter wins. Without it, the footer attribute
                            // takes the result of the grid item's OnPaging event check.
                            gridItem.AddAttribute(ItemAttribute.IsShowFooter, RunOption.GetAttribute(ObjectAttribute.IsShowFooter));
                        }
                        else
                        {
                            gridItem.AddAttribute(ItemAttribute.IsShowFooter, gridItem.CheckEvent(ObjectEvent.OnPaging));
                        }

                        //แสดงการเลือก
                        if (RunOption.CheckAttribute(ObjectAttribute.IsSelectColumn))
                        {
                            gridItem.AddAttribute(ItemAttribute.IsSelectColumn, RunOption.GetAttribute(ObjectAttribute.IsSelectColumn));
                        }

                        // The tag type defaults to "div", and export switches it to "table". A
                        // non-empty _TagType overrides both.
                        string strtagType = "div";
                        if (string.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase))
                        {
                            strtagType = "table";
                        }

                        if (RunOption.CheckAttribute(ObjectAttribute._TagType) && !string.IsNullOrEmpty(RunOption.GetAttribute(ObjectAttribute._TagType)))
                        {
                            strtagType = RunOption.GetAttribute(ObjectAttribute._TagType);
                        }

                        // The switch ignores case, so "UL" matches the list layout. "table" adds
                        // table, row and cell tags plus a full-width class, and "ul" adds ul, ul
                        // and li. Any other value, "div" included, adds no tag attributes.
                        switch (strtagType.ToLower())
                        {
                            case "table":
                                gridItem.AddAttribute(ItemAttribute.GridTag, "table");
                                gridItem.AddAttribute(ItemAttribute.RowTag, "tr");
                                gridItem.AddAttribute(ItemAttribute.CellTag, "td");
                                gridItem.Class.Append("sp-c-12");
                                break;
                            case "ul":
                                gridItem.AddAttribute(ItemAttribute.GridTag, "ul");
                                gridItem.AddAttribute(ItemAttribute.RowTag, "ul");
                                gridItem.AddAttribute(ItemAttribute.CellTag, "li");
                                break;
                        }

                        if (ActionType != "export" || ActionType != "print")
                        {
                            gridItem.AddAttribute(ItemAttribute.PagingCount, maxPaging);
                        }

                        // The grid's columns are the object's own items, and its rows are the
                        // Global table of the loaded dataset.
                        gridItem.Items = RunOption.Object.Items;
                        gridItem.Data = RunOption.Data.Global();


                        // When notes are enabled and there are no rows, a note is set as the
                        // root's Value. The handlers are tried in order: OnShowNote, then
                        // OnNoSection, then the built-in note. Unlike the chart version, the grid
                        // item stays in the section even then.
                        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsShowNote)))
                        {
                            if ((RunOption.Data == null || RunOption.Data.Global() == null || RunOption.Data.Global().Empty()))
                            {
                                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnShowNote))
                                {
                                    to.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnShowNote, null, BaseDetail, false);
                                }
                                else if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnNoSection))
                                {
                                    to.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnNoSection, null, BaseDetail, false);
                                }
                                else if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                                {
                                    // The built-in note combines the object's title, rendered with
                                    // the current DrawOption, with the user's NoDataFilter
                                    // message.
                                    to.Value = UltraPage.ShowNote(User, RunOption, ResultType.FilterData, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail),
                                    User.Message(Messages.NoDataFilter));
                                }
                            }
                        }
                        
                    }
                    else
                    {
                        // Non-empty template text is rendered by Ultra, sized by the object's
                        // ColCount and RowCount.
                        using (Ultra ultra = new Ultra(value, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount))
                        {
                            ultra.Paging.IsPaging = RunOption.Object.IsPaging;

                            // Paging is set up only when the row limit is above 1 and the object
                            // pages. A limit of 0 or 1 leaves the Ultra paging defaults apart from
                            // IsPaging.
                            if (maxPaging > 1 && RunOption.Object.IsPaging)
                            {
                                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnPaging))
                                {
                                    ultra.Paging.OnPaging = new BaseOnString(RunOption.Object.OnPaging);
                                }
                                // The div name keeps its default when there is no ActionItem.
                                ultra.Paging.PagingDivName = RunOption.ActionItem?.ActAction ?? ultra.Paging.PagingDivName;
                                ultra.Paging.PagingCount = maxPaging;

                                // The paging URL prefers the page path and falls back to
                                // ActAction. With no ActionItem it keeps its default.
                                if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
                                {
                                    ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption);
                                }
                                else
                                {
                                    ultra.Paging.PagingUrl = RunOption.ActionItem?.ActAction ?? ultra.Paging.PagingUrl;
                                }
                            }

                            // The template is compiled against the Global table and the detail
                            // list, and its output becomes the section's Value.
                            toSection.Value = ultra.Compile(User, RunOption, RunOption.Data.Global(), null, BaseDetail);
                        }
                    }
                    // The whole tree is compiled and returned before the root item and the dataset
                    // are disposed.
                    return ElementCompiler.Compile(User, RunOption, to, RunOption.DrawOption, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Sets the shared disposed flag once, then calls the base Dispose on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        /// <summary>
        /// Builds a tree grid of the object's item definitions, keyed by ItemId and nested through
        /// ParentId, with a Row column and an ItemTitle column.
        /// </summary>
        internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjectList, Parameters BaseDetail)
        {
            //----------------- ตารางค่าในแถว ------------------------
            using (AdvObjectItem toPage = new AdvObjectItem("Page", ComponentType.Division))
            {
                toPage.Items = new AdvObjectItems();
                AdvObjectItem grid = toPage.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
                grid.Items = new AdvObjectItems();
                grid.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
                grid.AddAttribute(ItemAttribute.Value, "ItemId");
                grid.AddAttribute(ItemAttribute.Title, "ItemTitle");
                grid.AddAttribute(ItemAttribute.ParentId, "ParentId");

                AdvObjectItem gridLine = grid.Items.Add("Row", ComponentType.Label);
                gridLine.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The Row column holds a template expression instead of a data field, and it is 35
                // wide and centered.
                gridLine.Value = new ActionResult("[inc(_Index)]");
                gridLine.ItemWidth = 35;
                gridLine.Class.Append(PlatformClass.sp_center);

                AdvObjectItem gridTitle = grid.Items.Add("ItemTitle", ComponentType.Label);
                gridTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                gridTitle.ItemWidth = 35;

                // The page tree is compiled with the current DrawOption, and the root item is
                // disposed after the result has been returned.
                return ElementCompiler.Compile(User, RunOption, toPage, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
            }
        }
    }
}
