/*
 * Registers an application list object and builds its response on each request. A cached result is
 * returned first when the current action item allows caching. Otherwise the object definition is
 * loaded onto RunOption, its theme and page settings are applied, and search conditions are built.
 * LoadAndAction then handles any posted action. If that action produced no result, the OnEnter
 * event runs and the object's structure string picks a renderer: the grid by default, or section,
 * chart, object and the four report kinds. Each renderer is created on first use and kept in a
 * field for later calls.
 */
using System;

namespace TheSite
{
    public class AppList : UltraObject
    {
        /// <summary>
        /// One renderer per structure, each null until the first Draw that needs that structure
        /// creates it; the same instance then serves every later Draw on this AppList, so renderers
        /// must not keep per-request state of their own.
        /// </summary>
        ObjectListGrid ObjectListGrid;
        ObjectListSection ObjectListSection;
        ObjectListChart ObjectListChart;
        ObjectListObject ObjectListObject;
        ObjectReportGrid ObjectReportGrid;
        ObjectReportSection ObjectReportSection;
        ObjectReportChart ObjectReportChart;
        ObjectReportObject ObjectReportObject;

        public AppList()
        {
            // Registers this object under AppList with Draw as its handler; the id string and
            // number are passed as given. The names added below follow the structures Draw
            // switches on, and "Data" matches no case there, so it is drawn by the default grid.
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppList, Draw, "F0245E40-8D3D-4738-8EB6-FAB0004DEC6D", 2);
            Item.Add("Data", "");
            Item.Add("Section", "");
            Item.Add("Chart", "");
            Item.Add("Object", "");
            Item.Add("Report", "");
            Item.Add("ReportSection", "");
            Item.Add("ReportChart", "");
            Item.Add("ReportObject", "");

            // Turns on the base actions search, export, preview, print and filter; "preview" is
            // also the one action Draw tests by name before looking at the structure.
            this.BaseActions.Add("search", true);
            this.BaseActions.Add("export", true);
            this.BaseActions.Add("preview", true);
            this.BaseActions.Add("print", true);
            this.BaseActions.Add("filter", true);

