/*
 * Registers the base service object and answers its requests without building a page. A cached
 * result is returned when the action item allows caching; otherwise the object definition is
 * loaded onto RunOption. A requested action is run and its result returned directly. With no
 * action, OnEnter runs, the object's query and value are compiled into the result, and OnExit
 * runs. The result is then stored in the page cache when caching applies.
 */
using System;

namespace TheSite
{
    public static class ServiceBase
    {
        /// <summary>  
        /// برای رجیستر تمامی ابجکت ها در تامین کننده سایت زده می شوند  
        /// </summary>  
        public static void Initial()
        {
            Application.ServiceObjects.Add(UltraObjectType.ServiceBase, _ServiceBase, "463D1B4E-90AC-47F9-963C-00048D144953", 0);
        }
        public static ActionResult _ServiceBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoCache)
            {
                CacheItem CacheItem = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
                if (CacheItem != null && !CacheItem.IsNullOrEmpty())
                {
                    // Unlike the page objects, no header is restored from the cached item.
                    return new ActionResult(CacheItem.ToString());
                }
            }

            using (AdvObject CurrentObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptyData, Titles.Object, Messages.ErrorEmptyData, new System.Enum[] { Suggestions.PleaseControlData });
                }
                else
                {
                    // RunActionType gives the name of the requested action, or an empty value when
                    // there is none. A found action's result replaces all of the compiled output.
                    string CurrentAction = ObjectCompiler.RunActionType(User, RunOption, null, BaseDetail.GetList(), true);
                    if (!string.IsNullOrEmpty(CurrentAction))
                    {
                        return ObjectCompiler.RunAction(User, RunOption, CurrentAction, null, BaseDetail.GetList(), false);
                    }
                    else
                    {
                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnEnter))
                        {
                            ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnEnter, null, BaseDetail.GetList());
                        }

                        ActionResult Result = UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue);

                        // The returned header is discarded; only Result leaves this method.
                        UltraPage.PageHeader(User, RunOption, BaseDetail.GetList());

                        if (ObjectCompiler.CheckOption(RunOption, ObjectEvent.OnExit))
                        {
                            ObjectCompiler.RunAction(User, RunOption, ObjectEvent.OnExit, null, BaseDetail.GetList(), false);
                        }
                        // The same NoCache test guards both the lookup above and this store, so a
                        // result is cached only after OnExit has run.
                        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.NoCache)
                        {
                            UltraPage.SetPageCache(User, RunOption, BaseDetail.GetList(), Result);
                        }

                        return Result;
                    }
                }
            }
        }
    }
}
