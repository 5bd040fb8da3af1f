/*
 * Handles the user program area: a signed-in user either names a program in the URL to make it
 * active, or is shown the list of visible app programs. The reserved platform action switches to
 * program 0, then continues to a redirect through Application.RunApp or to the default app page. A
 * named program is switched to and then checked with CheckLogin before continuing. The list is
 * rendered through a configured start page or a built-in menu whose lister is bound to the program
 * rows. Admins also get an extra Platform row in that list.
 */
#region Using directives
using System;
#endregion

internal static class AppProgram
{
    /// <summary>
    /// Computed once, on first use, and passed to Code.GetActionType as the base of the action
    /// path; the header URLs below spell their paths out separately.
    /// </summary>
    private static string BaseUrl = Application.DefaultWebAppUrl + "/user/program/";

    /// <summary>
    /// Every branch returns a result. A program name that matches nothing is not an error; it falls
    /// through to the program list.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ---------------------------------------------
        // Start
        // ---------------------------------------------
        if (User.UserId <= 0)
        {
            // A UserId of zero or less means nobody is signed in, so the user is sent to the web
            // app root with an authentication message.
            return UltraPage.ShowRedirect(User, RunOption, Titles.Login, Messages.AuthenticationRequired, Application.DefaultWebAppUrl, BaseDetail);
        }

