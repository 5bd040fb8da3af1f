/*
 * Registers the application page object and draws it on each request. A cached result is returned
 * when the action item's cache setting is not None. Otherwise the object definition is loaded onto
 * RunOption and its theme and page settings are applied. An "html" structure is compiled from the
 * object's query and value, while any other structure has its items compiled as elements. Both
 * paths first let LoadAndAction answer a posted action, then append their content to the page
 * header result and pass it to UltraPage.Show.
 */
using System;

namespace TheSite
{
    public class AppPage : UltraObject
    {
        public AppPage()
        {
            // Draw checks only for "html", so the empty name and any other structure get the
            // item-based page.
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppPage, Draw, "DA3DA692-1506-405D-92AB-B83675D680A6", 0);
            Item.Add("", "");
            Item.Add("Html", "");
        }
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Here the cache is skipped only when the setting is ActionCache.None; when a header
            // is shown, it is restored from the cached item.
            if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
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

            using (AdvObject CurrentObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptyData, Titles.Object, Messages.ErrorEmptyData, new System.Enum[] { Suggestions.PleaseControlData });
                }
                else
                {
                    RunOption.ThemesType = Code.GetThemesType(RunOption.Object.ObjectThemes);
                    if (RunOption.ThemesType == ThemesType.CustomThemes)
                    {
                        RunOption.Themes = RunOption.Object.ObjectTheme;
                    }
                    RunOption.ShowPage = RunOption.Object.ShowPage;

                    // The structure is lowered before comparing, so the registered name "Html"
                    // reaches ShowHtml.
                    if (RunOption.Object.ObjectStructure.ToLower() == "html")
                    {
                        return ShowHtml(User, RunOption, BaseDetail);
                    }
                    else
                    {
                        return ShowPage(User, RunOption, BaseDetail);
                    }
                }
            }
        }
        private ActionResult ShowPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string CurrentAction;
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out CurrentAction);
            if (Result != null)
                return Result;
            else
            {
                // The page header result collects the compiled items, and it is disposed once
                // UltraPage.Show has returned.
                using (ActionResult PageHeader = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                {
                    PageHeader.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));

                    return UltraPage.Show(User, RunOption, this, PageHeader, BaseDetail);
                }
            }
        }
        private ActionResult ShowHtml(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string CurrentAction;
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out CurrentAction);
            if (Result != null)
                return Result;
            else
            {
                using (ActionResult PageHeader = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                {
                    // Unlike ShowPage, the content comes from compiling the object's query and
                    // value rather than its items.
                    PageHeader.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));

                    return UltraPage.Show(User, RunOption, this, PageHeader, BaseDetail);
                }
            }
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
