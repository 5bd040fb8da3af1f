/*
 * Serves the admin page for data scripts under BaseUrl. Show first checks the Access role, then
 * asks Code.GetActionType which action the request names relative to BaseUrl and dispatches to the
 * matching method. Any other value builds a page-links bar with Back and Insert. An Insert link
 * carries a resolved ProgramId, which InsertScript forwards into its own Back link, so the program
 * choice survives the round trip.
 */
using SmartFramework;
using System;

/// <summary>
/// Admin page for data scripts; apart from the page links and insert form, its actions return an
/// empty completed result.
/// </summary>
static class DataScript
{
    /// <summary>
    /// The same prefix is used to match action segments, to build the Insert link and as the page
    /// key passed to ShowPage; changing it moves all three together.
    /// </summary>
    static string BaseUrl = "/admin/studio/datamodel/script/";
    /// <summary>
    /// Every branch assigns r, so the single return at the end always has a value; a denied user
    /// gets a warning note and no action method runs.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult r;
        // As with tables, no action runs until the Access role is confirmed.
        if (RunOption.CheckAccess(User, AccessRole.Access) == false)
            r = UltraPage.ShowNote(User, RunOption, ResultType.Warning, User.Title(Titles.accessDenied), User.Title(Titles.operation), User.Message(Messages.wdyntaphtci));
        else
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "search":
                    r = SearchScript(User, RunOption, BaseDetail);
                    break;
                case "insert":
                    r = InsertScript(User, RunOption, BaseDetail);
                    break;
                case "edit":
                    r = EditScript(User, RunOption, BaseDetail);
                    break;
                case "save":
                    r = SaveScript(User, RunOption, BaseDetail);
                    break;
                case "delete":
                    r = DeleteScript(User, RunOption, BaseDetail);
                    break;
                // Any value GetActionType returns that is not one of the five names falls here,
                // including a request with no action segment.
                default:
                    using (AdvObjectItem objFormLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
                    {
                        objFormLink.Items = new AdvObjectItems();
                        // The user's own ProgramId is the default; a ProgramId parameter replaces
                        // it only if it parses as an int, e.g. "12" gives 12 while "abc" keeps the
                        // user's value.
                        int ProgramId = User.ProgramId;
                        int Prog;
                        if (BaseDetail["ProgramId"] != null)
                            if (int.TryParse(BaseDetail["ProgramId"].ToString(), out Prog))
                                ProgramId = Prog;

                        // A BackUrl from the request is used as the Back target as given;
                        // otherwise Back goes to the data-model root.
                        if (BaseDetail["BackUrl"] != null)
                        {
                            AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
                            objFormLinkNew.Action = new ActionResult(BaseDetail["BackUrl"].ToString());
                            objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
                            objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }
                        else
                        {
                            AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
                            objFormLinkNew.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/");
                            objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
                            objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }

                        // The Insert link carries the resolved number, e.g. ProgramId 7 gives
                        // BaseUrl with "/Insert/?ProgramId=7", which InsertScript reads back.
                        AdvObjectItem objFormLinkWizard = objFormLink.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Ajax);
                        objFormLinkWizard.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString());
                        objFormLinkWizard.Title = new AdvObjectPart(User.Title(Titles.insert));
                        objFormLinkWizard.Image = User.CreateIcon(RunOption, "/object/Insert.png");

                        // The body is SearchScript's result, which is currently empty, so only the
                        // links show.
                        r = UltraPage.ShowPage(User, RunOption, BaseUrl, "DataModel", SearchScript(User, RunOption, BaseDetail), "Report.png", "", "", objFormLink, BaseDetail);
                    }
                    break;
            }
        return r;
    }
    /// <summary>
    /// Ignores all its arguments, so the search action and the default page body behave the same
    /// whatever the request holds.
    /// </summary>
    public static ActionResult SearchScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Completed);
    }
    public static ActionResult InsertScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem objFormLink = new AdvObjectItem("PageLinks", ComponentType.PageLink))
        {
            // With no ProgramId, Pro stays empty and Back points at the bare parent URL.
            string Pro = "";
            // ProgramId is passed on as raw text, without checking that it is a number.
            if (BaseDetail["ProgramId"] != null)
                Pro = "?ProgramId=" + BaseDetail["ProgramId"].ToString();
            objFormLink.Items = new AdvObjectItems();
            AdvObjectItem objFormLinkNew = objFormLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ajax);
            // Back goes one level above BaseUrl, with the ProgramId query appended after the
            // parent path, not after BaseUrl.
            objFormLinkNew.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl) + Pro);
            objFormLinkNew.Title = new AdvObjectPart(User.Title(Titles.back));
            objFormLinkNew.Image = User.CreateIcon(RunOption, "/object/back.png");

            // The insert form is the table model form with an empty model, posting to this page's
            // BaseUrl.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageDataBase", FormModel.Show(User, RunOption, BaseUrl, new ProgramModel()), "ManageDataBase", "", "", objFormLink, BaseDetail);
        }
    }
    /// <summary>
    /// Edit, save and delete ignore their arguments and change no data; each only reports
    /// Completed.
    /// </summary>
    public static ActionResult EditScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Completed);
    }
    public static ActionResult SaveScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Completed);
    }
    public static ActionResult DeleteScript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.Completed);
    }
}
