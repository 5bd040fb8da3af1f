/*
 * Renders list pages for an object in two variants that share one flow. Draw starts from the page
 * header and, by action name, hands printing and exporting to a report class, returns only the
 * data body for a search request, or wraps the filter form and the data body into the full page;
 * it then passes the result to page caching when the current action asks for it. ShowData loads
 * the object's rows into RunOption.Data and lays out filter-title, group and main section lines
 * before compiling them through ElementCompiler. ObjectListObject places header, body and footer
 * elements by draw position, while ObjectListSection renders one section of the object's items.
 * Both switch to a template renderer when the object carries a value, and Setting draws the
 * object's items as a tree grid.
 */
using System;
using System.Data;


namespace SmartPlatform
{
    /// <summary>
    /// List renderer that places the object's elements by where they are drawn: filter elements
    /// feed the search form, and header, body and footer elements become separate lines inside the
    /// main section.
    /// </summary>
    internal class ObjectListObject : ObjectListBase
    {
        /// <summary>
        /// Chooses the output by ActionName, compared without regard to case; any name other than
        /// print, export or search falls through to the full page. The search branch also needs a
        /// non-zero ActType, so a search with ActType 0 still gets the full page.
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, string ActionName, Parameters BaseDetail)
        {
            // The header result is only used on the search and full-page paths; print and export
            // below return the report's own result instead.
            var Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

            if (String.Equals(ActionName, "print", StringComparison.OrdinalIgnoreCase))
            {
                // Themes are switched off on the shared RunOption before the report is built. The
                // report result is returned at once, so on this path the header above and the
                // cache step at the end are skipped.
                RunOption.ThemesType = ThemesType.NoneThemes;
                return new ObjectReportObject().CreateReport(User, RunOption, null, BaseDetail);
            }
            else if (String.Equals(ActionName, "export", StringComparison.OrdinalIgnoreCase))
            {
                // Same as print, but builds an export through the report class; header and caching
                // are skipped here too.
                RunOption.ThemesType = ThemesType.NoneThemes;
                return new ObjectReportObject().CreateExport(User, RunOption, null, BaseDetail);
            }
            else if (String.Equals(ActionName, "search", StringComparison.OrdinalIgnoreCase) && RunOption.ActType != 0)
            {
                // Only the data body is appended, with no filter form or page shell. The paging
                // and ordering URLs set up in ShowData are built on the /search/ path that leads
                // here.
                Result.Append(ShowData(User, RunOption, ActionName, null, BaseDetail));
            }
            else
            {
                // The filter form is built before the data, and both disposable results stay alive
                // until UltraPage.Show has merged them through ShowWebList; they are disposed when
                // the using blocks end.
                using (var FilterData = CreateSearch(User, RunOption, BaseDetail))
                {
                    using (var ObjectData = ShowData(User, RunOption, ActionName, null, BaseDetail))
                    {
                        Result.Append(UltraPage.Show(User, RunOption, Object, ShowWebList(User, RunOption, FilterData, ObjectData, BaseDetail.GetList()), BaseDetail));
                    }
                }
            }

            //Hieu chinh Cache Section + OnCache
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
            {
                // Any cache setting other than NoneCache routes the finished page through
                // SetPageCache, whose result replaces the plain return. A null ActionItem means no
                // caching.
                return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
            }
            return Result;
        }

        /// <summary>
        /// Builds the search form from the elements compiled for the filter position and passes
        /// them to the base overload. With no filter elements, null or empty, it returns a plain OK
        /// result, so callers always get an object they can dispose.
        /// </summary>
        public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ObjectItems objectItems = ElementCompiler.GetByLocation(RunOption, DrawPosition.Filter);

