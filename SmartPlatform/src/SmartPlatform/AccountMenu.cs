/*
 * Manages the user's menus. UserMenu serves logged-in users only; it dispatches the wizard, insert
 * and delete actions and otherwise renders the menu through ShowMenu. The wizard rebuilds the
 * quick menu in order: a dashboard entry, a control panel entry when allowed, one category per
 * object category filled with its visible objects, then a tools category. Insert and delete change
 * one entry and return the refreshed quick menu. ShowMenu picks its menu source through a chain of
 * fallbacks.
 */
using System;
using System.Data;


using SmartFramework.Engine;


namespace SmartPlatform
{
    internal static class AccountMenu
    {
        public static ActionResult UserMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Requests without a login get an empty success result, not an error.
            if (User.CheckLogin(RunOption))
            {
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/menu/")))
                {
                    case "wizard":
                        return WizardMenu(User, RunOption, BaseDetail);
                    case "insert":
                        return InsertMenu(User, RunOption, BaseDetail);
                    case "delete":
                        return DeleteMenu(User, RunOption, BaseDetail);
                    default:
                        return new ActionResult(ShowMenu(User, RunOption, "", null, BaseDetail.GetList()));
                }
            }
            else
            {
                return new ActionResult(ResultType.Success);
            }
        }

        public static ActionResult WizardMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (User.CheckLogin(RunOption))
            {
                // The wizard first calls DeleteAll for the user, then saves every entry anew.
                UserMenuHandler.DeleteAll(User, RunOption, User.UserId);
                UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, 0, "Dashboard", User.Title(Titles.Dashboard), "dashboard.png", UltraUrl.Combine(Application.DefaultUserUrl, "/dashboard/"));

                int ProgramId = Code.UserProgram;
                if (User.Program(RunOption) != null)
                {
                    ProgramId = User.Program(RunOption).ProgramId;
                }

