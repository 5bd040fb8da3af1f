/*
 * Registers an admin action at /admin/cache/ that lists, shows, deletes and clears entries of the
 * shared Application.Cache. Initial adds the action with _ManageCache as its handler, then calls
 * InitialCacheSetting. _ManageCache dispatches on the sub-action resolved from the request, or
 * builds a paged grid of cache entries when there is none. The grid's Show and Delete buttons put
 * each row's Name into their URLs, and ViewCache and DeleteCache use that Name to look up the
 * entry.
 */
using System;
using System.Runtime.CompilerServices;

public static class ManageCache {
    public static void Initial()
    {
        // Registers the handler for the "/admin/cache/" path with the Systemic, Base, Protected
        // and Platform action types and the admin theme; the returned item is kept so its
        // localized title can be set.
        ActionItem actionItem = Application.Add("Platform.ManageCache", "ManageCache", (BaseRun)new BaseRun(ManageCache._ManageCache), new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/cache/", "cache.png");
        actionItem.ActTitle = new AdvObjectPart("language.ManageCache");
        ManageCache.InitialCacheSetting();
    }

    public static ActionResult _ManageCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // An empty action type means the bare list page; any other value that matches no branch is
        // reported as an unknown action.
        string actionType = Code.GetActionType(User, RunOption, BaseDetail, "/admin/cache/");
        ActionResult result;
        if ((actionType == "view"))
        {
            result = (ManageCache.ViewCache(User, RunOption, BaseDetail));
        }
        else if ((actionType == "delete"))
        {
            result = (ManageCache.DeleteCache(User, RunOption, BaseDetail));
        }
        else if ((actionType == "refresh"))
        {
            result = (ManageCache.RefreshCache(User, RunOption, BaseDetail));
        }
        else if ((actionType == "setting"))
        {
            result = (ManageCache.SettingCache(User, RunOption, BaseDetail));
        }
        else if ((actionType == "clear"))
        {
            result = (ManageCache.ClearCache(User, RunOption, BaseDetail));
        }
        else
        {
            // An unrecognized non-empty action returns the error right away, before any grid
            // objects are created; only the empty string falls through to the list page.
            if ((actionType != ""))
            {
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            }
            using (AdvObjectItems items = new AdvObjectItems())
            {
                // Column layout for the grid: a running row number, the entry name and date, and
                // per-row Show and Delete buttons whose URLs carry the row's index and Name
                // through bracketed placeholders.
                AdvObjectItem advObjectItem = items.Add("Row", ComponentType.Label, null);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                advObjectItem.Value = new ActionResult("[inc(_Index)]");
                advObjectItem.Width = new decimal(35);
                advObjectItem = items.Add("Name", ComponentType.Label, null);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Name));
                advObjectItem.MinWidth = 75;
                advObjectItem.Width = new decimal(100);
                advObjectItem = items.Add("Date", ComponentType.Label, null);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Date));
                advObjectItem.MinWidth = 75;
                advObjectItem.Width = (new decimal(100));
                advObjectItem = items.Add("Show", ComponentType.Button, HtmlButtonType.Ultra);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Show));
                advObjectItem.MinWidth = 35;
                advObjectItem.Width = new decimal(35);
                // Show opens the view sub-action in a dialog, so the entry's string value is
                // displayed without leaving the list.
                advObjectItem.Action = User.CreateUrl(RunOption, "/admin/cache/view/?Index=[_Index]&Name=[Name]");
                advObjectItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Dialog.ToString());
                advObjectItem = items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                advObjectItem.MinWidth = 35;
                advObjectItem.Width = new decimal(35);
                advObjectItem.Action = User.CreateUrl(RunOption, "/admin/cache/Delete/?Index=[_Index]&Name=[Name]");
                advObjectItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Dialog.ToString());
                using (AdvObjectItem gridItem = new AdvObjectItem("Grid", ComponentType.Grid, null))
                {
                    // The page index is treated as one-based: page 3 becomes offset 2 for
                    // Cache.ToData, which requests MaxRowCount rows, the same count set as
                    // PagingCount so paging links and data agree.
                    int pageIndex = Code.GetPageIndex(BaseDetail);
                    gridItem.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                    // Paging reloads this same action, and clicking a row goes to the view
                    // sub-action just like the Show button.
                    gridItem.AddEvent(ItemEvent.OnPaging, "/admin/cache/");
                    gridItem.AddEvent(ItemEvent.OnClick, "/admin/cache/view/?Index=[_Index]&Name=[Name]");
                    gridItem.Items = items;
                    gridItem.Data = Application.Cache.ToData(User, RunOption, pageIndex - 1, Application.MaxRowCount);
                    using (AdvObjectItem toolbarItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar, null))
                    {
                        toolbarItem.Items = new AdvObjectItems();
                        // The toolbar links back to /admin/application/ and to the clear
                        // sub-action, which empties the whole cache.
                        advObjectItem = toolbarItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        advObjectItem.Action = User.CreateUrl(RunOption, "/admin/application/");
                        advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        advObjectItem.Image = new AdvObjectImage("Back.png");
                        advObjectItem = toolbarItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        advObjectItem.Action = User.CreateUrl(RunOption, "/admin/cache/Clear/");
                        advObjectItem.Title = new AdvObjectPart(User.Title(Titles.Clear));
                        advObjectItem.Image = new AdvObjectImage("Clear.png");
                        // The compiled grid is the page body; the setting path and toolbar are
                        // handed to ShowPage along with it.
                        result = (UltraPage.ShowPage(User, RunOption, "/admin/cache/", User.Title(Titles.ManageCache), ElementCompiler.Compile(User, RunOption, gridItem, RunOption.DrawOption, BaseDetail), "Cache", "/admin/Cache/setting/", "", toolbarItem, BaseDetail));
                    }
                }
            }
        }
        return result;
    }

    private static ActionResult ViewCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // A missing Name gives ErrorNameIsEmpty, and a name whose cache value is absent or empty
        // gives NoDataFound. Otherwise the entry's string form is the result.
        if ((!(BaseDetail["Name"] == null)))
        {
            string name = BaseDetail["Name"].ToString();
            if ((!Application.Cache.IsNullOrEmpty(name)))
            {
                return new ActionResult(Application.Cache[name].ToString());
            }
            return new ActionResult(User.Message(Messages.NoDataFound));
        }
        return new ActionResult(User.Message(Messages.ErrorNameIsEmpty));
    }

    private static ActionResult DeleteCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Remove runs only when Name is present and already in the cache, so an unknown name
        // reports NoDataFound instead of a success notice.
        if ((BaseDetail["Name"] != null && Application.Cache.Contain(BaseDetail["Name"].ToString())))
        {
            Application.Cache.Remove(BaseDetail["Name"].ToString());
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "");
        }
        return new ActionResult(User.Message(Messages.NoDataFound));
    }

    private static ActionResult RefreshCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    private static ActionResult SettingCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    private static ActionResult ClearCache(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Empties the entire shared cache with no confirmation in this method, then reuses the
        // delete-success message for the notice.
        Application.Cache.Clear();
        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessDelete), "");
    }

    public static void InitialCacheSetting()
    {
    }
}
