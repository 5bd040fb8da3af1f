
/// <summary>
/// Shows the release-notes page. Draw sends "detail" requests to ShowDetail. Otherwise it renders a
/// list of release-note contents inside a page, with a Back or Close toolbar button depending on
/// how the page was opened.
/// </summary>
static class AccountBlog
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), Application.DefaultUserUrl + "/blog/") == "detail")
        {
            return AccountBlog.ShowDetail(User, RunOption, BaseDetail);
        }


        // Both the data load and the whole page build, including ShowPage, happen inside this
        // SqlOption(SqlSource.Platform) scope.
        using (new SqlOption(SqlSource.Platform))
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Section = Page.Items.Add("Section", ComponentType.Section);
                // The section's data is the set of ReleaseNote program contents. The list view
                // below has a single item template whose bracketed names ContentTitle, ContentText
                // and ContentImage name fields of that data.
                Section.Data = ProgramContentHandler.Select(User, RunOption, ProgramContentType.ReleaseNote);

                Section.Items = new AdvObjectItems();
                AdvObjectItem ItemSection = Section.Items.Add("List", ComponentType.ListView, HtmlListViewType.Image_Text);
                ItemSection.Title = new AdvObjectPart("[ContentTitle]");
                ItemSection.Value = new ActionResult("[ContentText]");
                ItemSection.Image = new AdvObjectImage("[ContentImage]");



                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();

                    // Pages opened with ActType.sys get a Back button to the user profile; any
                    // other act type gets a Close button marked with the close role instead.
                    if (RunOption.ActType == ActType.sys)
                    {
                        AdvObjectItem Button3 = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Button3.Action = new ActionResult(UltraUrl.Combine(Application.DefaultUserUrl, "/profile/"));
                        Button3.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Button3.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }
                    else
                    {
                        AdvObjectItem Button2 = PageLinks.Items.Add("Close", ComponentType.Button, HtmlButtonType.Ultra);
                        Button2.Title = new AdvObjectPart(User.Title(Titles.Close));
                        Button2.Image = User.CreateIcon(RunOption, "/object/Close.png");
                        Button2.AddAttribute(ItemAttribute.Ultra_Role, Ultra_Role.close);
                    }

                    // ThemesType is changed on the shared RunOption before compiling, so this
                    // compile and the ShowPage call below both use the admin themes.
                    RunOption.ThemesType = ThemesType.AdminThemes;
                    ActionResult Resulterf = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());


                    return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/blog/"), User.Title(Titles.Blog), Resulterf, "blog", "", "", "", PageLinks, BaseDetail);
                }
            }
        }
    }
    public static ActionResult ShowDetail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }
}
