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
        private static string BaseUrl = "/admin/user/report/";
        /// <summary>
        /// Registers ManageUserReport under its URL; its Draw routes the sub-pages.
        /// </summary>
        public static void Initial()
        {
            ActionItem itm = Application.Add("platform.ManageUserReport", "ManageUserReport", Draw, new ActionType[] { ActionType.View, ActionType.Report }, SecurityType.Login, ThemesType.Admin, BaseUrl, "/object/report.png");
            itm.ActTitle = new AdvObjectPart("language.ManageUserReport");
            itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
            itm.ActionCategory = ActionCategory.USER;
        }
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "show":
                    return new ActionResult("Show");

                case "summary":
                    return Summary(User, RunOption, BaseDetail);

                case "":
                    break;

                default:
                    return new ActionResult(User.Message(Messages.InvalidAction));
            }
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
                advPreview.Value = Summary(User, RunOption, BaseDetail);

                using (DrawOption drawOption = new DrawOption(DrawType.HTRAuto))
                {
                    using (AdvObjectItem advPage = new AdvObjectItem("PageLinks", ComponentType.Document))
                    {

                        advPage.Items = new AdvObjectItems();
                        AdvObjectItem Back = advPage.Items.Add("Back", ComponentType.Link, HtmlButtonType.Url);
                        Back.Action = User.CreateUrl(RunOption, "/admin/report/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, "/admin/user/report/", User.Title(Titles.Report), ElementCompiler.Compile(User, RunOption, advPageLink, drawOption, BaseDetail.GetList()), "report.png", "", "", "", advPage, BaseDetail);
                    }
                }

            }
        }

        public static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            return new ActionResult(ResultType.Successful);
        }
    }
}
