/*
 * Builds a debug workbench page, and runs the page being inspected for it. Draw assembles a header
 * form with a URL text box and Reload, List and Clear buttons, an option panel and a Body frame.
 * It then compiles the tree to HTML with the platform and develop styles and scripts. The form and
 * the Reload button both update 'Body', and that frame loads the show address under BaseUrl. Show
 * picks the address to run, strips the current host from it, and runs it with develop and debug
 * modes set.
 */
using System;

internal static class Debug
{
    private readonly static string BaseUrl = "/admin/studio/debug/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        #region ==== Parameters ====
        string ObjectUrl = string.Empty;

        // Only the path is compared, ignoring case, so '/admin/studio/debug/' and
        // '/ADMIN/Studio/Debug/' both give ObjectUrl '/'. '/admin/studio/debug' without the
        // trailing slash is not equal, so it takes the else branch. That branch works on path and
        // query, so any query string is carried into ObjectUrl.
        if (string.Compare(RunOption.Page.Path(RunOption), BaseUrl, StringComparison.OrdinalIgnoreCase) == 0)
            ObjectUrl = "/";
        else
            ObjectUrl = "/" + Code.ReplaceFirst(RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList()), BaseUrl, string.Empty);
        #endregion

        #region ==== Result ====
        // The whole item tree lives in this using block, so compiling and rendering must both
        // happen inside it, before Result is disposed.
        using (var Result = new AdvObjectItem("Page", ComponentType.Panel))
        {
            #region ==== Properties ====
            Result.Items = new AdvObjectItems();
            Result.Class.Append("sp-bg-info");
            #endregion

            #region ==== Header ====
            var Header = Result.Items.Add("Header", ComponentType.Panel);
            Header.Items = new AdvObjectItems();
            Header.Class.Append("sp-debug-header");

            //======== HeaderForm
            var HeaderForm = Header.Items.Add("HeaderForm", ComponentType.FormPost);
            HeaderForm.Items = new AdvObjectItems();
            HeaderForm.Action = new ActionResult(BaseUrl);
            HeaderForm.Class.Append("sp-bg-info");

            if (User.Language.IsRightToLeft)
                HeaderForm.Class.Append("sp-f-right");

            // 'Body' is the name of the frame added further down; renaming either side breaks the
            // update from this form.
            HeaderForm.AddAttribute(ItemAttribute.Updates, "Body");
            HeaderForm.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);

            var Url = HeaderForm.Items.Add("Url", ComponentType.Panel);
            Url.AddAttribute(ItemAttribute.Tabindex, 1);

            var DebugUrl = HeaderForm.Items.Add("DebugUrl", ComponentType.TextBoxLine);
            DebugUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
            // Prefilled with the same ReplaceFirst result used for ObjectUrl, but without the
            // leading '/'. Show reads this field name first when it picks the address to run.
            DebugUrl.Value = new ActionResult(Code.ReplaceFirst(RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList()), BaseUrl, string.Empty));
            DebugUrl.AddAttribute(ItemAttribute.Tabindex, 6);

            var Buttons = HeaderForm.Items.Add("Buttons", ComponentType.Fieldset);
            Buttons.Items = new AdvObjectItems();
            Buttons.AddAttribute(ItemAttribute.Tabindex, 5);

            var Refresh = Buttons.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Link);
            Refresh.Title = new AdvObjectPart(User.Title(Titles.Reload));
            Refresh.Action = new ActionResult(UltraUrl.Combine(Debug.BaseUrl, "/show/"));
            Refresh.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
            Refresh.AddAttribute(ItemAttribute.Model, Ultra_Model.Normal);
            Refresh.AddAttribute(ItemAttribute.Updates, "Body");

            var List = Buttons.Items.Add("List", ComponentType.Button, HtmlButtonType.Link);
            List.Title = new AdvObjectPart(User.Title(Titles.List));
            List.Action = new ActionResult(UltraUrl.Combine(Debug.BaseUrl, "/list/"));
            List.AddAttribute(ItemAttribute.UltraType, Ultra_Type.LinkPage);
            List.AddAttribute(ItemAttribute.Areas, 0.8);
            List.AddAttribute(ItemAttribute.MinArea, 0.8);

            var Clear = Buttons.Items.Add("Clear", ComponentType.Button, HtmlButtonType.Link);
            Clear.Title = new AdvObjectPart(User.Title(Titles.Clear));
            Clear.Action = new ActionResult(UltraUrl.Combine(Debug.BaseUrl, "/Clear/"));
            Clear.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Normal);
            #endregion

            #region ==== Option ====
            var Option = Result.Items.Add("Option", ComponentType.Panel);
            Option.Items = new AdvObjectItems();
            Option.Class.Append("sp-debug-option");

            var DebugTitle = Option.Items.Add("DebugTitle", ComponentType.Panel);
            DebugTitle.AddAttribute(ItemAttribute.Tabindex, 12);
            #endregion

            #region ==== Body ====
            var Body = Result.Items.Add("Body", ComponentType.Frame, HtmlFrameType.Child4);
            // The frame's source joins BaseUrl, '/show/' and ObjectUrl. Show's last fallback
            // passes that same BaseUrl plus '/show/' prefix to ReplaceFirst on the page path.
            Body.Action = new ActionResult(UltraUrl.Combine(Debug.BaseUrl, "/show/", ObjectUrl));
            Body.Class.Append("sp-debug-body");
            #endregion

            #region ==== Html ====
            // Set on the RunOption passed in, before the compile and ShowHtml calls that receive
            // it.
            RunOption.ThemesType = ThemesType.Default;

            using (var Html = new AdvHtml(ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList())))
            {
                // Each asset address ends in '?ver=' plus ApplicationVersion, so the addresses
                // change whenever the version does.
                Html.Links.Add(Application.DefaultThemesBaseUrl + "/css/platform.css?ver=" + Application.ApplicationVersion, "stylesheet prefetch", "style");
                Html.Links.Add(Application.DefaultThemesBaseUrl + "/css/develop.css?ver=" + Application.ApplicationVersion, "stylesheet prefetch", "style");
                Html.Scripts.Add("/javascript/platform.js?ver=" + Application.ApplicationVersion, "text/javascript");
                Html.Scripts.Add("/javascript/develop/develop.js?ver=" + Application.ApplicationVersion, "text/javascript");
                return Html.ShowHtml(User, RunOption);
            }
            #endregion
        }
        #endregion
    }

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        #region ==== Url ====
        // The address is picked in order: a non-empty DebugUrl field first, then a non-empty Url
        // parameter. Otherwise it is the page path with BaseUrl plus '/show/' passed to
        // ReplaceFirst, with '/' put in front. When both fields are set, DebugUrl wins.
        string Url = string.Empty;

        if (!BaseDetail.IsNullOrEmpty("DebugUrl"))
            Url = BaseDetail["DebugUrl"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Url"))
            Url = BaseDetail["Url"].ToString();
        else
            Url = "/" + Code.ReplaceFirst(RunOption.Page.Path(RunOption), UltraUrl.Combine(BaseUrl, "/show/"), string.Empty);

        // An address that starts with the current host, ignoring case, loses that prefix. If
        // CurrentHost gives H and Url is H + '/x', Url becomes '/x'. If Url is exactly H, it
        // becomes empty and the default page is run below.
        if (Url.StartsWith(User.CurrentHost(RunOption), StringComparison.OrdinalIgnoreCase))
        {
            Url = Url.Remove(0, User.CurrentHost(RunOption).Length);
        }
        #endregion

        #region ==== Run ====
        // The develop and debug modes are set on Option, a RunOption built from the caller's, and
        // only Option goes to the calls below. It is disposed after the result is returned.
        using (var Option = new RunOption(RunOption))
        {
            Option.SetDevelopMode(DevelopMode.AllowAll);
         Option.SetDebugMode(DebugMode.AddAllUrl);

            // An empty address or exactly '/' means there is no target, so the user's default page
            // runs instead of Application.Run.
            if (string.IsNullOrEmpty(Url) || string.Equals(Url, "/"))
                return UserHandler.DefaultPage(User, Option, BaseDetail);

            // The query text that Page.Query builds from BaseDetail's parameter list, with '?' as
            // the separator argument, is appended to Url before running it.
            Url += Option.Page.Query(BaseDetail.GetList(), "?");
            return Application.Run(User, Option, Url, BaseDetail);
        }
        #endregion
    }
}
