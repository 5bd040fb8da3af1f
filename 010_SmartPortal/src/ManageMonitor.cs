using System;

public class ManageMonitor
{
    private static string BaseUrl = "/admin/monitor/";
    /// <summary>
    /// Registers ManageMonitor under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        ActionItem itm = Application.Add("platform.ManageMonitor", "ManageMonitor", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/monitor.png");
        itm.ActTitle = new AdvObjectPart("language.ManageMonitor");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
    }

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        if (ActionType == "business")
        {
            return ShowMonitor(User, RunOption, BaseDetail);
        }

        using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Navigation))
        {
            PageLinks.Items = new AdvObjectItems();
            var urlitem = PageLinks.Items.Add("Back", ComponentType.Button);
            urlitem.Action = User.CreateUrl(RunOption, "/admin/application/");
            urlitem.Title = new AdvObjectPart(User.Title(Titles.Back));
            urlitem.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Monitor), ShowMonitor(User, RunOption, BaseDetail), "ManageMonitor", "", "", PageLinks, BaseDetail);
        }
    }
    public static ActionResult ShowMonitor(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (Application.Option.IsShowLogs == false)
        {
            return new ActionResult(User.Message(Messages.NoPermission));
        }

        if (Application.OnShowLogs != null)
        {
            return Application.OnShowLogs(User, RunOption, BaseDetail.GetList());
        }

        var Businesses = User.Businesses(RunOption);
        if (Businesses != null && Businesses.Count > 0)
        {
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            Business Business;
            if (!string.IsNullOrEmpty(ActionType))
            {
                Business = Businesses[ActionType];
            }
            else if (User.Business(RunOption) != null)
            {
                Business = User.Business(RunOption);
            }
            else
            {
                Business = Businesses.GetIndex(0);
            }

            if (Business != null)
            {
                using (var board = new AdvObjectItem("Page", ComponentType.Page))
                {
                    board.Items = new AdvObjectItems();
                    var PageTab = board.Items.Add("PageTab", ComponentType.ResponsivePanel, HtmlCardType.Default);
                    PageTab.Items = new AdvObjectItems();
                    PageTab.Class.Append("sp-c-12");
                    var Section = PageTab.Items.Add("Section", ComponentType.ResponsiveSection);
                    Section.Items = new AdvObjectItems();
                    Section.Data = Businesses.ToData(User, RunOption);
                    Section.Class.Append("sp-r");
                    var Menu = Section.Items.Add("[BusinessId]", ComponentType.Link);
                    Menu.Action = User.CreateUrl(RunOption, BaseUrl, "/[BusinessName]/");
                    Menu.Value = new ActionResult("[BusinessName]");
                    Menu.Class.Append("sp-c-2");

                    var PageSummary = board.Items.Add("PageSummary", ComponentType.ResponsivePanel, HtmlCardType.Default);
                    PageSummary.Items = new AdvObjectItems();
                    PageSummary.Class.Append("sp-c-12");
                    var head = PageSummary.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Row);
                    head.Items = new AdvObjectItems();
                    head.Value = new ActionResult(User.Title(Titles.Summary));
                    head.Class.Append("sp-header");

                    var head1 = PageSummary.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Row);
                    head1.Items = new AdvObjectItems();
                    head1.Class.Append("sp-row");


                    var bdy = PageTab.Items.Add("BodySection", ComponentType.ResponsiveSection);
                    bdy.Items = new AdvObjectItems();
                    bdy.Data = Business.RequestCount.ToData(User, RunOption);
                    bdy.Class.Append("sp-r");

                    var fcl = bdy.Items.Add("Row", ComponentType.Division, HtmlDivisionType.Row);
                    fcl.Class.Append("sp-c-3");
                    fcl.Items = new AdvObjectItems();
                    var r1 = fcl.Items.Add("Row", ComponentType.Division, HtmlDivisionType.Row);
                    r1.Class.Append("sp-row");
                    r1.Items = new AdvObjectItems();
                    var t1 = r1.Items.Add("Title", ComponentType.Division, HtmlDivisionType.Row);
                    t1.Class.Append("sp-title");
                    t1.Value = new ActionResult("[Title]");
                    var v1 = r1.Items.Add("value", ComponentType.Division, HtmlDivisionType.Row);
                    v1.Class.Append("sp-value");
                    v1.Value = new ActionResult("[value]");

                    return ElementCompiler.Compile(User, RunOption, board, RunOption.DrawOption, new JsonObject());
                }
            };

            return new ActionResult(User.Message(Messages.HasNotPermission));
        }

        return new ActionResult(User.Message(Messages.BusinessNotFound));
    }
}
