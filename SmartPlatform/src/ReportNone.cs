/*
 * Renders a report page as HTML without a header or footer. Draw builds only the layout container
 * with scale, direction and a literal "[Page_Content]" placeholder for later replacement. DrawHtml
 * wraps a given body in a full document whose head matches the default report renderer. Unlike
 * that renderer, DrawHtml adds the body inside the html element rather than after it.
 */
using System;

using System.IO;
using System.Web;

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

static class ReportNone
{
    public static ActionResult DrawHtml(AdvUser User, RunOption RunOption, ActionResult Body, JsonList BaseDetail)
    {
        using (HtmlTagMeta Result = new HtmlTagMeta(string.Empty))
        {
            //DOCTYPE
            Result.AddText("<!DOCTYPE html>");
            //HTML
            HtmlTag Html = Result.Add(string.Empty, "html");
            Html.AddAttribute("lang", User.Language.LanguageCode);
            //HEADER IN META
            HtmlTag Head = Html.Add(string.Empty, "head");
            // The application header handler's output is inserted raw before the stylesheets,
            // exactly as in the default renderer.
            Head.AddText(Application.OnShowHeader.Invoke(User, RunOption, string.Empty).ToString());
            //Report CSS
            HtmlTagSingle Theme = Head.AddSingle(string.Empty, "link", string.Empty);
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
                Theme = Head.AddSingle(string.Empty, "link", string.Empty);
                // The right-to-left stylesheet follows platform.css, so its rules come later in
                // the cascade.
                Theme.AddAttribute("href", Application.DefaultThemesBaseUrl + "/css/righttoleft.css?ver=" + Application.ApplicationVersion);
                Theme.AddAttribute("rel", "stylesheet prefetch");
                Theme.AddAttribute("as", "style");
            }
            //Platform Language CSS
            Theme = Head.AddSingle(string.Empty, "link", string.Empty);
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
                // All top-level "*.css" files under the program's theme folder are linked for
                // print media only, using a root-relative path.
                string ProgramRoot = "/themes/program/" + User.Program(RunOption).ProgramName + "/css/";
                if (Application.Files.DirectoryExists(User, RunOption, ProgramRoot))
                {
                    using (AdvFiles ProgramFiles = Application.Files.Files(User, RunOption, ProgramRoot, "*.css", SearchOption.TopDirectoryOnly))
                    {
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
            Html.AddText(Body);
            // The document is drawn with BaseDetail, and the root is disposed after the string is
            // produced.
            return new ActionResult(Result.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
        }
    }

    /// <summary>
    /// Only report-level defaults are used here: there is no page argument, so no page number or
    /// page break is rendered.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Report Report, JsonList BaseDetail)
    {
        using (HtmlTag Body = new HtmlTag(string.Empty, "body", string.Empty))
        {
            Body.Class.Append("sp-report-" + Report.DefaultLayout.Name.ToLower());
            Body.Class.Append("sp-report-" + Report.DefaultOrientation.ToString().ToLower());
            if (!BaseDetail.IsNullOrEmpty("_ReportPageScale"))
            {
                // The requested scale is applied as inline zoom on body, for example "0.75" gives
                // "zoom:0.75;".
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
            //Report Body
            Content.AddText("[Page_Content]");
            // The returned body still contains the "[Page_Content]" placeholder text for the
            // caller to fill.
            return new ActionResult(Body.Draw(User, RunOption, RunOption.DrawOption, null, BaseDetail));
        }
    }
}