        // ---------------------------------------------
        // Option
        // ---------------------------------------------
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl).ToLower();

        // ---------------------------------------------
        // Object List
        // ---------------------------------------------
        if (!string.IsNullOrEmpty(ActionType))
        {
            // platform is checked before the program lookup, so a program whose name lowercases to
            // platform is never reached by name.
            if (ActionType == "platform")
            {
                ActionMessage SetProgramMessage;
                // Program id 0 is passed here, the same id the admin Platform row below carries.
                if (User.SetProgram(RunOption, User.UserId, User.ParentId, 0, out SetProgramMessage))
                {
                    if (!BaseDetail.IsNullOrEmpty("redirect"))
                    {
                        // DeepLevel++ is a post-increment applied while the arguments are
                        // evaluated. With a level of 2, RunApp receives 2 as its argument, while
                        // RunOption.DeepLevel already reads 3 when the call starts.
                        return Application.RunApp(User, RunOption, BaseDetail["redirect"].ToString(), RunOption.DeepLevel++, BaseDetail);
                    }
                    else
                    {
                        return UserHandler.DefaultAppPage(User, RunOption, BaseDetail);
                    }
                }
                else
                {
                    // A failed switch reports only the Note of the out message in an error note.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Message(Messages.Application), SetProgramMessage.Note.ToString(), "", "", "");
                }
            }
            else
            {
                // Looks the lowercased action type up among the user's programs; a null result
                // falls through to the list.
                ProgramBase Program = User.Programs(RunOption)[ActionType];
                if (Program != null)
                {
                    ActionMessage SetProgramMessage;
                    if (User.SetProgram(RunOption, User.UserId, User.ParentId, Program.ProgramId, out SetProgramMessage))
                    {
                        // Login is checked again after the program switch and before any redirect.
                        // A failed check sends the user to /user/verify/ under the web app URL,
                        // passing BaseDetail along.
                        if (!User.CheckLogin(RunOption))
                        {
                            string LoginUrl = UltraUrl.Combine(Application.DefaultWebAppUrl, "/user/verify/");
                            return UltraPage.ShowRedirect(User, RunOption, Titles.Login, Messages.AuthenticationRequired, LoginUrl, BaseDetail);
                        }
                        if (!BaseDetail.IsNullOrEmpty("redirect"))
                        {
                            // This redirect goes through Application.Run and leaves DeepLevel
                            // unchanged.
                            return Application.Run(User, RunOption, BaseDetail["redirect"].ToString(), BaseDetail);
                        }
                        return UserHandler.DefaultAppPage(User, RunOption, BaseDetail);
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Message(Messages.Application), SetProgramMessage.Note.ToString(), "", "", "");
                    }
                }
            }
        }

        // ---------------------------------------------
        // Program List
        // ---------------------------------------------
        if (User.Programs(RunOption) == null)
        {
            // A null program list is logged as an application error and returns an error result
            // instead of a page.
            Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, "", Application.Title(Titles.Program), Application.Message(Messages.ApplicationProblem));
            return new ActionResult(ResultType.Error, User.Message(Messages.ApplicationProblem));
        }

        // Only programs matching ProgramChoice.App and ProgramVisible.Visible become rows; Rows is
        // disposed only after the page below has been compiled.
        using (AdvData Rows = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.App, ProgramVisible.Visible))
        {
            // ---------------------------------------------
            // Platform
            // ---------------------------------------------
            if (User.IsAdminGroup)
            {
                // Admins get a Platform row with ProgramId 0. Its link ends in /Platform/, which
                // becomes platform after the ToLower above when that segment comes back as the
                // action type.
                AdvDataRow Row = new AdvDataRow();

                Row.Add("ProgramId", 0);
                Row.Add("ProgramName", "Platform");
                Row.Add("ProgramTitle", User.Title(Titles.Platform));
                Row.Add("ProgramIcon", User.GetIcon(RunOption, "/object/Platform.png"));
                Row.Add("ProgramSchema", "Default");

                Rows.Table.Add(Row);
            }

            // ---------------------------------------------
            // Start Action
            // ---------------------------------------------
            string StartAction = "";
            BaseStart Start = User.GetStart(RunOption);
            // The configured start page replaces the built-in menu only when
            // Application.CheckObject accepts it.
            if (Start != null && Application.CheckObject(User, RunOption, Start.StartAppProgramPage))
            {
                StartAction = Start.StartAppProgramPage;
            }

            // ---------------------------------------------
            // Check Action
            // ---------------------------------------------
            if (!string.IsNullOrEmpty(StartAction))
            {
                // The start page is compiled with Rows as data, so it sees the Platform row too. A
                // non-success result shows an error note and does not fall back to the menu.
                using (ActionResult Result = Application.OpenObject(User, RunOption, StartAction, false, BaseDetail.GetList()))
                {
                    if (Result.ResultType == ResultType.Success)
                    {
                        RunOption.Page.Header.SetTitle(User.Title(Titles.Program));
                        RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/Program/";
                        using (SmartPlatform.Ultra Object = new SmartPlatform.Ultra(Result.ToString()))
                        {
                            return Object.Compile(User, RunOption, Rows, null, BaseDetail.GetList());
                        }
                    }
                    else
                    {
                        return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Program, Messages.ApplicationProblem, Suggestions.ApplicationProblem, "", "");
                    }
                }
            }

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Box))
            {
                Page.Items = new AdvObjectItems();
                // Both classes depend on the right-to-left check, so other languages get no page
                // class here.
                if (User.Language.IsRightToLeft) Page.Class.Append("sp-r sp-rtl");

                // ---------------------------------------------
                // Banner
                // ---------------------------------------------
                AdvObjectItem Banner = Page.Items.Add("Banner", ComponentType.Box, HtmlBannerType.Header);
                Banner.Items = new AdvObjectItems();
                // The banner takes SM 12 and its profile and clock take 6 each.
                Banner.AddAttribute(ItemAttribute.SM, "12");
                Banner.AddAttribute(ItemAttribute.Class, "sp-py-12 sp-bg-context");

                AdvObjectItem BannerProfile = Banner.Items.Add("Profile", SystemElementType.User);
                BannerProfile.AddAttribute(ItemAttribute.SM, "6");

                AdvObjectItem BannerClock = Banner.Items.Add("Clock", ComponentType.Clock);
                BannerClock.AddAttribute(ItemAttribute.SM, "6");

                // ---------------------------------------------
                // Footer
                // ---------------------------------------------
                AdvObjectItem Footer = Page.Items.Add("Footer", ComponentType.Box);
                Footer.Items = new AdvObjectItems();
                Footer.AddAttribute(ItemAttribute.SM, "12");
                Footer.AddAttribute(ItemAttribute.Class, "sp-px-12 sp-auto");

                // ---------------------------------------------
                // Selector
                // ---------------------------------------------
                AdvObjectItem Selector = Footer.Items.Add("Selector", ComponentType.Lister);
                Selector.Items = new AdvObjectItems();
                Selector.Class.Append("sp-smart-menu");
                // The bracketed tokens in the template below name Rows columns. For example, a row
                // with ProgramName sales links to /user/program/sales/ under the web app URL, and
                // ProgramIcon is used directly as the image.
                Selector.Data = Rows;

                AdvObjectItem Item = Selector.Items.Add("Item", ComponentType.Box);
                Item.Items = new AdvObjectItems();
                Item.Class.Append("sp-smart-menu-item");
                Item.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                Item.AddAttribute(ItemAttribute.Container, HtmlDivisionType.DIV.ToString());

                AdvObjectItem Label = Item.Items.AddByDivision("Icon", ComponentType.Picture, "sp-smart-menu-detail");
                Label.Image = new AdvObjectImage("[ProgramIcon]");
                Label.Title = new AdvObjectPart("[ProgramTitle]");
                Label.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                Label.AddAttribute(ItemAttribute.Type, Ultra_Type.Picture.ToString());
                Label.Class.Append("sp-icon-xlarge");

                AdvObjectItem Label2 = Item.Items.AddByDivision("Label", ComponentType.Label, "sp-smart-menu-detail");
                Label2.Title = new AdvObjectPart("[ProgramTitle]");
                Label2.Value = new ActionResult("[ProgramTitle]");
                Label2.Action = new ActionResult(Application.DefaultWebAppUrl + "/user/program/[ProgramName]/");
                Label2.AddAttribute(ItemAttribute.Type, Ultra_Type.Picture.ToString());

                RunOption.Page.Header.SetTitle(User.Title(Titles.Program));
                RunOption.Page.Header.Url = Application.DefaultWebAppUrl + "/user/program/";

                // Export is set just before compiling, so the menu is drawn with that theme type
                // whatever was set earlier.
                RunOption.ThemesType = ThemesType.Export;

                // Compilation runs inside both using blocks, so Rows and the item tree are still
                // undisposed while the menu is built.
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    } 
}
