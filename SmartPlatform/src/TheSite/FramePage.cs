/*
 * Draws a page inside a frame. The constructor registers the type in the frame collection, with
 * the default structure and Html. On each request Draw returns a cached copy when the action
 * allows it. Otherwise it replaces RunOption.Object with a new object linked to the previous one
 * as parent, applies that object's theme and ShowPage, and branches on its structure. Both
 * ShowPage and ShowHtml let LoadAndAction answer first, then append compiled content to a
 * page-header result and hand it to UltraPage.Show.
 */
using System;

namespace TheSite
{
    /// <summary>
    /// Frame counterpart of the page object; it keeps the enclosing object as parent and still
    /// applies themes.
    /// </summary>
    public class FramePage : UltraObject
    {
        public FramePage()
        {
            // Constructing the instance registers Draw as the handler for the frame page.
            UltraObjectItem Item = Application.FrameObjects.Add(UltraObjectType.FramePage, Draw, "EF4690F1-14EE-4AE7-AECA-A8C2B6C631DE", 0);
            // The empty name is the default structure, which Draw sends to ShowPage.
            Item.Add("", "");
            Item.Add("Html", "");
        }

        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The cache is skipped when there is no action item or its cache setting is None.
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

            // Captured before RunOption.Object is replaced so it can be set as the new object's
            // parent.
            AdvObject Parent = RunOption.Object;
            // The new object is disposed when Draw leaves the using block, after ShowPage or
            // ShowHtml has returned.
            using (AdvObject CurrentObject = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.EmptyData, Titles.Object, Messages.ErrorEmptyData, new System.Enum[] { Suggestions.PleaseControlData });
                }
                else
                {
                    // The parent link is set before the helpers run, so they see it.
                    RunOption.Object.Parent = Parent;

                    // Only the CustomThemes type replaces RunOption.Themes, with the object's own
                    // theme.
                    RunOption.ThemesType = Code.GetThemesType(RunOption.Object.ObjectThemes);
                    if (RunOption.ThemesType == ThemesType.CustomThemes)
                    {
                        RunOption.Themes = RunOption.Object.ObjectTheme;
                    }
                    RunOption.ShowPage = RunOption.Object.ShowPage;

                    // Only "html", in any case, is drawn from the query and value; other
                    // structures are drawn from items.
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
        /// <summary>
        /// Any handled action returns first; otherwise the items are compiled into the page header
        /// result.
        /// </summary>
        private ActionResult ShowPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string CurrentAction;
            ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out CurrentAction);
            if (Result != null)
                return Result;
            else
            {
                using (ActionResult PageHeader = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                {
                    // The items are compiled with the current DrawOption and appended after the
                    // header content.
                    PageHeader.Append(ElementCompiler.Compiles(User, RunOption, RunOption.Object.Items, RunOption.DrawOption, BaseDetail.GetList()));

                    return UltraPage.Show(User, RunOption, this, PageHeader, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Compiles the object's query and value into the page body after any action has been
        /// handled.
        /// </summary>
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
                    // The object's query and value are compiled together, and the result is
                    // appended to the header result.
                    PageHeader.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));

                    return UltraPage.Show(User, RunOption, this, PageHeader, BaseDetail);
                }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            // true is passed to the base on every call, whatever value disposing has.
            base.Dispose(true);
        }
    }
}
