/*
 * Builds the application-tools admin page. The page has a note layout with a title label and two
 * link icons: one to the media manager and one to the report page, both under
 * Application.DefaultAdminUrl. A separate toolbar holds a Back button to /admin/Application/. The
 * page tree is compiled by ElementCompiler.Compile and passed with the toolbar to
 * UltraPage.ShowPage, and Draw returns that result.
 */
using System;
using System.Runtime;
using System.Web;

static class ApplicationTools
{
    /// <summary>
    /// This is the page address given to ShowPage as the current URL. It is not used to build any
    /// button link in this class.
    /// </summary>
    private static string BaseUrl = "/admin/application/tools/";
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var Header = UltraPage.PageHeader(User, RunOption, BaseDetail);

        using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {

            Page.Items = new AdvObjectItems();

            AdvObjectItem Layout1 = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
            Layout1.Items = new AdvObjectItems();
            AdvObjectItem Title1 = Layout1.Items.Add("Title", ComponentType.Label);
            Title1.Title = new AdvObjectPart(User.Title(Titles.Action));
            Title1.Value = new ActionResult("Application Control");

            AdvObjectItem Layout1Buttons = Layout1.Items.Add("Buttons", ComponentType.Buttons);
            Layout1Buttons.Items = new AdvObjectItems();


            AdvObjectItem Button = Layout1Buttons.Items.Add("Media", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl,"/Media/");
            Button.Title = new AdvObjectPart(User.Title(Titles.ManageMedia));
            Button.Image = new AdvObjectImage("Media.png");

            Button = Layout1Buttons.Items.Add("Insert", SystemElementType.LinkIcon);
            Button.Action = User.CreateUrl(RunOption, Application.DefaultAdminUrl,"/report/");
            Button.Title = new AdvObjectPart(User.Title(Titles.Report));
            Button.Image = new AdvObjectImage("Report.png");


            AdvObjectItem Layout1Toolbar;
            // ShowPage is called inside both using blocks, so Page and the toolbar still exist
            // when they are compiled and rendered. They are disposed only after the result has
            // been produced.
            using(Layout1Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                Layout1Toolbar.Items = new AdvObjectItems();

                Button = Layout1Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Button.Action = User.CreateUrl(RunOption, "/admin/Application/");
                Button.Title = new AdvObjectPart(User.Title(Titles.Back));
                Button.Image = new AdvObjectImage("Back.png");


                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Application),
                           ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption , BaseDetail), "Program", "", "", Layout1Toolbar, BaseDetail);
            }
        }

    }

}
