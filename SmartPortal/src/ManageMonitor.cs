/*
 * Registers an admin page that shows request counts per business, and renders that page. Initial
 * registers Draw with the application under BaseUrl. Draw either returns the bare monitor body or
 * wraps it in the admin page frame with a Back link. ShowMonitor first checks the log-visibility
 * option and a replaceable OnShowLogs handler. It then picks one business and builds a page tree:
 * a row of links with one per business, and a panel bound to that business's request counts. The
 * tree is compiled into the result.
 */
using System;

public class ManageMonitor
{
    /// <summary>
    /// URL root shared by registration, by Draw's action parsing and by the per-business links, so
    /// changing it moves all three together.
    /// </summary>
    private static string BaseUrl = "/admin/monitor/";
    /// <summary>
    /// Registers ManageMonitor under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Only the View action is registered, and a logged-in user is required; the last argument
        // is the icon path shown for the entry.
        ActionItem itm = Application.Add("platform.ManageMonitor", "ManageMonitor", Draw, new ActionType[] { ActionType.View }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/monitor.png");
        itm.ActTitle = new AdvObjectPart("language.ManageMonitor");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
    }

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The segment after BaseUrl decides the layout. A value of "business" returns the monitor
        // body alone, without the page frame. Any other value, empty included, goes through the
        // framed page below.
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
        // This check runs before the hook, so when IsShowLogs is false a registered OnShowLogs
        // handler is never reached.
        if (Application.Option.IsShowLogs == false)
        {
            return new ActionResult(User.Message(Messages.NoPermission));
        }

        // A registered handler replaces the whole built-in view and receives the raw parameter
        // list.
        if (Application.OnShowLogs != null)
        {
            return Application.OnShowLogs(User, RunOption, BaseDetail.GetList());
        }

        var Businesses = User.Businesses(RunOption);
        // A null or empty business list skips everything below and yields the BusinessNotFound
        // message.
        if (Businesses != null && Businesses.Count > 0)
        {
            var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            Business Business;
            // Selection order is the business named by the URL segment, else the user's current
            // business, else the first in the list. For example, /admin/monitor/Shop/ looks up key
            // "Shop" even when the user's current business is a different one.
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
                    // Section is data-bound: the Menu link below is a template repeated per
                    // business, with [BusinessId] and [BusinessName] filled from each row.
                    Section.Data = Businesses.ToData(User, RunOption);
                    Section.Class.Append("sp-r");
                    var Menu = Section.Items.Add("[BusinessId]", ComponentType.Link);
                    // Each link leads back into this page with the business name as the action
                    // segment, which the selection above then uses as the lookup key.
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

                    var SummaryRow = PageSummary.Items.Add("Header", ComponentType.Division, HtmlDivisionType.Row);
                    SummaryRow.Items = new AdvObjectItems();
                    SummaryRow.Class.Append("sp-row");


                    var Body = PageTab.Items.Add("BodySection", ComponentType.ResponsiveSection);
                    Body.Items = new AdvObjectItems();
                    // Bound to the chosen business's request counts; the Column/Row template
                    // beneath is repeated per entry, filling [Title] and [value].
                    Body.Data = Business.RequestCount.ToData(User, RunOption);
                    Body.Class.Append("sp-r");

                    var Column = Body.Items.Add("Row", ComponentType.Division, HtmlDivisionType.Row);
                    Column.Class.Append("sp-c-3");
                    Column.Items = new AdvObjectItems();
                    var Row = Column.Items.Add("Row", ComponentType.Division, HtmlDivisionType.Row);
                    Row.Class.Append("sp-row");
                    Row.Items = new AdvObjectItems();
                    var RowTitle = Row.Items.Add("Title", ComponentType.Division, HtmlDivisionType.Row);
                    RowTitle.Class.Append("sp-title");
                    RowTitle.Value = new ActionResult("[Title]");
                    var RowValue = Row.Items.Add("value", ComponentType.Division, HtmlDivisionType.Row);
                    RowValue.Class.Append("sp-value");
                    RowValue.Value = new ActionResult("[value]");

                    return ElementCompiler.Compile(User, RunOption, board, RunOption.DrawOption, new JsonObject());
                }
            };

            // Reached when the selection above yields no business.
            return new ActionResult(User.Message(Messages.HasNotPermission));
        }

        return new ActionResult(User.Message(Messages.BusinessNotFound));
    }
}
