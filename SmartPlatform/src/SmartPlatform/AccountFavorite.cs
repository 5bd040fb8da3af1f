/*
 * Keeps the user's favourite actions. Insert saves the action named by Target as a favourite menu,
 * and delete marks one saved favourite as deleted; both then answer with the list re-rendered by
 * ShowFavorite. Other requests get the list alone when they are not plain page requests, or a full
 * page with a back toolbar otherwise. ShowFavorite fills the theme's Favorite.htm template with
 * the favourite menus loaded for the user.
 */
using System;



namespace SmartPlatform
{
    internal static class AccountFavorite
    {
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Type = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(Application.DefaultUserUrl, "/favorite/"));
            switch (Type)
            {
                case "insert":
                    return InsertFavorite(User, RunOption, BaseDetail);
                case "delete":
                    return DeleteFavorite(User, RunOption, BaseDetail);
                default:
                    // Any act type other than None gets only the list fragment; a plain page
                    // request gets the page shell below.
                    if (RunOption.ActType != ActType.None)
                    {
                        RunOption.ThemesType = ThemesType.NoneThemes;
                        return ShowFavorite(User, RunOption, BaseDetail);
                    }
                    else
                    {
                        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
                        {

                            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                            {
                                PageLinks.Items = new AdvObjectItems();
                                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                                Back.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                                RunOption.ThemesType = ThemesType.AdminThemes;
                                // Page has no items, so the compiled body is an empty division,
                                // framed by ShowPage with a Back toolbar that links to the profile
                                // address.
                                ActionResult Body = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                                return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/Favorite/"), User.Title(Titles.Blog), Body, "Favorite", "", "", "", PageLinks, BaseDetail);
                            }
                        }
                    }
            }
        }

        public static ActionResult ShowFavorite(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The list is a fragment with no themes, after an insert or a delete as well.
            RunOption.ThemesType = ThemesType.NoneThemes;

            ActionMessage Control;
            // Without the template the result is a bare success, so insert and delete then return
            // only their notices.
            if (Application.Files.Exists(User, RunOption, User.Themes(RunOption,RunOption.ThemesType) + "Pages/Favorite.htm"))
            {
                ActionCache Caching = ActionCache.Full_Memory;
                using (ActionResult Result = Application.Files.OpenFile(User, RunOption, User.Themes(RunOption, RunOption.ThemesType) + "/Pages/Favorite.htm", Caching, out Control))
                {
                    // The user's favourite menus, as InsertFavorite saves them.
                    using (AdvData Menus = UserMenuHandler.LoadMenu(User, RunOption, User.Program(RunOption).ProgramId, User.ParentId, User.UserId, User.PlatformType, MenuType.Favorite))
                    {
                        using (Ultra Compiler = new Ultra(Result.ToString(), null))
                        {
                            return Compiler.Compile(User, RunOption, Menus, null, BaseDetail.GetList());
                        }
                    }
                }
            }
            else
            {
                return new ActionResult(ResultType.Success);
            }
        }

        public static ActionResult InsertFavorite(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // Code.UserProgram is the program id used when the user has no current program.
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
            {
                ProgramId = User.Program(RunOption).ProgramId;
            }
            ActionResult Body = new ActionResult(ResultType.Success);
            string ActCode = BaseDetail["Target"].ToString();
            // The Target code is looked up among the actions of that program. A code not found
            // there saves nothing and produces a warning notice.
            ActionItem ActionItem = Application.Actions[ProgramId, ActCode];
            if (ActionItem != null)
            {
                // Saved at the top level (parent 0) with the action's code, title, icon and
                // address.
                UserMenuHandler.SaveMenu(User, RunOption, MenuType.Favorite, 0, ActionItem.ActAction, ActionItem.ActTitle.ToString(), ActionItem.ActIcon, ActionItem.ActUrl);
            }
            else
            {
                Body = JavaScript.ShowNotice(LogType.Result, User.Title(Titles.Warning), "Item is not Action");
            }
            // The notice, if any, is appended after the refreshed list.
            return ShowFavorite(User, RunOption, BaseDetail).Append(Body);
        }
        public static ActionResult DeleteFavorite(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The id is read from UserMenuId, the key the list's delete link sends.
            if (!BaseDetail.IsNullOrEmpty("UserMenuId"))
            {
                if (long.TryParse(Convert.ToString(BaseDetail["UserMenuId"]), out long UserMenuId))
                {
                    using (SqlOption SqlDefault = new SqlOption(SqlSource.Platform))
                    {
                        // The row is only marked Deleted. The filter on the current user's id
                        // means a menu id that belongs to another user matches no row, and top(1)
                        // limits the change to one row.
                        User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlDefault, "Update top(1) UserMenus set Deleted = 1 where (userId=" + User.UserId + ")and(UserMenuId=" + UserMenuId + ")");
                    }
                }
            }
            // A missing or non-numeric id skips the update, but the list is still returned.
            return ShowFavorite(User, RunOption, BaseDetail);
        }
    }
}
