/*
 * Registers the platform-management action and its three "Platform" setting pages at startup, then
 * serves each request for that action by switching on a sub-action read relative to BaseUrl. With
 * no sub-action it builds a dashboard as a tree of AdvObjectItem nodes: a logo with a version
 * link, an initialization board, and eight cards showing counts of businesses, plugins, programs,
 * users, languages and themes. ElementCompiler then turns that tree into the response. Other
 * branches list registered platform actions by category (ToList), list object visibility cards
 * (ToData), persist "app"-prefixed settings, or query a remote registration service. The setting
 * pages that ApplicationSetting shows are the ones InitialApplicationSetting adds, so Initial has
 * to run first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using SmartPlatform;
using SmartPlatform.Objects;
using SmartPlatform.Web;
/// <summary>
/// Static and stateless apart from BaseUrl, which every route, back link and action registration
/// here builds on.
/// </summary>
internal static class PlatformManage
{
    /// <summary>
    /// Startup hook: it registers the ManagePlatform action with _ManagePlatform as its handler,
    /// and then adds the setting pages that the "application" branch displays later.
    /// </summary>
    public static void Initial(AdvUser User, RunOption RunOption)
    {
        // The Hidden flag matters downstream: ToList drops Hidden actions, so this action never
        // appears as a button on its own Setting page, while ToData includes it only when
        // ShowHidden is true. BaseUrl is already assigned here because static field initializers
        // run before the first static member access.
        ActionItem A1 = Application.Add("platform.ManagePlatform", "ManagePlatform", _ManagePlatform, new ActionType[]{ActionType.Systemic, ActionType.Base, ActionType.Protected,
            ActionType.Platform, ActionType.Hidden}, SecurityType.Base, ThemesType.AdminThemes, BaseUrl, "Platform.png");
        // ActTitle holds a language key rather than display text; Setting later resolves it with
        // User.Language.GetString(ActTitle.ToString()).
        A1.ActTitle = new("language.ManagePlatform");
        InitialApplicationSetting(User, RunOption);
    }

    /// <summary>
    /// Request handler for the registered action. Every named sub-action returns early through its
    /// own method. An empty sub-action breaks out of the switch and draws the dashboard below. Any
    /// other value returns the not-found message without drawing anything.
    /// </summary>
    public static ActionResult _ManagePlatform(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string TheAction = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        // Both "setting" and "savebase" can end in SaveBaseSettings: "savebase" goes there
        // directly, and "setting" goes there through Setting when that method's own sub-action is
        // "save". "initial" goes to PlatformInitial.Draw, not to the private Initial overload
        // below.
        switch (TheAction)
        {
            case "setting":
                return Setting(User, RunOption, BaseDetail);
            case "develop":
                return Develop(User, RunOption, BaseDetail);
            case "initial":
                return PlatformInitial.Draw(User, RunOption, BaseDetail);
            case "advance":
                return PlatformAdvance.Draw(User, RunOption, BaseDetail);
            case "savebase":
                return SaveBaseSettings(User, RunOption, BaseDetail);
            case "register":
                return Register(User, RunOption, BaseDetail);
            case "application":
                return ApplicationSetting(User, RunOption, BaseDetail);
            case "object":
                return ObjectSetting(User, RunOption, BaseDetail);
            // The empty sub-action is the only case that falls through to the dashboard drawing.
            case "":
                break;
            default:
                return new ActionResult((User.Message(Messages.ErrorNotFindAction)));
        }

        // Draw Page
        #region ---------------- Draw Page ----------------
        using SqlOption SQL = new();
        using AdvObjectItem MainDivision = new("Main", ComponentType.Division);
        // MainDivision is disposed by its using declaration when the method returns, after Compile
        // has consumed it. The SqlOption declared just above is shared by the business and user
        // count queries. Every container gets a fresh Items collection before children are added
        // to it.
        MainDivision.Items = new();
        MainDivision.Class.Append("sp-main");
        AdvObjectItem Wrapper = MainDivision.Items.Add("Wrapper", ComponentType.Division);
        Wrapper.Class.Append("sp-w-10 sp-m-auto sp-pt-5 sp-pb-5");
        Wrapper.Items = new();
        // Wrapper is marked NoContainer through its Type attribute, while its classes set the
        // width, centering and vertical padding.
        Wrapper.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        // Platform Panel
        AdvObjectItem Logo = Wrapper.Items.AddByDivision("Logo", ComponentType.Division, "sp-center sp-mb-4");
        Logo.Items = new();
        Logo.Class.Append("sp-logotype");
        // Version
        AdvObjectItem VersionLinkGroup = Logo.Items.Add("text", ComponentType.LinkLabel);
        VersionLinkGroup.Class.Append("text");
        VersionLinkGroup.Items = new();
        // The version link targets the "advance" sub-action, which the switch hands to
        // PlatformAdvance.Draw. Its Title carries Platform.PlatformVersion, and its visible
        // content is the two spans added next.
        VersionLinkGroup.AddAttribute(ItemAttribute.Ultra_Action, "/admin/platform/advance/");
        VersionLinkGroup.Title = new(Platform.PlatformVersion);
        AdvObjectItem VersionSmart = VersionLinkGroup.Items.Add("Smart", ComponentType.Label);
        VersionSmart.AddAttribute(ItemAttribute.Type, HtmlLabelType.Span.ToString());
        VersionSmart.Class.Append("sp-smart");
        VersionSmart.Value = new("Smart");
        AdvObjectItem VersionPortal = VersionLinkGroup.Items.Add("Portal", ComponentType.Label);
        VersionPortal.AddAttribute(ItemAttribute.Type, HtmlLabelType.Span.ToString());
        VersionPortal.Class.Append("sp-portal");
        VersionPortal.Value = new("Portal");
        // Slogon
        AdvObjectItem Slogon = Logo.Items.Add("slogon", ComponentType.Division);
        Slogon.Class.Append("sp-slogon");
        Slogon.Value = new("WEB & MOBILE APP PlATFORM");
        // Initial
        AdvObjectItem Initial = Wrapper.Items.Add("board", ComponentType.Board);
        // The board's content is whatever AdvInitial.InitialPlatform renders; the private Initial
        // overload wraps the same call in a page of its own.
        Initial.Value = AdvInitial.InitialPlatform(User, RunOption, BaseDetail);
        // Cards
        {
            AdvObjectItem Cards = Wrapper.Items.Add("board", ComponentType.Board);
            Cards.Items = new();
            // One background class is shared by all eight cards, so changing it restyles the whole
            // grid.
            string CardBG = "sp-bg-context70";
            // Business
            {
                AdvObjectItem Business = Cards.Items.AddByDivision("Business", ComponentType.Card, "sp-c-3");
                // Counts non-deleted business rows through the current business's query object,
                // and converts the scalar result straight to text. For example, 4 matching rows
                // make the label read the business title followed by "(4)".
                string BusinessCount= User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SQL,
                    "Select Count(*) from Businesses where Deleted=0", "").Result.ToString();
                Business.ItemName = "Business";
                // The footer uses the current business's own BusinessTitle, while the label below
                // uses the generic localized Titles.Business.
                Business.Footer = new(User.Business(RunOption).BusinessTitle);
                Business.Class.Append(CardBG);
                Business.Items = new();
                AdvObjectItem Icon = Business.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.Class.Append("fa-suitcase fa-4x");
                // The icon and the label link to the same business setting URL, with
                // _source=platform to mark where the user came from.
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/business/setting/?_source=platform");
                // Business Setting
                AdvObjectItem BusinessSettingItem = Business.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                BusinessSettingItem.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                BusinessSettingItem.Value = new(User.Title(Titles.Business));
                BusinessSettingItem.Value.Append("(" + BusinessCount + ")");
                BusinessSettingItem.AddAttribute(ItemAttribute.Ultra_Action, "/admin/business/setting/?_source=platform");
            }
            // Platform
            {
                // Inside this block the local Platform shadows the Platform type, so a call such
                // as Platform.PlatformVersion here would resolve to this card rather than to the
                // type.
                AdvObjectItem Platform = Cards.Items.AddByDivision("Platform", ComponentType.Card, "sp-c-3");
                Platform.ItemName = "Platform";
                Platform.Footer = new(User.Title(Titles.Platform));
                Platform.Class.Append(CardBG);
                Platform.Items = new();
                // Icon
                AdvObjectItem Icon = Platform.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/platform/setting/?_source=platform");
                Icon.Class.Append("fa-wrench fa-4x");
                // Platform
                AdvObjectItem PlatformTitle = Platform.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                // Unlike the other cards, this label carries no count and no Strong type
                // attribute.
                PlatformTitle.Value = new(User.Title(Titles.Platform));
                PlatformTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/platform/setting/?_source=platform");
            }
            // Plugin
            {
                AdvObjectItem Plugins = Cards.Items.AddByDivision("Plugins", ComponentType.Card, "sp-c-3");
                Plugins.ItemName = "Plugin";
                Plugins.Footer = new(User.Title(Titles.Plugins));
                Plugins.Class.Append(CardBG);
                Plugins.Items = new();
                AdvObjectItem Icon = Plugins.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.Class.Append("fa-charging-station fa-4x");
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/plugin/?_source=platform");
                // Plugin
                AdvObjectItem PlugInsTitle = Plugins.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                PlugInsTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                PlugInsTitle.Value = new(User.Title(Titles.Plugin));
                // A null plugin collection is shown as "(0)" instead of being dereferenced.
                if (Application.Plugins != null)
                    PlugInsTitle.Value.Append("(" + Application.Plugins.Count.ToString() + ")");
                else
                    PlugInsTitle.Value.Append("(0)");
                PlugInsTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/plugin/?_source=platform");
            }
            // Programs
            {
                AdvObjectItem Program = Cards.Items.AddByDivision("Program", ComponentType.Card, "sp-c-3");
                Program.ItemName = "Programs";
                Program.Footer = new(User.Title(Titles.Programs));
                Program.Class.Append(CardBG);
                Program.Items = new();
                AdvObjectItem Icon = Program.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.Class.Append("fa-desktop fa-4x");
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/program/setting/?_source=platform");
                // Programs
                AdvObjectItem ProgramSettingItem = Program.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                ProgramSettingItem.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                ProgramSettingItem.Value = new(User.Title(Titles.Program));
                // The program count comes from the current business's Programs collection; a null
                // collection shows "(0)".
                if (User.Business(RunOption).Programs != null)
                    ProgramSettingItem.Value.Append("(" + User.Business(RunOption).Programs.Count.ToString() + ")");
                else
                    ProgramSettingItem.Value.Append("(0)");
                ProgramSettingItem.AddAttribute(ItemAttribute.Ultra_Action, "/admin/program/setting/");
            }
            // Users
            {
                AdvObjectItem Users = Cards.Items.AddByDivision("Users", ComponentType.Card, "sp-c-3");
                // Counts only rows that are both not deleted and have UserModel=1; rows with any
                // other UserModel are left out of the number shown.
                string UserCount = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SQL,
                    "Select Count(*) from Users where (Deleted=0)and(UserModel=1)", "").Result.ToString();
                Users.ItemName = "Users";
                Users.Footer = new(User.Title(Titles.Users));
                Users.Class.Append(CardBG);
                Users.Items = new();
                AdvObjectItem Icon = Users.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.Class.Append("fa-users fa-4x");
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/user/?_source=platform");
                // User
                AdvObjectItem UsersTitle = Users.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                UsersTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                UsersTitle.Value = new(User.Title(Titles.Users));
                UsersTitle.Value.Append("(" + UserCount + ")");
                UsersTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/user/?_source=platform");
            }
            // Repository
            {
                AdvObjectItem Repository = Cards.Items.AddByDivision("Repository", ComponentType.Card, "sp-c-3");
                Repository.ItemName = "Repository";
                Repository.Footer = new(User.Title(Titles.Repository));
                Repository.Class.Append(CardBG);
                Repository.Items = new();
                AdvObjectItem Icon = Repository.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.Class.Append("fa-store fa-4x");
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/repository/?_source=platform");
                // Repository
                AdvObjectItem RepositorieTitle = Repository.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                RepositorieTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                RepositorieTitle.Value = new(User.Title(Titles.Repository));
                // The repository count is the fixed text "(0)"; no query or lookup is made for
                // this card.
                RepositorieTitle.Value.Append("(0)");
                RepositorieTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/repository/?_source=platform");
            }
            // Languages
            {
                AdvObjectItem Languages = Cards.Items.AddByDivision("Languages", ComponentType.Card, "sp-c-3");
                Languages.ItemName = "Languages";
                Languages.Footer = new(User.Title(Titles.Languages));
                Languages.Class.Append(CardBG);
                // This is the only card that also sets Value on the card itself, in addition to
                // Footer and the title label.
                Languages.Value = new(User.Title(Titles.Language));
                Languages.Items = new();
                AdvObjectItem Icon = Languages.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/language/?_source=platform");
                Icon.Class.Append("fa-globe fa-4x");
                // Languages
                AdvObjectItem LanguageTitle = Languages.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                LanguageTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                LanguageTitle.Value = new(User.Title(Titles.Language));
                // The language count comes from the in-memory Application.Languages collection,
                // not from a database query.
                LanguageTitle.Value.Append("(" + Application.Languages.Count + ")");
                LanguageTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/language/?_source=platform");
            }
            // Themes
            {
                AdvObjectItem ThemesItem = Cards.Items.AddByDivision("Themes", ComponentType.Card, "sp-c-3");
                // Starts at "0" and stays there when Files is null, when Directories returns null,
                // or when it returns an empty list. Otherwise it becomes the number of directories
                // listed under DefaultThemesUrl; for example, three theme folders give "(3)".
                string ThemesCount = "0";
                if (Application.Files != null)
                {
                    AdvDirectories Directories = Application.Files.Directories(User, RunOption, Application.DefaultThemesUrl, "");
                    if (Directories != null && Directories.Count > 0)
                        ThemesCount = Directories.Count.ToString();
                }
                ThemesItem.ItemName = "Themes";
                ThemesItem.Footer = new(User.Title(Titles.Themes));
                ThemesItem.Class.Append(CardBG);
                ThemesItem.Items = new();
                AdvObjectItem Icon = ThemesItem.Items.AddByDivision("div", ComponentType.Icon, "sp-card-status sp-center");
                Icon.AddAttribute(ItemAttribute.Type, HtmlIconType.Font.ToString());
                Icon.AddAttribute(ItemAttribute.Ultra_Action, "/admin/themes/");
                Icon.Class.Append("fa-object-group fa-4x");
                AdvObjectItem ThemesTitle = ThemesItem.Items.AddByDivision("div", ComponentType.Label, "sp-card-title sp-center");
                ThemesTitle.AddAttribute(ItemAttribute.Type, HtmlLabelType.Strong.ToString());
                ThemesTitle.AddAttribute(ItemAttribute.Ultra_Action, "/admin/themes/");
                ThemesTitle.Value = new(User.Title(Titles.Themes));
                ThemesTitle.Value.Append("(" + ThemesCount + ")");
            }
        }
        #endregion
        // Compile
        #region ---------------- Compile ----------------
        using AdvObjectItem RootLinks = new("PageLinks", ComponentType.Toolbar);
        RootLinks.Items = new();
        // The toolbar's Back button points at /admin/program/, built through User.CreateUrl.
        AdvObjectItem Back = RootLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Back.Action = User.CreateUrl(RunOption, "/admin/program/");
        Back.Title = new(User.Title(Titles.Back));
        Back.Image = new("Back.png");
        // The page header URL, header title and theme type are set on RunOption before Compile
        // runs.
        RunOption.Page.Header.Url = "/admin/program/platform/";
        RunOption.Page.Header.SetTitle(User.Title(Titles.Platform));
        RunOption.ThemesType = ThemesType.AdminThemes;
        // Compiles the whole MainDivision tree, with the initialization board and the eight cards,
        // into the response for the empty sub-action.
        return ElementCompiler.Compile(User, RunOption, MainDivision, RunOption.DrawOption, BaseDetail: BaseDetail);
        #endregion
    }

    /// <summary>
    /// With the "save" sub-action this defers to SaveBaseSettings. Otherwise it draws one note
    /// section per ActionCategory, and each section lists the visible platform actions in that
    /// category as link icons. Sections follow the enum's declared order.
    /// </summary>
    private static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string TheAction = Code.GetActionType(User, RunOption, BaseDetail, "/admin/platform/setting/");
        if (TheAction == "save")
        {
            return SaveBaseSettings(User, RunOption, BaseDetail);
        }
        else
        {
            #region ---------------- Platform Setting ----------------
            using AdvObjectItem Board = new("Page", ComponentType.Board);
            Board.Items = new();
            // Items
            foreach (ActionCategory RootCategory in Enum.GetValues(typeof(ActionCategory)))
            {
                using ActionList CurrentList = ToList(User, RunOption, RootCategory);
                // Categories with no permitted platform actions produce no section at all, so the
                // page never shows an empty heading.
                if (CurrentList.Count > 0)
                {
                    AdvObjectItem Item = Board.Items.Add(RootCategory.ToString(), LayoutElementType.NoteLayout);
                    Item.Items = new();
                    // Title
                    AdvObjectItem Title = Item.Items.Add("Title", ComponentType.Label);
                    // The category name serves twice: as a language key for the visible Title, and
                    // as the raw Value.
                    Title.Title = new(User.Language.GetString(RootCategory.ToString()));
                    Title.Value = new(RootCategory.ToString());
                    // Buttons
                    AdvObjectItem Buttons = Item.Items.Add("Buttons", ComponentType.Buttons);
                    Buttons.Items = new();
                    foreach (ActionItem CurrentItem in CurrentList)
                    {
                        AdvObjectItem B = Buttons.Items.Add(CurrentItem.ActName, SystemElementType.LinkIcon);
                        // Each button opens the action's registered URL with Source=platform
                        // appended, and uses the Ultra model set below.
                        B.Action = new(CurrentItem.ActUrl + "?Source=platform");
                        // ActTitle is resolved as a language key, in the same way as the key
                        // assigned to ManagePlatform at registration.
                        B.Title = new(User.Language.GetString(CurrentItem.ActTitle.ToString()));
                        B.Image = new(CurrentItem.ActIcon);
                        B.AddAttribute(ItemAttribute.Ultra_Model, Ultra_Model.Ultra.ToString());
                    }
                }
            }
            // Bottom Links
            using AdvObjectItem BottomLinks = new("PageLinks", ComponentType.Toolbar);
            BottomLinks.Items = new();
            AdvObjectItem Back = BottomLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            // Back returns to the dashboard through DefaultAdminUrl plus "platform/", not through
            // BaseUrl.
            Back.Action = new(Application.DefaultAdminUrl + "platform/");
            Back.Title = new(User.Title(Titles.Back));
            Back.Image = new("Back.png");
            // Return
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Platform),
                        ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail: BaseDetail),
                        "Platform.png", BaseUrl, "", BottomLinks, BaseDetail);
            #endregion
        }
    }

    /// <summary>
    /// Collects the registered actions that are flagged Platform, belong to the given category and
    /// are not flagged Hidden. Admin-group users see every match. Other users see only the matches
    /// where AdvAccess reports CanView. Each match is added as a new ActionItem built from the
    /// registered one.
    /// </summary>
    public static ActionList ToList(AdvUser User, RunOption RunOption, ActionCategory ActionCategory)
    {
        ActionList Result = new();
        try
        {
            foreach (ActionItem item in Application.Actions)
            {
                // Actions with no type array can never match and are skipped.
                if (item.ActType != null)
                {
                    // For example, an action typed {Platform, Base} in category Control is
                    // returned for Control. One typed {Platform, Hidden}, like ManagePlatform, is
                    // never returned.
                    if ((Array.IndexOf(item.ActType, ActionType.Platform) > -1) &&
                        (item.ActionCategory == ActionCategory) &&
                        (Array.IndexOf(item.ActType, ActionType.Hidden) == -1))
                    {
                        bool HasPermission = true;
                        if (!User.IsAdminGroup)
                        {
                            HasPermission = new AdvAccess(User, RunOption, item).CanView;
                        }
                        if (HasPermission)
                        {
                            Result.Add(new ActionItem(item));
                        }
                    }
                }
            }
        }
        catch (Exception E)
        {
            // An exception is logged and ends the scan; the actions collected before the failure
            // are still returned.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "ToList", "Error in Get Detail", E.Message);
        }
        return Result;
    }

    /// <summary>
    /// Renders the "Platform" setting pages, then compiles that output again as an Ultra template
    /// with the current business's groups as data. The result is shown with a Back link to the
    /// setting sub-action.
    /// </summary>
    private static ActionResult ApplicationSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // These are the Base, Initial and Application pages that InitialApplicationSetting
        // registered under the "Platform" name.
        ActionResult H = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "Platform");
        using (Ultra U1 = new(H.ToString()))
        {
            // The compiled template replaces H; the Ultra instance is disposed as soon as
            // compilation ends.
            H = U1.Compile(User, RunOption, User.Business(RunOption).Groups.ToData(User, RunOption, 0, true), null, BaseDetail);
        }

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = new();
        AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Back.Action = User.CreateUrl(RunOption, BaseUrl + "setting/");
        Back.Title = new(User.Title(Titles.Back));
        Back.Image = new("Back.png");

        return UltraPage.ShowPage(User, RunOption, BaseUrl + "application/", User.Title(Titles.Setting), H, "setting",
            "", "", Links, BaseDetail);
    }

    /// <summary>
    /// Same scan as ToList, but it filters by a required ActionType instead of a category, and
    /// ShowHidden lets Hidden actions through. Matches become table rows via
    /// Application.Actions.GetItem. For example, ActType Base with ShowHidden true includes
    /// ManagePlatform itself, because that action is typed Base, Platform and Hidden.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, ActionType ActType, bool ShowHidden)
    {
        AdvData Result = new();
        try
        {
            foreach (ActionItem item in Application.Actions)
            {
                if (item.ActType != null)
                {
                    // Three tests must all pass: the requested type is present, Platform is
                    // present, and either Hidden is absent or ShowHidden is set.
                    if ((Array.IndexOf(item.ActType, ActType) > -1) &&
                        (Array.IndexOf(item.ActType, ActionType.Platform) > -1) &&
                        ((Array.IndexOf(item.ActType, ActionType.Hidden) == -1) || ShowHidden))
                    {
                        bool HasPermission = true;
                        if (!User.IsAdminGroup)
                        {
                            HasPermission = new AdvAccess(User, RunOption, item).CanView;
                        }
                        if (HasPermission)
                        {
                            Result.Table.Add(Application.Actions.GetItem(User, item));
                        }
                    }
                }
            }
            // Success is recorded only after every action has been examined; a thrown exception
            // marks the result Error and keeps whatever rows were already added.
            Result.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, "ToData", "Error in Get Detail", E.Message);
            Result.SqlResult.ResultType = ResultType.Error;
        }
        return Result;
    }

    /// <summary>
    /// With the "save" sub-action this defers to SaveObjectSettings. Otherwise it binds the Base
    /// platform actions, hidden ones included, to a section. It then builds a card template whose
    /// bracketed tokens are passed to ElementCompiler along with that data.
    /// </summary>
    private static ActionResult ObjectSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult JavaResult;
        string TheAction = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "object/");
        if (TheAction == "save")
        {
            return SaveObjectSettings(User, RunOption, BaseDetail);
        }
        else
        {
            // JavaResult starts as an empty success, and the compiled board is appended to it.
            JavaResult = new(ResultType.Success);
            #region ---------------- Platform ----------------
            using AdvObjectItem Board = new("Board", ComponentType.Board);
            Board.Items = new();
            AdvObjectItem WorkPlace = Board.Items.Add("Section", ComponentType.Section);
            WorkPlace.Items = new();
            WorkPlace.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
            using (AdvData CurrentData = ToData(User, RunOption, ActionType.Base, true))
            {
                foreach (AdvDataRow item in CurrentData)
                {
                    // Rows whose "Admin" field is null are removed from the data before it is
                    // bound to the section.
                    if (item["Admin"] == null)
                        CurrentData.Table.Remove(item);
                }
                WorkPlace.Data = CurrentData;
                AdvObjectItem Card = Board.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                Card.ItemName = "[UserId]";
                Card.Image = new(User.GetIcon(RunOption, "/Users/[GroupName]Group.png"));
                Card.Title = new("[GroupTitle]");
                Card.Items = new();
                Card.Footer.Items = new();
                AdvObjectItem DefaultView = Card.Footer.Items.Add("Condition", ComponentType.Section);
                DefaultView.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition.ToString());
                // The condition section holds two alternatives for each row. Its Title carries the
                // visible icon and button, its Footer carries the hidden ones, and
                // not(bool(Hidden)) decides between them.
                DefaultView.Action = new("not(bool(Hidden))");
                DefaultView.Title.Items = new();
                AdvObjectItem VisibleIcon = DefaultView.Title.Items.Add("TrueIcon", ComponentType.Icon);
                VisibleIcon.Image = new("[BoolImage(true,20)]");
                AdvObjectItem VisibleButton = DefaultView.Title.Items.Add("TrueIcon", ComponentType.Button, HtmlButtonType.Ultra);
                VisibleButton.Class.Append("sp-btn-visible");
                VisibleButton.Title = new(User.Title(Titles.Visible));
                // Both buttons send Type=Hidden. SaveObjectSettings stores "true" only for
                // Type=visible, so a click on either button saves "false".
                VisibleButton.Action = User.CreateUrl(RunOption, BaseUrl + "object/save/?Type=Hidden&ObjectName=[ObjectName]");
                VisibleButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                DefaultView.Footer.Items = new();
                AdvObjectItem HiddenIcon = DefaultView.Footer.Items.Add("FalseIcon", ComponentType.Icon);
                HiddenIcon.Image = new("[BoolImage(false,20)]");
                AdvObjectItem HiddenButton = DefaultView.Footer.Items.Add("FalseButton", ComponentType.Button, HtmlButtonType.Ultra);
                HiddenButton.Class.Append("sp-btn-hidden");
                HiddenButton.Title = new(User.Title(Titles.Hidden));
                HiddenButton.Action = new("\"" + BaseUrl + "object/save/?Type=Hidden&ObjectName=[ObjectName]");
                HiddenButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // The compiled board is appended to JavaResult, which becomes the page body below.
                JavaResult.Append(ElementCompiler.Compile(User, RunOption, Board, RunOption.DrawOption, BaseDetail));
            }
            #endregion
        }

        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = new();
        AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Back.Action = User.CreateUrl(RunOption, BaseUrl + "setting/");
        Back.Title = new(User.Title(Titles.Back));
        Back.Image = new("Back.png");
        // Both branches converge here only when the save path was not taken, since save returns
        // early.
        return UltraPage.ShowPage(User, RunOption, "/admin/Platform/platform", User.Title(Titles.Setting), JavaResult, "Setting",
            "", "", Links, BaseDetail);
    }

    /// <summary>
    /// Saves one visibility flag. The ObjectName is lowercased and stripped of "manage" and
    /// "application", then prefixed with "AppIs". For example, "ManagePlatform" becomes "platform"
    /// and is stored under "AppIsplatform". The value is "true" only when Type equals "visible"
    /// case-insensitively; any other Type stores "false".
    /// </summary>
    private static ActionResult SaveObjectSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Both ObjectName and Type are required; when either is missing, the note text names what
        // CheckParam reported in CV.
        if (!Application.CheckParam(BaseDetail, new String[] { "ObjectName", "Type" }, out ActionMessage CV))
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Warning), (User.Message(Messages.ErrorNotEnoughParam) + CV.Note));
        }
        string ObjectName = BaseDetail["ObjectName"].ToString();
        ObjectName = ObjectName.ToLower().Replace("manage", string.Empty).Replace("application", string.Empty);
        SqlResult SaveResult;
        if (BaseDetail["Type"].ToString().ToLower() == "visible")
            SaveResult = SettingControl.SaveSetting(User, RunOption, "AppIs" + ObjectName, "true", true);
        else
            SaveResult = SettingControl.SaveSetting(User, RunOption, "AppIs" + ObjectName, "false", true);
        // The response is a notice script, success or error, chosen by the SettingControl result.
        if (SaveResult.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }
        else
        {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Saves every posted detail whose name starts with "app" (case-insensitive) and counts
    /// successes and failures separately. Fields on the Initial page such as RegKey, UnlockKey,
    /// SecurityType, Languages and ProgramName lack that prefix, so this method skips them; AppHost
    /// has it and is saved.
    /// </summary>
    private static ActionResult SaveBaseSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        int SaveCount = 0;
        int ErrorCount = 0;
        for (int i = 0; i < BaseDetail.Count; i++)
        {
            // The user's ActionCount is cleared on every pass of the loop, for saved and skipped
            // details alike.
            User.ActionCount = 0;
            if (BaseDetail[i].DetailName.StartsWith("app", StringComparison.OrdinalIgnoreCase))
            {
                // The detail's own name is used as the setting key, and its string form as the
                // value.
                SqlResult SaveResult = SettingControl.SaveSetting(User, RunOption, BaseDetail[i].DetailName, BaseDetail[i].ToString(), true);
                if (SaveResult.ResultType == ResultType.Success)
                    SaveCount++;
                else
                    ErrorCount++;
            }

        }
        // The SuccessSave message is always included, followed by a count notice and a restart
        // suggestion. For example, 5 stored settings and 1 failure produce "Save 5 Error 1".
        return new(User.Message(Messages.SuccessSave)
            + JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "Save " + SaveCount + " Error " + ErrorCount)
            + JavaScript.ShowNotice(LogType.Information, User.Message(Messages.Suggestion), User.Message(Messages.PleaseRestart)));
    }

    /// <summary>
    /// Needs a non-empty RegKey setting. It requests the services/apps endpoint on
    /// PlatformDefault.WebSiteApp with that key and a 120-second timeout. A 200 response is parsed
    /// as JSON and its detail text is shown; any other status shows a connection note instead.
    /// </summary>
    public static ActionResult Register(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (Application.GetSetting("RegKey") == "")
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Register), "Set RegKey");
        }
        else
        {
            using DetailList R1 = new();
            using AdvWeb WebPage = new();
            // The same RegKey setting is read again here and appended to the query string.
            WebResult Result = WebPage.Load(User, RunOption,
                new(PlatformDefault.WebSiteApp + "/services/apps/?RegKey=" + Application.GetSetting("RegKey")),
                "", new TimeSpan(0, 0, 120), R1);
            // Only HttpStatusCode.OK counts as success; every other status, including redirects,
            // goes to the error note.
            if (Result.StatusCode == HttpStatusCode.OK)
            {
                ActionResult Res = new(ResultType.Success);
                try
                {
                    using DetailList ResDetail = JsonParser.ParserDetail(User, RunOption, Result.Content.ToString());
                    // The parsed details are rendered as text through ToString(false) and appended
                    // to the result.
                    Res.Append(ResDetail.ToString(false));
                }
                catch (Exception E)
                {
                    // A parse failure does not abort the page; its exception message is shown as
                    // the page content instead.
                    Res.Append(E.Message);
                }

                using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
                Links.Items = new();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Back.Action = new(BaseUrl);
                Back.Title = new(User.Title(Titles.Back));
                Back.Image = new("Back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/register/", "Register",
                    Res, "", "", "", Links, BaseDetail);
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Register), "Cannot Connection WebSite");
            }
        }
    }

    /// <summary>
    /// The "develop" sub-action returns a success result with no content.
    /// </summary>
    private static ActionResult Develop(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        return new(ResultType.Success);
    }

    /// <summary>
    /// This overload differs from the startup Initial only by its DetailList parameter. It places
    /// the AdvInitial output on a page with a Back link to the setting sub-action.
    /// </summary>
    private static ActionResult Initial(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Draw Initial
        ActionResult Result = AdvInitial.InitialPlatform(User, RunOption, BaseDetail);
        // Draw Bottom Links
        using AdvObjectItem Links = new("PageLinks", ComponentType.Toolbar);
        Links.Items = new();
        AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
        Back.Action = User.CreateUrl(RunOption, BaseUrl + "setting/");
        Back.Title = new(User.Title(Titles.Back));
        Back.Image = new("Back.png");
        return UltraPage.ShowPage(User, RunOption, BaseUrl + "initial/", User.Title(Titles.Initial), Result, "", "", "", Links, BaseDetail);
    }

    /// <summary>
    /// A shared route prefix. The action registration, GetActionType and the back links all build
    /// their paths from it, so changing it moves every route in this class.
    /// </summary>
    private static string BaseUrl = "/admin/platform/";

    /// <summary>
    /// Adds three setting pages, Base, Initial and Application, under the "Platform" name in the
    /// Control category. Each entry is keyed by its setting name and gets ColCount 6. Select
    /// entries get fixed options through AddData, or data-bound options for lookups.
    /// </summary>
    public static void InitialApplicationSetting(AdvUser User, RunOption RunOption)
    {
        #region ---------------- Apps Setting ----------------
        // Every key on this page starts with "App", so SaveBaseSettings persists all of them when
        // the form is posted.
        ProgramSettingPage BaseSetting = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Platform", "Base", "Base");
        ProgramSettingPageItem E;
        E = BaseSetting.Add("AppLogoImage", Titles.Logo, ComponentType.Image);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppDefaultNoImage", Titles.DefaultNoImage, ComponentType.Image);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppMultiPage", Titles.MultiPage, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppShowLogs", Titles.ShowLogs, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppUserActive", Titles.UserActive, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppWebServiceActive", Titles.WebServiceActive, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppWebAppActive", Titles.WebAppActive, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppHtmlEditor", Titles.HtmlEditor, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsSelectLanguages", Titles.IsSelectLanguages, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsSelectProgram", Titles.IsSelectProgram, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsShowCaptcha", Titles.IsShowCaptcha, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsHashingOption", Titles.IsHashingOption, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsSaveHistory", Titles.IsSaveHistory, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppSecurityCode", Titles.SecurityCode, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppSupportSite", Titles.SupportSite, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppSupportEmail", Titles.SupportEmail, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppBaseEmail", Titles.BaseEmail, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        // AddNote returns the item, which lets the note showing the expected path form, here
        // "/images/", be chained before ColCount is set.
        E = BaseSetting.Add("AppDefaultImageUrl", Titles.DefaultImageUrl, ComponentType.TextBox).AddNote("/images/");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppDefaultImageApp", Titles.DefaultImageApp, ComponentType.TextBox).AddNote("/appimg/");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppDefaultScriptApp", Titles.DefaultScriptApp, ComponentType.TextBox).AddNote("/js");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppLanguageDirectory", Titles.LanguageDirectory, ComponentType.TextBox).AddNote("/applang/");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        // Offers fixed choices from 20 to 500, with each option's two arguments given the same
        // text.
        E = BaseSetting.Add("AppMaxActionRun", Titles.MaxActionRun, ComponentType.Select);
        E.AddData("20", "20");
        E.AddData("30", "30");
        E.AddData("40", "40");
        E.AddData("50", "50");
        E.AddData("100", "100");
        E.AddData("200", "200");
        E.AddData("500", "500");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppMaxDataCount", Titles.MaxDataCount, ComponentType.Select);
        E.AddData("1000", "1000");
        E.AddData("5000", "5000");
        E.AddData("10000", "10000");
        E.AddData("50000", "50000");
        E.AddData("100000", "100000");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppMaxRowCount", Titles.MaxRowCount, ComponentType.Select);
        E.AddData("20", "20");
        E.AddData("30", "30");
        E.AddData("40", "40");
        E.AddData("50", "50");
        E.AddData("100", "100");
        E.AddData("200", "200");
        E.AddData("500", "500");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppLogStartApplication", Titles.LogStartApplication, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppLogFinishApplication", Titles.LogFinishApplication, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsCachingMemory", Titles.IsCachingMemory, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = BaseSetting.Add("AppIsCachingDataBase", Titles.IsCachingDataBase, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        #endregion
        // Initial
        #region ---------------- Initial Setting ----------------
        ProgramSettingPage Initial = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Platform", "Initial", "Initial");
        E = Initial.Add("AppHost", Titles.Host, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("SecurityType", Titles.SecurityType, ComponentType.Select);
        E.AddData("Base", "Base");
        E.AddData("Normal", "Normal");
        E.AddData("High", "High");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("SecurityType", Titles.ApplicationType, ComponentType.Select);
        E.AddData("Install", "Install");
        E.AddData("Develop", "Develop");
        E.AddData("Run", "Run");
        E.AddData("Update", "Update");
        E.AddData("Suspend", "Suspend");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("RegKey", Titles.RegKey, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("UnlockKey", Titles.UnlockKey, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("Languages", Titles.Languages, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = Initial.Add("ProgramName", Titles.ProgramName, ComponentType.TextBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        #endregion

        #region ---------------- Apps Setting ----------------
        // A third page for content, URL style and regional settings; its select lists for zone,
        // country, currency and calendar are filled from lookup data.
        ProgramSettingPage AppsSetting = Application.SettingPages.Add(SettingType.Application, ActionCategory.Control, "Platform", "Application", "Application");
        E = AppsSetting.Add("AppHistoryData", Titles.HistoryData, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppOnBrowse", Titles.OnBrowse, ComponentType.TextBox).AddNote("start in Name");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppSmartKeywords", Titles.SmartKeywords, ComponentType.CheckBox).AddNote("Smart Keywords");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppSmartDescription", Titles.SmartDescription, ComponentType.CheckBox);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppUrlType", Titles.UrlType, ComponentType.Select);
        E.AddData("Normal", "Normal");
        E.AddData("Short", "Short");
        E.AddData("Smart", "Smart");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppShowOtherLanguage", Titles.ShowOtherLanguage, ComponentType.CheckBox).AddNote("start in Name");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E = AppsSetting.Add("AppCompressData", Titles.CompressData, ComponentType.CheckBox).AddNote("start in Name");
        E.AddAttribute(ItemAttribute.ColCount, "6");
        // Options come from Zones.ToData, showing the Title column and submitting the Id column.
        // The extra empty option has a blank title and value "0", so "0" stands for no zone
        // chosen.
        E = AppsSetting.Add("AppZone", Titles.Zone, ComponentType.Select);
        E.Data = Zones.ToData(User, RunOption);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E.AddAttribute(ItemAttribute.Title, "Title");
        E.AddAttribute(ItemAttribute.Value, "Id");
        E.AddAttribute(ItemAttribute.EmptyOption, "true");
        E.AddAttribute(ItemAttribute.EmptyTitle, "");
        E.AddAttribute(ItemAttribute.EmptyValue, "0");
        E = AppsSetting.Add("AppCountry", Titles.Country, ComponentType.Select);
        E.Data = Countries.ToData(User, RunOption);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E.AddAttribute(ItemAttribute.Title, "Title");
        E.AddAttribute(ItemAttribute.Value, "Id");
        E.AddAttribute(ItemAttribute.EmptyOption, "true");
        E.AddAttribute(ItemAttribute.EmptyTitle, "");
        E.AddAttribute(ItemAttribute.EmptyValue, "0");
        E = AppsSetting.Add("AppCurrency", Titles.Currency, ComponentType.Select);
        E.Data = Currencies.ToData(User, RunOption);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E.AddAttribute(ItemAttribute.Title, "Title");
        E.AddAttribute(ItemAttribute.Value, "Id");
        E.AddAttribute(ItemAttribute.EmptyOption, "true");
        E.AddAttribute(ItemAttribute.EmptyTitle, "");
        E.AddAttribute(ItemAttribute.EmptyValue, "0");
        // Uses the same empty-option pattern as the zone, country and currency selects, with
        // calendar types as the options.
        E = AppsSetting.Add("AppDateTime", Titles.DateTime, ComponentType.Select);
        E.Data = CalendarTypes.ToData(User, RunOption);
        E.AddAttribute(ItemAttribute.ColCount, "6");
        E.AddAttribute(ItemAttribute.Title, "Title");
        E.AddAttribute(ItemAttribute.Value, "Id");
        E.AddAttribute(ItemAttribute.EmptyOption, "true");
        E.AddAttribute(ItemAttribute.EmptyTitle, "");
        E.AddAttribute(ItemAttribute.EmptyValue, "0");
        #endregion
    }

}
