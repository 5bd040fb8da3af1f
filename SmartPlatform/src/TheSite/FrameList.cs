/*
 * Draws a list inside a frame. The constructor registers the type in the frame collection, along
 * with its structures and the base actions. Each Draw call first tries the action cache. Failing
 * that, it swaps in a new current object linked to the previous one, builds conditions from the
 * header items and lets LoadAndAction answer the request. Only when no action answers does it run
 * OnEnter and pick a renderer from the lowercased structure name. The renderers are kept in the
 * fields below, so one instance reuses them across requests, and every step shares state through
 * RunOption.Object.
 */
using System;

namespace TheSite
{
    /// <summary>
    /// Frame counterpart of the list object. Unlike the app list it keeps the previous current
    /// object as parent and does not apply themes or ShowPage.
    /// </summary>
    internal class FrameList : UltraObject
    {
        /// <summary>
        /// Each renderer field stays null until the first request whose structure needs it, and is
        /// reused by this instance after that.
        /// </summary>
        ObjectListGrid ObjectListGrid;
        ObjectListSection ObjectListSection;
        ObjectListChart ObjectListChart;
        ObjectListObject ObjectListObject;
        ObjectReportGrid ObjectReportGrid;
        ObjectReportSection ObjectReportSection;
        ObjectReportChart ObjectReportChart;
        ObjectReportObject ObjectReportObject;

        /// <summary>
        /// Constructing the instance is what registers the frame list, with Draw as its handler.
        /// </summary>
        public FrameList()
        {
            // Registers under the frame collection with its own identifier, separate from the app
            // list.
            UltraObjectItem Item = Application.FrameObjects.Add(UltraObjectType.FrameList, Draw, "F0245E40-8D3D-4738-8EB6-FAB9994DEC6D", 0);
            // These names correspond to the cases of the structure switch in Draw, with "Data"
            // falling to the default grid.
            Item.Add("Data", "");
            Item.Add("Section", "");
            Item.Add("Chart", "");
            Item.Add("Object", "");
            Item.Add("Report", "");
            Item.Add("ReportSection", "");
            Item.Add("ReportChart", "");
            Item.Add("ReportObject", "");

            // The true flag registers each of these action names as enabled for the object.
            this.BaseActions.Add("search", true);
            this.BaseActions.Add("export", true);
            this.BaseActions.Add("preview", true);
            this.BaseActions.Add("print", true);
            this.BaseActions.Add("filter", true);

            this.IsUpdateVariable = true;
        }

        /// <summary>
        /// Returns the response for one frame-list request, either from cache, from an action, as a
        /// preview or from a structure renderer.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The cache is skipped when there is no action item or its cache setting is NoCache.
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoCache)
            {
                CacheItem CacheItem = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
                // A missing or empty cache item falls through to a full render.
                if (CacheItem != null && !CacheItem.IsNullOrEmpty())
                {
                    // The header is stored apart from the body in a cached copy, so it is put back
                    // on the page only when headers are shown and one was stored.
                    if (RunOption.IsShowHeader(RunOption.ActionItem.Object) && CacheItem.Header != null)
                    {
                        RunOption.Page.Header = new AdvPageHeader(CacheItem.Header);
                    }
                    // The cached text becomes the whole result, and none of the object, condition
                    // or action steps below run.
                    return new ActionResult(CacheItem.ToString());
                }
            }