                // The control panel entry needs both a ManageApplication action in the program and
                // view access to it for the user.
                ActionItem ActionItem = Application.Actions[ProgramId, "ManageApplication"];
                if (ActionItem != null)
                {
                    if (ProgramAccessHandler.Load(User, RunOption, ActionItem).CanView == true)
                    {
                        UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, 0, "Application", User.Title(Titles.ControlPanel), "ManageApplication.png", "/admin/application/");
                    }
                }
                // Object categories are saved after the two fixed entries and before the Tools
                // category.
                WizardProgram(User, RunOption, BaseDetail);
                WizardTools(User, RunOption, BaseDetail);

                return JavaScript.ShowNotice( LogType.Update, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
            }
            else
            {
                return JavaScript.ShowNotice( LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }

        }

        public static ActionResult InsertMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (User.CheckLogin(RunOption))
            {
                // Target is required; without it, as without a login, the answer is the
                // ErrorInSave notice.
                if ((!BaseDetail.IsNullOrEmpty("Target")))
                {
                    ActionResult Body=new ActionResult(ResultType.Success); 
                    int ProgramId = Code.UserProgram;
                    if (User.Program(RunOption) != null)
                    {
                        ProgramId = User.Program(RunOption).ProgramId;
                    }
                    // An unknown code saves nothing, and its warning is appended after the
                    // refreshed menu.
                    ActionItem ActionItem = Application.Actions[ProgramId, BaseDetail["Target"].ToString()];
                    if (ActionItem != null)
                    {
                        UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, 0, ActionItem.ActAction, ActionItem.ActTitle.ToString(), ActionItem.ActIcon, ActionItem.ActUrl);
                    }
                    else
                    {
                        Body.Append(JavaScript.ShowNotice( LogType.Result, User.Title(Titles.Warning), "Item is not Action"));
                    }
                    return new ActionResult(ShowMenu(User, RunOption, "", null, BaseDetail.GetList())).Append(Body);
                }
                else
                {
                    return JavaScript.ShowNotice( LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
                }
            }
            else
            {
                return JavaScript.ShowNotice( LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }

        }

        public static ActionResult DeleteMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // A missing MenuId gives an error notice. A MenuId that is present but not an integer
            // deletes nothing, yet the menu is still returned.
            if ((!BaseDetail.IsNullOrEmpty("MenuId")))
            {
                if ((!BaseDetail.IsNullOrEmpty("MenuId")) && int.TryParse(BaseDetail["MenuId"].ToString(), out int MenuId))
                {
                    UserMenuHandler.DeleteMenu(User, RunOption, (int)User.UserId, MenuId);
                }
                return new ActionResult(ShowMenu(User, RunOption, "", null, BaseDetail.GetList()));
            }
            else
            {
                return JavaScript.ShowNotice( LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
            }

        }

        private static bool WizardProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (SqlOption SqlDefault = new SqlOption(SqlSource.Platform))
            {
                // Categories come from the current program, or from Code.UserProgram when there is
                // none.
                using (AdvObjectCategories ObjectCategories = ObjectCategoryHandler.Loads(User, RunOption, User.Program(RunOption) != null ? User.Program(RunOption).ProgramId : Code.UserProgram))
                {
                    foreach (AdvObjectCategory Category in ObjectCategories)
                    {
                        WizardProgramGroup(User, RunOption, BaseDetail, Category.ObjectCategoryId, Category.CategoryTitle );
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds one quick-menu category with its objects, or nothing at all when the category has
        /// no matching objects.
        /// </summary>
        private static bool WizardProgramGroup(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectCategoryId,string CategoryTitle)
        {
            using (SqlOption SqlDefault = new SqlOption(SqlSource.Platform))
            {
                AdvData Table;
                // When ParentName is set and differs from the default admin group, only objects
                // the parent has canview=1 for in UserAccesses are listed. Otherwise every object
                // with InputType above 0 that is neither deleted nor hidden is listed. Both lists
                // are ordered by ObjectOrder.
                if (!string.IsNullOrEmpty(User.ParentName) && User.ParentName != Application.DefaultAdminGroup)
                {
                    Table = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlDefault, "Select ObjectName,ObjectImg,ObjectUrl from Objects where (InputType > 0)and(Deleted = 0)and(ObjectHidden=0)and(ObjectCategory=" + ObjectCategoryId.ToString() + ")and(ObjectId in (Select ObjectId From UserAccesses where (UserId=" + User.ParentId + ")and(canview=1))) order by ObjectOrder");

                }
                else
                {
                    Table = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlDefault, "Select ObjectName,ObjectImg,ObjectUrl from Objects where (InputType > 0)and(Deleted = 0)and(ObjectHidden=0)and(ObjectCategory=" + ObjectCategoryId.ToString() + ") order by ObjectOrder");

                }
                using (Table)
                {
                    if (!Table.Empty())
                    {
                        // The category header is saved at the top level (parent 0), and its
                        // ResultId becomes the parent of each object entry. If the header save
                        // does not succeed, the objects are skipped.
                        SqlResult MenuResult = UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, 0, "", CategoryTitle, "", "");
                        if (MenuResult.ResultType == ResultType.Success)
                        {
                            while (Table.Read())
                            {
                                // ObjectName serves as both the entry's code and its title.
                                UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, MenuResult.ResultId, Table["ObjectName"].ToString(), Table["ObjectName"].ToString(), Table["ObjectImg"].ToString(), Table["ObjectUrl"].ToString());
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a Tools category holding every action whose ActType array contains ActionType.Tools
        /// and that the user may view. The actions are taken from all of Application.Actions, with
        /// no program filter.
        /// </summary>
        private static bool WizardTools(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            bool NewCategory = false;
            long CategoryId = -1;
            if (Application.Actions != null && Application.Actions.Count > 0)
            {
                foreach (ActionItem ActionItem in Application.Actions)
                {
                    if (ActionItem.ActType != null && ((Array.IndexOf(ActionItem.ActType, ActionType.Tools) > -1)))
                    {
                        bool CanView = true;
                        // ParentName is lowercased before the comparison here. An empty ParentName
                        // or the admin group skips the access check, and the tool is shown.
                        if (!string.IsNullOrEmpty(User.ParentName) && User.ParentName.ToLower() != Application.DefaultAdminGroup)
                        {
                            CanView = ProgramAccessHandler.Load(User, RunOption, ActionItem).CanView == true;
                        }
                        if (CanView)
                        {
                            // The header is created with the first visible tool, so no empty Tools
                            // category is saved; NewCategory keeps it to one header per run.
                            if (NewCategory == false)
                            {
                                using (JsonArray Category = new JsonArray())
                                {
                                    CategoryId = UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, 0, "", User.Title(Titles.Tools), "tools.png", "").ResultId;
                                }
                                NewCategory = true;
                            }
                            // CategoryId stays -1 until a header has been saved; if the save
                            // returns -1 as its ResultId, the tools are not saved.
                            if (CategoryId != -1)
                            {
                                UserMenuHandler.SaveMenu(User, RunOption, MenuType.Quick, CategoryId, ActionItem.ActAction, ActionItem.ActTitle.ToString(), ActionItem.ActIcon, ActionItem.ActUrl);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Renders the menu type named by MenuType, or Quick when none is given; Quick is also the
        /// fallback passed to Code.ToEnum.
        /// </summary>
        public static FunctionResult ShowMenu(AdvUser User, RunOption RunOption, string ShotCode, AdvDataRow DataRow, JsonList BaseDetail)
        {
            MenuType MenuType = MenuType.Quick;
            if (BaseDetail["MenuType"] != null)
            {
                MenuType = Code.ToEnum<MenuType>(BaseDetail["MenuType"].ToString(),MenuType.Quick);
            }

            ProgramBase Program = User.Program(RunOption);
            if (Program != null)
            {
                ProgramDefault ProgramDefault = Program.Default(User, RunOption);
                if (ProgramDefault != null)
                {
                    string ActCode;
                    // The program default may name an action that draws this menu. Main, Profile
                    // and Application map to their own settings, and every other type, Quick
                    // included, maps to DefaultQuickMenu.
                    switch (MenuType)
                    {
                        case MenuType.Main:
                            ActCode = ProgramDefault.DefaultMainMenu;
                            break;
                        case MenuType.Profile:
                            ActCode = ProgramDefault.DefaultProfileMenu;
                            break;
                        case MenuType.Application:
                            ActCode = ProgramDefault.DefaultApplicationMenu;
                            break;
                        default:
                            ActCode = ProgramDefault.DefaultQuickMenu;
                            break;
                    }
                    // A configured action that exists is executed, and its output is returned as
                    // the menu. A configured code with no matching action yields only an HTML
                    // comment holding the error text and the code. An empty code falls through to
                    // the chain below.
                    if (!string.IsNullOrEmpty(ActCode))
                    {
                        if (Application.Actions.GetAction(Program.ProgramId, ActCode) != null)
                        {
                            return new FunctionResult(Application.Execute(User, RunOption, ActCode.ToString(), new Parameters(BaseDetail)));
                        }
                        else
                        {
                            return new FunctionResult("<!--" + User.Message(Messages.ErrorNotFindMenu) + ActCode.ToString() + "-->");
                        }
                    }
                }
            }


            BaseMenu ResultMenu;
            ResultMenu = UserMenuHandler.Menus(User, RunOption, MenuType);
            // Each fallback runs only when the previous step gave null or no entries: the user's
            // saved menus, then the group class menu, then the program menu, then MenuCompiler's
            // defaults. For example, a Profile menu with no saved entries and no group goes
            // straight to ProgramMenuHandler.Menu.
            if (ResultMenu == null || ResultMenu.Count == 0)
            {
                if (User.GetGroup(RunOption) != null)
                {
                    ResultMenu = ProgramMenuCLassHandler.ClassMenu(User, RunOption, MenuType, User.GetGroup( RunOption).GroupClass);
                }
            }
            if (ResultMenu == null || ResultMenu.Count == 0)
            {

                ResultMenu = ProgramMenuHandler.Menu(User, RunOption, MenuType);

            }
            if (ResultMenu == null || ResultMenu.Count == 0)
            {
                ResultMenu = MenuCompiler.DefaultMenus(User, RunOption, MenuType, BaseDetail);
            }
            // Whichever source supplied the menu, it is parsed with DataRow and BaseDetail before
            // it is compiled.
            ResultMenu = MenuCompiler.Parser(User, RunOption, ResultMenu, DataRow, BaseDetail);
            return new FunctionResult(MenuCompiler.Compile(User, RunOption, ResultMenu, MenuType, DataRow, BaseDetail));
        }
    }
}
