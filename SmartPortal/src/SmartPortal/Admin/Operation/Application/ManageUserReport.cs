/*
 * Builds the admin report of user activity from the logs.UserLogsInfo table. Initial registers
 * Draw as the handler for /admin/user/report/. Draw sends "show" to Show and "summary" to Summary;
 * for the bare URL it builds a two-pane page whose preview pane embeds Summary's grid. Summary
 * groups the non-deleted log rows per user and gives each row a button that opens Show, which
 * lists one user's rows newest first. Both grids are compiled with the caller's draw option and
 * the request parameters.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Configuration;
using SmartPortal.Model;
using Microsoft.AspNetCore.Http;
using System.Web;
using Microsoft.AspNetCore.Http.Features;

namespace SmartPortal.Admin.Operation.Application
{
    using Application = global::Application;
    internal static class ManageUserReport
    {
        /// <summary>
        /// Root URL for three things: the registration, Draw's sub-path lookup, and the sub-page
        /// links built in Summary and Show. The landing page's ShowPage call and its Back link
        /// spell their paths out as literals instead, so they do not follow a change here.
        /// </summary>
        private static string BaseUrl = "/admin/user/report/";
        /// <summary>
        /// Registers ManageUserReport under its URL; its Draw routes the sub-pages.
        /// </summary>
        public static void Initial()
        {
            // Registered with SecurityType.Login, the admin theme and the View and Report action
            // types; Draw handles every path under BaseUrl.
            ActionItem itm = Application.Add("platform.ManageUserReport", "ManageUserReport", Draw, new ActionType[] { ActionType.View, ActionType.Report }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/report.png");
            itm.ActTitle = new AdvObjectPart("language.ManageUserReport");
            itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
            itm.ActionCategory = ActionCategory.USER;
        }
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // GetActionType's result picks the page. "show" and "summary" go to their methods, an
            // empty result breaks out to the landing page built below, and any other value gets
            // the InvalidAction message.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "show":
                    return Show(User, RunOption, BaseDetail);

                case "summary":
                    return Summary(User, RunOption, BaseDetail);

                case "":
                    break;

                default:
                    return new ActionResult(User.Message(Messages.InvalidAction));
            }
            // The landing page is a launch list holding one vertical division. Its left page tab
            // has empty Action and Layout tabs; its right division holds the Preview item that
            // carries the summary grid.
            using (AdvObjectItem advPageLink = new AdvObjectItem("Toggle", SystemElementType.LaunchList))
            {
                advPageLink.Items = new AdvObjectItems();
                AdvObjectItem advToggle = advPageLink.Items.Add("LeftToggle", ComponentType.UltraDivision, HtmlDivisionType.Vertical);
                advToggle.Items = new AdvObjectItems();
                advToggle.Class.Append("sp-c-12 sp-panel sp-bg-white");
                AdvObjectItem advLeftTab = advToggle.Items.Add("LeftTab", ComponentType.PageTab);
                advLeftTab.Items = new AdvObjectItems();

                AdvObjectItem advActionTab = advLeftTab.Items.Add("ActionTab", ComponentType.Tab);
                advActionTab.Title = new AdvObjectPart(User.Title(Titles.Action));
                advActionTab.Items = new AdvObjectItems();

                AdvObjectItem advLayoutTab = advLeftTab.Items.Add("LayoutTab", ComponentType.Tab);
                advLayoutTab.Title = new AdvObjectPart(User.Title(Titles.Layout));
                advLayoutTab.Items = new AdvObjectItems();

                AdvObjectItem advRightTab = advToggle.Items.AddByDivision("RightTab", ComponentType.UltraDivision, "sp-c-12 sp-panel sp-bg-white");
                advRightTab.Items = new AdvObjectItems();
                advRightTab.Class.Append("sp-hp-12");
                AdvObjectItem advPreview = advRightTab.Items.Add("Preview", ComponentType.UltraDivision);
                // Summary runs here as well as on its own route, so the preview shows the same
                // grid. When the log has no rows, the preview holds the "Log is empty" note
                // instead.
                advPreview.Value = Summary(User, RunOption, BaseDetail);

                using (DrawOption drawOption = new DrawOption(DrawType.HTRAuto))
                {
                    using (AdvObjectItem advPage = new AdvObjectItem("PageLinks", ComponentType.Document))
                    {

                        advPage.Items = new AdvObjectItems();
                        // Back leads to the general report page at /admin/report/, not to this
                        // report's own root.
                        AdvObjectItem Back = advPage.Items.Add("Back", ComponentType.Link, HtmlButtonType.Url);
                        Back.Action = User.CreateUrl(RunOption, "/admin/report/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // ShowPage gets the compiled launch list as its body and the link document
                        // as its page links; the using blocks dispose the items only after this
                        // result is built.
                        return UltraPage.ShowPage(User, RunOption, "/admin/user/report/", User.Title(Titles.Report), ElementCompiler.Compile(User, RunOption, advPageLink, drawOption, BaseDetail.GetList()), "report.png", "", "", "", advPage, BaseDetail);
                    }
                }

            }
        }

        /// <summary>
        /// The user log summed per user: entries and the last one, with a link to the user's own.
        /// </summary>
        public static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The SqlOption, the grid and its data set are all scoped to this call; Grid.Data is
            // itself a using resource, so it is disposed after the grid is compiled.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            using (Grid.Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select UserId,UserName,FirstName,LastName,Count(*) as LogCount,Max(LogDate) as LastDate from logs.UserLogsInfo where (Deleted=0) Group by UserId,UserName,FirstName,LastName Order by LogCount desc"))
            {
                // With no rows the method returns an error note instead of an empty grid, and
                // Draw's preview then shows that note.
                if (Grid.Data.Empty())
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "Log is empty", "", "", "");
                Grid.Items = new AdvObjectItems();
                AdvObjectItem Item = Grid.Items.Add("UserName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.User_Name));
                Item = Grid.Items.Add("LastName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Last_Name));
                Item = Grid.Items.Add("LogCount", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.LogCount));
                Item = Grid.Items.Add("LastDate", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                Item = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.Button);
                Item.Title = new AdvObjectPart(User.Title(Titles.Detail));
                // The [UserId] token matches the UserId column selected above, so each row's
                // Detail button targets the show page for that row's user.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/show/?UserId=[UserId]");
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList());
            }
        }

        /// <summary>
        /// One user's activity (UserId): his log entries, newest first.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // A missing or non-numeric UserId leaves TryParse's output at 0, and the query then
            // filters on UserId 0 instead of failing.
            long.TryParse(BaseDetail.Get("UserId"), out long UserId);
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "logs.UserLogsInfo"))
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                // Filters go into AdvSql as field/value pairs: the id as an integer and the
                // Deleted flag through FieldType.NotDelete. UserLogId descending puts the newest
                // entry first.
                Sql.Append("UserId", UserId, FieldType.Integer);
                Sql.Append("Deleted", false, FieldType.NotDelete);
                Sql.OrderBy = "UserLogId desc";
                // Unlike Summary, there is no empty check here: whatever rows come back are
                // compiled, with no note added.
                Grid.Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
                Grid.Items = new AdvObjectItems();
                AdvObjectItem Item = Grid.Items.Add("LogTypeName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Type));
                Item = Grid.Items.Add("ProgramName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Program));
                Item = Grid.Items.Add("LogDate", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Date));
                Item = Grid.Items.Add("LogNote", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles.Text));
                // The Back button returns to BaseUrl, where Draw's landing page shows the summary
                // again.
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    Links.Items = new AdvObjectItems();
                    Item = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Item.Action = User.CreateUrl(RunOption, BaseUrl);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Report), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "report.png", "", "", Links, BaseDetail);
                }
            }
        }
    }
}
