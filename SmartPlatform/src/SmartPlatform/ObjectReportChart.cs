/*
 * Renders a chart object for print or export only. Draw chooses the branch from the action name
 * and appends the result to the page header, which is then returned through the page cache when
 * the action item asks for caching. Both CreateReport and CreateExport fetch data into
 * RunOption.Data, then bind it and the object's items to a chart item named after the object.
 * CreateReport then builds titles and a Report for the theme layer. CreateExport compiles the
 * chart and hands the wrapped output to an exporter picked by format. Setting saves, previews or
 * lists the object's items as a tree grid.
 */
using System;


namespace SmartPlatform
{
    /// <summary>
    /// Chart object. It serves only print and export; any other action returns an error result.
    /// </summary>
    internal class ObjectReportChart : ObjectListBase
    {
        /// <summary>
        /// Unlike ObjectListObject.Draw, the print and export results are appended to the header
        /// rather than returned directly, so they pass through the cache step below.
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, string ActionType, Parameters BaseDetail)
        {
            var Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

            // Action names are compared case-sensitively here, unlike the list pages, so "Print"
            // falls to the error case.
            switch (ActionType)
            {
                case "print":
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    Result.Append(CreateReport(User, RunOption, BaseDetail.GetList()));
                    break;
                case "export":
                    RunOption.ThemesType = ThemesType.NoneThemes;
                    Result.Append(CreateExport(User, RunOption, BaseDetail.GetList()));
                    break;

                default:
                    // An unknown action is not thrown or returned early; the error result is
                    // appended to the header and still goes through the cache check.
                    Result.Append(new ActionResult(ResultType.Error));
                    break;
            }

            //Hieu chinh Cache Section + OnCache
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoneCache)
            {
                // Caching is skipped when there is no action item or when its cache setting is
                // NoneCache.
                return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
            }
            return Result;
        }

        /// <summary>
        /// The chart has no filter part, so the search part is always an empty OK result.
        /// </summary>
        public override ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.OK);
        }

        public ActionResult CreateReport(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            // This report-type DrawOption is used for the title and parse steps below instead of
            // RunOption.DrawOption, and it is disposed when the report returns.
            using (var DrawOption = new DrawOption(RunOption, DrawType.Report))
            {
                // Up to the object's MaxDataCount rows are fetched for the chart, with no paging.
                using (var Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, null, BaseDetail))
                {
                    using (var Result = new AdvObjectItem("Chart", ComponentType.Chart))
                    {
                        // For an object named "Sales" the chart item is named "ChartSales".
                        Result.ItemName = "Chart" + RunOption.Object.ObjectName;
                        Result.Class.Append("sp-r");

                        // Any Class attribute is appended after "sp-r", so both classes apply.
                        if (RunOption.CheckAttribute(ObjectAttribute.Class))
                        {
                            Result.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                        }
                        // The chart binds to the global table of the data just stored on
                        // RunOption.
                        Result.Data = RunOption.Data.Global();
                        Result.Items = RunOption.Object.Items;


                        //Report
                        string ReportTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail);
                        string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
                        // A _FilterTitle attribute overrides the filter title built from the
                        // condition. Short codes in either are then compiled to text.
                        if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
                        {
                            FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
                        }

                        // The filter title is compiled only when it holds a short code; plain text
                        // is used as it is.
                        if (Code.CheckShortCode(FilterTitle))
                        {
                            FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail, 0, false).ToString();
                        }

                        // The titles are added to a copy built from BaseDetail, which the report
                        // then reads.
                        using (JsonList json = new JsonArray(BaseDetail))
                        {
                            json.Append("ReportTitle", ReportTitle);
                            json.Append("FilterTitle", FilterTitle);

                            // The report gets the titles both as arguments and through the json
                            // copy.
                            using (var Report = new Report(User, RunOption, ReportTitle, FilterTitle, json))
                            {
                                // Watermarks are on by default. They are dropped only when the
                                // attribute is present and not true, and also when the application
                                // defines none.
                                if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
                                {
                                    if (Application.WaterMarks != null)
                                    {
                                        Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
                                    }
                                }

                                // The chart item is parsed into the report first, and the theme
                                // layer then renders the filled report. The result is returned
                                // from inside the using blocks, so Report, json, Data and
                                // DrawOption are disposed after it is built.
                                ElementCompiler.ParserReport(User, RunOption, Report, Result, DrawOption, null, json);
                                return ThemesCompiler.ShowReport(User, RunOption, Report, json);
                            }
                        }
                    }
                }
            }
        }

        public ActionResult CreateExport(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            // The export format comes from the request relative to the object's "/export/" URL. An
            // unknown format gives an error page, not an empty file.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/export/"));

            using (var DrawOption = new DrawOption(RunOption, DrawType.Report))
            {
                // Export uses the same MaxDataCount row limit as the printed report.
                using (var Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, null, BaseDetail))
                {
                    using (var Result = new AdvObjectItem("Chart", ComponentType.Chart))
                    {
                        Result.ItemName = "Chart" + RunOption.Object.ObjectName;
                        Result.Class.Append("sp-r");
                        // Unlike CreateReport, no Class attribute is added to the exported chart.
                        Result.Items = RunOption.Object.Items;
                        Result.Data = RunOption.Data.Global();

                        // The chart is compiled with the report-type DrawOption before being
                        // wrapped by ShowExport together with the object's condition.
                        using (var ItemValue = ElementCompiler.Compile(User, RunOption, Result, DrawOption, null, BaseDetail))
                        {
                            using (var DataValue = ShowExport(User, RunOption, RunOption.Object.Condition, null, ItemValue, null, BaseDetail))
                            {
                                // The exporter is looked up by the format string; a null lookup
                                // means no exporter handles that format.
                                var ActionValue = ReportExports.Get(ActionType);
                                if (ActionValue != null)
                                {
                                    // The exporter receives the rendered chart and data as a
                                    // single string.
                                    return ActionValue.Run(User, RunOption, DataValue.ToString());
                                }
                                else
                                {
                                    // The error page carries the ErrorNotFindAction message.
                                    using (var Message = new ActionMessage(ResultType.Error))
                                    {
                                        Message.Message = Messages.ErrorNotFindAction;
                                        return UltraPage.ShowError(User, RunOption, Message);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The disposing argument is ignored, and every call, including a repeated one, reaches the
        /// base with true; the flag only records that disposal happened.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }

        internal ActionResult Setting(AdvUser User, RunOption RunOption, UltraObjectList ultraObjects, JsonList BaseDetail)
        {
            // The setting action is lower-cased, so "Save" and "save" both save. Other values show
            // the item grid.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/")).ToLower();

            // After lowering, "Preview" and "PREVIEW" also reach the preview case.
            switch (ActionType)
            {
                case "save":
                    return UltraObjectHandler.SaveSetting(User, RunOption, BaseDetail);
                case "preview":
                    return UltraObjectHandler.SavePreview(User, RunOption, BaseDetail);
                default:
                    // Any other setting action, including an empty one, shows the items as a tree
                    // grid in which ParentId links each row to the row whose ItemId matches.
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
                        // Both grid columns get a width of 35.
                        LabelItem.ItemWidth = 35;
                        LabelItem.Class.Append(PlatformClass.sp_center);

                        var NameItem = TableItem.Items.Add("ItemTitle", ComponentType.Label);
                        NameItem.Title = new AdvObjectPart(User.Title(Titles.Title));
                        NameItem.ItemWidth = 35;

                        // This step uses RunOption.DrawOption, not a report-type DrawOption, and
                        // passes BaseDetail on unchanged.
                        return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail);
                    }
            }
        }
    }
}
