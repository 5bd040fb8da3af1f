/*
 * Renders an object's query and value as HTML and returns it inside a JSON page description. When
 * the current action item has caching on, a non-empty cached result is returned at once. Otherwise
 * the handler builds the object into RunOption.Object, lets a requested action type take over the
 * response, fires OnEnter, compiles the page header plus the object body, and fires OnExit. It
 * then serializes the page type, title, flattened HTML and optional help/boarding URLs, caching
 * that JSON under the same condition as the lookup.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;


namespace SmartPlatform;

public static class ServiceHtml
{
    public static void Initial()
    {
        // Adds _ServiceHtml to Application.ServiceObjects under UltraObjectType.ServiceHtml,
        // together with a fixed GUID string.
        Application.ServiceObjects.Add(UltraObjectType.ServiceHtml, _ServiceHtml, "157571FB-3607-4C10-9519-A12B790C2797", 4);
    }
    public static ActionResult _ServiceHtml(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        CacheItem itemCache;
        // The cache is consulted only when an action item exists and its ActionCache isn't None; a
        // hit skips object construction, both events and page building.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
        {
            itemCache = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
            if (itemCache != null && !itemCache.IsNullOrEmpty())
            {
                return new ActionResult(itemCache.ToString());

            }
        }
        // The instance is kept in a local as well as in RunOption.Object, so the finally block
        // disposes exactly what was built here.
        AdvObject ObjectValue = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList());
        try
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Incomplete, Titles.Object, Messages.ErrorEmptyData, [Suggestions.PleaseControlData]);
            }
            // A non-empty action type means the request targets a specific action; its result is
            // the whole response, and OnEnter and OnExit never fire.
            string ActionType = ObjectCompiler.RunActionType(User, RunOption, null, BaseDetail.GetList(), true);
            if (!string.IsNullOrEmpty(ActionType))
            {
                return ObjectCompiler.RunAction(User, RunOption, ActionType, null, BaseDetail.GetList(), false);
            }
            if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
            {
                // The OnEnter result is discarded, so only its side effects matter before the body
                // is compiled.
                ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList(), true);
            }
            using (JsonList Details = new JsonArray(BaseDetail.GetList()))
            {
                using (ActionResult ResultData = UltraPage.PageHeader(User, RunOption, Details))
                {
                    ResultData.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(),
                        RunOption.Object.ObjectQuery,
                        RunOption.Object.ObjectValue));

                    ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectNote, null, BaseDetail.GetList());

                    if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                    {
                        ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
                    }

                    using (JsonList JsonObject = new JsonArray())
                    {
                        JsonObject.Add("PageType", "ServiceHtml");
                        JsonObject.Add("PageTitle", PageHeaderCompiler.GetTitle(User, RunOption));
                        // Strips newlines, tabs, carriage returns and double quotes, so for
                        // example <a href="x"> ends up as <a href=x> inside the JSON string.
                        JsonObject.Add("PageValue", ResultData.ToString().Replace("\n", "").Replace("\"", "").Replace("\t", "").Replace("\r", "")
                            );

                        // ActionItem is checked for null here as above, so this path also works
                        // without an action item.
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActHelpType != HelpType.None)
                        {
                            JsonObject.Add("PageHelp", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/help/"));
                        }
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActBoardingType != BoardingType.None)
                        {
                            JsonObject.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
                        }
                        ActionResult PageResult = new ActionResult(DetailCompiler.SaveToJson(JsonObject, DataType.Json, '\"'));
                        // This matches the condition at the cache lookup, so the next request for
                        // a cacheable action can be answered from the stored result.
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
                        {
                            UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), PageResult);
                        }
                        return PageResult;
                    }
                }
            }
        }
        finally
        {
            if (ObjectValue != null)
            {
                ObjectValue.Dispose();
            }
        }
    }
}
