/*
 * Renders the repository summary admin page and runs its four kinds of repository check. Draw gets
 * an action type from the request with BaseUrl. The types "platform", "application", "program" and
 * "business" go to the check methods, and any other type builds the full page. That page shows a
 * platform section and an application section bound to the stored SyncResult of RepositoryPlatform
 * and RepositoryApplication, a layout repeated for each of the user's programs, and a business
 * layout; each has a refresh button that opens its check in a dialog. Each check method returns
 * only a compiled fragment for that dialog, not a full page.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal static class ManageRepositorySummary
{
    /// <summary>
    /// BaseUrl is both the prefix passed to Code.GetActionType and the start of every sub-url built
    /// below, so changing it moves all the check routes together.
    /// </summary>
    static string BaseUrl = "/admin/repository/summary/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Each sub-url built below, such as BaseUrl + "/platform/", carries the segment that leads
        // back to the matching case here.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        switch (ActionType)
        {
            case "platform":
                return PlatformCheck(User, RunOption, BaseDetail);
            case "application":
                return ApplicationCheck(User, RunOption, BaseDetail);
            case "program":
                return ProgramCheck(User, RunOption, BaseDetail);
            case "business":
                return BusinessCheck(User, RunOption, BaseDetail);

            // An empty or unknown action type draws the summary page, so an unrecognised segment
            // never produces an error.
            case "":
            default:
                using (AdvObjectItem DrawItem = new AdvObjectItem("Page", ComponentType.Division))
                {

                    #region Platform
                    // Each region adds one child to DrawItem in turn, and that fixes the order on
                    // the page: platform, application, programs, business.
                    DrawItem.Items = new AdvObjectItems();
                    AdvObjectItem PlatformLayout = DrawItem.Items.Add("PlatformLayout", LayoutElementType.NoteLayout);
                    PlatformLayout.Items = new AdvObjectItems();
                    AdvObjectItem PlatformTitle = PlatformLayout.Items.Add("Title", ComponentType.Label);
                    PlatformTitle.Title = new AdvObjectPart(User.Language.GetString("Platform"));
                    PlatformTitle.Value = new ActionResult("Platform Check");

                    AdvObjectItem PlatformButtons = PlatformLayout.Items.Add("Buttons", ComponentType.Division);
                    PlatformButtons.Items = new AdvObjectItems();
                    AdvObjectItem PlatformSection = PlatformButtons.Items.Add("Section", ComponentType.Section, HtmlSectionType.NoTag);
                    // The section is bound to the SyncResult already held by RepositoryPlatform
                    // and does not run a new check, so loading the page runs no check; only the
                    // refresh button does.
                    PlatformSection.Data = RepositoryPlatform.SyncResult.ToData(User, RunOption);
                    PlatformSection.Items = new AdvObjectItems();
                    // Name, title, value and action hold bracketed placeholders such as [SyncName]
                    // and [SyncCheck] rather than fixed text; they name fields of the section's
                    // Data, so this one checkbox stands for each sync entry.
                    AdvObjectItem database = PlatformSection.Items.Add("[SyncName]", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
                    database.Title = new AdvObjectPart("[lang(SyncName)]");
                    database.Value = new ActionResult("[SyncCheck]");
                    // Clicking an entry opens the platform branch in a dialog, with the entry's
                    // sync name added as an extra path segment.
                    database.Action = User.CreateUrl(RunOption, BaseUrl + "/platform/[SyncName]/");
                    database.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

                    // Refresh goes to the "platform" case, which clears and reruns the platform
                    // check and shows the new result in a dialog.
                    AdvObjectItem refresh = PlatformButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                    refresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    refresh.Action = User.CreateUrl(RunOption, BaseUrl + "/platform/");
                    refresh.Class.Append("ap-btn-refresh");
                    refresh.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    #endregion

                    #region Application
                    AdvObjectItem ApplicationLayout = DrawItem.Items.Add("ApplicationLayout", LayoutElementType.NoteLayout);
                    ApplicationLayout.Items = new AdvObjectItems();
                    AdvObjectItem ApplicationTitle = ApplicationLayout.Items.Add("Title", ComponentType.Label);
                    ApplicationTitle.Title = new AdvObjectPart(User.Language.GetString("Application"));
                    ApplicationTitle.Value = new ActionResult("Application Check");

                    AdvObjectItem ApplicationButtons = ApplicationLayout.Items.Add("Buttons", ComponentType.Division);
                    ApplicationButtons.Items = new AdvObjectItems();
                    AdvObjectItem ApplicationSection = ApplicationButtons.Items.Add("Section", ComponentType.Section, HtmlSectionType.NoTag);
                    // Like the platform section, this one reads the stored application result and
                    // does not run a new check.
                    ApplicationSection.Data = RepositoryApplication.SyncResult.ToData(User, RunOption);
                    ApplicationSection.Items = new AdvObjectItems();
                    AdvObjectItem database2 = ApplicationSection.Items.Add("[SyncName]", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
                    database2.Title = new AdvObjectPart("[lang(SyncName)]");
                    database2.Value = new ActionResult("[SyncCheck]");
                    database2.Action = User.CreateUrl(RunOption, BaseUrl + "/Application/[SyncName]/");
                    database2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);

                    AdvObjectItem refresh2 = ApplicationButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                    refresh2.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    refresh2.Action = new ActionResult(BaseUrl + "/application/");
                    refresh2.Class.Append("ap-btn-refresh");
                    refresh2.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    #endregion
                    #region Programs
                    AdvObjectItem ProgramsSection = DrawItem.Items.Add("Section", ComponentType.Section);
                    // The programs section is bound to the user's program list, so the layout
                    // added inside it repeats once for each program.
                    ProgramsSection.Data = User.Programs(RunOption).ToData(User, RunOption, true, false);
                    ProgramsSection.Items = new AdvObjectItems();

                    AdvObjectItem ProgramLayout = ProgramsSection.Items.Add("ProgramLayout", LayoutElementType.NoteLayout);
                    ProgramLayout.Items = new AdvObjectItems();
                    AdvObjectItem ProgramTitle = ProgramLayout.Items.Add("Title", ComponentType.Label);
                    // [ProgramTitle], [ProgramName] and [ProgramId] name fields of each program
                    // row from the section's Data.
                    ProgramTitle.Title = new AdvObjectPart("[ProgramTitle]");
                    ProgramTitle.Value = new ActionResult("Program Check");

                    AdvObjectItem ProgramsButtons = ProgramLayout.Items.Add("Buttons", ComponentType.Division);
                    ProgramsButtons.Items = new AdvObjectItems();
                    AdvObjectItem release = ProgramsButtons.Items.Add("settings", ComponentType.CheckBox);
                    release.Title = new AdvObjectPart(User.Title(Titles.Settings));
                    // The three checkboxes share one pattern: a value expression naming the
                    // current program and one of release, database or objects.
                    release.Value = new ActionResult("[Repository([ProgramName],release)]");
                    AdvObjectItem db = ProgramsButtons.Items.Add("database", ComponentType.CheckBox);
                    db.Title = new AdvObjectPart(User.Title(Titles.DataBase));
                    db.Value = new ActionResult("[Repository([ProgramName],database)]");
                    AdvObjectItem obj = ProgramsButtons.Items.Add("object", ComponentType.CheckBox);
                    obj.Title = new AdvObjectPart(User.Title(Titles.Objects));
                    obj.Value = new ActionResult("[Repository([ProgramName],objects)]");

                    AdvObjectItem refresh3 = ProgramsButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                    refresh3.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    // ProgramId goes in the query because ProgramCheck needs it; without a number
                    // there, ProgramCheck returns the program-not-found error.
                    refresh3.Action = new ActionResult(BaseUrl + "/program/?ProgramId=[ProgramId]");
                    refresh3.Class.Append("ap-btn-refresh");
                    refresh3.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    #endregion

                    #region Business
                    AdvObjectItem BusinessLayout = DrawItem.Items.Add("BusinessLayout", LayoutElementType.NoteLayout);
                    BusinessLayout.Items = new AdvObjectItems();
                    AdvObjectItem BusinessTitle = BusinessLayout.Items.Add("Title", ComponentType.Label);
                    // The business title comes from the business of RunOption, and the checkbox
                    // value below is fixed text taken from RepositoryBusiness.ReleaseCheck when
                    // the page is drawn, not a placeholder.
                    BusinessTitle.Title = new AdvObjectPart(User.Business(RunOption).BusinessTitle);
                    BusinessTitle.Value = new ActionResult("Business Check");

                    AdvObjectItem BusinessButtons = BusinessLayout.Items.Add("Buttons", ComponentType.Division);
                    BusinessButtons.Items = new AdvObjectItems();
                    AdvObjectItem brelease = BusinessButtons.Items.Add("settings", ComponentType.CheckBox);
                    brelease.Title = new AdvObjectPart(User.Title(Titles.Settings));
                    brelease.Value = new ActionResult(RepositoryBusiness.ReleaseCheck.ToString());

                    AdvObjectItem refresh4 = BusinessButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                    refresh4.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    // The whole query, ProgramId included, reaches RepositoryBusiness.Check
                    // through BusinessCheck unchanged.
                    refresh4.Action = new ActionResult(BaseUrl + "/business/?ProgramId=[ProgramId]");
                    refresh4.Class.Append("ap-btn-refresh");
                    refresh4.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    #endregion
                    // The toolbar holds one Back button to /admin/repository/ and is passed to
                    // ShowPage as ToolBarAdv.
                    using (AdvObjectItem ToolItem = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        ToolItem.Items = new AdvObjectItems();
                        AdvObjectItem buNew = ToolItem.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        buNew.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        buNew.Title = new AdvObjectPart(User.Title(Titles.Back));
                        buNew.Image = new AdvObjectImage("Back.png");

                        // DrawItem is compiled and wrapped by ShowPage while both using blocks are
                        // still open, so the result is built before DrawItem and ToolItem are
                        // disposed.
                        ActionResult w= UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository),
                        ElementCompiler.Compile(User, RunOption, DrawItem, RunOption.DrawOption, BaseDetail),
                                "", "Repository", "",
                        ToolBarAdv: ToolItem, BaseDetail: BaseDetail);
                        return w;
                    }
                }
        }
    }

    /// <summary>
    /// Clears the shared RepositoryPlatform.SyncResult, which Draw binds to, and then runs
    /// RepositoryPlatform.Check. It returns only the compiled section, with no page frame, because
    /// the caller opens it in a dialog.
    /// </summary>
    public static ActionResult PlatformCheck(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

#pragma warning disable S1481 // Unused local variables should be removed
        using (AdvObjectItem DrawItem = new AdvObjectItem("Page", ComponentType.Division))
        {
            #region Calculator

            DrawItem.Items = new AdvObjectItems();
            // Clearing must come before Check so that the stored result does not keep entries from
            // an earlier run.
            RepositoryPlatform.SyncResult.Clear();
            SyncResult x = RepositoryPlatform.Check(User: User, RunOption: RunOption);
           
            AdvObjectItem Section = DrawItem.Items.Add("Section", ComponentType.Section);
            Section.Data = x.ToData(User, RunOption);
            Section.Items = new AdvObjectItems();

            // One checkbox template covers every entry, through the same [SyncName] and
            // [SyncCheck] placeholders used on the summary page.
            AdvObjectItem database = Section.Items.Add("database", ComponentType.CheckBox);
            database.Title = new AdvObjectPart("[lang(SyncName)]");
            database.Value = new ActionResult("[SyncCheck]");
            #endregion
            return ElementCompiler.Compile(User, RunOption, DrawItem, RunOption.DrawOption, BaseDetail);


        }
#pragma warning restore S1481 // Unused local variables should be removed
    }

    /// <summary>
    /// Works like PlatformCheck, but for RepositoryApplication: clear its stored SyncResult, run
    /// the check, and return the compiled section for the dialog.
    /// </summary>
    public static ActionResult ApplicationCheck(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

#pragma warning disable S1481 // Unused local variables should be removed
        using (AdvObjectItem DrawItem = new AdvObjectItem("Page", ComponentType.Division))
        {
            #region Calculator

            DrawItem.Items = new AdvObjectItems();
            RepositoryApplication.SyncResult.Clear();
           SyncResult x = RepositoryApplication.Check(User: User, RunOption: RunOption);

            AdvObjectItem Section = DrawItem.Items.Add("Section", ComponentType.Section);
            Section.Data = x.ToData(User, RunOption);
            Section.Items = new AdvObjectItems();

            AdvObjectItem database = Section.Items.Add("database", ComponentType.CheckBox);
            database.Title = new AdvObjectPart("[lang(SyncName)]");
            database.Value = new ActionResult("[SyncCheck]");

            #endregion
            return ElementCompiler.Compile(User, RunOption, DrawItem, RunOption.DrawOption, BaseDetail);


        }
#pragma warning restore S1481 // Unused local variables should be removed
    }

    /// <summary>
    /// Needs a ProgramId in BaseDetail that parses as an int and matches one of the user's
    /// programs. For example, ProgramId=abc fails TryParse and returns the error with an empty
    /// argument; ProgramId=42 with no such program returns the error with "42".
    /// </summary>
    public static ActionResult ProgramCheck(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        if (!BaseDetail.IsNullOrEmpty("ProgramId")&&int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId))
        {
            ProgramBase Program = User.Program(RunOption, ProgramId);
            if (Program!=null)
            {
            using (AdvObjectItem DrawItem = new AdvObjectItem("Page", ComponentType.Division))
            {
                #region Calculator

                DrawItem.Items = new AdvObjectItems();
                // RepositoryProgram.SyncResult is indexed by program name, and a program that has
                // never been checked has no entry (null), so only an existing entry is cleared.
                if (RepositoryProgram.SyncResult[Program.ProgramName] != null)
                {
                    RepositoryProgram.SyncResult[Program.ProgramName].Clear();
                }
                // Passing Program limits the check to that one program.
                SyncResult x = RepositoryProgram.Check(User: User, RunOption: RunOption, Program: Program);

                AdvObjectItem Section = DrawItem.Items.Add("Section", ComponentType.Section);
                Section.Data = x.ToData(User, RunOption);
                Section.Items = new AdvObjectItems();

                AdvObjectItem database = Section.Items.Add("database", ComponentType.CheckBox);
                database.Title = new AdvObjectPart("[lang(SyncName)]");
                database.Value = new ActionResult("[SyncCheck]");

                #endregion
                return ElementCompiler.Compile(User, RunOption, DrawItem, RunOption.DrawOption, BaseDetail);

               }
                }
            else
            {
                return UltraPage.ShowError(User, RunOption, Messages.ErrorFindProgram, BaseDetail["ProgramId"].ToString());
            }
        }
        else
        {
            return UltraPage.ShowError(User, RunOption, Messages.ErrorFindProgram, "");
        }
    }

    /// <summary>
    /// Hands the whole request to RepositoryBusiness.Check, which does any parsing of ProgramId
    /// itself.
    /// </summary>
    public static ActionResult BusinessCheck(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        return RepositoryBusiness.Check(User, RunOption, BaseDetail);
    }

}