            this.IsUpdateVariable = true;
        }
        /// <summary>
        /// Returns the first result found along a fixed order: cached output, the empty-object
        /// note, the result of a posted action, a preview page, and then the renderer chosen by
        /// structure.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The cache is read only when an action item exists and its cache setting is not
            // NoCache. A non-empty cached item ends the call before any loading, and its saved
            // header is put back onto the page when a header is shown for this object.
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoCache)
            {
                CacheItem CacheItem = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
                if (CacheItem != null && !CacheItem.IsNullOrEmpty())
                {
                    if (RunOption.IsShowHeader(RunOption.ActionItem.Object) && CacheItem.Header != null)
                    {
                        RunOption.Page.Header = new AdvPageHeader(CacheItem.Header);
                    }
                    return new ActionResult(CacheItem.ToString());
                }
            }

            // The loaded object is stored on RunOption because LoadAndAction, ObjectCompiler and
            // the renderers read it from there; the using block disposes it when Draw returns, so
            // nothing may hold it after this call.
            using (AdvObject CurrentObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object == null)
                {
                    // With no object, an EmptyData note is returned in place of the list.
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptyData, Titles.Object, Messages.ErrorEmptyData, new System.Enum[] { Suggestions.PleaseControlData });
                }
                else
                {
                    // Only custom themes replace RunOption.Themes with the object's own theme; any
                    // other theme type leaves Themes as it was.
                    RunOption.ThemesType = Code.GetThemesType(RunOption.Object.ObjectThemes);
                    if (RunOption.ThemesType == ThemesType.CustomThemes)
                    {
                        RunOption.Themes = RunOption.Object.ObjectTheme;
                    }
                    RunOption.ShowPage = RunOption.Object.ShowPage;

                    // Header starts empty so that conditions can still be built when the object
                    // has no items; when it has items, it holds those placed at the Header or
                    // Search position.
                    AdvObjectItems Header = new AdvObjectItems();
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        Header = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Header, DrawPosition.Search }, false, false);
                    }

                    // Conditions are built from the header items and the search items (the fields
                    // that the list's search form posts) before LoadAndAction so that action
                    // handling can read them.
                    using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Header, RunOption.DrawOption, null, BaseDetail.GetList()))
                    {
                        string CurrentAction;
                        // A non-null result from the posted action is returned unchanged and
                        // nothing is drawn. Otherwise CurrentAction holds the action name, which
                        // decides previews below and is handed to the renderer.
                        ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out CurrentAction);
                        if (Result != null)
                            return Result;
                        else
                        {
                            // OnEnter runs only when the object has that event option, and its
                            // return value is ignored. It runs before any preview or renderer is
                            // chosen.
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
                            {
                                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList());
                            }

                            // The preview action takes precedence over the structure, and case is
                            // ignored. The toolbar is shown unless the object has a non-empty
                            // value: a null ObjectValue keeps ShowToolBar true, while a value that
                            // is not empty sets it to false.
                            if (string.Equals(CurrentAction, "preview", StringComparison.OrdinalIgnoreCase))
                            {
                                bool ShowToolBar = true;
                                if (RunOption.Object.ObjectValue != null)
                                {
                                    ShowToolBar = RunOption.Object.ObjectValue.IsNullOrEmpty();
                                }
                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, ShowToolBar);
                            }
                            else
                                switch (RunOption.Object.ObjectStructure.ToLower())
                                {
                                    case "section":
                                        {
                                            // Created on first use and kept in the field; the same
                                            // pattern is used for every renderer below.
                                            if (ObjectListSection == null)
                                            {
                                                ObjectListSection = new ObjectListSection();
                                            }
                                            return ObjectListSection.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                        }
                                    case "chart":
                                        {
                                            if (ObjectListChart == null)
                                            {
                                                ObjectListChart = new ObjectListChart();
                                            }
                                            return ObjectListChart.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                        }
                                    case "object":
                                        {
                                            if (ObjectListObject == null)
                                            {
                                                ObjectListObject = new ObjectListObject();
                                            }
                                            return ObjectListObject.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                        }
                                    case "report":
                                        {
                                            // A report with no action yet shows the preview page,
                                            // using the same toolbar rule as the preview action.
                                            // Once an action is posted, the report grid draws the
                                            // report.
                                            if (string.IsNullOrEmpty(CurrentAction))
                                            {
                                                bool ShowToolBar = true;
                                                if (RunOption.Object.ObjectValue != null)
                                                {
                                                    ShowToolBar = RunOption.Object.ObjectValue.IsNullOrEmpty();
                                                }
                                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, ShowToolBar);
                                            }
                                            else
                                            {
                                                if (ObjectReportGrid == null)
                                                {
                                                    ObjectReportGrid = new ObjectReportGrid();
                                                }
                                                return ObjectReportGrid.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                            }
                                        }
                                    case "reportsection":
                                        {
                                            if (string.IsNullOrEmpty(CurrentAction))
                                            {
                                                // Unlike the plain report, this preview always shows
                                                // the toolbar. Its renderer, like those of the chart
                                                // and object reports, is called without this
                                                // AppList.
                                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, true);
                                            }
                                            else
                                            {
                                                if (ObjectReportSection == null)
                                                {
                                                    ObjectReportSection = new ObjectReportSection();
                                                }
                                                return ObjectReportSection.Draw(User, RunOption, CurrentAction, BaseDetail);
                                            }
                                        }
                                    case "reportchart":
                                        {
                                            if (string.IsNullOrEmpty(CurrentAction))
                                            {
                                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, true);
                                            }
                                            else
                                            {
                                                if (ObjectReportChart == null)
                                                {
                                                    ObjectReportChart = new ObjectReportChart();
                                                }
                                                return ObjectReportChart.Draw(User, RunOption, CurrentAction, BaseDetail);
                                            }
                                        }
                                    case "reportobject":
                                        {
                                            if (string.IsNullOrEmpty(CurrentAction))
                                            {
                                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, true);
                                            }
                                            else
                                            {
                                                if (ObjectReportObject == null)
                                                {
                                                    ObjectReportObject = new ObjectReportObject();
                                                }
                                                return ObjectReportObject.Draw(User, RunOption, CurrentAction, BaseDetail);
                                            }
                                        }
                                    default:
                                        {
                                            // Every structure not matched above, including an
                                            // empty one, is drawn as a grid.
                                            if (ObjectListGrid == null)
                                            {
                                                ObjectListGrid = new ObjectListGrid();
                                            }
                                            return ObjectListGrid.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                        }
                                }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The setting page of the list's renderer, the same as for the application's list object.
        /// </summary>
        public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return UltraObjectList.Setting(User, RunOption, this as UltraObjectList, BaseDetail);
        }
        /// <summary>
        /// Sets the disposed flag on the first call, then hands disposal to the base class with
        /// true.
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
}
