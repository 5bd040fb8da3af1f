/*
 * Renders an advanced object view or the plain object page, and opens the matching settings
 * screen. The constructor registers the object type with Draw as its drawing callback and lists
 * the structure names it accepts. Draw first tries the action cache. On a miss it builds an
 * AdvObject for the request, stores it on RunOption and picks a renderer by the lower-cased
 * ObjectStructure, passing it a wrapper that carries the object's items; any other structure goes
 * to ShowPage. Setting makes the same choice for settings. Renderers are created the first time
 * Draw or Setting needs one and are then kept in fields that both methods share.
 */
using System;
using System.Web;


namespace SmartPlatform;

/// <summary>
/// Advanced views chosen by ObjectStructure, with renderers created on first use and kept on this
/// instance for reuse.
/// </summary>
public class UltraObjectAdvance : UltraObject
{

    /// <summary>
    /// Each renderer field is null until Draw or Setting first needs that view; whichever runs
    /// first creates the instance and the other reuses it for the life of this object.
    /// </summary>
    private HtmlObjectDiagram ObjectDiagram;
    private HtmlObjectGantt ObjectGantt;
    private HtmlObjectKanban ObjectKanban;
    private HtmlObjectPivot ObjectPivot;
    private HtmlObjectScheduler ObjectScheduler;
    private HtmlObjectSheet ObjectSheet;

