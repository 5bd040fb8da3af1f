/*
 * Builds the version page. A division holds two panels: one shows the platform version and
 * long-form date, the other the application version. The page is compiled and shown through
 * UltraPage.ShowHtml under the Version title.
 */
using System;
using System.Linq;

internal static class PlatformBase
{
    internal static ActionResult ShowVersion(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Both panels use the item name "Panel", and each wraps a "Page" of labels whose titles
        // are fixed text rather than language titles.
        using (AdvObjectItem Container = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            Container.Items = new AdvObjectItems();
            Container.Class.Append("sp-page");

            AdvObjectItem PlatformPanel = Container.Items.Add("Panel", SystemElementType.Panel);
            PlatformPanel.Items = new AdvObjectItems();
            PlatformPanel.Title = new AdvObjectPart(User.Title(Titles.Platform));
            AdvObjectItem PlatformPage = PlatformPanel.Items.Add("Page", ComponentType.Page);
            PlatformPage.Items = new AdvObjectItems();
            AdvObjectItem PlatformVersion = PlatformPage.Items.Add("Version", ComponentType.Label);
            PlatformVersion.Title = new AdvObjectPart("Version");
            PlatformVersion.Value = new ActionResult(Platform.PlatformVersion);
            AdvObjectItem PlatformDate = PlatformPage.Items.Add("Date", ComponentType.Label);
            PlatformDate.Title = new AdvObjectPart("Date");
            // ToLongDateString formats the date with the current culture's long date pattern.
            PlatformDate.Value = new ActionResult(Platform.PlatformDate.ToLongDateString());

            AdvObjectItem AppPanel = Container.Items.Add("Panel", SystemElementType.Panel);
            AppPanel.Items = new AdvObjectItems();
            AppPanel.Title = new AdvObjectPart(User.Title(Titles.Application));
            AdvObjectItem AppPage = AppPanel.Items.Add("Page", ComponentType.Page);
            AppPage.Items = new AdvObjectItems();
            AdvObjectItem AppVersion = AppPage.Items.Add("Version", ComponentType.Label);
            AppVersion.Title = new AdvObjectPart("Version");
            AppVersion.Value = new ActionResult(Application.ApplicationVersion);

            // The compiled markup is passed as the page body, with the localized Version title.
            return UltraPage.ShowHtml(User, RunOption, User.Title(Titles.Version), ElementCompiler.Compile(User, RunOption, Container, RunOption.DrawOption, BaseDetail.GetList()));
        }
    }
}
