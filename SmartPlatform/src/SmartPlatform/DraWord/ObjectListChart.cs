/*
 * Renders a list object as a chart page and returns the markup as an ActionResult. Draw picks a
 * path from the action name. Print and export go to ObjectReportChart with themes turned off. A
 * search under a non-Normal ActType returns only the data section. Any other action combines the
 * search form and the data section through ShowWebList and UltraPage.Show. ShowData loads the
 * dataset into the shared RunOption.Data and builds a Division tree with optional filter-title and
 * group rows and a final section. That section holds a Chart item, a no-data note or the output of
 * an Ultra template. Setting builds a separate tree grid that lists the object's items.
 */
using System;

namespace SmartPlatform.DraWord
{
    /// <summary>
    /// Chart drawer built on ObjectListBase, from which it takes the four-argument CreateSearch,
    /// ShowWebList and the disposed flag used in Dispose.
    /// </summary>
    class ObjectListChart : ObjectListBase
    {
        /// <summary>
        /// หน้า Show แสดงตามรูปแบบ
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, string ActionName, Parameters BaseDetail)
        {
            // The page header is created first, and every branch appends to it. It is returned
            // to the caller, which owns it.
            ActionResult result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
            {
                // The ordinal, case-insensitive comparison sends "Print" and "PRINT" here as well;
                // culture settings have no effect on the match.
                if (string.Equals(ActionName, "print", StringComparison.OrdinalIgnoreCase))
                {
                    // RunOption is shared state, so the NoneThemes setting stays in force for the
                    // rest of this call, including the page-cache step at the end.
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    // A new ObjectReportChart is created for each call, and its report is appended
                    // after the page header.
                    result.Append(new ObjectReportChart().CreateReport(User, RunOption, BaseDetail.GetList()));
                }
                else if (string.Equals(ActionName, "export", StringComparison.OrdinalIgnoreCase))
                {
                    // Export turns themes off in the same way as print, then appends the export
                    // output from a fresh ObjectReportChart.
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    result.Append(new ObjectReportChart().CreateExport(User, RunOption, BaseDetail.GetList()));
                }
                else if (string.Equals(ActionName, "search", StringComparison.OrdinalIgnoreCase) && RunOption.ActType != ActType.Normal)
                {
                    // A search under any ActType other than Normal skips the search form and page
                    // shell and appends only the data section. ShowData receives "search", so it
                    // pages by the object's PagingCount.
                    result.Append(ShowData(User, RunOption, ActionName, BaseDetail));
                }
                else
                {
                    // The search form and the data section exist only inside these using blocks,
                    // and both are disposed once their combined output has been appended to
                    // result.
                    using (ActionResult search = CreateSearch(User, RunOption, BaseDetail))
                    {
                        using (ActionResult data = ShowData(User, RunOption, ActionName, BaseDetail))
                        {
                            // ShowWebList lays out the search form and the data section together,
                            // and UltraPage.Show wraps that layout in the page for Object.
                            result.Append(UltraPage.Show(User, RunOption, Object,
                                ShowWebList(User, RunOption, search, data, BaseDetail.GetList()), BaseDetail));
                        }
                    }
                }

                // The cache step runs after every branch, print and export included. It applies
                // only when an ActionItem exists and its ActionCache is not None. Otherwise the
                // header plus the appended content is returned as it is.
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
        /// Draws the search form from the object items placed at the Search location. When the
        /// object has no items, an empty ActionResult is returned, so Draw appends nothing for the
        /// form.
        /// </summary>
        public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (RunOption.Object.Items != null)
            {
                // The selected items are wrapped in a new AdvObjectItems that is disposed once the
                // base overload has drawn the form.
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
        private ActionResult ShowData(AdvUser User, RunOption RunOption, string ActionType, Parameters BaseDetail)
        {
            var maxPaging = Application.MaxRowCount; //Records per page.
            // Print and export fetch up to Application.MaxDataCount rows. Every other action,
            // search included, uses the object's PagingCount as the row limit.
            if (string.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(ActionType, "print", StringComparison.OrdinalIgnoreCase))
            {
                maxPaging = Application.MaxDataCount;
            }
            else
            {
                maxPaging = RunOption.Object.PagingCount;
            }

            // An empty template text selects the chart or note path below, and any non-empty text
            // is rendered through Ultra instead.
            var value = RunOption.Object.ObjectValue.ToString();
            // The dataset is disposed when this block ends, while RunOption.Data still refers to
            // it. Anything that reads RunOption.Data, including the final ElementCompiler.Compile,
            // must therefore run inside this block.
            using (AdvDataset dsData = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, maxPaging, null, BaseDetail.GetList()))
            {
                // Root Division of the section. Its children are added in order: the filter title,
                // the group tags, then the section that always comes last.
                using (var to = new AdvObjectItem("", ComponentType.Division))
                {
                    // In Editor mode the root keeps an empty name. Otherwise it is named after the
                    // object, for example "SalesBody" for an object named "Sales".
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

                    // The filter-title row is added only when _IsFilterTitle passes
                    // Code.CheckBoolean and the condition produces a non-empty title.
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
                    {
                        var strFilter = RunOption.Object.Condition.FilterTitle(User);
                        if (!string.IsNullOrEmpty(strFilter))
                        {
                            // The title row is full width through the "sp-c-12" class, and it
                            // takes ClassFilter as an extra class when that attribute is set.
                            var toItem = to.Items.Add(RunOption.Object.ObjectName + "FilterTitle", ComponentType.Division, HtmlDivisionType.NoContainer);
                            toItem.Value = new ActionResult(strFilter);
                            toItem.Class.Append("sp-c-12");
                            if (RunOption.CheckAttribute(ObjectAttribute.ClassFilter))
                            {
                                toItem.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassFilter));
                            }
                        }
                    }

                    // The group row holds the tag view of the main filter. It is skipped when
                    // CreateTagView returns null or an empty result.
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupData)))
                    {
                        var tagView = ObjectHandler.CreateTagView(User, RunOption, FilterType.MainFilter, BaseDetail.GetList());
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

                    // The section is added unconditionally. Chart output goes into its Items,
                    // while template output becomes its Value.
                    var toSection = to.Items.Add(RunOption.Object.ObjectName + "Section", ComponentType.Division);
                    toSection.Items = new AdvObjectItems();
                    toSection.Class.Append("sp-c-12 sp-pt-1");
                    toSection.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    // ObjectValue is empty here, so the section shows either the chart or, when
                    // there is no data, a note.
                    if (string.IsNullOrEmpty(value))
                    {
                        // The note replaces the chart only when _IsShowNote is true and there are
                        // no rows, meaning Data is null, its Global table is null or that table is
                        // empty. When notes are enabled and rows exist, the chart is drawn.
                        if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsShowNote)) &&
                            (RunOption.Data == null || RunOption.Data.Global() == null || RunOption.Data.Global().Empty()))
                        {
                            // Notes are chosen in order: an OnShowNote handler first, then
                            // OnNoSection, then the built-in note. Whichever is used is set as the
                            // root's Value, and the section stays empty.
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnShowNote))
                            {
                                to.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnShowNote, null, (JsonList)BaseDetail.GetList(), false);
                            }
                            else if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnNoSection))
                            {
                                to.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnNoSection, null, (JsonList)BaseDetail.GetList(), false);
                            }
                            else if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {

                                // The built-in note uses the object's title, rendered with the
                                // current DrawOption, together with the user's NoDataFilter
                                // message.
                                to.Value = UltraPage.ShowNote(User, RunOption, ResultType.FilterData, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, (JsonList)BaseDetail.GetList()),
                                User.Message(Messages.NoDataFilter));
                            }
                        }
                        else
                        {
                            // The chart item is renamed after the object, for example "ChartSales"
                            // for "Sales". It takes the row style and the "sp-r" class.
                            var gridItem = toSection.Items.Add("Chart", ComponentType.Chart);
                            gridItem.ItemName = "Chart" + RunOption.Object.ObjectName;
                            gridItem.Style.Append(style);
                            gridItem.Class.Append("sp-r");
                            // The Global table is bound only when Data exists. Without Data the
                            // chart has no data bound.
                            if (RunOption.Data != null)
                            {
                                gridItem.Data = RunOption.Data.Global();
                            }
                            // Each chart setting is copied only when RunOption has it, so unset
                            // settings keep the chart's own default. Most settings keep the same
                            // key. The two exceptions are Ultra_Title, which becomes Title, and
                            // Ultra_Value, which becomes Value.
                            if (RunOption.CheckAttribute(ItemAttribute.Width))
                            {
                                gridItem.AddAttribute(ItemAttribute.Width, RunOption.GetAttribute(ItemAttribute.Width));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Height))
                            {
                                gridItem.AddAttribute(ItemAttribute.Height, RunOption.GetAttribute(ItemAttribute.Height));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Width))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Width, RunOption.GetAttribute(ItemAttribute.Ultra_Width));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Height))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Height, RunOption.GetAttribute(ItemAttribute.Ultra_Height));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute._ChartType))
                            {
                                gridItem.AddAttribute(ItemAttribute._ChartType, RunOption.GetAttribute(ItemAttribute._ChartType));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Start))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Start, RunOption.GetAttribute(ItemAttribute.Ultra_Start));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Legend))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Legend, RunOption.GetAttribute(ItemAttribute.Ultra_Legend));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Align))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Align, RunOption.GetAttribute(ItemAttribute.Ultra_Align));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Tooltips))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Tooltips, RunOption.GetAttribute(ItemAttribute.Ultra_Tooltips));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Hover))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Hover, RunOption.GetAttribute(ItemAttribute.Ultra_Hover));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Point))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Point, RunOption.GetAttribute(ItemAttribute.Ultra_Point));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Grid))
                            {
                                gridItem.AddAttribute(ItemAttribute.Ultra_Grid, RunOption.GetAttribute(ItemAttribute.Ultra_Grid));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Title))
                            {
                                gridItem.AddAttribute(ItemAttribute.Title, RunOption.GetAttribute(ItemAttribute.Ultra_Title));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Ultra_Value))
                            {
                                gridItem.AddAttribute(ItemAttribute.Value, RunOption.GetAttribute(ItemAttribute.Ultra_Value));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.Color))
                            {
                                gridItem.AddAttribute(ItemAttribute.Color, RunOption.GetAttribute(ItemAttribute.Color));
                            }
                        }
                    }
                    else
                    {

                        // The Ultra template is sized by the object's ColCount and RowCount, and
                        // it is disposed once it has been compiled into the section.
                        using (Ultra ultra = new Ultra(value, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount))
                        {
                            ultra.Paging.IsPaging = RunOption.Object.IsPaging;

                            // Paging is set up only when the row limit is above 1 and the object
                            // pages. For example, a PagingCount of 20 sets it up, while 0 or 1
                            // leaves the Ultra paging defaults apart from IsPaging.
                            if (maxPaging > 1 && RunOption.Object.IsPaging)
                            {
                                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnPaging))
                                {
                                    // An OnPaging handler from the object is attached only when
                                    // ObjectCompiler reports that option.
                                    ultra.Paging.OnPaging = new BaseOnString(RunOption.Object.OnPaging);
                                }
                                // ActionItem may be null, as the caching check in Draw allows.
                                // The paging div name then keeps its default.
                                ultra.Paging.PagingDivName = RunOption.ActionItem?.ActAction ?? ultra.Paging.PagingDivName;
                                ultra.Paging.PagingCount = maxPaging;

                                // The paging URL prefers the page path. It falls back to the
                                // ActionItem's ActAction, and when there is no ActionItem it keeps
                                // its default.
                                if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
                                {
                                    ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption);
                                }
                                else
                                {
                                    ultra.Paging.PagingUrl = RunOption.ActionItem?.ActAction ?? ultra.Paging.PagingUrl;
                                }
                            }

                            // With no dataset the template is compiled with null data, so only its
                            // static parts have anything to render.
                            if (RunOption.Data != null)
                            {
                                toSection.Value = ultra.Compile(User, RunOption, RunOption.Data.Global(), null, (JsonList)BaseDetail.GetList());
                            }
                            else
                            {
                                toSection.Value = ultra.Compile(User, RunOption, null, null, (JsonList)BaseDetail.GetList());
                            }
                        }
                    }
                    // The whole tree is compiled with the current DrawOption and returned. After
                    // that, the root item and the dataset are disposed as the using blocks close.
                    return ElementCompiler.Compile(User, RunOption, to, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Sets the shared disposed flag the first time, then calls the base Dispose on every call.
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
        /// Builds a tree grid over the object's own items rather than over query data. Rows nest
        /// through ParentId under the row whose ItemId matches, and ItemTitle gives each row its
        /// label.
        /// </summary>
        internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjectList, Parameters BaseDetail)
        {
            //----------------- ตารางค่าในแถว ------------------------
            using (AdvObjectItem toPage = new AdvObjectItem("Page", ComponentType.Division))
            {
                toPage.Items = new AdvObjectItems();
                AdvObjectItem grid = toPage.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
                grid.Items = new AdvObjectItems();
                // ObjectCompiler.ToData turns the item definitions into the grid's data.
                grid.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
                grid.AddAttribute(ItemAttribute.Value, "ItemId");
                grid.AddAttribute(ItemAttribute.Title, "ItemTitle");
                grid.AddAttribute(ItemAttribute.ParentId, "ParentId");

                // The first column is a 35-wide, centered Row label. Its value is a template
                // expression rather than a data field.
                AdvObjectItem gridLine = grid.Items.Add("Row", ComponentType.Label);
                gridLine.Title = new AdvObjectPart(User.Title(Titles.Row));
                gridLine.Value = new ActionResult("[inc(_Index)]");
                gridLine.ItemWidth = 35;
                gridLine.Class.Append(PlatformClass.sp_center);

                // The second column is named ItemTitle and has no Value of its own, and it is also
                // 35 wide.
                AdvObjectItem gridTitle = grid.Items.Add("ItemTitle", ComponentType.Label);
                gridTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                gridTitle.ItemWidth = 35;

                // The page tree is compiled with the current DrawOption, and the root item is
                // disposed once the result has been returned.
                return ElementCompiler.Compile(User, RunOption, toPage, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
            }
        }
    }
}
