/*
 * Builds a development shell page and serves the content shown inside it. Draw renders a header
 * form with a method box and a search button above a body frame. The frame loads BaseUrl plus
 * "/show/" plus the current relative path. Show handles that route: it works out a target URL from
 * parameters or from the path, switches the run to browser develop mode, and runs that URL or the
 * default page. Both methods rely on the same BaseUrl, so a change to it must keep the "/show/"
 * route it builds working.
 */
using System;

internal static class Develop
{
    private static string BaseUrl = "/admin/studio/develop/";

    //-----------------------------------------------------------

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string DevelopUrl;

        // An exact case-insensitive match on the bare base path gives "/". Otherwise the path and
        // query go through Code.ReplaceFirst with BaseUrl and an empty string, and a leading slash
        // is added.
        if (string.Compare(RunOption.Page.Path(RunOption), BaseUrl, StringComparison.OrdinalIgnoreCase) == 0) DevelopUrl = "/";
        else DevelopUrl = "/" + Code.ReplaceFirst(RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList()), BaseUrl, string.Empty);

        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Html))
        {
            Item.Items = new AdvObjectItems();
            Item.Class.Append("sp-bg-blue");
            //--------------------------------------
            AdvObjectItem Header = Item.Items.Add("Header", ComponentType.Html, HtmlDivisionType.Div);
            Header.Items = new AdvObjectItems();
            Header.Class.Append("sp-develop-header");

            AdvObjectItem HeadeForm = Header.Items.Add("HeaderForm", ComponentType.HeaderForm);
            HeadeForm.Items = new AdvObjectItems();
            HeadeForm.Action = new ActionResult(BaseUrl);
            HeadeForm.Class.Append("sp-bg-blue");
            // Right-to-left languages get an extra class on the form.
            if (User.Language.IsRightToLeft) HeadeForm.Class.Append("sp-f-right");
            //--------------------------
            AdvObjectItem Define = HeadeForm.Items.Add("Url", ComponentType.Html);
            Define.AddAttribute(ItemAttribute.GroupId, 1);

            AdvObjectItem Url = HeadeForm.Items.Add("Url", ComponentType.TextBox);
            Url.Title = new AdvObjectPart(User.Title(Titles.EnMethod));
            // Shows the same reduced path and query as DevelopUrl, but without the added leading
            // slash.
            Url.Value = new ActionResult(Code.ReplaceFirst(RunOption.Page.PathAndQuery(RunOption, BaseDetail.GetList()), BaseUrl, string.Empty));
            Url.AddAttribute(ItemAttribute.GroupId, 6);
            //---------------------------
            AdvObjectItem Buttons = HeadeForm.Items.Add("Buttons", ComponentType.UltraViewButton);
            Buttons.Items = new AdvObjectItems();
            Buttons.AddAttribute(ItemAttribute.GroupId, 5);

            // The Element attribute names "Body", the key of the frame added below, and the
            // Replace model targets that element.
            AdvObjectItem Refresh = Buttons.Items.Add("Refresh", ComponentType.UltraButton);
            Refresh.Title = new AdvObjectPart(User.Title(Titles.CnSearch));
            Refresh.Action = new ActionResult("/show/");
            Refresh.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/search.png"));
            Refresh.AddAttribute(ItemAttribute.Type, Ultra_Type.Page);
            Refresh.AddAttribute(ItemAttribute.Model, Ultra_Model.Replace);
            Refresh.AddAttribute(ItemAttribute.Element, "Body");
            //--------------------------------------
            AdvObjectItem Body = Item.Items.Add("Body", ComponentType.Frame, HtmlFrameType.ContainerFluid);
            // The frame's source is the Show route for the current relative path. For example,
            // DevelopUrl "/" yields BaseUrl combined with "/show/" and "/".
            Body.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/show/", DevelopUrl));
            Body.Class.Append("sp-develop-body");
            //Not Child Item

            RunOption.ThemesType = ThemesType.Metro;

            using (AdvHtml Page = new AdvHtml(ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList())))
            {
                // The application version is added as a query value, so each version gets distinct
                // stylesheet and script URLs.
                Page.Links.Add(Application.DefaultThemesBaseUrl + "/css/platform.css?ver=" + Application.ApplicationVersion, "stylesheet prefetch", "style");
                Page.Links.Add(Application.DefaultThemesBaseUrl + "/css/develop.css?ver=" + Application.ApplicationVersion, "stylesheet prefetch", "style");

                Page.Scripts.Add("/javascript/platform.js?ver=" + Application.ApplicationVersion, "text/javascript");
                Page.Scripts.Add("/javascript/develop/develop.js?ver=" + Application.ApplicationVersion, "text/javascript");


                return Page.ShowHtml(User, RunOption);
            }
        }
    }
    //---------------------------------------------------------
    //Show Content

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Url;

        // The order is the DevelopUrl parameter, then the Url parameter, and only then the request
        // path with BaseUrl plus "/show/" passed through Code.ReplaceFirst and a slash prefixed.
        if (!BaseDetail.IsNullOrEmpty("DevelopUrl")) Url = BaseDetail["DevelopUrl"].ToString();
        else if (!BaseDetail.IsNullOrEmpty("Url")) Url = BaseDetail["Url"].ToString();
        else Url = "/" + Code.ReplaceFirst(RunOption.Page.Path(RunOption), UltraUrl.Combine(BaseUrl, "/show/"), string.Empty);

        if (Url.StartsWith(User.CurrentHost(RunOption), StringComparison.OrdinalIgnoreCase))
        {
            Url = Url.Remove(0, User.CurrentHost(RunOption).Length);
        }

        // Develop mode is set before the branch, so both the default page and Application.Run run
        // under it.
        RunOption.SetDevelopMode(DevelopMode.Browser);

        // An empty URL or a bare "/" both fall back to the user's default page.
        if (string.IsNullOrEmpty(Url) || Url == "/") return UserHandler.DefaultPage(User, RunOption, BaseDetail);
        else
        {
            // The request's query is appended with a "?" prefix argument before the URL is run
            // through Application.Run.
            Url += RunOption.Page.Query(BaseDetail.GetList(), "?");
            return Application.Run(User, RunOption, Url, BaseDetail);
        }
    }
}
