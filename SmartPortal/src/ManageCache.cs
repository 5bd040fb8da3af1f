/*
 * Serves the cache admin page at "/admin/cache/". Initial registers the action and its "Cache"
 * setting page at startup. _ManageCache reads the action word from the URL and either hands it to
 * a sub-handler or, for an empty word, draws a paged grid of Application.Cache entries. Every
 * handler works on the one shared Application.Cache: view, delete and clear act on entries, while
 * refresh first reloads the two caching flags from the saved settings and then empties the cache.
 * The grid's view and delete links and the toolbar's clear and settings links lead back into the
 * same entry point with a different action word.
 */
using System.Web;

public static class ManageCache
{
    // Variables
    private static string BaseUrl = "/admin/cache/";

    public static void Initial()
    {
        // Registers the cache admin page under "/admin/cache/" as a protected platform action on
        // the admin theme; the route prefix must match the one passed to GetActionType and the
        // grid and toolbar links below.
        ActionItem actionItem = Application.Add("Platform.ManageCache", "ManageCache", ManageCache._ManageCache, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform }, SecurityType.Normal, ThemesType.AdminThemes, "/admin/cache/", "cache.png");
        actionItem.ActTitle = new AdvObjectPart("language.ManageCache");
        // Registered here, at startup, so the "Cache" page exists before SettingCache asks
        // Application.SettingPages to show it.
        ManageCache.InitialCacheSetting();
    }

    //Entry Point
    public static ActionResult _ManageCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Get Action 
        string C = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        // Only the five words below and the empty word are accepted. An empty word falls out of
        // the switch and draws the grid, and any other word returns the ErrorParameters message
        // without drawing a page.
        switch (C)
        {
            case "view": return ViewCache(User, RunOption, BaseDetail);
            case "delete": return DeleteCache(User, RunOption, BaseDetail);
            case "refresh": return RefreshCache(User, RunOption, BaseDetail);
            case "setting": return SettingCache(User, RunOption, BaseDetail);
            case "clear": return ClearCache(User, RunOption, BaseDetail);
            case "": break;
            default: return new(User.Message(Messages.ErrorParameters));
        }
        //List Object - Fields
        using AdvObjectItems Items = [];
        // The [Name] and [_Index] placeholders in the row links are filled per row from the data
        // that Application.Cache.ToData returns for the grid.
        AdvObjectItem Item = Items.Add("Row", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.No));
        Item.Value = new("[inc(_Index)]");
        Item.ItemWidth = 35;
        Item = Items.Add("Name", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Name));
        Item.ItemMinWidth = 75;
        Item.ItemWidth = 100;
        Item = Items.Add("Date", ComponentType.Lable);
        Item.Title = new AdvObjectPart(User.Title(Titles.Time));
        Item.ItemMinWidth = 75;
        Item.ItemWidth = 100;
        Item = Items.Add("Show", ComponentType.LinkButton, HtmlButtonType.Menu);
        Item.Title = new AdvObjectPart(User.Title(Titles.View));
        Item.ItemMinWidth = 35;
        Item.ItemWidth = 35;
        Item.Action = User.CreateUrl(RunOption, "/admin/cache/view/?Index=[_Index]&Name=[Name]");
        // Both row links open in a dialog; the view link's response is the cached value itself, as
        // ViewCache returns it.
        Item.AddAttribute(ItemAttribute.AddMode, Ultra_Type.Dialog.ToString());
        Item = Items.Add("Delete", ComponentType.LinkButton, HtmlButtonType.Menu);
        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Item.ItemMinWidth = 35;
        Item.ItemWidth = 35;
        Item.Action = User.CreateUrl(RunOption, "/admin/cache/Delete/?Index=[_Index]&Name=[Name]");
        Item.AddAttribute(ItemAttribute.AddMode, Ultra_Type.Dialog.ToString());
        //List Object - Management
        using AdvObjectItem List = new("Grid", ComponentType.DataGrid);
        //Set List Value & Conditions
        int Index = Code.GetPageIndex(BaseDetail.GetList());
        List.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
        List.AddEvent(ItemEvent.UpdateUrl, "/admin/cache/");
        List.AddEvent(ItemEvent.Detail, "/admin/cache/view/?Index=[_Index]&Name=[Name]");
        List.Items = Items;
        List.Data = Application.Cache.ToData(User, RunOption, Index - 1, Application.MaxRowCount);
        //PageLinks
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        Item = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Item.Action = User.CreateUrl(RunOption, "/admin/application/");
        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
        //
        Item = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        // Toolbar link to the clear action; ClearCache empties every entry with no confirmation
        // step.
        Item.Action = User.CreateUrl(RunOption, "/admin/cache/Clear/");
        Item.Title = new AdvObjectPart(User.Title(Titles.Clear));
        Item.Image = User.CreateIcon(RunOption, "/object/Clear.png");


        //
        return UltraPage.ShowPage(User, RunOption, "/admin/cache/", User.Title(Titles.Cache),
            ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail.GetList()), "Cache",
            "/admin/Cache/setting/", "", Page_Links, BaseDetail);
    }

    //Sub Functions
    private static ActionResult ViewCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //Check Detail
        if(BaseDetail["Name"] == null) return new(User.Message(Messages.NotExistsParameter));
        //Check Value
        string Name  = BaseDetail["Name"].ToString();
        // Guards the indexer below: a name that is missing or maps to an empty value returns
        // NotExists instead of reaching Cache[Name].ToString().
        if(Application.Cache.IsNullOrEmpty(Name)) return new(User.Message(Messages.NotExists));
        //Return Cache Value
        return new(Application.Cache[Name].ToString());
    }

    /// <summary>
    /// Removes one named entry. A missing Name parameter and an unknown key both answer NotExists,
    /// and success shows a notice rather than a redrawn grid.
    /// </summary>
    private static ActionResult DeleteCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        //Check Detail
        if(BaseDetail["Name"] == null) return new(User.Message(Messages.NotExists));
        //Check Value
        string Name  = BaseDetail["Name"].ToString();
        if(!Application.Cache.Contain(Name)) return new(User.Message(Messages.NotExists));
        Application.Cache.Remove(Name);
        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Information), User.Message(Messages.SuccessfulSaveChange));
    }

    private static ActionResult RefreshCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The running application takes the cache settings as saved (the setting page) and drops
        // what was cached under the old ones.
        Application.IsCachingMemory = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsCachingMemory)?.ToString() ?? "");
        // A missing setting reads as the empty string, so CheckBoolean always gets a string and
        // never null.
        Application.IsCachingDataBase = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppIsCachingDataBase)?.ToString() ?? "");
        Application.Cache.Clear();
        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Information), User.Message(Messages.RefreshIsDone));
    }
    
    /// <summary>
    /// Draws the saved-settings form for the "Cache" page registered by InitialCacheSetting and
    /// frames it with Back and Refresh links. The Refresh link leads to RefreshCache, which copies
    /// the saved flags into Application.
    /// </summary>
    private static ActionResult SettingCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Cache");
        //PageLinks
        using AdvObjectItem Page_Links = new("PageLinks", ComponentType.PageLinks);
        Page_Links.Items = [];
        AdvObjectItem Item = Page_Links.Items.Add("Back", ComponentType.LinkButton, HtmlButtonType.Menu);
        Item.Action = User.CreateUrl(RunOption, "/admin/cache/");
        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
        Item = Page_Links.Items.Add("Refresh", ComponentType.LinkButton, HtmlButtonType.Menu);
        Item.Action = User.CreateUrl(RunOption, "/admin/cache/refresh/");
        Item.Title = new AdvObjectPart(User.Title(Titles.Refresh));
        Item.Image = User.CreateIcon(RunOption, "/object/Refresh.png");
        return UltraPage.ShowPage(User, RunOption, "/admin/cache/setting/", User.Title(Titles.Setting), Result, "Cache",
            "", "", Page_Links, BaseDetail);
    }
    
    /// <summary>
    /// Empties every entry but, unlike RefreshCache, leaves IsCachingMemory and IsCachingDataBase
    /// as they are.
    /// </summary>
    private static ActionResult ClearCache(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        Application.Cache.Clear();
        return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Information), User.Message(Messages.SuccessfulSaveChange));
    }



    //Initial & Temp
    public static void InitialCacheSetting()
    {
        // Adds the platform setting page named "Cache", the name SettingCache shows. Its two
        // checkbox fields carry the same names as the SettingBase members that RefreshCache reads
        // back.
        ProgramSettingPage Page = Application.SettingPages.Add(SettingType.Platform, ActionCategory.Platform, "Cache", "Cache", "Cache");
        Page.Add("AppIsCachingMemory", Titles.IsCachingMemory, ComponentType.CheckBox);
        Page.Add("AppIsCachingDataBase", Titles.IsCachingDataBase, ComponentType.CheckBox);
    }
}