    public UltraObjectAdvance(AdvUser User, RunOption RunOption)
    {
        // Draw is passed as the drawing callback, so drawing this object type runs through this
        // instance and its renderer fields.
        UltraObjectItem item = Application.Objects.Add(UltraObjectType.Advance, Draw, "A5209271-1F6D-44DB-833B-D82A92854AAE", 2);
        // The empty entry is the plain page structure; the others match the lowercase names
        // handled in Draw and Setting.
        item.Add("", "");
        item.Add("Diagram", "");
        item.Add("Gantt", "");
        item.Add("Kanban", "");
        item.Add("Pivot", "");
        item.Add("Scheduler", "");
        item.Add("Sheet", "");
        _Attributes = new ObjectAttribute[] { };
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        CacheItem itemCache;
        // The cache is read only when the request has an action item whose cache mode is not None;
        // every other request rebuilds the view.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
        {
            itemCache = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
            // A null or empty entry counts as a miss and falls through to the full build below.
            if (itemCache != null && !itemCache.IsNullOrEmpty())
            {
                // On a cache hit the stored header is restored as well, so the page still shows a
                // header without being rebuilt.
                if (RunOption.IsShowHeader(RunOption.ActionItem.Object) && itemCache.Header != null)
                    RunOption.Page.Header = new AdvPageHeader(itemCache.Header);
                return new ActionResult(itemCache.ToString());
            }
        }

        // The new object goes on RunOption, where the renderers and ShowPage read it. It is also
        // kept in ObjectValue so the finally block can dispose it on every way out of the try,
        // exceptions included.
        AdvObject ObjectValue = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            // Returns an incomplete-data note instead of drawing when RunOption holds no object.
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Incomplete, Titles.Object, Messages.ErrorEmptyData, [Suggestions.PleaseControlData]);
            }

            // The wrapper item only carries the object's item tree into the renderers; disposing
            // it at the end covers every branch.
            using (AdvObjectItem Item = new AdvObjectItem(""))
            {

                Item.Items = RunOption.Object.Items;

                // ObjectStructure is lower-cased with a null structure treated as empty, so it
                // reaches the default branch, as Setting also checks for empty.
                switch ((RunOption.Object.ObjectStructure ?? "").ToLower())
                {
                    // Example: an ObjectStructure of "Gantt" becomes "gantt" and reaches the Gantt
                    // renderer. Each case creates its renderer only while the field is still null,
                    // then draws with the wrapper item and the request's parameter list.
                    case "diagram":
                        if (ObjectDiagram == null)
                        {
                            ObjectDiagram = new HtmlObjectDiagram();
                        }
                        return ObjectDiagram.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    case "gantt":
                        if (ObjectGantt == null)
                        {
                            ObjectGantt = new HtmlObjectGantt();
                        }
                        return ObjectGantt.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    case "kanban":
                        if (ObjectKanban == null)
                        {
                            ObjectKanban = new HtmlObjectKanban();
                        }
                        return ObjectKanban.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    case "pivot":
                        if (ObjectPivot == null)
                        {
                            ObjectPivot = new HtmlObjectPivot();
                        }
                        return ObjectPivot.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    case "scheduler":
                        if (ObjectScheduler == null)
                        {
                            ObjectScheduler = new HtmlObjectScheduler();
                        }
                        return ObjectScheduler.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    case "sheet":
                        if (ObjectSheet == null)
                        {
                            ObjectSheet = new HtmlObjectSheet();
                        }
                        return ObjectSheet.Draw(User, RunOption, Item, RunOption.DrawOption, null, BaseDetail.GetList());
                    default:
                        // Any unknown or empty structure falls back to a normal compiled page.
                        return ShowPage(User, RunOption, BaseDetail);
                }
            }
        }
        finally
        {
            // The cache-hit return leaves before the try starts and so never reaches this block;
            // only an object built for this request is disposed here.
            if (ObjectValue != null)
            {
                ObjectValue.Dispose();
            }
        }
    }
    /// <summary>
    /// Builds the fallback page. LoadAndAction runs first, then the object's content is appended to
    /// the page header result and handed to UltraPage.Show, which produces the returned page.
    /// </summary>
    private ActionResult ShowPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A non-null result from LoadAndAction replaces the page completely.
        ActionResult BlockAction = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out string HtmlData);
        if (BlockAction != null)
        {
            return BlockAction;
        }
        // The header result is the buffer for the content and is disposed when this block ends,
        // after UltraPage.Show has built its result.
        using (ActionResult ResultData = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {
            // Element items take priority; the query and template are used only when the object
            // has no items.
            if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
            {
                ResultData.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));
            }
            else
            {
                ResultData.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(),
                        RunOption.Object.ObjectQuery,
                        RunOption.Object.ObjectValue));
            }
            return UltraPage.Show(User, RunOption, this, ResultData, BaseDetail);
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    /// <summary>
    /// Chooses the settings screen by the same names as Draw. The null-or-empty test comes before
    /// ToLower because lower-casing a null structure would throw.
    /// </summary>
    public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
        {
            // An empty structure opens the plain page settings, matching the default branch Draw
            // takes for it.
            return ObjectPageObject.Setting(User, RunOption, this, BaseDetail);
        }
        else
        {
            switch (RunOption.Object.ObjectStructure.ToLower())
            {
                case "diagram":
                    if (ObjectDiagram == null)
                    {
                        ObjectDiagram = new HtmlObjectDiagram();
                    }
                    return ObjectDiagram.Setting(User, RunOption, this, BaseDetail);
                case "gantt":
                    if (ObjectGantt == null)
                    {
                        ObjectGantt = new HtmlObjectGantt();
                    }
                    return ObjectGantt.Setting(User, RunOption, this, BaseDetail);
                case "kanban":
                    if (ObjectKanban == null)
                    {
                        ObjectKanban = new HtmlObjectKanban();
                    }
                    return ObjectKanban.Setting(User, RunOption, this, BaseDetail);
                case "pivot":
                    if (ObjectPivot == null)
                    {
                        ObjectPivot = new HtmlObjectPivot();
                    }
                    return ObjectPivot.Setting(User, RunOption, this, BaseDetail);
                case "scheduler":
                    if (ObjectScheduler == null)
                    {
                        ObjectScheduler = new HtmlObjectScheduler();
                    }
                    return ObjectScheduler.Setting(User, RunOption, this, BaseDetail);
                case "sheet":
                    if (ObjectSheet == null)
                    {
                        ObjectSheet = new HtmlObjectSheet();
                    }
                    return ObjectSheet.Setting(User, RunOption, this, BaseDetail);
                // Unknown structures in Setting fall back to the sheet settings rather than to the
                // plain page settings.
                default:
                    if (ObjectSheet == null)
                    {
                        ObjectSheet = new HtmlObjectSheet();
                    }
                    return ObjectSheet.Setting(User, RunOption, this, BaseDetail);
            }
        }
    }
}
