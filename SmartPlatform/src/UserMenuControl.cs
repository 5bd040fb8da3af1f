/*
 * Builds the menus shown to a user and stores custom menu entries. Menus first loads the stored
 * items for the user's current program and platform through MenuControl, and falls back to
 * DefaultMenus when none are found. It then builds a filtered set of new items: items whose
 * visibility condition fails are dropped, titles are compiled or translated, icons and the active
 * class are set, and each link is wrapped in an HtmlUltra action built from the item's options.
 * SaveMenu inserts a new UserMenus row for the current user and program.
 */
using System;
using System.Data;
using System.Text;

internal static class UserMenuControl
{
    /// <summary>
    /// Builds a fixed fallback menu. Profile gives profile, edit-login and logout entries. Quick
    /// gives either a platform entry or a dashboard entry, followed by an application entry. Any
    /// other MenuType returns an empty AdvMenu. Titles in square brackets are left for Menus to
    /// compile as short codes.
    /// </summary>
    public static AdvMenu DefaultMenus(AdvUser User, RunOption RunOption, UserMenuType MenuType, JsonList BaseDetail)
    {
        AdvMenu DefaultMenu = new AdvMenu();
        if (MenuType == UserMenuType.Profile)
        {
            // The page item only supplies an id for the img tags; each icon is drawn to markup at
            // once and stored as an ActionResult.
            using (AdvObjectItem RunPage = new AdvObjectItem("Item", ComponentType.Page))
            {
                AdvMenuItem ItemObject = new AdvMenuItem();
                ItemObject.MenuTitle = "[User.FirstName] [User.LastName]";
                ItemObject.MenuValue = "/user/profile/";
                ItemObject.MenuImg = "/themes/admin/object/white/profile.png";
				using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                {
                    tagAction.Title = "profile";
                    tagAction.Source = User.GetIcon(RunOption, "/object/white/platform.png");
                    ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                }
                DefaultMenu.Add(ItemObject);

                ItemObject = new AdvMenuItem();
                ItemObject.MenuTitle = "[Language.EditLogin]";
                ItemObject.MenuValue = "/user/profile/";
                ItemObject.MenuImg = User.GetIcon(RunOption, "/object/white/dashboard.png");
                using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                {
                    tagAction.Title = "dashboard";
                    tagAction.Source = "/themes/admin/images/dashboard.png";
                    ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                }
                DefaultMenu.Add(ItemObject);

                ItemObject = new AdvMenuItem();
                ItemObject.MenuTitle = "[Language.Logout]";
                ItemObject.MenuValue = "/user/logout/";
                ItemObject.MenuImg = "/themes/admin/images/logout.png";
                using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                {
                    tagAction.Title = "logout";
                    tagAction.Source = "/themes/admin/images/logout.png";
                    ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                }
                DefaultMenu.Add(ItemObject);
            }
        }
        else if (MenuType == UserMenuType.Quick)
        {
            using (AdvObjectItem RunPage = new AdvObjectItem("Item", ComponentType.Page))
            {
                AdvMenuItem ItemObject;
                // A current program id of 0 selects the platform entry; any other program gets a
                // dashboard link instead.
                if (User.Program(RunOption).ProgramId == 0)
                {
                    ItemObject = new AdvMenuItem();
                    ItemObject.MenuTitle = "[Language.Platform]";
                    ItemObject.MenuValue = "/admin/platform/";
                    ItemObject.MenuImg = "/themes/admin/images/platform.png";
                    using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                    {
                        tagAction.Title = "platform";
                        tagAction.Source = "/themes/admin/images/platform.png";
                        ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                    }
                    DefaultMenu.Add(ItemObject);
                }
                else
                {
                    ItemObject = new AdvMenuItem();
                    ItemObject.MenuTitle = "[Language.Dashboard]";
                    ItemObject.MenuValue = "/User/dashboard/";
                    ItemObject.MenuImg = "/themes/admin/images/dashboard.png";
                    using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                    {
                        tagAction.Title = "dashboard";
                        tagAction.Source = "/themes/admin/images/dashboard.png";
                        ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                    }
                    DefaultMenu.Add(ItemObject);
                }

                ItemObject = new AdvMenuItem();
                ItemObject.MenuTitle = "[Language.Application]";
                ItemObject.MenuValue = "/admin/application/";
                ItemObject.MenuImg = "/themes/admin/images/application.png";
                using (HtmlTagImg tagAction = new HtmlTagImg(RunPage.Id.ToString()))
                {
                    tagAction.Title = "Application";
                    tagAction.Source = "/themes/admin/images/application.png";
                    ItemObject.MenuIcon = new ActionResult(tagAction.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                }
                DefaultMenu.Add(ItemObject);
            }
        }
        return DefaultMenu;
    }

    /// <summary>
    /// Returns null only when both the stored menu and the default menu are empty, or when any step
    /// throws. The exception is logged under ErrorConvertData and not rethrown, so callers must
    /// handle null. If every item is hidden, an empty AdvMenu is returned.
    /// </summary>
    public static AdvMenu Menus(AdvUser User, RunOption RunOption, UserMenuType MenuType, JsonList BaseDetail)
    {
        try
        {
            AdvMenu Menu = null;
            ProgramBase Program = User.Program(RunOption);
            if (Program != null)
            {
                // Programs no longer hold per-platform AdvMenus, so the menu is loaded for the user's platform.
                ObjectPlatform Platform = Enum.TryParse(User.PlatformType.ToString(), out ObjectPlatform P) ? P : ObjectPlatform.Web;
                if (Menu == null ||
                    Menu.Count == 0)
                {
                    // Loads the stored items by program id, the user's ParentId and UserId,
                    // platform and menu type; a PlatformType that does not parse as ObjectPlatform
                    // falls back to Web.
                    Menu = MenuControl.Load(User, RunOption, Program.ProgramId, User.ParentId, User.UserId, Platform, MenuType);
                }
            }

            // An empty stored menu is treated like a missing one, so a program with no stored
            // items gets the defaults.
            if (Menu == null ||
                Menu.Count == 0)
            {
                Menu = DefaultMenus(User, RunOption, MenuType, BaseDetail);
            }

            if (Menu != null &&
                Menu.Count > 0)
            {
                // The current page path is lowercased once here for the active-item test below.
                string RunUrl = RunOption.Page.Path(RunOption).ToLower();
                AdvMenu NewMenu = new AdvMenu();
                // Each visible item is added to NewMenu as a new AdvMenuItem built from the source
                // item, and all the edits below apply to that new item.
                foreach (AdvMenuItem Base in Menu)
                {
                    bool ConditionVisible = true;
                    // An empty MenuVisible means the item is always shown. Otherwise the trimmed
                    // expression is evaluated by ConditionCompiler, and a false result drops the
                    // item.
                    if (string.IsNullOrEmpty(Base.MenuVisible) == false)
                    {
                        ConditionVisible = ConditionCompiler.Parser(User, RunOption, Base.MenuVisible.Trim(), null, BaseDetail);
                    }

                    if (ConditionVisible == true)
                    {
                        AdvMenuItem MenuItem = NewMenu.Add(new AdvMenuItem(Base));
                        if (MenuItem.MenuTitle != null)
                        {
                            string RawTitle = MenuItem.MenuTitle;
                            // A title containing both '[' and ']' is compiled as short codes
                            // against the item's own data row, such as "[Language.Logout]" from
                            // the defaults. Otherwise a title that Code.IsLanguageTitle accepts is
                            // translated, and any other title is kept as written.
                            if (RawTitle.Contains('[') && RawTitle.Contains(']'))
                            {
                                MenuItem.MenuTitle = ShortCodes.Compile(User, RunOption,
                                    RawTitle, MenuItem.ToDataRow(User, RunOption), BaseDetail);
                            }
                            else if (Code.IsLanguageTitle(RawTitle))
                            {
                                MenuItem.MenuTitle = User.Language.GetString(RawTitle);
                            }
                        }

                        if (MenuItem.MenuImg != null)
                        {
                            // Application.DefaultIcon receives the image, the already resolved
                            // title and a fallback action icon path.
                            MenuItem.MenuImg = Application.DefaultIcon(User, RunOption,
                                MenuItem.MenuImg, MenuItem.MenuTitle, "/base/images/white/action.png");
                        }

                        // The active test is a substring match: with RunUrl "/user/profile/edit",
                        // an item whose value is "/user/profile/" gets sp-menu-active. It runs on
                        // the raw MenuValue, before GetUrl rewrites it.
                        if (MenuItem.MenuValue != null &&
                            RunUrl.Contains(MenuItem.MenuValue.ToLower()) == true)
                        {
                            MenuItem.MenuClass = "sp-menu-active";
                        }
                        else
                        {
                            MenuItem.MenuClass = "";
                        }

                        #region Set Option
                        // Defaults for the HtmlUltra action: page type, no target or parameter,
                        // and 0.7 for both width and height.
                        Ultra_Type UltraType = Ultra_Type.Page;
                        string UltraTarget = "";
                        float UltraWidth = 0.7f;
                        float UltraHeight = 0.7f;
                        string UltraParam = "";

                        if (MenuItem.MenuOption != null)
                        {
                            // MenuOption is a semicolon-separated list of key:=value pairs whose
                            // keys are trimmed and matched without regard to case. For example,
                            // "ultra-width:=0.5; ultra-target:=main" sets the width to 0.5 and the
                            // target to main. Parts without := and unknown keys are ignored, and a
                            // later duplicate key overrides an earlier one.
                            string[] Options = MenuItem.MenuOption.Split(';');
                            foreach (string Option in Options)
                            {
                                if (Option.Contains(":="))
                                {
                                    // The option is split at the first := only, so a value may
                                    // itself contain :=.
                                    string Value = Option.Substring(Option.IndexOf(":=") + 2).Trim();

                                    switch (Option.Substring(0, Option.IndexOf(":=")).Trim().ToLower())
                                    {
                                        case "ultra-type":
                                            UltraType = Code.GetUltraType(Value);
                                            break;

                                        case "ultra-target":
                                            UltraTarget = Value;
                                            break;

                                        case "ultra-width":
                                            // An unparsable width or height is reset to 0.7,
                                            // because a failed TryParse sets the out value to 0.
                                            if (float.TryParse(Value, out UltraWidth) == false)
                                            {
                                                UltraWidth = 0.7f;
                                            }
                                            break;

                                        case "ultra-height":
                                            if (float.TryParse(Value, out UltraHeight) == false)
                                            {
                                                UltraHeight = 0.7f;
                                            }
                                            break;

                                        case "ultra-param":
                                            UltraParam = Value;
                                            break;

                                        default:
                                            break;
                                    }

                                }
                            }
                        }
                        #endregion

                        // Items with no link get an empty MenuUltra. Otherwise GetUrl turns the
                        // value into a full URL, which becomes the Ultra action.
                        if (string.IsNullOrEmpty(MenuItem.MenuValue) == false)
                        {
                            MenuItem.MenuValue = User.GetUrl(RunOption, MenuItem.MenuValue);

                            using (HtmlUltra Ultra = new HtmlUltra(Ultra_Model.Ultra, UltraType, UltraTarget, UltraParam,
                                    UltraWidth, UltraHeight))
                            {
                                Ultra.Action = MenuItem.MenuValue;
                                MenuItem.MenuUltra = Ultra.Create(User, RunOption, RunOption.DrawOption, null, BaseDetail, false);
                            }
                        }
                        else
                        {
                            MenuItem.MenuUltra = string.Empty;
                        }
                    }
                }

                return NewMenu;
            }

            return null;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            return null;
        }
    }

    /// <summary>
    /// Always inserts a new UserMenus row for the current user and program and never updates one.
    /// An empty MenuTitle falls back to MenuName.
    /// </summary>
    public static SqlResult SaveMenu(AdvUser User, RunOption RunOption, UserMenuType MenuType,
            long ParentId, string MenuName, string MenuTitle, string MenuImg, string MenuUrl)
    {
        using (DetailList Part = new DetailList())
        {
            Part.Add("UserId", User.UserId.ToString(), FieldType.Integer);
            Part.Add("ParentId", ParentId.ToString(), FieldType.Integer);
            Part.Add("ProgramId", User.Program(RunOption).ProgramId.ToString(), FieldType.Integer);
            Part.Add("MenuType", ((int)MenuType).ToString(), FieldType.Integer);
            if (string.IsNullOrEmpty(MenuTitle) == false)
            {
                Part.Add("MenuTitle", MenuTitle, FieldType.nvarchar);
            }
            else
            {
                Part.Add("MenuTitle", MenuName, FieldType.nvarchar);
            }

            // A relative image name gets the default themes base and "/object/" put in front of
            // it; for example, "chart.png" becomes DefaultThemesBaseUrl + "/object/chart.png".
            // MenuImg must not be null here.
            if (MenuImg.StartsWith("/") == false)
            {
                MenuImg = Application.DefaultThemesBaseUrl + "/object/" + MenuImg;
            }
            Part.Add("MenuImg", MenuImg, FieldType.nvarchar);

            // Without an explicit MenuUrl, the link is DefaultPlatformUrl followed by MenuName.
            string MenuValue = Application.DefaultPlatformUrl + MenuName;
            if (string.IsNullOrEmpty(MenuUrl) == false)
            {
                MenuValue = MenuUrl;
            }
            Part.Add("MenuValue", MenuValue, FieldType.nvarchar);
            Part.Add("Deleted", "false", FieldType.Boolean);

            using (SqlOption Edit = new SqlOption())
            {
                return User.Business(RunOption).Query().ProInsert(User, RunOption, Edit, "UserMenus", Part, "UserMenuId");
            }
        }
    }
}