            // The object current before this frame must be read before the assignment below
            // overwrites RunOption.Object.
            AdvObject Parent = RunOption.Object;
            // The using block disposes the new object whenever Draw leaves it, whichever branch
            // returns.
            using (AdvObject CurrentObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                // This returns an empty-data note instead of rendering when RunOption.Object reads
                // back as null after the assignment.
                if (RunOption.Object == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptyData, Titles.Object, Messages.ErrorEmptyData, new System.Enum[] { Suggestions.PleaseControlData });
                }
                else
                {
                    // Links the frame to the object that contained it, so the caller's object
                    // stays reachable after the swap.
                    RunOption.Object.Parent = Parent;

                    // With no items the header stays an empty collection rather than null, so the
                    // condition builder always receives a list.
                    AdvObjectItems Header = new AdvObjectItems();
                    if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
                    {
                        // Only items placed at the Header position feed the conditions here, while
                        // Search-position items are left out.
                        Header = RunOption.Object.Items.GetByLocation(new DrawPosition[] { DrawPosition.Header }, false, false);
                    }

                    // The conditions are attached to RunOption.Object before LoadAndAction, so
                    // action handling and the renderers read them from there; they are disposed
                    // when Draw leaves the block.
                    using (AdvObjectConditions Condition = RunOption.Object.Condition = new AdvObjectConditions(User, RunOption, Header, RunOption.DrawOption, null, BaseDetail.GetList()))
                    {
                        // LoadAndAction fills CurrentAction through its out parameter, and that
                        // value drives the preview check and the report branches below.
                        string CurrentAction;
                        // A non-null result means the requested action answered the request and no
                        // renderer runs.
                        ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out CurrentAction);
                        if (Result != null)
                            return Result;
                        else
                        {
                            // OnEnter runs only when no action produced a result.
                            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
                            {
                                // The OnEnter event runs only when CheckOption reports it for the
                                // current object.
                                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList());
                            }

                            // Preview takes precedence over every structure.
                            if (string.Equals(CurrentAction, "preview", StringComparison.OrdinalIgnoreCase))
                            {
                                // This traces as follows. A null ObjectValue keeps the value true,
                                // an empty value also gives true, and a non-empty value gives
                                // false.
                                bool ShowToolBar = true;
                                // The toolbar shows only when the object has no value or an empty
                                // one.
                                if (RunOption.Object.ObjectValue != null)
                                {
                                    ShowToolBar = RunOption.Object.ObjectValue.IsNullOrEmpty();
                                }
                                // The comparison ignores case, so "Preview" also matches, and a
                                // null CurrentAction does not match.
                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, ShowToolBar);
                            }
                            else
                                switch (RunOption.Object.ObjectStructure.ToLower())
                                {
                                    // Because the structure is lowercased, a registered name such
                                    // as "ReportSection" reaches the "reportsection" case.
                                    case "section":
                                        {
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
                                            // With no current action a report opens as a preview
                                            // instead of the grid.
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
                                                // The report grid takes this object as its owner,
                                                // like the list renderers.
                                                if (ObjectReportGrid == null)
                                                {
                                                    ObjectReportGrid = new ObjectReportGrid();
                                                }
                                                // A named action on a "report" structure renders the
                                                // grid, for example "search" or "export".
                                                return ObjectReportGrid.Draw(User, RunOption, this, CurrentAction, BaseDetail);
                                            }
                                        }
                                    case "reportsection":
                                        {
                                            // Report variants other than the plain report always
                                            // preview with the toolbar shown.
                                            if (string.IsNullOrEmpty(CurrentAction))
                                            {
                                                return UltraPage.PreviewPage(User, RunOption, this, BaseDetail, true);
                                            }
                                            else
                                            {
                                                // This renderer is created on the first
                                                // "reportsection" request that names an action.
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
                                                // This renderer is created on the first
                                                // "reportchart" request that names an action.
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
                                                // This renderer is created on the first
                                                // "reportobject" request that names an action.
                                                if (ObjectReportObject == null)
                                                {
                                                    ObjectReportObject = new ObjectReportObject();
                                                }
                                                return ObjectReportObject.Draw(User, RunOption, CurrentAction, BaseDetail);
                                            }
                                        }
                                    // The grid also covers the "data" structure and empty names.
                                    default:
                                        {
                                            // Any name not matched above lands here, such as
                                            // "grid", and uses the same lazily created grid.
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
        /// Only sets the flag; the cached renderers are left to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag is set only on the first call, but base.Dispose runs on every call.
            if (!disposed)
            {
                disposed = true;
            }
            // true is passed to the base whatever value disposing has.
            base.Dispose(true);
        }
    }
}