            if (objectItems != null && objectItems.Count > 0)
            {
                return CreateSearch(User, RunOption, objectItems, BaseDetail);
            }
            return new ActionResult(ResultType.OK);
        }

        /// <summary>
        /// Builds and compiles the data body. DataRow is passed on to data creation, and ActionType
        /// only decides the row limit. With no current object it returns an empty-search note
        /// instead of a body.
        /// </summary>
        ActionResult ShowData(AdvUser User, RunOption RunOption, string ActionType, AdvDataRow DataRow, Parameters BaseDetail)
        {
            using (var Result = new AdvObjectItem("", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                // The body container is named after the object so it can be found by that name. On
                // the login action, or with no object, it keeps the empty name.
                if (RunOption.Object != null && RunOption.ActType != ActType.Login)
                {
                    Result.ItemName = RunOption.Object.ObjectName + "Body";
                }

                if (RunOption.CheckAttribute(ObjectAttribute.ClassBody))
                {
                    Result.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassBody));
                }
                Result.Items = new AdvObjectItems();

                // With no object the name stays empty, so the child items below are named just
                // "FilterTitle", "Group" and "Section".
                string ObjectName = string.Empty;
                if (RunOption.Object != null)
                {
                    ObjectName = RunOption.Object.ObjectName;
                }
                //Line Filter
                if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
                {
                    string FilterTitle = "";
                    if (RunOption.Object != null)
                    {
                        // The filter title is taken from the object's current condition; when it
                        // comes back empty, no filter line is added.
                        FilterTitle = RunOption.Object.Condition.FilterTitle(User);
                    }

                    if (!String.IsNullOrEmpty(FilterTitle))
                    {
                        var FilterLine = Result.Items.Add(ObjectName + "FilterTitle", ComponentType.Division, HtmlDivisionType.NoContainer);
                        FilterLine.Value = new ActionResult(FilterTitle);
                        FilterLine.Class.Append("sp-p-filter");
                        FilterLine.Class.Append("sp-c-12");
                        if (RunOption.CheckAttribute(ObjectAttribute.ClassFilter))
                        {
                            FilterLine.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassFilter));
                        }
                    }
                }

                //Line group;
                if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupData)))
                {
                    // The group line shows the tag view of the main filter and is left out when
                    // that view is empty.
                    var GroupValue = ObjectHandler.CreateTagView(User, RunOption, FilterType.MainFilter, BaseDetail.GetList());
                    if (!GroupValue.IsNullOrEmpty())
                    {
                        var GroupLine = Result.Items.Add(ObjectName + "Group", ComponentType.Division, HtmlDivisionType.NoContainer);
                        GroupLine.Value = GroupValue;
                        GroupLine.Class.Append("sp-p-group");
                        GroupLine.Class.Append("sp-c-12");
                        if (RunOption.CheckAttribute(ObjectAttribute.ClassGroup))
                        {
                            GroupLine.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassGroup));
                        }
                    }
                }

                // The main section is always added and holds the header, body and footer lines. A
                // note set on Result.Value below leaves it without a body line.
                var Main = Result.Items.Add(ObjectName + "Section", ComponentType.Division, HtmlDivisionType.NoContainer);
                Main.Items = new AdvObjectItems();
                Main.Class.Append("sp-p-main");
                Main.Class.Append("sp-c-12");

                //Line Header
                var HeaderItems = ElementCompiler.GetByLocation(RunOption, DrawPosition.Header);

                if (HeaderItems != null && HeaderItems.Count > 0)
                {
                    // NoTag lines group the header elements without their own wrapper. Inserting
                    // the class at index 0 puts it ahead of any classes the line already has.
                    var HeaderLine = Main.Items.Add("", ComponentType.Division, HtmlDivisionType.NoTag);
                    HeaderLine.SetItems(HeaderItems);
                    HeaderLine.Class.Insert(0, "sp-p-header");
                }

                //Line Body
                int MaxPagingRow = Application.MaxRowCount;
                // Export and print take up to Application.MaxDataCount rows. Other actions use the
                // object's PagingCount, and MaxRowCount stays only when there is no object, where
                // the method returns a note before using it.
                if (String.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase) 
                    || String.Equals(ActionType, "print", StringComparison.OrdinalIgnoreCase))
                {
                    MaxPagingRow = Application.MaxDataCount;
                }
                else if (RunOption.Object != null)
                {
                    MaxPagingRow = RunOption.Object.PagingCount;
                }

                if (RunOption.Object != null)
                {
                    // The data is also stored in RunOption.Data, where the note check, the body
                    // line and the template compile read it through Global(). The using
                    // declaration disposes it when this block ends, after the final compile.
                    using var Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, MaxPagingRow, DataRow, BaseDetail.GetList());
                    if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        // The note is shown only when _IsShowNote is true and there is no data, no
                        // global table, or an empty one. For example, a flag of true with zero
                        // rows shows the note; a flag of false always draws the body line, even
                        // with no rows.
                        bool IsNoteShown = Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsShowNote))
                            && (RunOption.Data == null || RunOption.Data.Global() == null || RunOption.Data.Global().Empty());
                        if (IsNoteShown)
                        {
                            // The object's OnShowNote action comes first, then OnNoSection; the
                            // built-in missing-data note with the object's title is used only when
                            // neither is set. The result goes to the outer container's Value.
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnShowNote))
                            {
                                Result.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnShowNote, null, BaseDetail.GetList(), false);
                            }
                            else if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnNoSection))
                            {
                                Result.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnNoSection, null, BaseDetail.GetList(), false);
                            }
                            else if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {
                                Result.Value = UltraPage.ShowNote(User, RunOption, ResultType.MissingData,
                                                         RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()),
                                                         User.Message(Messages.NoDataFilter));
                            }
                        }
                        else
                        {
                            // Body elements are drawn against the global data table. If
                            // RunOption.Data is null, the line gets no data.
                            var BodyLine = Main.Items.Add("", ComponentType.Division, HtmlDivisionType.NoTag);
                            BodyLine.SetItems(ElementCompiler.GetByLocation(RunOption, DrawPosition.Body));
                            BodyLine.Class.Insert(0, "sp-p-body");
                            if (RunOption.Data != null)
                            {
                                BodyLine.Data = RunOption.Data.Global();
                            }
                            // Paging and ordering get URLs built from the object URL, the /search/
                            // path and the current filter. The only difference is the flag passed
                            // to FilterUrl: true for paging and false for ordering.
                            BodyLine.AddEvent(ItemEvent.OnPaging.ToString(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, true), "/search/", RunOption.Object.Condition.FilterUrl(true)));
                            BodyLine.AddEvent(ItemEvent.OnOrder.ToString(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, true), "/search/", RunOption.Object.Condition.FilterUrl(false)));
                            // Paging output is aimed at the element named after the object with a
                            // "Data" suffix.
                            BodyLine.AddAttribute(ItemAttribute.PagingTarget, RunOption.Object.ObjectName + "Data");
                            if (RunOption.CheckEvent(ObjectEvent.OnDrawRow))
                            {
                                // Row-drawing and no-section handlers set on the object are copied
                                // onto the body line as item events.
                                BodyLine.AddEvent(ItemEvent.OnDrawRow.ToString(), RunOption.GetEvent(ObjectEvent.OnDrawRow));
                            }
                            if (RunOption.CheckEvent(ObjectEvent.OnNoSection))
                            {
                                BodyLine.AddEvent(ItemEvent.OnNoSection.ToString(), RunOption.GetEvent(ObjectEvent.OnNoSection));
                            }
                        }
                    }
                    else
                    {
                        // A non-empty ObjectValue is used as a template: the Ultra renderer lays
                        // it out over the object's column and row counts and replaces the element
                        // body line.
                        using (var Ultra = new Ultra(RunOption.Object.ObjectValue.ToString(), RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount, 0, 0))
                        {
                            Ultra.Paging.IsPaging = RunOption.Object.IsPaging;
                            // Paging is set up only when more than one row per page is allowed and
                            // the object pages. For example, PagingCount 1 leaves only the
                            // IsPaging flag set, with no handler, target or URL.
                            if (MaxPagingRow > 1 && RunOption.Object.IsPaging)
                            {
                                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnPaging))
                                {
                                    Ultra.Paging.OnPaging = new BaseOnString(RunOption.Object.OnPaging);
                                }
                                // Both the paging target and the fallback paging URL come from the
                                // current action item's ActAction.
                                Ultra.Paging.PagingDivName = RunOption.ActionItem.ActAction;
                                Ultra.Paging.PagingCount = MaxPagingRow;
                                // The page path is preferred as the paging URL; when it is empty,
                                // the action itself is used.
                                if (!String.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
                                {
                                    Ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption);
                                }
                                else
                                {
                                    Ultra.Paging.PagingUrl = RunOption.ActionItem.ActAction;
                                }
                            }
                            // The compiled template becomes the main section's value and is drawn
                            // from the global data table.
                            Main.Value = Ultra.Compile(User, RunOption, RunOption.Data.Global(), null, BaseDetail.GetList());
                        }
                    }

                    //Line Footer
                    var FooterItems = ElementCompiler.GetByLocation(RunOption, DrawPosition.Footer);
                    // Footer elements get their own untagged line after the body, whichever branch
                    // was taken above.
                    if (FooterItems != null && FooterItems.Count > 0)
                    {
                        var BodyLine = Main.Items.Add("", ComponentType.Division, HtmlDivisionType.NoTag);
                        BodyLine.SetItems(FooterItems);
                        BodyLine.Class.Insert(0, "sp-p-footer");
                    }
                    // The whole tree, with filter title, group and main section, is compiled with
                    // the current draw option into the returned result.
                    return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
                }
                else
                {
                    // With no object there is nothing to query, so an empty-search note suggesting
                    // the user check the data is returned.
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptySearch, Titles.Object, Messages.ErrorEmptyData, new Enum[] { Suggestions.PleaseControlData });
                }
            }
        }

        /// <summary>
        /// Sets the disposed flag once and always passes true to the base disposal, whatever the
        /// disposing argument is.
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
        /// Builds a tree grid listing the object's items: ItemId gives each node's value, ItemTitle
        /// its title, and ParentId links a node to its parent. Each row shows a row label and the
        /// item title.
        /// </summary>
        internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjects, Parameters BaseDetail)
        {
            using (var Result = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                Result.Items = new AdvObjectItems();

                var TableItem = Result.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
                TableItem.Items = new AdvObjectItems();
                // The grid's rows come from the object's item definitions turned into a data table
                // by ObjectCompiler.
                TableItem.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
                TableItem.AddAttribute(ItemAttribute.Value, "ItemId");
                TableItem.AddAttribute(ItemAttribute.Title, "ItemTitle");
                TableItem.AddAttribute(ItemAttribute.ParentId, "ParentId");

                var LabelItem = TableItem.Items.Add("Row", ComponentType.Label);
                LabelItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The row label's value is the bracketed expression, left for ElementCompiler to
                // evaluate when the grid is compiled.
                LabelItem.Value = new ActionResult("[inc(_Index)]");
                LabelItem.ItemWidth = 35;
                LabelItem.Class.Append(PlatformClass.sp_center);

                var NameItem = TableItem.Items.Add("ItemTitle", ComponentType.Label);
                NameItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                // The title column is bound by its item name, ItemTitle, which matches the column
                // named in the grid's Title attribute.
                NameItem.ItemWidth = 35;

                return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

    }

    /// <summary>
    /// List renderer that draws the object's items as one section bound to the loaded data, with no
    /// separate header or footer lines.
    /// </summary>
    public class ObjectListSection : ObjectListBase
    {
        /// <summary>
        /// Same action choice as ObjectListObject.Draw, but every branch appends to the header
        /// result. Print and export therefore keep the header and also pass through the cache step.
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, string ActionType, Parameters BaseDetail)
        {
            // The header result is handed to the caller, including on the cached return path.
            var Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
            {
                if (String.Equals(ActionType, "print", StringComparison.OrdinalIgnoreCase))
                {
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    // The report result is appended rather than returned, so the shared cache
                    // check at the end also applies to printed output.
                    Result.Append(new ObjectReportSection().CreateReport(User, RunOption, null, BaseDetail.GetList()));
                }
                else if (String.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase))
                {
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    Result.Append(new ObjectReportSection().CreateExport(User, RunOption, null, BaseDetail.GetList()));
                }
                else if (String.Equals(ActionType, "search", StringComparison.OrdinalIgnoreCase) && RunOption.ActType != 0)
                {
                    // A search request with a non-zero ActType returns only the data body, with no
                    // filter form or page shell.
                    Result.Append(ShowData(User, RunOption, ActionType, BaseDetail));
                }
                else
                {
                    using (var FilterData = CreateSearch(User, RunOption, BaseDetail))
                    {
                        using (var ObjectData = ShowData(User, RunOption, ActionType, BaseDetail))
                        {
                            Result.Append(UltraPage.Show(User, RunOption, Object, ShowWebList(User, RunOption, FilterData, ObjectData, BaseDetail.GetList()), BaseDetail));
                        }
                    }
                }

                //Hieu chinh Cache Section + OnCache
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
                {
                    // As in the element-based list, any cache setting other than NoneCache sends
                    // the page through SetPageCache.
                    return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
                }
                return Result;
            }
        }

        /// <summary>
        /// Builds the search form from the object's own items at the filter position. The wrapped
        /// list is disposed once the base overload returns. A null item list gives a plain OK
        /// result.
        /// </summary>
        public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (RunOption.Object.Items != null)
            {
                // Unlike the element-based list, there is no count check here: an empty filter set
                // is still passed to the base overload.
                using (var Filter = new AdvObjectItems(RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Filter }, true, false)))
                {
                    return CreateSearch(User, RunOption, Filter, BaseDetail);
                }
            }
            return new ActionResult(ResultType.OK);
        }

        /// <summary>
        /// Loads the data, then builds the filter-title, group and main section lines and compiles
        /// them. It reads RunOption.Object without a null check, so the caller must supply an
        /// object.
        /// </summary>
        ActionResult ShowData(AdvUser User, RunOption RunOption, string ActionType, Parameters BaseDetail)
        {
            // The starting value is always overwritten below: export and print use MaxDataCount,
            // and every other action uses the object's PagingCount.
            int MaxPagingRow = Application.MaxRowCount;
            if (String.Equals(ActionType, "export", StringComparison.OrdinalIgnoreCase) 
                || String.Equals(ActionType, "print", StringComparison.OrdinalIgnoreCase))
            {
                MaxPagingRow = Application.MaxDataCount;
            }
            else
            {
                MaxPagingRow = RunOption.Object.PagingCount;
            }

            string FilterQuery = RunOption.Object.Condition.FilterQuery;
            // The object's value in string form decides between the section layout (empty) and the
            // template renderer (non-empty).
            string sPlugIn = RunOption.Object.ObjectValue.ToString();
            // Data is created before any layout and stored in RunOption.Data for the steps below.
            // It is disposed after the final compile, when this using block ends.
            using (var Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, FilterQuery, MaxPagingRow, null, BaseDetail.GetList()))
            {
                using (var Result = new AdvObjectItem("", ComponentType.Division))
                {
                    if (RunOption.ActType != ActType.Login)
                    {
                        Result.ItemName = RunOption.Object.ObjectName + "Body";
                    }

                    if (RunOption.CheckAttribute(ObjectAttribute.ClassBody))
                    {
                        Result.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassBody));
                    }
                    Result.Items = new AdvObjectItems();

                    // An optional row style is read once and later applied to the section item's
                    // style.
                    string RowStyle = "";
                    if (RunOption.CheckAttribute(ObjectAttribute.RowStyle))
                    {
                        RowStyle = RunOption.GetAttribute(ObjectAttribute.RowStyle);
                    }

                    //Line Filter
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsFilterTitle)))
                    {
                        string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
                        if (!String.IsNullOrEmpty(FilterTitle))
                        {
                            var FilterLine = Result.Items.Add(RunOption.Object.ObjectName + "FilterTitle", ComponentType.Division, HtmlDivisionType.NoContainer);
                            FilterLine.Value = new ActionResult(FilterTitle);
                            FilterLine.Class.Append("sp-c-12");
                            if (RunOption.CheckAttribute(ObjectAttribute.ClassFilter))
                            {
                                FilterLine.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassFilter));
                            }
                        }
                    }

                    //Line group;
                    if (Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsGroupData)))
                    {
                        var GroupValue = ObjectHandler.CreateTagView(User, RunOption, FilterType.MainFilter, BaseDetail.GetList());
                        if (!GroupValue.IsNullOrEmpty())
                        {
                            var GroupLine = Result.Items.Add(RunOption.Object.ObjectName + "Group", ComponentType.Division);
                            GroupLine.Value = GroupValue;
                            GroupLine.Class.Append("sp-c-12");
                            if (RunOption.CheckAttribute(ObjectAttribute.ClassGroup))
                            {
                                GroupLine.Class.Append(RunOption.GetAttribute(ObjectAttribute.ClassGroup));
                            }
                            // Here the container type is set as an item attribute instead of being
                            // passed when the item is created.
                            GroupLine.AddAttribute(ItemAttribute.Type,HtmlDivisionType.NoContainer.ToString());
                        }
                    }

                    // The main section is always added. When a note is shown, it stays empty and
                    // the note goes on the outer container.
                    var Main = Result.Items.Add(RunOption.Object.ObjectName + "Section", ComponentType.Division);
                    Main.Items = new AdvObjectItems();
                    Main.Class.Append("sp-c-12 sp-pt-1");
                    Main.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                    if (String.IsNullOrEmpty(sPlugIn))
                    {
                        // The same rule as the element-based list: the note needs _IsShowNote and
                        // missing or empty global data. Priority goes to OnShowNote, then
                        // OnNoSection, then the built-in note.
                        bool IsNoteShown = Code.CheckBoolean(RunOption.GetAttribute(ObjectAttribute._IsShowNote))
                            && (RunOption.Data == null || RunOption.Data.Global() == null || RunOption.Data.Global().Empty());
                        if (IsNoteShown)
                        {
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnShowNote))
                            {
                                Result.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnShowNote, null, BaseDetail.GetList(), false);
                            }
                            else if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnNoSection))
                            {
                                Result.Value = ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnNoSection, null, BaseDetail.GetList(), false);
                            }
                            else if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {
                                Result.Value = UltraPage.ShowNote(User, RunOption, ResultType.MissingData,
                                                            RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()),
                                                            User.Message(Messages.NoDataFilter));
                            }
                        }
                        else
                        {
                            // The section item is named with the object's name and reuses the
                            // object's own item definitions as its children, styled with the row
                            // style read earlier.
                            var Section = Main.Items.Add("Section", ComponentType.Section);
                            Section.ItemName = "Section" + RunOption.Object.ObjectName;
                            Section.Style.Append(RowStyle);
                            Section.Items = RunOption.Object.Items;
                            Section.Class.Append("sp-r");
                            // The section is bound to the global data table that was loaded at the
                            // start of the method.
                            Section.Data = RunOption.Data.Global();
                        }
                    }
                    else
                    {
                        // A non-empty value is used as a template rendered by Ultra over the
                        // object's column and row counts. Paging is set up the same way as in the
                        // element-based list.
                        using (var Ultra = new Ultra(sPlugIn, RunOption.Object, RunOption.Object.ColCount, RunOption.Object.RowCount, 0, 0))
                        {
                            Ultra.Paging.IsPaging = RunOption.Object.IsPaging;
                            if (MaxPagingRow > 1 && RunOption.Object.IsPaging)
                            {
                                if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnPaging))
                                {
                                    Ultra.Paging.OnPaging = new BaseOnString(RunOption.Object.OnPaging);
                                }
                                Ultra.Paging.PagingDivName = RunOption.ActionItem.ActAction;
                                Ultra.Paging.PagingCount = MaxPagingRow;
                                if (!String.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
                                {
                                    Ultra.Paging.PagingUrl = RunOption.Page.Path(RunOption);
                                }
                                else
                                {
                                    Ultra.Paging.PagingUrl = RunOption.ActionItem.ActAction;
                                }
                            }
                            Main.Value = Ultra.Compile(User, RunOption, RunOption.Data.Global(), null, BaseDetail.GetList());
                        }
                    }

                    // Compiles the container with its filter title, group and main section under
                    // the current draw option.
                    return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }

        /// <summary>
        /// Sets the disposed flag once and always passes true to the base disposal, whatever the
        /// disposing argument is.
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
        /// Builds the same tree grid of the object's items as the element-based list. Here
        /// BaseDetail is already a list and goes straight to the compiler.
        /// </summary>
        internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjects, JsonList BaseDetail)
        {
            using (var Result = new AdvObjectItem("Page", ComponentType.Division))
            {
                Result.Items = new AdvObjectItems();

                var TableItem = Result.Items.Add("Grid", ComponentType.Grid, HtmlGridType.Tree);
                TableItem.Items = new AdvObjectItems();
                TableItem.Data = ObjectCompiler.ToData(User, RunOption, RunOption.Object.Items);
                TableItem.AddAttribute(ItemAttribute.Value, "ItemId");
                TableItem.AddAttribute(ItemAttribute.Title, "ItemTitle");
                TableItem.AddAttribute(ItemAttribute.ParentId, "ParentId");

                var LabelItem = TableItem.Items.Add("Row", ComponentType.Label);
                LabelItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                LabelItem.Value = new ActionResult("[inc(_Index)]");
                LabelItem.ItemWidth = 35;
                LabelItem.Class.Append(PlatformClass.sp_center);

                var NameItem = TableItem.Items.Add("ItemTitle", ComponentType.Label);
                NameItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                NameItem.ItemWidth = 35;

                return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail);
            }
        }

    }
}
