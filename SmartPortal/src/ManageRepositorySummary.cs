/*
 * Builds the repository summary admin pages and routes each request to one of them. Draw asks
 * Code.GetActionType which view is wanted and either hands off to PlatformCheck, ApplicationCheck
 * or ProgramCheck, or builds a dashboard of platform, application, program and business sections.
 * Each check method first empties the matching static SyncResult store, runs that repository's
 * Check, and binds the result rows to a data grid. The dashboard reads the platform and
 * application stores back through SyncResult.ToData. Every page is built as a disposable
 * AdvObjectItem tree, compiled with ElementCompiler and passed to UltraPage.ShowPage together with
 * a separate PageLinks tree that holds a Back button.
 */
using System;

internal static class ManageRepositorySummary {

    /// <summary>
    /// Route prefix shared by all four pages, used for routing in GetActionType, in CreateUrl
    /// calls, as the ShowPage base and as the input to ParentUrl; changing it moves every link
    /// built here.
    /// </summary>
    static string BaseUrl = "/admin/repository/summary/";

    /// <summary>
    /// Entry point for the summary route. The action type decides whether a check runs now or the
    /// dashboard is drawn from results already held in the static stores.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        // The switch compares the returned string case-sensitively against the three literals, so
        // any other value, including null (which C# sends to default), shows the dashboard.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType) {
            case "platform":
                return PlatformCheck(User, RunOption, BaseDetail);
            case "application":
                return ApplicationCheck(User, RunOption, BaseDetail);
            case "program":
                return ProgramCheck(User, RunOption, BaseDetail);
            default: {
                // Returning from inside the using blocks is allowed: the return expression,
                // including ElementCompiler.Compile, is fully evaluated before Dispose runs on
                // repositoryLinks and then on repositoryPage.
                using (var repositoryPage = new AdvObjectItem("Page", ComponentType.Object)) {
                    repositoryPage.Items = new AdvObjectItems();
                    var platformLayout = repositoryPage.Items.Add("PlatformLayout", LayoutElementType.Section);
                    platformLayout.Items = new AdvObjectItems();

                    var platformTitle = platformLayout.Items.Add("Title", ComponentType.Label);
                    platformTitle.Title = new AdvObjectPart(User.Language.GetString("Platform"));
                    platformTitle.Value = new ActionResult("Platform Check");

                    var platformButtons = platformLayout.Items.Add("Buttons", ComponentType.Object);
                    platformButtons.Items = new AdvObjectItems();

                    var platformCheck = platformButtons.Items.Add("Section", ComponentType.Section, HtmlSectionType.subSection);
                    // Binds the rows currently held in RepositoryPlatform.SyncResult to this
                    // section. The bracketed names below (SyncName, SyncCheck) match the column
                    // names PlatformCheck uses, so the panel shows whatever the last platform
                    // check left in the store.
                    platformCheck.Data = RepositoryPlatform.SyncResult.ToData(User, RunOption);
                    platformCheck.Items = new AdvObjectItems();
                    platformCheck.Class.Append("sp-r");

                    var platformSyncPanel = platformCheck.Items.Add("SyncPanel", ComponentType.Object, HtmlDivisionType.element);
                    platformSyncPanel.Items = new AdvObjectItems();
                    platformSyncPanel.Class.Append("sp-c-1");

                    // The item name, title, value and action URL are bracketed tokens, not literal
                    // text. With a row whose SyncName is, say, Users, the action becomes BaseUrl
                    // plus /platform/Users/ once the token is filled.
                    var platformSyncItem = platformSyncPanel.Items.Add("[SyncName]", ComponentType.CheckBox, HtmlCheckBoxType.toggledButton);
                    platformSyncItem.Title = new AdvObjectPart("[lang(SyncName)]");
                    platformSyncItem.Value = new ActionResult("[SyncCheck]");
                    platformSyncItem.Action = User.CreateUrl(RunOption, BaseUrl, "/platform/[SyncName]/");
                    platformSyncItem.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    // The label repeats the checkbox's item name and action, so clicking either
                    // the toggle or its text leads to the same per-item URL.
                    var platformSyncLabel = platformSyncPanel.Items.Add("[SyncName]", ComponentType.Label);
                    platformSyncLabel.Title = new AdvObjectPart("[lang(SyncName)]");
                    platformSyncLabel.Value = new ActionResult("[lang(SyncName)]");
                    platformSyncLabel.Action = User.CreateUrl(RunOption, BaseUrl, "/platform/[SyncName]/");
                    platformSyncLabel.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    // Refresh points at the platform route, which sends GetActionType back into
                    // PlatformCheck and reruns the check.
                    var platformRefresh = platformButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.button);
                    platformRefresh.Title = new AdvObjectPart(User.Title(Titles.refresh));
                    platformRefresh.Action = User.CreateUrl(RunOption, BaseUrl, "/platform/");
                    platformRefresh.Class.Append(PlatformClass.Icon);
                    platformRefresh.Class.Append("sp-btn-refresh");
                    platformRefresh.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    var applicationLayout = repositoryPage.Items.Add("ApplicationLayout", LayoutElementType.Section);
                    applicationLayout.Items = new AdvObjectItems();

                    var applicationTitle = applicationLayout.Items.Add("Title", ComponentType.Label);
                    applicationTitle.Title = new AdvObjectPart(User.Language.GetString("Application"));
                    applicationTitle.Value = new ActionResult("Application Check");

                    var applicationButtons = applicationLayout.Items.Add("Buttons", ComponentType.Object);
                    applicationButtons.Items = new AdvObjectItems();

                    var applicationCheck = applicationButtons.Items.Add("Section", ComponentType.Section, HtmlSectionType.section);
                    // Same binding as the platform panel, but reading
                    // RepositoryApplication.SyncResult, the store ApplicationCheck clears and
                    // refills.
                    applicationCheck.Data = RepositoryApplication.SyncResult.ToData(User, RunOption);
                    applicationCheck.Items = new AdvObjectItems();
                    applicationCheck.Class.Append("sp-r");

                    var applicationSyncPanel = applicationCheck.Items.Add("SyncPanel", ComponentType.Object, HtmlDivisionType.element);
                    applicationSyncPanel.Items = new AdvObjectItems();
                    applicationSyncPanel.Class.Append("sp-c-1");

                    var applicationSyncItem = applicationSyncPanel.Items.Add("[SyncName]", ComponentType.CheckBox, HtmlCheckBoxType.toggledButton);
                    applicationSyncItem.Title = new AdvObjectPart("[lang(SyncName)]");
                    applicationSyncItem.Value = new ActionResult("[SyncCheck]");
                    // This path segment is written with a capital A, while the refresh button
                    // below uses a lower-case segment and the switch above compares against
                    // lower-case application.
                    applicationSyncItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Application/[SyncName]/");
                    applicationSyncItem.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    var applicationSyncLabel = applicationSyncPanel.Items.Add("[SyncName]", ComponentType.Label);
                    applicationSyncLabel.Title = new AdvObjectPart("[lang(SyncName)]");
                    applicationSyncLabel.Value = new ActionResult("[lang(SyncName)]");
                    applicationSyncLabel.Action = User.CreateUrl(RunOption, BaseUrl, "/Application/[SyncName]/");
                    applicationSyncLabel.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    var applicationRefresh = applicationButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.button);
                    applicationRefresh.Title = new AdvObjectPart(User.Title(Titles.refresh));
                    // Unlike the platform refresh, this action is built by plain string
                    // concatenation on BaseUrl instead of through User.CreateUrl.
                    applicationRefresh.Action = new ActionResult(BaseUrl + "/application/");
                    applicationRefresh.Class.Append(PlatformClass.Icon);
                    applicationRefresh.Class.Append("sp-btn-refresh");
                    applicationRefresh.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    var programSection = repositoryPage.Items.Add("Section", ComponentType.Section);
                    // Unlike the other sections, this one is bound to the user's visible programs.
                    // Each row supplies the ProgramTitle, ProgramName and ProgramId tokens used by
                    // the items nested below.
                    programSection.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Program, ProgramVisible.Show);
                    programSection.Items = new AdvObjectItems();

                    var programLayout = programSection.Items.Add("ProgramLayout", LayoutElementType.Section);
                    programLayout.Items = new AdvObjectItems();
                    var programTitle = programLayout.Items.Add("Title", ComponentType.Label);
                    programTitle.Title = new AdvObjectPart("[ProgramTitle]");
                    programTitle.Value = new ActionResult("Program Check");
                    var programButtons = programLayout.Items.Add("Buttons", ComponentType.Object);
                    programButtons.Items = new AdvObjectItems();

                    var programSettings = programButtons.Items.Add("settings", ComponentType.CheckBox, HtmlCheckBoxType.toggledButton);
                    programSettings.Title = new AdvObjectPart(User.Title(Titles.settings));
                    // Each toggle's value is a token expression taking the row's program name plus
                    // a second argument: release here, then database and objects for the next two
                    // toggles.
                    programSettings.Value = new ActionResult("[Repository([ProgramName],release)]");
                    // The variable is reused for the label. The checkbox was already added to
                    // programButtons.Items by the previous Add, so reassigning the variable does
                    // not remove it. The database and object pairs below follow the same pattern.
                    programSettings = programButtons.Items.Add("settingLabel", ComponentType.Label);
                    programSettings.Title = new AdvObjectPart(User.Title(Titles.settings));
                    programSettings.Value = new ActionResult(User.Title(Titles.settings));

                    var programDatabase = programButtons.Items.Add("database", ComponentType.CheckBox, HtmlCheckBoxType.toggledButton);
                    programDatabase.Title = new AdvObjectPart(User.Title(Titles.database));
                    programDatabase.Value = new ActionResult("[Repository([ProgramName],database)]");
                    programDatabase = programButtons.Items.Add("databaseLabel", ComponentType.Label);
                    programDatabase.Title = new AdvObjectPart(User.Title(Titles.database));
                    programDatabase.Value = new ActionResult(User.Title(Titles.database));
                    var programObject = programButtons.Items.Add("object", ComponentType.CheckBox, HtmlCheckBoxType.toggledButton);
                    programObject.Title = new AdvObjectPart(User.Title(Titles.Object));
                    programObject.Value = new ActionResult("[Repository([ProgramName],objects)]");
                    programObject = programButtons.Items.Add("objectLabel", ComponentType.Label);
                    programObject.Title = new AdvObjectPart(User.Title(Titles.Object));
                    programObject.Value = new ActionResult(User.Title(Titles.Object));

                    var programRefresh = programButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.button);
                    programRefresh.Title = new AdvObjectPart(User.Title(Titles.refresh));
                    // Routes to ProgramCheck, which needs ProgramId filled from the current row;
                    // without it ProgramCheck shows the not-found error.
                    programRefresh.Action = new ActionResult(BaseUrl + "/program/?ProgramId=[ProgramId]");
                    programRefresh.Class.Append(PlatformClass.Icon);
                    programRefresh.Class.Append("sp-btn-refresh");
                    programRefresh.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    var businessLayout = repositoryPage.Items.Add("BusinessLayout", LayoutElementType.Section);
                    businessLayout.Items = new AdvObjectItems();

                    var businessTitle = businessLayout.Items.Add("Title", ComponentType.Label);
                    // Title comes from the user's business record rather than from the language
                    // strings used by the other sections.
                    businessTitle.Title = new AdvObjectPart(User.Business(RunOption).BusinessTitle);
                    businessTitle.Value = new ActionResult("Business Check");

                    var businessButtons = businessLayout.Items.Add("Buttons", ComponentType.Object);
                    businessButtons.Items = new AdvObjectItems();
                    var businessReleaseCheck = businessButtons.Items.Add("settings", ComponentType.CheckBox);
                    businessReleaseCheck.Title = new AdvObjectPart(User.Title(Titles.settings));
                    // Evaluated once while the page is built, so every render shows the
                    // ReleaseCheck value as text at that moment rather than a per-row token.
                    businessReleaseCheck.Value = new ActionResult(RepositoryBusiness.ReleaseCheck.ToString());

                    var businessRefresh = businessButtons.Items.Add("refresh", ComponentType.Button, HtmlButtonType.button);
                    businessRefresh.Title = new AdvObjectPart(User.Title(Titles.refresh));
                    // Carries a ProgramId token although this section has no Data of its own to
                    // supply row values.
                    businessRefresh.Action = new ActionResult(BaseUrl + "/business/?ProgramId=[ProgramId]");
                    businessRefresh.Class.Append(PlatformClass.Icon);
                    businessRefresh.Class.Append("sp-btn-refresh");
                    businessRefresh.AddAttribute(ItemAttribute.Inline, Ultra_Type.Inline);

                    // Links live in their own disposable tree and are passed to ShowPage
                    // separately from the compiled body. Here Back goes to the literal repository
                    // root, while the check pages compute their Back target with ParentUrl.
                    using (var repositoryLinks = new AdvObjectItem("PageLinks", ComponentType.Control)) {
                        repositoryLinks.Items = new AdvObjectItems();
                        var linkBack = repositoryLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
                        linkBack.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository),
                            ElementCompiler.Compile(User, RunOption, repositoryPage, RunOption.DrawOption, BaseDetail.GetList()),
                            "", "Repository", "", repositoryLinks, BaseDetail);
                    }
                }
            }
        }
    }
        
    /// <summary>
    /// Runs the platform check on demand and shows its rows as a numbered grid with name, need,
    /// count, note and result columns.
    /// </summary>
    public static ActionResult PlatformCheck(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (var platformCheck = new AdvObjectItem("Page", ComponentType.Object)) {
            platformCheck.Items = new AdvObjectItems();
            // Empties the shared platform store before Check runs so entries from earlier runs are
            // not kept. The dashboard reads this same store, so it also loses those entries.
            RepositoryPlatform.SyncResult.Clear();
            var platformResult = RepositoryPlatform.Check(User, RunOption);
            // Data is the live result returned by Check, not the store, so this grid shows exactly
            // this run's rows.
            var platformSection = platformCheck.Items.Add("Section", ComponentType.Data);
            platformSection.Data = platformResult.ToData(User, RunOption);
            platformSection.Items = new AdvObjectItems();

            var platformRow = platformSection.Items.Add("Row", ComponentType.Label);
            platformRow.Title = new AdvObjectPart(User.Title(Titles.No));
            // Row number column, produced by an increment token over the _Index field; only the
            // platform grid adds the centring class to it.
            platformRow.Value = new ActionResult("[inc(_Index)]");
            platformRow.Class.Append("sp-centr");

            // Each Add names a field of the result rows (SyncName, SyncCheck, SyncCount, SyncNote,
            // SyncResult); the item name is what links the column to the row data, and only the
            // header title is set here.
            var platformSyncName = platformSection.Items.Add("SyncName", ComponentType.Label);
            platformSyncName.Title = new AdvObjectPart(User.Title(Titles.Name));

            var platformSyncCheck = platformSection.Items.Add("SyncCheck", ComponentType.CheckBox);
            platformSyncCheck.Title = new AdvObjectPart(User.Title(Titles.need));

            var platformSyncCount = platformSection.Items.Add("SyncCount", ComponentType.Label);
            platformSyncCount.Title = new AdvObjectPart(User.Title(Titles.number));

            var platformSyncNote = platformSection.Items.Add("SyncNote", ComponentType.Label);
            platformSyncNote.Title = new AdvObjectPart(User.Title(Titles.description));

            var platformResultLabel = platformSection.Items.Add("SyncResult", ComponentType.Label);
            platformResultLabel.Title = new AdvObjectPart(User.Title(Titles.result));


            using (var platformCheckLinks = new AdvObjectItem("PageLinks", ComponentType.Control)) {
                platformCheckLinks.Items = new AdvObjectItems();
                var linkBack = platformCheckLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
                // Back goes to the parent of BaseUrl, one level above the summary route.
                linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository),
                    ElementCompiler.Compile(User, RunOption, platformCheck, RunOption.DrawOption, BaseDetail.GetList()),
                    "", "Repository", "", platformCheckLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Same flow as PlatformCheck, applied to RepositoryApplication: clear its store, run Check,
    /// show the returned rows in the same column layout.
    /// </summary>
    public static ActionResult ApplicationCheck(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (var applicationCheck = new AdvObjectItem("Page", ComponentType.Object)) {
            applicationCheck.Items = new AdvObjectItems();
            // Clearing first drops earlier application entries, including those the dashboard's
            // application panel binds to.
            RepositoryApplication.SyncResult.Clear();
            var applicationResult = RepositoryApplication.Check(User, RunOption);
            var applicationSection = applicationCheck.Items.Add("Section", ComponentType.Data);
            applicationSection.Data = applicationResult.ToData(User, RunOption);
            applicationSection.Items = new AdvObjectItems();

            var applicationRow = applicationSection.Items.Add("Row", ComponentType.Label);
            applicationRow.Title = new AdvObjectPart(User.Title(Titles.No));
            // Same row counter as the platform grid, without the centring class.
            applicationRow.Value = new ActionResult("[inc(_Index)]");

            var applicationSyncName = applicationSection.Items.Add("SyncName", ComponentType.Label);
            applicationSyncName.Title = new AdvObjectPart(User.Title(Titles.Name));

            var applicationSyncCheck = applicationSection.Items.Add("SyncCheck", ComponentType.CheckBox);
            applicationSyncCheck.Title = new AdvObjectPart(User.Title(Titles.need));

            var applicationSyncCount = applicationSection.Items.Add("SyncCount", ComponentType.Label);
            applicationSyncCount.Title = new AdvObjectPart(User.Title(Titles.number));

            var applicationSyncNote = applicationSection.Items.Add("SyncNote", ComponentType.Label);
            applicationSyncNote.Title = new AdvObjectPart(User.Title(Titles.description));

            var applicationResultLabel = applicationSection.Items.Add("SyncResult", ComponentType.Label);
            applicationResultLabel.Title = new AdvObjectPart(User.Title(Titles.result));

            using (var applicationCheckLinks = new AdvObjectItem("PageLinks", ComponentType.Control)) {
                applicationCheckLinks.Items = new AdvObjectItems();
                var linkBack = applicationCheckLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
                linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository),
                    ElementCompiler.Compile(User, RunOption, applicationCheck, RunOption.DrawOption, BaseDetail.GetList()),
                    "", "Repository", "", applicationCheckLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Checks one program chosen by the ProgramId request value and shows its result rows; bad or
    /// unknown ids lead to an error page instead.
    /// </summary>
    public static ActionResult ProgramCheck(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        // Both tests must pass: the value must be present and must parse as an int. For example,
        // 12 parses to 12 and goes on to the lookup, while abc or a missing value falls to the
        // final else.
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int ProgramId)) {
            var Program = User.Program(RunOption, ProgramId);
            // A well-formed id that matches no program reaches the else branch below, which
            // reports the raw id text.
            if (Program != null) {
                using (var ProgramCheck = new AdvObjectItem("Page", ComponentType.Object)) {
                    ProgramCheck.Items = new AdvObjectItems();
                    // The program store is keyed by program name. The ContainsKey guard means a
                    // program with no entry yet is not indexed, and only this program's entry is
                    // cleared; other programs' entries are left as they are.
                    if (RepositoryProgram.SyncResult.ContainsKey(Program.ProgramName)) {
                        RepositoryProgram.SyncResult[Program.ProgramName].Clear();
                    }
                    // Check receives the resolved program object rather than the raw id, so it
                    // always works on a program that User.Program returned.
                    var ProgramResult = RepositoryProgram.Check(User, RunOption, Program);
                    var ProgramSection = ProgramCheck.Items.Add("Section", ComponentType.Data);
                    // As in the other check pages, the grid is bound to the returned result, not
                    // to the stored entry that was just cleared.
                    ProgramSection.Data = ProgramResult.ToData(User, RunOption);
                    ProgramSection.Items = new AdvObjectItems();

                    var ProgramRow = ProgramSection.Items.Add("Row", ComponentType.Label);
                    ProgramRow.Title = new AdvObjectPart(User.Title(Titles.No));
                    ProgramRow.Value = new ActionResult("[inc(_Index)]");

                    var ProgramSyncName = ProgramSection.Items.Add("SyncName", ComponentType.Label);
                    ProgramSyncName.Title = new AdvObjectPart(User.Title(Titles.Name));

                    var ProgramSyncCheck = ProgramSection.Items.Add("SyncCheck", ComponentType.CheckBox);
                    ProgramSyncCheck.Title = new AdvObjectPart(User.Title(Titles.need));

                    var ProgramSyncCount = ProgramSection.Items.Add("SyncCount", ComponentType.Label);
                    ProgramSyncCount.Title = new AdvObjectPart(User.Title(Titles.number));

                    var ProgramSyncNote = ProgramSection.Items.Add("SyncNote", ComponentType.Label);
                    ProgramSyncNote.Title = new AdvObjectPart(User.Title(Titles.description));

                    var ProgramResultLabel = ProgramSection.Items.Add("SyncResult", ComponentType.Label);
                    ProgramResultLabel.Title = new AdvObjectPart(User.Title(Titles.result));

                    using (var ProgramCheckLinks = new AdvObjectItem("PageLinks", ComponentType.Control)) {
                        ProgramCheckLinks.Items = new AdvObjectItems();
                        var linkBack = ProgramCheckLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
                        // Back uses the same parent-of-BaseUrl target as the other check pages, so
                        // it leaves the program context instead of returning to a per-program
                        // view.
                        linkBack.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        linkBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                        linkBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository),
                            ElementCompiler.Compile(User, RunOption, ProgramCheck, RunOption.DrawOption, BaseDetail.GetList()),
                            "", "Repository", "", ProgramCheckLinks, BaseDetail);
                    }
                }
            }
            else {
                // Unknown program: the not-found message includes the id exactly as it was sent,
                // for example 12 when no program has that id.
                return UltraPage.ShowError(User, RunOption, Messages.notFound, BaseDetail["ProgramId"].ToString(),
                    Suggestions.goback);
            }
        }
        else {
            // Missing or non-numeric id: the same not-found message, but with an empty detail
            // because there is no valid id to report.
            return UltraPage.ShowError(User, RunOption, Messages.notFound, "", Suggestions.goback);
        }
    }
}
