/*
 * Builds report pages. Draw adds the search, export, print and filter base actions and takes the
 * action name from LoadAndAction. It then dispatches: empty or "preview" shows the preview page,
 * "print" builds a paged Report through CreateReport, and "export" builds flat output through
 * CreateExport and ShowExport and hands it to a registered exporter. CreateReport and CreateExport
 * share steps: items at the Condition position become AdvObjectConditions stored on
 * RunOption.Object.Condition, and the object and filter titles are resolved. The body then comes
 * from the ObjectValue template or from a tag-less Section of the items.
 */
using System;

namespace SmartPlatform.UltraDesign
{
    public static class ObjectPageReport
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            // These four actions are added to Object before LoadAndAction receives it.
            Object.BaseActions.Add("search", true);
            Object.BaseActions.Add("export", true);
            Object.BaseActions.Add("print", true);
            Object.BaseActions.Add("filter", true);

            string ActionN;
            // ActionN drives the switch below. The match is case-sensitive, so "Print" falls to
            // the default case.
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out ActionN);
            if (Result != null)
                return Result;

            //Page Header
            ActionResult Output = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());
            {
                switch (ActionN)
                {
                    case "":
                    case "preview":
                        {
                            // Auto is true when the object has no template value or an empty one,
                            // and false when a template is present.
                            Boolean Auto = true;
                            if (RunOption.Object.ObjectValue != null)
                            {
                                Auto = RunOption.Object.ObjectValue.IsNullOrEmpty();
                            }

                            Output.Append(UltraPage.PreviewPage(User, RunOption, Object, BaseDetail, Auto));
                            break;
                        }
                    case "print":
                        {
                            // Print and export switch to NoneThemes before the report is built.
                            RunOption.ThemesType = ThemesType.NoneThemes;
                            Output.Append(CreateReport(User, RunOption, BaseDetail));
                            break;
                        }
                    case "export":
                        {
                            RunOption.ThemesType = ThemesType.NoneThemes;
                            Output.Append(CreateExport(User, RunOption, BaseDetail));
                            break;
                        }
                    default:
                        {
                            // An unknown action name appends a 5001 result instead of content.
                            Output.Append(new ActionResult(ResultType.Result5001));
                            break;
                        }
                }

                // Cached output goes through SetPageCache; otherwise Output is returned directly,
                // without the UltraPage.Show wrapping the other page types use.
                if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
                {
                    return UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Output);
                }
                else
                {
                    return Output;
                }
            }
        }

        public static ActionResult CreateReport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (RunOption.Object == null)
            {
                // Without a loaded object, a 5001 note titled Report is returned, suggesting the
                // caller contact support.
                return UltraPage.ShowNote(User, RunOption, ResultType.Result5001, Titles.Report, Messages.ErrorFindObject, new Enum[] { Suggestions.CallWithSupport }, "");
            }

            AdvObjectItems Items = new AdvObjectItems();
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                // Only items at the Condition position, selected with the two true flags, build
                // the conditions. Items stays an empty collection when the object has none.
                Items = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Condition }, true, true);
            }

            using (DrawOption DrawOption = new DrawOption(DrawType.ObjectPrint))
            {
                // The conditions are also stored on RunOption.Object.Condition, so the FilterTitle
                // call below and later compilation read from it.
                using (AdvObjectConditions Conditions = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Items, DrawOption, null, BaseDetail.GetList()))
                {
                    string ObjectTitle = "";
                    if (RunOption.Object.ObjectTitle != null)
                    {
                        ObjectTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail.GetList());
                    }

                    string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
                    // A _FilterTitle attribute replaces the computed filter title. The chosen text
                    // is compiled only when Code.CheckShortCode reports shortcodes in it.
                    if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
                    {
                        FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
                    }

                    if (Code.CheckShortCode(FilterTitle))
                    {
                        FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail.GetList()).ToString();
                    }
                    // BaseDetail1 starts from the request detail and gains ReportTitle and
                    // FilterTitle, so the report and its body can refer to them.
                    using (JsonList BaseDetail1 = new JsonArray(BaseDetail.GetList()))
                    {
                        BaseDetail1.Add("ReportTitle", ObjectTitle);
                        BaseDetail1.Add("FilterTitle", FilterTitle);
                        using (Report Report = new Report(User, RunOption, ObjectTitle, FilterTitle, BaseDetail1))
                        {
                            // The watermark is applied unless _IsReportWaterMark is present and
                            // false, and only when Application.WaterMarks is set. An absent
                            // attribute gives a watermark; "false" gives none.
                            if (!RunOption.CheckAttribute(ItemAttribute._IsReportWaterMark) || Code.CheckBoolean(RunOption.GetAttribute(ItemAttribute._IsReportWaterMark)))
                            {
                                if (Application.WaterMarks != null)
                                {
                                    Report.WaterMarks = new ReportWaterMarks(Application.WaterMarks);
                                }
                            }

                            // A new report gets one page, indexed by the current page count.
                            ReportPage Page = new ReportPage(Report, Report.Pages.Count);
                            RunOption.ThemesType = ThemesType.NoneThemes;
                            if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                            {
                                // With a template, the body compiles from ObjectQuery and
                                // ObjectValue. Otherwise a tag-less Section carries the query as
                                // its Action and the object's items as its children.
                                Page.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail1, RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
                            }
                            else if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                            {
                                using (AdvObjectItem Section = new AdvObjectItem("Section", ComponentType.Section))
                                {
                                    Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag);
                                    Section.Action = new ActionResult(RunOption.Object.ObjectQuery);
                                    Section.Items = RunOption.Object.Items;
                                    Page.Append(ElementCompiler.Compile(User, RunOption, Section, DrawOption, BaseDetail1));
                                }
                            }

                            Report.Pages.Append(Page);
                            // ShowReport renders the assembled report using the extended detail.
                            return ThemesCompiler.ShowReport(User, RunOption, Report, BaseDetail1);
                        }
                    }
                }
            }
        }

        public static ActionResult CreateExport(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // ActionN is resolved under the object's "/export/" url and later names the exporter
            // to look up.
            string ActionN = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/export/"));
            //جستجوها و فیلتر ها
            AdvObjectItems Items = new AdvObjectItems();
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                Items = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Condition }, true, true);
            }


            using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.ObjectPrint))
            {
                using (AdvObjectConditions Conditions = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Items, DrawOption, null, BaseDetail.GetList()))
                {
                    string ObjectTitle = "";
                    if (RunOption.Object.ObjectTitle != null)
                    {
                        ObjectTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, DrawOption, null, BaseDetail.GetList());
                    }

                    string FilterTitle = RunOption.Object.Condition.FilterTitle(User);
                    if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
                    {
                        FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
                    }
                    // Here shortcodes are detected by the presence of both '[' and ']', not
                    // through Code.CheckShortCode as in CreateReport.
                    if (FilterTitle.Contains('[') && FilterTitle.Contains(']'))
                    {
                        FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail.GetList()).ToString();
                    }

                    // ReportHeader and ReportFooter stay empty, so ShowExport emits only the body.
                    ActionResult ReportHeader = new ActionResult(ResultType.Result200);
                    ActionResult Body = new ActionResult(ResultType.Result200);
                    using (JsonList BaseDetail2 = new JsonArray(BaseDetail.GetList()))
                    {
                        BaseDetail2.Add("ReportTitle", ObjectTitle);
                        BaseDetail2.Add("FilterTitle", FilterTitle);
                        if (!RunOption.Object.ObjectValue.IsNullOrEmpty())
                        {
                            // The template branch compiles against the condition's FilterQuery and
                            // the unextended request detail. The section branch uses BaseDetail2,
                            // which includes ReportTitle and FilterTitle.
                            Body.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.Condition.FilterQuery, RunOption.Object.ObjectValue));
                        }
                        else if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                        {
                            // The dataset is created from FilterQuery and limited by MaxDataCount.
                            // The section reads its global data while the dataset is still alive.
                            using (AdvDataset Data = RunOption.Data = ObjectHandler.CreateData(User, RunOption, RunOption.Object.Condition.FilterQuery, RunOption.Object.MaxDataCount, null, BaseDetail.GetList()))
                            {
                                using (AdvObjectItem Section = new AdvObjectItem("Section", ComponentType.Section))
                                {
                                    Section.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag);
                                    Section.Data = RunOption.Data.Global();
                                    Section.Items = RunOption.Object.Items;
                                    Body.Append(ElementCompiler.Compile(User, RunOption, Section, DrawOption, BaseDetail2));
                                }
                            }
                        }
                    }
                    ActionResult ReportFooter = new ActionResult(ResultType.Result200);

                    using (ActionResult Out = ShowExport(User, RunOption, RunOption.Object.Condition, ReportHeader, Body, ReportFooter, BaseDetail.GetList()))
                    {
                        // The exporter found under ActionN receives the rendered output as a
                        // string. An unknown name returns a 5001 error with ErrorNotFindAction.
                        ReportExport Export = ReportExports.Get(ActionN);
                        if (Export != null)
                        {
                            return Export.Run.Invoke(User, RunOption, Out.ToString());
                        }
                        else
                        {
                            using (ActionMessage Message = new ActionMessage(ResultType.Result5001))
                            {
                                Message.Message = Messages.ErrorNotFindAction;
                                return UltraPage.ShowError(User, RunOption, Message);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the filter and object titles again and adds them to a new detail list, then
        /// joins header, body and footer in that order. Null or empty parts are skipped. The header
        /// and footer are compiled for shortcodes against that list, while the body is appended
        /// verbatim.
        /// </summary>
        public static ActionResult ShowExport(AdvUser User, RunOption RunOption, AdvObjectConditions Condition, ActionResult ReportHeader, ActionResult Body, ActionResult ReportFooter, JsonList BaseDetail)
        {
            string FilterTitle = Condition.FilterTitle(User);
            if (RunOption.CheckAttribute(ObjectAttribute._FilterTitle))
            {
                FilterTitle = RunOption.GetAttribute(ObjectAttribute._FilterTitle);
            }
            if (Code.CheckShortCode(FilterTitle))
            {
                FilterTitle = UltraCompiler.Compile(User, RunOption, FilterTitle, null, BaseDetail).ToString();
            }
            string ObjectTitle = "";
            if (RunOption.Object.ObjectTitle != null)
            {
                ObjectTitle = RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail);
            }

            using (JsonList BaseDetail1 = new JsonArray(BaseDetail))
            {
                using (DrawOption DrawOption = new DrawOption(RunOption, DrawType.ObjectPrint))
                {
                    BaseDetail1.Append("ReportTitle", ObjectTitle);
                    BaseDetail1.Append("FilterTitle", FilterTitle);

                    ActionResult Output = new ActionResult(ResultType.Result200);
                    if (ReportHeader != null && !ReportHeader.IsNullOrEmpty())
                    {
                        Output.Append(ShortCodes.Compile(User, RunOption, ReportHeader.ToString(), null, BaseDetail1));
                    }

                    if (Body != null && !Body.IsNullOrEmpty())
                    {
                        Output.Append(Body.ToString());
                    }

                    if (ReportFooter != null && !ReportFooter.IsNullOrEmpty())
                    {
                        Output.Append(ShortCodes.Compile(User, RunOption, ReportFooter.ToString(), null, BaseDetail1));
                    }

                    return Output;
                }
            }
        }

        public static ActionResult CreateSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (new JsonArray())
            {
                return new ActionResult(ResultType.Result200);
            }
        }

        public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
        {
            // When the "/setting/" action is "preview", in any case, the preview is saved through
            // SavePreview. Every other action returns a plain 200 result.
            if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/")).ToLower() == "preview")
            {
                return UltraObjectHandler.SavePreview(User, RunOption, BaseDetail.GetList());
            }

            return new ActionResult(ResultType.Result200);
        }
    }
}
