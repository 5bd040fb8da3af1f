

/// <summary>
/// Renders a page with a single Default Page button that links to /User/Default/Page/ and carries
/// the request's Path parameter, HTML-encoded, in the query string. The button is compiled on its
/// own, with no toolbar or page header set.
/// </summary>
static class AccountConfig
{
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();
            AdvObjectItem DivButtons = Page.Items.Add("DefaultPage", ComponentType.Button, HtmlButtonType.Ultra);
            DivButtons.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
            // The Path parameter is HTML-encoded, not URL-encoded, before being put into the query
            // string.
            DivButtons.Action = new ActionResult(@"/User/Default/Page/?Path=" + System.Web.HttpUtility.HtmlEncode(BaseDetail.Get("Path")));

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());

        }
    }
}
