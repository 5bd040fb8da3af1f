/// <summary>
/// Handles a report-type object: Draw flags the search, export, print and filter actions, lets
/// UltraObjectHandler.LoadAndAction load the object and resolve the action name, then appends a
/// preview page, a printable report or an Excel export to the page header. CreateReport and
/// CreateExport share one pipeline. They pick the items placed at the Search position, build the
/// conditions and store them on RunOption.Object.Condition. They work out the title and filter
/// title, then render either ObjectValue as a template or the object's items wrapped in an untagged
/// section. Print and export both switch RunOption.ThemesType to NoneThemes before building output.
/// </summary>
public class ObjectReport : ObjectListBase
{
    public ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, DetailList BaseDetail)
    {
        ActionResult TmpResult;
        string Action;

        // All four actions are flagged true here; ObjectTree registers the same keys but turns
        // filter off.
        Object.BaseActions.Add("search", true);
        Object.BaseActions.Add("export", true);
        Object.BaseActions.Add("print", true);
        Object.BaseActions.Add("filter", true);

        // A non-null result ends the draw at once; otherwise Action holds the action name that
        // drives the switch below.
        TmpResult = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail, out Action);
        if (TmpResult != null)
            return TmpResult;

        ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail);
        {
            switch (Action)
            {
                // An empty action name falls through to preview, so a plain first request shows
                // the preview page.
                case "":
                case "preview":
                    // Starts as true so that a null ObjectValue counts as empty; only a non-null
                    // value is asked whether it is empty.
                    bool IsEmpty = true;
                    if (RunOption.Object.ObjectValue != null)
                        IsEmpty = RunOption.Object.ObjectValue.IsNullOrEmpty();

                    Result.Append(UltraPage.PreviewPage(User, RunOption, Object, BaseDetail, IsEmpty));
                    break;

                // Print and export set NoneThemes before calling their builders, and the result is
                // appended after the page header like the preview.
                case "print":
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    Result.Append(CreateReport(User, RunOption, BaseDetail));
                    break;

                case "export":
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    Result.Append(CreateExport(User, RunOption, BaseDetail));
                    break;

                // Any other action name appends an error result but still reaches the cache check
                // below.
                default:
                    Result.Append(new ActionResult(ResultType.Error));
                    break;
            }

            // Caching applies only when an action item exists and its cache mode is not None;
            // SetPageCache then produces the returned result instead of Result.
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
                return UltraPage.SetPageCache(User, RunOption, BaseDetail, Result);

            return Result;
        }
    }

    public ActionResult CreateReport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Without a loaded object there is nothing to report, so an error note is returned in
        // place of the report.
        if (RunOption.Object == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Report, Messages.ErrorFindObject, new Enum[] { Suggestions.CallWithSupport }, "", "");

        // Starts as an empty collection so the conditions receive a non-null list when the object
        // has no items.
        AdvObjectItems Search = new AdvObjectItems();
        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            Search = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, false);

        using (DrawOption DrawOption = new DrawOption(DrawType.Report))
        using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Search, DrawOption, null, BaseDetail))
        {
            string Title = "";
            if (RunOption.Object.ObjectTitle != null)
                Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail);

            string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
            // An explicit _FilterTitle attribute replaces the title computed from the conditions.
            if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
                FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);

            // Only text that CheckShortCode accepts is compiled; CreateExport tests for square
            // brackets instead.
            if (Code.CheckShortCode(FilterTitle))
                FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();

            // StructureDetail is built from BaseDetail plus the ReportTitle and FilterTitle keys,
            // and it is the detail list the report, element compilation and ShowReport receive.
            using (DetailList StructureDetail = new DetailList(BaseDetail))
            {
                StructureDetail.Add("ReportTitle", Title);
                StructureDetail.Add("FilterTitle", FilterTitle);

                using (Report Report = new Report(User, RunOption, Title, FilterTitle, StructureDetail))
                {
                    // A watermark is added when the attribute is absent or reads as true, and only
                    // if the application has watermarks; for example an attribute value of "false"
                    // leaves the report unmarked.
                    if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)) == true)
                        if (Application.WaterMarks != null)
                            Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);

                    // The page takes the current page count as its index and is appended to
                    // Report.Pages only after its content is filled.
                    ReportPage Page = new ReportPage(Report, Report.Pages.Count);
                    RunOption.ThemesType = ThemesType.NoneThemes;

                    // A non-empty ObjectValue wins and is compiled as a template against
                    // ObjectQuery; the items path runs only when ObjectValue is empty and items
                    // exist, and otherwise the page stays blank.
                    if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        Page.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
                    }
                    else if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        // A temporary NoTag section wraps the object's items so they compile as
                        // one element, with ObjectQuery carried in its Action.
                        using (AdvObjectItem ReportItem = new AdvObjectItem("Section", ComponentType.Section))
                        {
                            ReportItem.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag);
                            ReportItem.Action = new ActionResult(RunOption.Object.ObjectQuery);
                            ReportItem.Items = RunOption.Object.Items;

                            Page.Append(ElementCompiler.Compile(User, RunOption, ReportItem, DrawOption, StructureDetail));
                        }
                    }

                    Report.Pages.Append(Page);
                    return ThemesCompiler.ShowReport(User, RunOption, Report, StructureDetail);
                }
            }
        }
    }

    public ActionResult CreateExport(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        AdvObjectItems Search = new AdvObjectItems();
        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            Search = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Search }, true, false);

        // Unlike CreateReport, the draw options here are built from RunOption as well.
        using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.Report))
        using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Search, DrawOption, null, BaseDetail))
        {
            // As in CreateReport, ObjectTitle is read only when it is set.
            string Title = "";
            if (RunOption.Object.ObjectTitle != null)
                Title = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail);

            string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
            if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
                FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);

            // The filter title is compiled only when it holds both '[' and ']'.
            if (FilterTitle.Contains('[') && FilterTitle.Contains(']'))
                FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();

            // The left and right footers stay empty success results and reach ShowExport as report
            // parts.
            ActionResult LeftFooter = new ActionResult(ResultType.Success);
            ActionResult Rows = new ActionResult(ResultType.Success);
            ActionResult RightFooter;

            using (DetailList StructureDetail = new DetailList(BaseDetail))
            {
                StructureDetail.Add("ReportTitle", Title);
                StructureDetail.Add("FilterTitle", FilterTitle);

                if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                {
                    // The export uses the condition's FilterQuery rather than ObjectQuery, so the
                    // active search conditions shape the rows.
                    Rows.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail, RunOption.Object.Condition.FilterQuery, RunOption.Object.ObjectValue));
                }
                else if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                {
                    // The query result is also stored on RunOption.Data, limited by MaxDataCount,
                    // and is disposed with the wrapping section when this block ends.
                    using (AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, null, BaseDetail))
                    using (AdvObjectItem ReportItem = new AdvObjectItem("Section", ComponentType.Section))
                    {
                        ReportItem.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag);
                        ReportItem.Data = RunOption.Data.Global();
                        ReportItem.Items = RunOption.Object.Items;

                        Rows.Append(ElementCompiler.Compile(User, RunOption, ReportItem, DrawOption, StructureDetail));
                    }
                }
            }

            RightFooter = new ActionResult(ResultType.Success);

            using (AdvExcel Document = new AdvExcel())
            {
                // The sheet is named after ObjectName, its content is the ShowExport output as a
                // string, and the file name is the action item's ActAction plus ".xls".
                Document.Add(RunOption.Object.ObjectName, ShowExport(User, RunOption, RunOption.Object.Condition, new ReportPart(LeftFooter.ToString()), Rows, new ReportPart(RightFooter.ToString()), BaseDetail).ToString());
                return Document.Create(User, RunOption, RunOption.ActionItem.ActAction + ".xls");
            }
        }
    }

    /// <summary>
    /// No search form is built for reports; the method always returns an empty success result.
    /// </summary>
    public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (DetailList StructureDetail = new DetailList())
        {
            return new ActionResult(ResultType.Success);
        }
    }

    /// <summary>
    /// Sets the disposed flag once and then always passes true to the base Dispose.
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
