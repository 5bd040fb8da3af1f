/*
 * Renders a report page as HTML in two steps. Draw builds the body for one page: a header, a
 * literal "[Page_Content]" placeholder and a footer. DrawHtml wraps a given body in a full
 * document with head, stylesheets and the platform script. The header and footer come from
 * report-defined templates compiled against BaseDetail when present. Otherwise a default header
 * shows the business logo and title, the report and filter titles and the current date and time,
 * and a default footer shows the page number. The placeholder is left as text in the output for
 * later replacement with page rows.
 */
using System;

using System.IO;
using System.Web;

using System.Drawing;
using System.Drawing.Imaging;

using System.Data.Common;
using System.Data.Odbc;
using Microsoft.Data.SqlClient;

using System.Xml.Serialization;

using System.Net.Sockets;


using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


using System.ComponentModel;

using System.Management;
using System.IO.Compression;
using TwoFactorAuthNet;

static class ReportDefault
{
    public static ActionResult DrawHtml(AdvUser User, RunOption RunOption, ActionResult Body, JsonList BaseDetail)
    {
        // The root node has an empty name and only collects the DOCTYPE text and the html element,
        // so the output begins with the DOCTYPE.
        using (HtmlTagMeta Result = new HtmlTagMeta(string.Empty))
        {
            //DOCTYPE
            Result.AddText("<!DOCTYPE html>");
            //HTML
            HtmlTag Html = Result.Add(string.Empty, "html");
            Html.AddAttribute("lang", User.Language.LanguageCode);
            //HEADER IN META
            HtmlTag Head = Html.Add(string.Empty, "head");
            // Whatever the application's OnShowHeader handler returns is inserted as raw text at
            // the top of head, ahead of all stylesheets.
            Head.AddText(Application.OnShowHeader.Invoke(User, RunOption, string.Empty).ToString());
            //Report CSS
            HtmlTagSingle Theme = Head.AddSingle(string.Empty, "link", string.Empty);
            // The version query string makes each asset URL change with ApplicationVersion.
            // report.css is linked here for all media and again further down for print.
            Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/css/report.css?ver=" + Application.ApplicationVersion);
            Theme.AddAttribute("rel", "stylesheet prefetch");
            Theme.AddAttribute("as", "style");
            //Platform CSS
            Theme = Head.AddSingle(string.Empty, "link", string.Empty);
            Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/css/platform.css?ver=" + Application.ApplicationVersion);
            Theme.AddAttribute("rel", "stylesheet prefetch");
            Theme.AddAttribute("as", "style");
            //RightToLeft
            if (User.Language.IsRightToLeft)
            {
                // The right-to-left stylesheet is linked after platform.css, so its rules come
                // later in the cascade.
                Theme = Head.AddSingle(string.Empty, "link", string.Empty);
                Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/css/righttoleft.css?ver=" + Application.ApplicationVersion);
                Theme.AddAttribute("rel", "stylesheet prefetch");
                Theme.AddAttribute("as", "style");
            }
            //Platform Language CSS
            Theme = Head.AddSingle(string.Empty, "link", string.Empty);
            // The language stylesheet path is built from the user's language name, for example
            // "/langs/<LanguageName>/base.css".
            Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/langs/" + User.Language.LanguageName + "/base.css?ver=" + Application.ApplicationVersion);
            Theme.AddAttribute("rel", "stylesheet prefetch");
            Theme.AddAttribute("as", "style");
            //Report CSS Print
            Theme = Head.AddSingle(string.Empty, "link", string.Empty);
            Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/css/report.css?ver=" + Application.ApplicationVersion);
            Theme.AddAttribute("media", "print");
            Theme.AddAttribute("rel", "stylesheet prefetch");
            Theme.AddAttribute("as", "style");
            //Theme & Language For Program
            if (User.Program(RunOption) != null)
            {
                // Program stylesheets come from a root-relative folder per program, not from
                // DefaultThemesBaseUrl. Only the top level is searched for "*.css", and every file
                // found is linked for print media only.
                string ProgramRoot = "/themes/program/" + User.Program(RunOption).ProgramName + "/css/";
                if (Application.Files.DirectoryExists(User, RunOption, ProgramRoot))
                {
                    using (AdvFiles ProgramFiles = Application.Files.Files(User, RunOption, ProgramRoot, "*.css", SearchOption.TopDirectoryOnly))
                    {
                        // A null or empty file list adds no links.
                        if (ProgramFiles != null && ProgramFiles.Count > 0)
                        {
                            foreach (AdvFile File in ProgramFiles)
                            {
                                Theme = Head.AddSingle(string.Empty, "link", string.Empty);
                                Theme.AddAttribute("href", ProgramRoot + File.FileName + "?ver=" + Application.ApplicationVersion);
                                Theme.AddAttribute("media", "print");
                                Theme.AddAttribute("rel", "stylesheet prefetch");
                                Theme.AddAttribute("as", "style");
                            }
                        }
                    }
                }
            }
            //Platform javascript
            HtmlTag Js = Head.Add(string.Empty, "script");
            Js.AddAttribute("src", "/javascript/platform.js?ver=" + Application.ApplicationVersion);
            Js.AddAttribute("type", "text/javascript");
            //Body
            Result.AddText(Body);
            // The whole tree is drawn with BaseDetail, and the disposable root is released once
            // the string is produced.
            return new ActionResult(Result.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
        }
    }

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Report Report, ReportPage ReportPage, JsonList BaseDetail)
    {
        using (HtmlTag Body = new HtmlTag(string.Empty, "body", string.Empty))
        {
            // Body classes come from the report's default layout and orientation, not the page's
            // own values. A layout named "A4" in Landscape gives "sp-report-a4
            // sp-report-landscape".
            Body.Class.Append("sp-report-" + Report.DefaultLayout.Name.ToLower());
            Body.Class.Append("sp-report-" + Report.DefaultOrientation.ToString().ToLower());
            if (!BaseDetail.IsNullOrEmpty("_ReportPageScale"))
            {
                // The requested scale becomes an inline zoom, so "0.8" gives "zoom:0.8;".
                Body.Style.Append("zoom:" + BaseDetail["_ReportPageScale"].ToString() + ";");
            }
            //Main Container
            HtmlTag Layout = Body.Add(string.Empty, "div");
            Layout.Class.Append("sp-report-layout sp-report-color");
            //Report
            HtmlTag Content = Layout.Add(string.Empty, "div");
            Content.Class.Append("sp-report zoom");
            if (User.Language.IsRightToLeft)
            {
                Content.Class.Append("sp-report-rtl");
            }
            //Custom Header For Report
            if (Report.Header != null && !Report.Header.IsNullOrEmpty())
            {
                // A non-empty custom header is compiled with BaseDetail and fully replaces the
                // default header.
                Content.AddText(UltraCompiler.Compile(User, RunOption, Report.Header.ToString(), null, BaseDetail));
            }
            //Default Header For Report
            else
            {
                // The default header has three columns: an sp-c-2 logo column, an sp-c-8 title
                // column and an sp-c-2 date-and-time column.
                HtmlTag Header = Content.Add(string.Empty, "div");
                Header.Class.Append("sp-report-header");
                //RIGHT
                HtmlTag HeaderRight = Header.Add(string.Empty, "div");
                HeaderRight.Class.Append("sp-c-2");
                HeaderRight.Class.Append("sp-mt-3");
                HtmlTag HeaderLogo = HeaderRight.Add(string.Empty, "div");
                HeaderLogo.Class.Append("sp-center sp-hn-4");
                //LOGO
                if (!string.IsNullOrEmpty(User.Business(RunOption).BusinessLogo))
                {
                    // The logo image is added only when the business has a logo; the empty column
                    // is still emitted so the layout keeps its shape.
                    HtmlTagImg Image = HeaderLogo.AddImage(string.Empty);
                    Image.Class.Append("sp-report-logo");
                    Image.Source = User.Business(RunOption).BusinessLogo;
                    Image.Title = User.Business(RunOption).BusinessTitle;
                }

                //CENTER
                HtmlTag HeaderCenter = Header.Add(string.Empty, "div");
                HeaderCenter.Class.Append("sp-c-8 sp-center");
                //REPORT TITLE
                HeaderCenter.Add(string.Empty, "h1").InnerHtml.Append(User.Business(RunOption).BusinessTitle);
                //REPORT CONTENT
                HtmlTag PrintTitle = HeaderCenter.Add(string.Empty, "div");
                HtmlTag PrintContent1 = PrintTitle.Add(string.Empty, "h3");
                // The report's own title wins, with the request's ReportTitle as fallback. If
                // neither exists, an empty h3 is still emitted, and the filter title below follows
                // the same rule.
                if (!string.IsNullOrEmpty(Report.ReportTitle))
                {
                    PrintContent1.InnerHtml.Append(Report.ReportTitle);
                }
                else if (!BaseDetail.IsNullOrEmpty("ReportTitle"))
                {
                    PrintContent1.InnerHtml.Append(BaseDetail["ReportTitle"].ToString());
                }

                HtmlTag PrintContent2 = PrintTitle.Add(string.Empty, "h3");
                if (!string.IsNullOrEmpty(Report.FilterTitle))
                {
                    PrintContent2.InnerHtml.Append(Report.FilterTitle);
                }
                else if (!BaseDetail.IsNullOrEmpty("FilterTitle"))
                {
                    PrintContent2.InnerHtml.Append(BaseDetail["FilterTitle"].ToString());
                }

                //LEFT
                HtmlTag HeaderInfo = Header.Add(string.Empty, "div");
                HeaderInfo.Class.Append("sp-c-2");
                HeaderInfo.Class.Append("sp-mt-10");
                //DATE
                HtmlTag HeaderDate = HeaderInfo.Add(string.Empty, "div");
                HeaderDate.Class.Append("sp-report-row");
                HtmlTag HeaderDateTitle = HeaderDate.Add(string.Empty, "div");
                HeaderDateTitle.Class.Append("sp-report-title");
                HeaderDateTitle.InnerHtml.Append(User.Title(Titles.Date));
                HtmlTag HeaderDateContent = HeaderDate.Add(string.Empty, "div");
                HeaderDateContent.Class.Append("sp-report-value");
                // Date and time are read from DateTime.Now at render time and formatted with the
                // user's zone and calendar, so each page drawn gets its own timestamp.
                HeaderDateContent.InnerHtml.Append(AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false));
                //TIME
                HtmlTag HeaderTime = HeaderInfo.Add(string.Empty, "div");
                HeaderTime.Class.Append("sp-report-row");
                HtmlTag HeaderTimeTitle = HeaderTime.Add(string.Empty, "div");
                HeaderTimeTitle.Class.Append("sp-report-title");
                HeaderTimeTitle.InnerHtml.Append(User.Title(Titles.Time));
                HtmlTag HeaderTimeContent = HeaderTime.Add(string.Empty, "div");
                HeaderTimeContent.Class.Append("sp-report-value");
                HeaderTimeContent.InnerHtml.Append(AdvDate.TimeToString(User.Zone, User.CalendarType(RunOption), DateTime.Now));
            }
            //Report Body
            Content.AddText("[Page_Content]");
            //Custom Footer For Report
            if (Report.Footer != null && !Report.Footer.IsNullOrEmpty())
            {
                // A non-empty custom footer is compiled with BaseDetail and replaces the default
                // footer, including its page number and page-break class.
                Content.AddText(UltraCompiler.Compile(User, RunOption, Report.Footer.ToString(), null, BaseDetail));
            }
            //Default Footer For Report
            else
            {
                HtmlTag Footer = Content.Add(string.Empty, "section");
                Footer.Class.Append("sp-report-footer");
                // The page-break class is applied only in the default footer, driven by the page's
                // PageBreak flag.
                if (ReportPage.PageBreak)
                {
                    Footer.Class.Append("sp-page-break");
                }
                Footer.Add(string.Empty, "div").Class.Append("sp-c-5");

                HtmlTag PageIndex = Footer.Add(string.Empty, "span");
                // ReportPage stores its index plus one, so the third page of five shows "3/5".
                PageIndex.InnerHtml.Append(ReportPage.PageIndex.ToString() + "/" + Report.Pages.Count.ToString());
            }
            return new ActionResult(Body.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
        }
    }
}
