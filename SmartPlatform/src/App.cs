/*
 * Builds the response for a web app request. The action path is resolved and its trailing slash
 * trimmed. A root request sends a logged-in user to their configured start page or the default app
 * page, and sends anyone else to the verify or start pages. The app then runs at the resulting
 * URI. For compile or run passes with themes enabled, the output is wrapped either in the selected
 * theme or in a plain division layout before it is returned.
 */
using System;

public static class App
{

    #region Start App

    public static ActionResult ShowWebApp(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (ActionResult Result = new ActionResult(ResultType.Successful))
        {
            string CurrentUri = RunOption.Page.Path(RunOption);
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultWebAppUrl.ToLower());
            // Trimming one trailing slash makes "/" become "" and "orders/" become "orders", so a
            // bare slash counts as a root request below.
            if (ActionType.EndsWith("/"))
                ActionType = ActionType.Substring(0, ActionType.Length - 1);
            if (string.IsNullOrEmpty(ActionType) || string.Equals(ActionType, "/", StringComparison.OrdinalIgnoreCase))
            {
                // A logged-in user is redirected at once when a start page is set. A user who
                // passes CheckUser but not CheckLogin is routed to "/user/verify/", and everyone
                // else is routed to "/start/".
                if (User.CheckLogin(RunOption))
                {
                    BaseStart Start = User.GetStart(RunOption);
                    if (Start != null && !string.IsNullOrEmpty(Start.StartAppProgramPage))
                        return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, Messages.PleaseWait, Start.StartAppProgramPage, BaseDetail);
                    Result.Append(UserHandler.DefaultAppPage(User, RunOption, BaseDetail));
                }
                else if (User.CheckUser())
                    CurrentUri = UltraUrl.Combine(Application.DefaultWebAppUrl, "/user/verify/");
                else
                    CurrentUri = UltraUrl.Combine(Application.DefaultWebAppUrl, "/start/");
            }
            // Result is empty unless the default app page was appended, so the app normally runs
            // here at CurrentUri. The post-increment passes the current DeepLevel and leaves
            // RunOption one level deeper.
            if (Result.Length == 0)
                Result.Append(Application.RunApp(User, RunOption, CurrentUri, RunOption.DeepLevel++, BaseDetail));
            if ((RunOption.ActType == ActType.Compile || RunOption.ActType == ActType.Run) && RunOption.ThemesType != ThemesType.None && RunOption.Page.ShowThemes)
            {
                string AppTheme = RunOption.Themes;
                // An object's own theme overrides the run option theme.
                if (RunOption.Object != null && !string.IsNullOrEmpty(RunOption.Object.ObjectTheme))
                    AppTheme = RunOption.Object.ObjectTheme;
                if (!string.IsNullOrEmpty(AppTheme))
                    return ThemesCompiler.Themes(User, RunOption, BaseDetail.GetList(), AppTheme, Result, "");
                // With no theme name, the output is placed in the body of a "divMobile" container
                // under a centred header that holds an empty title label, and the whole is
                // compiled to HTML.
                using (AdvObjectItem Division = new AdvObjectItem("divMobile", ComponentType.Division, HtmlDivisionType.NoContainer))
                {
                    Division.Items = new AdvObjectItems();
                    AdvObjectItem Header = Division.Items.Add("Header", ComponentType.Division);
                    Header.Items = new AdvObjectItems();
                    Header.Class.Append("sp-center");
                    Header.Items.Add("Title", ComponentType.Label).Value = new ActionResult("");
                    Division.Items.Add("Body", ComponentType.Division).Value = Result;
                    return UltraPage.ShowHtml(User, RunOption, User.Title(Titles.Monitor),
                        ElementCompiler.Compile(User, RunOption, Division, RunOption.DrawOption, null, BaseDetail.GetList()));
                }
            }
            return Result;
        }
    }

    #endregion
}
