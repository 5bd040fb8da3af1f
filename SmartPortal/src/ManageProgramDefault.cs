/*
 * Serves the admin pages that list, create, edit, delete and export the default settings records
 * (ProgramDefault) of one selected program. Draw is the entry point: it reads the action type of
 * the request and hands the same user, run options, request parameters and selected program to one
 * page builder. Each builder assembles a tree of AdvObjectItem elements, compiles it with
 * ElementCompiler, and either wraps it in a page shell or returns a JavaScript notice. Writes go
 * through ProgramDefaultHandler and are followed by InitialDefault on the user's program object,
 * so the defaults held there match storage. The static BaseUrl prefix is the shared state behind
 * most links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SmartPlatform;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;


/// <summary>
/// All members are static and the class is internal. No request data is kept between calls:
/// everything a page needs arrives as method arguments, except the BaseUrl prefix and the
/// DefaultSecurity property.
/// </summary>
internal static class ManageProgramDefault
{
    /// <summary>
    /// Readable from anywhere the class is visible, but its setter is private, so only code inside
    /// this class can assign it. The ShowDefault grid column of the same name is a local variable
    /// and does not touch this property.
    /// </summary>
    public static AdvObjectItem DefaultSecurity
    {
        get;
        private set;
    }
    /// <summary>
    /// Every request for this section arrives here. The action type comes from Code.GetActionType,
    /// given the request list and BaseUrl. Actions that work on the whole program are matched
    /// first. Actions bound to one record are matched only after ProgramDefaultId has parsed as an
    /// int, so those builders never receive an unparsed id.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Assigned only by the TryParse in the id check below. It is read only inside that branch,
        // where TryParse has succeeded.
        int ProgramDefaultId;
        // Actions that need no record id are dispatched first. Any other action falls through to
        // the record-id check below.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            // An empty action type gets the full page, with the toolbar and page shell built by
            // Show. Show then calls ShowDefault for the grid inside it.
            case "":
                    return Show(User, RunOption, BaseDetail, SelectProgram);
            // "Show" returns only the compiled grid from ShowDefault, without the toolbar links or
            // the UltraPage shell that the empty action adds.
            case "Show":
                    return ShowDefault(User, RunOption, BaseDetail, SelectProgram);
            // "base" opens the second grid, read straight from storage by
            // ProgramDefaultHandler.Loads, with its own Back link to /List/.
            case "base":
                    return BaseDefault(User, RunOption, BaseDetail, SelectProgram);
            // Insert needs no id because EnterDefault starts from a new, blank ProgramDefault.
            case "insert":
                    return EnterDefault(User, RunOption, BaseDetail, SelectProgram);
            // Save is dispatched before the id check. SaveDefault reads every value, the hidden
            // ProgramDefaultId included, from the posted fields itself.
            case "save":
                    return SaveDefault(User, RunOption, BaseDetail, SelectProgram);
            // Export of all defaults works from SelectProgram.ProgramId, so no record id is
            // needed.
            case "exportall":
                    return ExportAll(User, RunOption, BaseDetail, SelectProgram);
        }
        // Edit, delete and single export all need a numeric ProgramDefaultId. A missing or
        // non-numeric id ends with a not-found notice, whatever the action.
        if (!BaseDetail.IsNull("ProgramDefaultId") && int.TryParse(BaseDetail["ProgramDefaultId"].ToString(), out ProgramDefaultId))
        {
            // The action type is read again here because only id-bound actions are meant to match
            // at this point.
            switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                // Edit loads the record by the parsed id and shows it in the same form that insert
                // uses.
                case "edit":
                        return EditDefault(User, RunOption, BaseDetail, SelectProgram, ProgramDefaultId);
                // The first delete request returns a confirmation form. The second request,
                // carrying Confirm, passes through this same case again before the record is
                // removed.
                case "delete":
                        return DeleteDefault(User, RunOption, BaseDetail, SelectProgram, ProgramDefaultId);
                // SelectProgram is not passed on, because a single export looks the record up by
                // ProgramDefaultId alone.
                case "export":
                        return ExportDefault(User, RunOption, BaseDetail, ProgramDefaultId);
            }	
            // The id parsed, but the action was none of the id-bound ones, so a plain message is
            // returned instead of a page.
            return new ActionResult(User.Message(Messages.noterror));
        }
        else
        {
            // Reached when ProgramDefaultId is absent or does not parse. For example,
            // ProgramDefaultId=abc, or an edit link with no id at all, ends here with the NoFound
            // message.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Successfull), User.Message(Messages.NoFound), "");
        }
    }
    /// <summary>
    /// Builds the full list page: the toolbar links plus the grid from ShowDefault, wrapped in the
    /// standard page shell.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // PageLinks holds the toolbar buttons. The using block stays open until ShowPage has
        // returned, so the items are still live while the page is built.
        using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
        {
            PageLinks.Items = new AdvObjectItems();
            // Back is added with no target. The switch on _Source below sets its Action in every
            // branch.
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);

            // Back Parent
            switch (BaseDetail.Get("_Source").ToLower())
            {
                case "advance":
                    // _Source records which page opened this list, so Back returns there. Matching
                    // is case-insensitive; any other value, or none, goes to the program list.
                    Back.Action = User.CreateUrl(RunOption, "/admin/program/advance/default/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    break;
                // The Back link of Form sends _Source=Detail. ToLower turns that into "detail", so
                // after the edit form the list's Back leads to the program detail page.
                case "detail":
                    Back.Action = User.CreateUrl(RunOption, "/admin/program/Detail/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    break;
                default:
                    // Used for a missing _Source, and for any value other than advance or detail.
                    // This link carries no ProgramId.
                    Back.Action = User.CreateUrl(RunOption, "/admin/program/list/");
                    break;
            }
            // The caption is the localized List title. The icon comes from User.CreateIcon, while
            // the other toolbar buttons wrap User.GetIcon in an AdvObjectImage.
            Back.Title = new AdvObjectPart(User.Title(Titles.List));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            //Export All
            AdvObjectItem ExportAll = PageLinks.Items.Add("exportall", ComponentType.Button, HtmlButtonType.submit);
            // Export and import act on every default of the selected program, so only ProgramId is
            // passed, with no record id.
            ExportAll.Action = User.CreateUrl(RunOption, BaseUrl, "/exportall/?ProgramId=" + SelectProgram.ProgramId.ToString());
            // Export All gets no SetAccess call in this method, so this method adds no access role
            // to it.
            ExportAll.Title = new AdvObjectPart(User.Title(Titles.Export));
            ExportAll.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Export.png"));
            //Import All
            AdvObjectItem ImportAll = PageLinks.Items.Add("Import", ComponentType.Button, HtmlButtonType.submit);
            // Like Export All, the Import link carries only ProgramId, since it applies to the
            // program as a whole.
            ImportAll.Action = User.CreateUrl(RunOption, BaseUrl, "/Import/?ProgramId=" + SelectProgram.ProgramId.ToString());
            ImportAll.Title = new AdvObjectPart(User.Title(Titles.Import));
            ImportAll.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Import.png"));
            // Import and Insert are shown only to users with write access. Export carries no
            // access check here.
            ImportAll.SetAccess(User, RunOption, AccessRole.Write);
            // Add
            AdvObjectItem Insert = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.submit);
            // ProgramId is carried in every toolbar link, so the follow-up request names the same
            // program. Form then fills its hidden ProgramId from SelectProgram.
            Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Insert.Title = new AdvObjectPart(User.Title(Titles.newitem));
            Insert.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/insert.png"));
            // SetAccess with AccessRole.Write is applied to the Insert button, the same role as
            // Import.
            Insert.SetAccess(User, RunOption, AccessRole.Write);
            // The title is the localized Default title, a colon, then the program title from
            // Code.GetProgramTitle. For example, Default and Portal give "Default:Portal".
            string Title = User.Title(Titles.Default) + ":" + Code.GetProgramTitle(User, SelectProgram);
            // The grid is rendered first by ShowDefault and then embedded as the body of the page.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ShowDefault(User, RunOption, BaseDetail, SelectProgram), "User", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Renders the defaults of the selected program as a grid. With no rows, it shows a prompt to
    /// create the first default instead.
    /// </summary>
    public static ActionResult ShowDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Result is the root element. Depending on the data it receives either the Grid item or
        // the SuggestionPage item, never both.
        using (AdvObjectItem Result = new AdvObjectItem("ShowDefault", ComponentType.Content))
        {
            // Items must exist before any child is added, since the Add calls below go through
            // Result.Items.
            Result.Items = new AdvObjectItems();
            // Defaults are taken from the program object held for this user, not read straight
            // from the table. This is why save and delete call InitialDefault afterwards. For a
            // program the user does not hold, User.Program gives another program: the selected
            // program's own defaults are read then.
            ProgramInfo Held = User.Program(RunOption, SelectProgram.ProgramId);
            // The null test is needed as well: without it, a missing held program would throw on
            // Held.ProgramId before the fallback could run. After this line Held always has the
            // requested ProgramId.
            if (Held == null || Held.ProgramId != SelectProgram.ProgramId) { SelectProgram.InitialDefault(User, RunOption); Held = SelectProgram; }
            // DSource is disposed when this block ends. For that reason both Compile calls sit
            // inside it, while the data is still usable.
            using(AdvData DSource = Held.Defaults.ToData(User, RunOption))
            {
                // An empty data set leads to the else branch, which shows the suggestion with an
                // Insert button instead of a grid with no rows.
                if (!DSource.Empty())
                {
                    AdvObjectItem Grid = Result.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    // The columns added below are bound to DSource by item name. ProgramId, for
                    // example, reads the ProgramId column of each row.
                    Grid.Data = DSource;
                    // FormView is set to true for this grid, as it is in BaseDefault.
                    Grid.AddAttribute(ItemAttribute.FormView, true);
                    // Caps the grid at the application-wide row limit.
                    Grid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                    //Row
                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                    // [inc(_index)] is evaluated per row by the compiler, giving a running row
                    // number.
                    Row.Value = new ActionResult("[inc(_index)]");
                    Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // ItemMinWidth and ItemWidth are set separately. The values here (50 and 35)
                    // are kept as they are.
                    Row.ItemMinWidth = 50;
                    Row.ItemWidth = 35;
                    //Program
                    AdvObjectItem ProgramId = Grid.Items.Add("ProgramId", ComponentType.List);
                    ProgramId.Title = new AdvObjectPart(User.Title(Titles.Program));
					// The list resolves each row's ProgramId to a name. It is limited to visible
					// programs of the multi-site choice, so a program outside that set shows no
					// name.
					ProgramId.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.MultiSite, ProgramVisible.Visible));
                    // Each cell shows the ProgramName of the list row whose ProgramId equals the
                    // cell value. A ProgramId of 12, for example, displays the name stored on list
                    // row 12.
                    ProgramId.AddAttribute(ItemAttribute.ListText, "ProgramName");
                    ProgramId.AddAttribute(ItemAttribute.ListValue, "ProgramId");
                    ProgramId.ItemMinWidth = 75; ProgramId.ItemWidth = 100;
                    // Class
                    AdvObjectItem ClassId = Grid.Items.Add("ApplicationClassId", ComponentType.List);
                    ClassId.Title = new AdvObjectPart(User.Title(Titles.Class));
					// The class list comes from the application's classes. A row's
					// ApplicationClassId is shown as the ClassName of the matching class.
					ClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
                    ClassId.AddAttribute(ItemAttribute.ListText, "ClassName");
                    ClassId.AddAttribute(ItemAttribute.ListValue, "ApplicationClassId");
                    ClassId.ItemMinWidth = 75;
                    ClassId.ItemWidth = 100;
                    // Main
                    AdvObjectItem DefaultThemes = Grid.Items.Add("DefaultThemes");
                    DefaultThemes.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                    DefaultThemes.ItemMinWidth = 75;
                    DefaultThemes.ItemWidth = 100;
                    // The stored setting columns set ItemIsCompiled to false. That marks their
                    // text as not compiled, unlike the Row label and the buttons, whose bracketed
                    // placeholders must be filled per row.
                    DefaultThemes.ItemIsCompiled = false;
                    AdvObjectItem DefaultDirectory = Grid.Items.Add("DefaultDirectory");
                    DefaultDirectory.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                    DefaultDirectory.ItemMinWidth = 75;
                    DefaultDirectory.ItemWidth = 100;
                    DefaultDirectory.ItemIsCompiled = false;
                    // Web
                    AdvObjectItem DefaultPage = Grid.Items.Add("DefaultPage");
                    DefaultPage.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                    DefaultPage.ItemMinWidth = 75;
                    DefaultPage.ItemWidth = 100;
                    DefaultPage.ItemIsCompiled = false;
                    AdvObjectItem DefaultObject = Grid.Items.Add("DefaultObject");
                    DefaultObject.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                    DefaultObject.ItemMinWidth = 100;
                    DefaultObject.ItemWidth = 100;
                    DefaultObject.ItemIsCompiled = false;
                    AdvObjectItem DefaultComplete = Grid.Items.Add("DefaultComplete");
                    DefaultComplete.Title = new AdvObjectPart(User.Title(Titles.Complete));
                    DefaultComplete.ItemMinWidth = 100;
                    DefaultComplete.ItemWidth = 100;
                    DefaultComplete.ItemIsCompiled = false;
                    // controller
                    AdvObjectItem DefaultService = Grid.Items.Add("DefaultService");
                    DefaultService.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                    DefaultService.ItemMinWidth = 100;
                    DefaultService.ItemWidth = 100;
                    DefaultService.ItemIsCompiled = false;
                    // This local variable has the same name as the static DefaultSecurity property
                    // and hides it for the rest of the block. Here it refers only to the grid
                    // column.
                    AdvObjectItem DefaultSecurity = Grid.Items.Add("DefaultSecurity");
                    DefaultSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
                    DefaultSecurity.ItemMinWidth = 100;
                    DefaultSecurity.ItemWidth = 100;
                    DefaultSecurity.ItemIsCompiled = false;

                    //Edit
                    AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.submit);
                    // [ProgramDefaultId] is a per-row placeholder that the grid fills from each
                    // row's data. Every button therefore targets its own record.
                    Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                    Edit.ItemWidth = 35;
                    // Edit is gated by AccessRole.Edit, while the toolbar's Insert and Import use
                    // AccessRole.Write.
                    Edit.SetAccess(User, RunOption, AccessRole.Edit);
                    Edit.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Link);
                    // The Delete column is added only when the run options allow deletion.
                    // SetAccess below applies the per-user role on top of that.
                    if (RunOption.CheckAccess(User, AccessRole.CanDelete))
                    {
                        // Delete
                        AdvObjectItem Delete = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.submit);
                        // The delete link carries both ids. Draw needs ProgramDefaultId to reach
                        // DeleteDefault, and DeleteDefault uses ProgramId for its return URL after
                        // the delete.
                        Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                        Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                        Delete.ItemWidth = 35;
                        Delete.SetAccess(User, RunOption, AccessRole.Delete);
                        // The Remote style is shared with the Export button and the form's Delete
                        // button. The numbers on the next two lines are passed through as given.
                        Delete.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Remote);
                        Delete.AddAttribute(ItemAttribute.OldX, 0.5);
                        Delete.AddAttribute(ItemAttribute.TooltipDelay, 0.5);
                    }
                    // Export
                    AdvObjectItem Export = Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.submit);
                    // The per-row export goes through Draw's export case, which needs only the
                    // parsed ProgramDefaultId.
                    Export.Action = User.CreateUrl(RunOption, BaseUrl, "/Export/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                    Export.Title = new AdvObjectPart(User.Title(Titles.Export));
                    Export.Image = User.CreateIcon(RunOption, "/object/Export.png");
                    Export.ItemWidth = 35;
                    Export.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Remote);
                    Export.AddAttribute(ItemAttribute.OldX, 0.8);
                    Export.AddAttribute(ItemAttribute.TooltipDelay, 0.8);
                }
                else
                {
                    //Insert
                    AdvObjectItem Suggestion = Result.Items.Add("SuggestionPage", SystemElementType.Suggestion);
                    // These two texts are literal English strings. They are not looked up through
                    // User.Title or User.Message like the other captions.
                    Suggestion.Title = new AdvObjectPart("No Result Found");
                    Suggestion.Note = new AdvObjectPart("Get Start by Create New Default ");
                    Suggestion.Image = new AdvObjectImage(User.GetIcon(RunOption, "/image/insertIcon.png"));
                    Suggestion.Items = new AdvObjectItems();
                    AdvObjectItem Insert = Suggestion.Items.Add("Insert", ComponentType.Button, HtmlButtonType.submit);
                    Insert.Title = new AdvObjectPart(User.Title(Titles.newitem));
                    // The link is the same as the toolbar's Insert. Unlike the toolbar button,
                    // this one has no SetAccess call.
                    Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    // The primary and sw100 classes are appended to the button's Class list.
                    Insert.Class.Append(PlatformClass.primary);
                    Insert.Class.Append(PlatformClass.sw100);
                    Insert.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Link.ToString());
                }
                // The compiler works on the whole Result tree, so every item has to be added
                // before this call.
                return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
    /// <summary>
    /// An alternative grid view over all defaults of the program, loaded through the handler rather
    /// than the program object. Its columns are built first and attached only when data exists.
    /// </summary>
    private static ActionResult BaseDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Columns is created up front and disposed when the method ends. When no rows are found it
        // is never attached to the grid.
        using (AdvObjectItems Columns = new AdvObjectItems())
        {
            //Row
            AdvObjectItem Row = Columns.Add("Row", ComponentType.Label);
            Row.Title = new AdvObjectPart(User.Title(Titles.Row));
            // The row counter placeholder is written [inc(_Index)] here, as it is in TotalDefault.
            Row.Value = new ActionResult("[inc(_Index)]");
            Row.ItemWidth = 35;
            // Class
            AdvObjectItem ClassId = Columns.Add("ApplicationClassId", ComponentType.List);
            ClassId.Title = new AdvObjectPart(User.Title(Titles.Class));
			ClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            ClassId.AddAttribute(ItemAttribute.ListText, "ClassName");
            ClassId.AddAttribute(ItemAttribute.ListValue, "ApplicationClassId");
            ClassId.ItemMinWidth = 75;
            ClassId.ItemWidth = 100;
            // Position
            AdvObjectItem DefaultObject = Columns.Add("DefaultObject");
            DefaultObject.Title = new AdvObjectPart(User.Title(Titles.Object));
            DefaultObject.ItemMinWidth = 100;
            DefaultObject.ItemWidth = 100;
            DefaultObject.ItemIsCompiled = false;
            AdvObjectItem DefaultPage = Columns.Add("DefaultPage");
            DefaultPage.Title = new AdvObjectPart(User.Title(Titles.Page));
            DefaultPage.ItemMinWidth = 100;
            DefaultPage.ItemWidth = 100;
            DefaultPage.ItemIsCompiled = false;
            // Controller
            AdvObjectItem DefaultService = Columns.Add("DefaultService");
            // DefaultService is captioned with the DefaultContent title, and DefaultDirectory with
            // ContentPage, in this grid only.
            DefaultService.Title = new AdvObjectPart(User.Title(Titles.DefaultContent));
            DefaultService.ItemMinWidth = 100;
            DefaultService.ItemWidth = 100;
            DefaultService.ItemIsCompiled = false;
            AdvObjectItem DefaultDirectory = Columns.Add("DefaultDirectory");
            DefaultDirectory.Title = new AdvObjectPart(User.Title(Titles.ContentPage));
            DefaultDirectory.ItemMinWidth = 100;
            DefaultDirectory.ItemWidth = 100;
            DefaultDirectory.ItemIsCompiled = false;
            // Theme
            AdvObjectItem DefaultThemes = Columns.Add("DefaultThemes");
            DefaultThemes.Title = new AdvObjectPart(User.Title(Titles.Theme));
            DefaultThemes.ItemMinWidth = 100;
            DefaultThemes.ItemWidth = 100;
            DefaultThemes.ItemIsCompiled = false;
            // DefaultBrowse appears in this grid and in TotalDefault, but not in ShowDefault's
            // columns.
            AdvObjectItem DefaultBrowse = Columns.Add("DefaultBrowse");
            DefaultBrowse.Title = new AdvObjectPart(User.Title(Titles.BrowsePage));
            DefaultBrowse.ItemMinWidth = 100;
            DefaultBrowse.ItemWidth = 100;
            DefaultBrowse.ItemIsCompiled = false;
            AdvObjectItem DefaultComplete = Columns.Add("DefaultComplete");
            DefaultComplete.Title = new AdvObjectPart(User.Title(Titles.CompletePage));
            DefaultComplete.ItemMinWidth = 100;
            DefaultComplete.ItemWidth = 100;
            DefaultComplete.ItemIsCompiled = false;
            // Default Security
            AdvObjectItem DefaultLogin = Columns.Add("DefaultLogin");
            DefaultLogin.Title = new AdvObjectPart(User.Title(Titles.SignIn));
            DefaultLogin.ItemMinWidth = 100;
            DefaultLogin.ItemWidth = 100;
            DefaultLogin.ItemIsCompiled = false;
            // Key
            AdvObjectItem DefaultKeyActive = Columns.Add("DefaultKeyActive");
            DefaultKeyActive.Title = new AdvObjectPart(User.Title(Titles.ActiveKey));
            DefaultKeyActive.ItemMinWidth = 100;
            DefaultKeyActive.ItemWidth = 100;
            DefaultKeyActive.ItemIsCompiled = false;
            AdvObjectItem DefaultKeyTime = Columns.Add("DefaultKeyTime");
            DefaultKeyTime.Title = new AdvObjectPart(User.Title(Titles.TimeKey));
            DefaultKeyTime.ItemMinWidth = 100;
            DefaultKeyTime.ItemWidth = 100;
            DefaultKeyTime.ItemIsCompiled = false;
            // As in ShowDefault, the Delete column is added only when the CanDelete check of the
            // run options passes for this user.
            if (RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                // Delete
                AdvObjectItem Delete = Columns.Add("Delete", ComponentType.Button, HtmlButtonType.submit);
                Delete.ItemWidth = 35;
                // The row's ProgramDefaultId fills the placeholder, so the delete request passes
                // Draw's id check.
                Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[ProgramDefaultId]");
                Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                Delete.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                Delete.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Remote);
            }
            // Result starts as a successful ActionResult. It collects either the compiled grid or
            // the no-record note, and becomes the page body.
            using (ActionResult Result = new ActionResult(ResultType.Successful))
            {

                // Grid is its own root here. It is not inside a Content item as in ShowDefault, so
                // Compile receives it directly.
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    // Rows come straight from storage for this ProgramId. They can therefore
                    // differ from the cached defaults that ShowDefault reads.
                    using (AdvData DSource = ProgramDefaultHandler.Loads(User, RunOption, SelectProgram.ProgramId))
                    {
                        // Grid.Data is the same object as DSource. The emptiness test on the next
                        // line therefore reads the loaded rows.
                        Grid.Data = DSource;
                        if (!Grid.Data.Empty())
                        {
                            Grid.AddAttribute(ItemAttribute.FormView, true);
                            Grid.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                            // Columns are attached only when there are rows. An empty result shows
                            // a note instead of an empty grid.
                            Grid.Items = Columns;
                            // Only the grid is compiled here. The toolbar links go to ShowPage
                            // separately as PageLinks.
                            Result.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
                        }
                        else
                        {
                            // The note uses the localized NoRecord message under the message
                            // title, with ResultType.Advance.
                            Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.Advance, User.Title(Titles.message), User.Message(Messages.NoRecord), "", "", ""));
                        }
                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);
                            // Back Parent
                            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/List/");
                            Back.Title = new AdvObjectPart(User.Title(Titles.List));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // This page registers under the program view URL, not BaseUrl, so the
                            // page shell treats it as part of that section.
                            return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "/program/view/", "Setting", Result, "User", "", "", PageLinks, BaseDetail);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Deletion happens in two steps. A request without Confirm returns a confirmation form.
    /// Submitting that form sends Confirm=true together with the same ids.
    /// </summary>
    private static ActionResult DeleteDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramDefaultId) 
    {
        // Confirm is first tested for presence through the indexer. Only a present value is then
        // read as a boolean. A request without it, such as the first click on a Delete link,
        // builds the confirmation form below.
        if (BaseDetail["Confirm"] != null)
        {
            // Any Confirm value that CheckBoolean does not read as true counts as a refusal. The
            // record is then left untouched.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                // The record is deleted by ProgramDefaultId. The SqlResult tells success from
                // failure, and its ResultType is the only field checked.
                SqlResult rs = ProgramDefaultHandler.Delete(User, RunOption, ProgramDefaultId);
                if (rs.ResultType == ResultType.Successful)
                {
                    int RefreshBusinessId = 0;
                    if (Application.IsCheckBusiness)
                    {
                        RefreshBusinessId = User.Business(RunOption).BusinessId;
                    }
                    // The program's cached defaults are rebuilt after a successful delete. Without
                    // this, pages would keep showing the removed record.
                    User.Program(RunOption, SelectProgram.ProgramId).InitialDefault(User, RunOption);
                    // After the notice, the browser is sent back to the list of the same program.
                    return JavaScript.ShowNotice(LogType.Successful, User.Title(Titles.Successfull), User.Message(Messages.DeleteOk), "")
                    .Append(JavaScript.ShowPage(UltraUrl.Combine(BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString()), ""));
                }
                else
                {
                    // On failure the notice is built from rs itself, so the handler's own error
                    // information reaches the user.
                    return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, rs);
                }
            }
            else
            {
                // Confirm=false, or any value CheckBoolean rejects, gives this warning and touches
                // nothing in storage.
                return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Remove), User.Message(Messages.NotRemove), "");
            }
        }
        // Result is compiled as a whole, with the form and the empty Message area side by side.
        using(AdvObjectItem Result = new AdvObjectItem("Page", ComponentType.Content))
        {
            Result.Items = new AdvObjectItems();
            AdvObjectItem Form = Result.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            // The form posts to BaseUrl itself. The button's /delete/ path selects the action, so
            // Draw routes the second request back to this method.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            // The hidden fields repeat everything Draw needs on the second request. Confirm
            // satisfies the check above, and ProgramDefaultId satisfies the id check in Draw.
            AdvObjectItem Confirm = Form.Items.Add("Confirm", ComponentType.Hidden); Confirm.Value = new ActionResult("true");
            // ProgramId is repeated so that the second request names the same program, and the
            // return URL after deletion is built from it.
            AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden); ProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
            AdvObjectItem ProgramDefaultId_I = Form.Items.Add("ProgramDefaultId", ComponentType.Hidden); ProgramDefaultId_I.Value = new ActionResult(ProgramDefaultId.ToString());
            // The button is declared as a plain button, like Save in Form. The direct style
            // carries the request to /delete/ with the form's hidden fields.
            AdvObjectItem Delete = Form.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = new ActionResult("/delete/");
            Delete.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.direct);
            // The response to the delete button is written into the Message element below.
            Delete.AddAttribute(ItemAttribute.Body, "Message");
            // Message starts empty. The Body attribute of the delete button points at it by this
            // item name.
            AdvObjectItem Message = Result.Items.Add("Message", ComponentType.Content);
            // The compiled form and message area are returned as they are, without an UltraPage
            // shell.
            return ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, BaseDetail.GetList());
        } 
    }
    /// <summary>
    /// Insert opens the same form as edit, starting from a blank ProgramDefault.
    /// </summary>
    public static ActionResult EnterDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram) 
    {
        // A fresh ProgramDefault gives the form its starting values. Its ProgramDefaultId goes
        // into the hidden id field and is posted back to SaveDefault.
        ProgramDefault BaseInformation = new ProgramDefault();
        return Form(User, RunOption, BaseInformation, BaseDetail, SelectProgram);
    }
    public static ActionResult EditDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram, int ProgramDefaultId)
    {
        // Edit loads the stored record by id and shows it in the shared form.
        ProgramDefault BaseInformation = ProgramDefaultHandler.Get(User, RunOption, ProgramDefaultId);
        // The same Form builder is used for insert. The form's fields depend only on the record
        // passed in and on SelectProgram.
        return Form(User, RunOption, BaseInformation, BaseDetail, SelectProgram);
    }
    /// <summary>
    /// One form serves both insert and edit. The record id travels in a hidden field and is posted
    /// back on save.
    /// </summary>
    public static ActionResult Form(AdvUser User, RunOption RunOption, ProgramDefault Default, Parameters BaseDetail, ProgramInfo SelectProgram) 
    {
        // Result is the form element itself. Every input, tab and button below is a descendant of
        // it, so Save posts them together.
        using (AdvObjectItem Result = new AdvObjectItem("Form", ComponentType.Form)) 
        { 
            Result.Items = new AdvObjectItems();
            // The form action is the bare BaseUrl. The Save and Delete buttons add their own
            // /save/ and /delete/ paths.
            Result.Action = User.CreateUrl(RunOption, BaseUrl);
            // ID
            AdvObjectItem ProgramDefaultId = Result.Items.Add("ProgramDefaultId", ComponentType.Hidden);
            // The record's own id is posted with the form, so SaveDefault builds the
            // ProgramDefault with the same id it was opened with.
            ProgramDefaultId.Value = new ActionResult(Default.ProgramDefaultId.ToString());
            // This hidden field is named ProgramId even though the variable is PortalId.
            // SaveDefault overwrites ADefault.ProgramId with SelectProgram.ProgramId whatever is
            // posted here.
            AdvObjectItem PortalId = Result.Items.Add("ProgramId", ComponentType.Hidden);
            PortalId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
            PortalId.ItemIsRequired = true;
            //Class
            AdvObjectItem ClassId = Result.Items.Add("ApplicationClassId", ComponentType.TextList);
            ClassId.Title = new AdvObjectPart(User.Title(Titles.Class));
            // A new record has no class yet, so the list opens with nothing selected.
            // ItemIsRequired then makes the user pick one.
            if (Default.ApplicationClass != null)
            {
                // The id is written as a string so that it matches the ListValue column of the
                // class data.
                ClassId.Value = new ActionResult(Default.ApplicationClass.ApplicationClassId.ToString());
            }
			ClassId.Data = Application.ApplicationInfo.Classes.ToData(User, RunOption);
            ClassId.AddAttribute(ItemAttribute.ListText, "ClassName");
            ClassId.AddAttribute(ItemAttribute.ListValue, "ApplicationClassId");
            ClassId.ItemIsRequired = true;
            //Tabs
            AdvObjectItem TabList =  Result.Items.Add("TabList", ComponentType.TabList);
            TabList.Items = new AdvObjectItems();
            #region Global
            //Tab
            AdvObjectItem TabGlobal = TabList.Items.Add("TabGlobal", ComponentType.Tab);
            TabGlobal.Title = new AdvObjectPart(User.Title(Titles.Global));
            TabGlobal.Items = new AdvObjectItems();
            //Frame
            AdvObjectItem GlobalFrame =  TabGlobal.Items.Add("TabFrame", ComponentType.Frame);
            GlobalFrame.Items = new AdvObjectItems();
            // The sp-f-flat class is appended to each tab frame. The Web and App frames do the
            // same.
            GlobalFrame.Class.Append("sp-f-flat");
            // Default Main
            AdvObjectItem DefaultDirectory = GlobalFrame.Items.Add("DefaultDirectory", ComponentType.Text);
            DefaultDirectory.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
            DefaultDirectory.Value = new ActionResult(Default.DefaultDirectory);
            DefaultDirectory.Class.Append("sp-ltr");
            DefaultDirectory.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultDirectory.Note = new AdvObjectPart("Default Directory");
            DefaultDirectory.ItemIsCompiled = false;

            // DefaultNotification has no Note, unlike most fields in this frame.
            AdvObjectItem DefaultNotification = GlobalFrame.Items.Add("DefaultNotification", ComponentType.Text);
            DefaultNotification.Title = new AdvObjectPart(User.Title(Titles.Notification));
            DefaultNotification.Value = new ActionResult(Default.DefaultNotification);
            DefaultNotification.Class.Append("sp-ltr");
            DefaultNotification.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultNotification.ItemIsCompiled = false;
            // Default Object
            AdvObjectItem DefaultObject = GlobalFrame.Items.Add("DefaultObject", ComponentType.Text);
            DefaultObject.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
            DefaultObject.Value = new ActionResult(Default.DefaultObject);
            DefaultObject.Class.Append("sp-ltr");
            DefaultObject.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultObject.Note = new AdvObjectPart("Initial Object");
            DefaultObject.ItemIsCompiled = false;
            AdvObjectItem DefaultSecurity = GlobalFrame.Items.Add("DefaultSecurity", ComponentType.TextList);
            DefaultSecurity.Title = new AdvObjectPart(User.Title(Titles.Security));
            // The enum is sent as its numeric value so that it matches the values of the list
            // built from UserSecurity.
            DefaultSecurity.Value = new ActionResult(((int)Default.DefaultSecurity).ToString());
            DefaultSecurity.Class.Append("sp-ltr");
            DefaultSecurity.AddAttribute(ItemAttribute.LabelWidth, 6);
            // The list is built by Code.ToData from the UserSecurity enum type, so its values are
            // that enum's members.
            DefaultSecurity.Data = Code.ToData(User, RunOption, typeof(UserSecurity));
            DefaultSecurity.ItemIsCompiled = false;
            AdvObjectItem DefaultSecurityThirdParty = GlobalFrame.Items.Add("DefaultSecurityThirdParty", ComponentType.TextList);
            DefaultSecurityThirdParty.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurityThirdParty));
            // The third-party security value is also cast to int, to match a list built from
            // SecurityThirdPartyType.
            DefaultSecurityThirdParty.Value = new ActionResult(((int)Default.DefaultSecurityThirdParty).ToString());
            DefaultSecurityThirdParty.Class.Append("sp-ltr");
            DefaultSecurityThirdParty.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultSecurityThirdParty.Data = Code.ToData(User, RunOption, typeof(SecurityThirdPartyType));
            DefaultSecurityThirdParty.ItemIsCompiled = false;
            // Select Program Action
            AdvObjectItem DefaultSelectProgram = GlobalFrame.Items.Add("DefaultSelectProgram", ComponentType.Text);
            DefaultSelectProgram.Title = new AdvObjectPart(User.Title(Titles.SelectProgram));
            DefaultSelectProgram.Value = new ActionResult(Default.DefaultSelectProgram);
            DefaultSelectProgram.Class.Append("sp-ltr");
            DefaultSelectProgram.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultSelectProgram.Note = new AdvObjectPart("Default Action for Select Program");
            DefaultSelectProgram.ItemIsCompiled = false;
			// Select Business Action
			AdvObjectItem DefaultSelectBusiness = GlobalFrame.Items.Add("DefaultSelectBusiness", ComponentType.Text);
			DefaultSelectBusiness.Title = new AdvObjectPart(User.Title(Titles.Business));
			DefaultSelectBusiness.Value = new ActionResult(Default.DefaultSelectBusiness);
			DefaultSelectBusiness.Class.Append("sp-ltr");
			DefaultSelectBusiness.AddAttribute(ItemAttribute.LabelWidth, 6);
			DefaultSelectBusiness.Note = new AdvObjectPart("Default Action for Select business");
			DefaultSelectBusiness.ItemIsCompiled = false;
            // Quick Menu Action
            AdvObjectItem DefaultQuickMenu = GlobalFrame.Items.Add("DefaultQuickMenu", ComponentType.Text);
            DefaultQuickMenu.Title = new AdvObjectPart(User.Title(Titles.QuickMenu));
            DefaultQuickMenu.Value = new ActionResult(Default.DefaultQuickMenu);
            DefaultQuickMenu.Class.Append("sp-ltr");
            DefaultQuickMenu.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultQuickMenu.Note = new AdvObjectPart("Default Quick Menu Action(Replace platform Action)");
            DefaultQuickMenu.ItemIsCompiled = false;
            // Main Menu Action
            AdvObjectItem DefaultMainMenu = GlobalFrame.Items.Add("DefaultMainMenu", ComponentType.Text);
            DefaultMainMenu.Title = new AdvObjectPart(User.Title(Titles.MainMenu));
            DefaultMainMenu.Value = new ActionResult(Default.DefaultMainMenu);
            DefaultMainMenu.Class.Append("sp-ltr");
            DefaultMainMenu.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultMainMenu.Note = new AdvObjectPart("Default MainMenu Menu Action(Replace platform Action)");
            DefaultMainMenu.ItemIsCompiled = false;
            // Side Menu Action
            AdvObjectItem DefaultProfileMenu = GlobalFrame.Items.Add("DefaultProfileMenu", ComponentType.Text);
            DefaultProfileMenu.Title = new AdvObjectPart(User.Title(Titles.ProfileMenu));
            DefaultProfileMenu.Value = new ActionResult(Default.DefaultProfileMenu);
            DefaultProfileMenu.Class.Append("sp-ltr");
            DefaultProfileMenu.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultProfileMenu.Note = new AdvObjectPart("Default Profile Menu Action(Replace platform Action)");
            DefaultProfileMenu.ItemIsCompiled = false;
            // Application Menu Action
            AdvObjectItem DefaultApplicationMenu = GlobalFrame.Items.Add("DefaultApplicationMenu", ComponentType.Text);
            DefaultApplicationMenu.Title = new AdvObjectPart(User.Title(Titles.ApplicationMenu));
            DefaultApplicationMenu.Value = new ActionResult(Default.DefaultApplicationMenu);
            DefaultApplicationMenu.Class.Append("sp-ltr");
            DefaultApplicationMenu.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultApplicationMenu.Note = new AdvObjectPart("Default Application Menu Action(Replace platform Action)");
            DefaultApplicationMenu.ItemIsCompiled = false;
            // DefaultKeyActive is a CheckBox. It takes the record's DefaultKeyActive value
            // directly, not a string form.
            AdvObjectItem DefaultKeyActive = GlobalFrame.Items.Add("DefaultKeyActive", ComponentType.CheckBox);
            DefaultKeyActive.Title = new AdvObjectPart(User.Title(Titles.KeyActive));
            DefaultKeyActive.Value = new ActionResult(Default.DefaultKeyActive);
            DefaultKeyActive.Class.Append("sp-ltr");
            DefaultKeyActive.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultKeyActive.ItemIsCompiled = false;
            // DefaultKeyTime is a plain Text field. BaseDefault shows it under the TimeKey title.
            AdvObjectItem DefaultKeyTime = GlobalFrame.Items.Add("DefaultKeyTime", ComponentType.Text);
            DefaultKeyTime.Title = new AdvObjectPart(User.Title(Titles.KeyTime));
            DefaultKeyTime.Value = new ActionResult(Default.DefaultKeyTime);
            DefaultKeyTime.Class.Append("sp-ltr");
            DefaultKeyTime.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultKeyTime.ItemIsCompiled = false;
            #endregion 
            #region Web
            AdvObjectItem TabWeb = TabList.Items.Add("TabWeb", ComponentType.Tab);
            TabWeb.Title = new AdvObjectPart(User.Title(Titles.Web));
            TabWeb.Items = new AdvObjectItems();
            AdvObjectItem WebFrame =  TabWeb.Items.Add("WebFrame", ComponentType.Frame);
            WebFrame.Items = new AdvObjectItems();
            WebFrame.Class.Append("sp-f-flat");
            // Default Web 
            AdvObjectItem DefaultThemes = WebFrame.Items.Add("DefaultThemes", ComponentType.TextList);
            DefaultThemes.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
            // The value must equal a theme Name from ThemesCompiler's data for the list to show it
            // as selected.
            DefaultThemes.Value = new ActionResult(Default.DefaultThemes);
			// Theme choices are stored by name: ListText and ListValue are both the Name column.
			DefaultThemes.Data = ThemesCompiler.ToData(User, RunOption, true);
            DefaultThemes.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultThemes.AddAttribute(ItemAttribute.ListText, "Name");
            DefaultThemes.AddAttribute(ItemAttribute.ListValue, "Name");
            DefaultThemes.Note = new AdvObjectPart("Default Web Themes(for login user)");
            // DefaultThemes is also one of the fields that SaveDefault requires in the post,
            // through Application.CheckParam.
            DefaultThemes.ItemIsRequired = true;
            DefaultThemes.ItemIsCompiled = false;
            // DefaultPage, DefaultObject, DefaultBrowse, DefaultComplete, DefaultLogin and
            // DefaultAlert are checked by SaveDefault as required post fields, along with the
            // class and directory.
            AdvObjectItem DefaultPage = WebFrame.Items.Add("DefaultPage", ComponentType.Text);
            DefaultPage.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
            DefaultPage.Value = new ActionResult(Default.DefaultPage);
            DefaultPage.Class.Append("sp-ltr");
            DefaultPage.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultPage.Note = new AdvObjectPart("Default Page login web");
            DefaultPage.ItemIsCompiled = false;
            AdvObjectItem DefaultBrowse = WebFrame.Items.Add("DefaultBrowse", ComponentType.Text);
            DefaultBrowse.Title = new AdvObjectPart(User.Title(Titles.Browse));
            DefaultBrowse.Value = new ActionResult(Default.DefaultBrowse);
            DefaultBrowse.Class.Append("sp-ltr");
            DefaultBrowse.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultBrowse.Note = new AdvObjectPart("Start of Compile Page");
            DefaultBrowse.ItemIsCompiled = false;
            AdvObjectItem DefaultComplete = WebFrame.Items.Add("DefaultComplete", ComponentType.Text);
            DefaultComplete.Title = new AdvObjectPart(User.Title(Titles.Complete));
            DefaultComplete.Value = new ActionResult(Default.DefaultComplete);
            DefaultComplete.Class.Append("sp-ltr");
            DefaultComplete.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultComplete.Note = new AdvObjectPart("End of Compile Page");
            DefaultComplete.ItemIsCompiled = false;
            AdvObjectItem DefaultLogin = WebFrame.Items.Add("DefaultLogin", ComponentType.Text);
            DefaultLogin.Title = new AdvObjectPart(User.Title(Titles.Login));
            DefaultLogin.Value = new ActionResult(Default.DefaultLogin);
            DefaultLogin.Class.Append("sp-ltr");
            DefaultLogin.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultLogin.Note = new AdvObjectPart("First Page login web");
            DefaultLogin.ItemIsCompiled = false;
            AdvObjectItem DefaultAlert = WebFrame.Items.Add("DefaultAlert", ComponentType.Text);
            DefaultAlert.Title = new AdvObjectPart(User.Title(Titles.Alert));
            DefaultAlert.Value = new ActionResult(Default.DefaultAlert);
            DefaultAlert.Class.Append("sp-ltr");
            DefaultAlert.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultAlert.Note = new AdvObjectPart("Default Alert Action(Run top of page)");
            DefaultAlert.ItemIsCompiled = false;
            // DefaultBegin has no Note, and SaveDefault does not list it among the parameters that
            // must be present.
            AdvObjectItem DefaultBegin = WebFrame.Items.Add("DefaultBegin", ComponentType.Text);
            DefaultBegin.Title = new AdvObjectPart(User.Title(Titles.InitialPage));
            DefaultBegin.Value = new ActionResult(Default.DefaultBegin);
            DefaultBegin.Class.Append("sp-ltr");
            DefaultBegin.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultBegin.ItemIsCompiled = false;
            #endregion
            #region App
            // Tab App
            AdvObjectItem TabApp = TabList.Items.Add("TabApp", ComponentType.Tab);
            TabApp.Title = new AdvObjectPart(User.Title(Titles.App));
            TabApp.Items = new AdvObjectItems();
            // Frame APP
            AdvObjectItem AppFrame =  TabApp.Items.Add("AppFrame", ComponentType.Frame);
            AppFrame.Items = new AdvObjectItems();
            AppFrame.Class.Append("sp-f-flat");
            // Default App Core
            AdvObjectItem DefaultAppThemes = AppFrame.Items.Add("DefaultAppThemes", ComponentType.TextList);
            DefaultAppThemes.Title = new AdvObjectPart(User.Title(Titles.DefaultAppThemes));
            DefaultAppThemes.Value = new ActionResult(Default.DefaultAppThemes);
			DefaultAppThemes.Data = ThemesCompiler.ToData(User, RunOption, true);
            DefaultAppThemes.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultAppThemes.AddAttribute(ItemAttribute.ListText, "Name");
            DefaultAppThemes.AddAttribute(ItemAttribute.ListValue, "Name");
            DefaultAppThemes.Note = new AdvObjectPart("Default Web App Themes(for login user)");
            DefaultAppThemes.ItemIsRequired = true;
            DefaultAppThemes.ItemIsCompiled = false;
            // Both DefaultWebApp and DefaultLogin use the Login title. Their Notes tell the web
            // app page from the web page.
            AdvObjectItem DefaultWebApp = AppFrame.Items.Add("DefaultWebApp", ComponentType.Text);
            DefaultWebApp.Title = new AdvObjectPart(User.Title(Titles.Login));
            DefaultWebApp.Value = new ActionResult(Default.DefaultWebApp);
            DefaultWebApp.Class.Append("sp-ltr");
            DefaultWebApp.AddAttribute(ItemAttribute.LabelWidth, 6);
            DefaultWebApp.Note = new AdvObjectPart("First page login web App");
            DefaultWebApp.ItemIsCompiled = false;
            #endregion
            // Base
            AdvObjectItem Buttons = Result.Items.Add("Buttons", ComponentType.Buttons);
            Buttons.Items = new AdvObjectItems();
            // Save
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.button);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Save posts to /save/ relative to the form action, and Draw routes that to
            // SaveDefault.
            Save.Action = new ActionResult("/save/");
            Save.Class.Append(PlatformClass.primary);
            Save.Class.Append(PlatformClass.sw75);
            Save.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.direct);
            // The save response is rendered into divFormGlobal, the empty content element added
            // after the buttons.
            Save.AddAttribute(ItemAttribute.Body, "divFormGlobal");
            //Delete
            AdvObjectItem Delete = Buttons.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
            // Delete posts the form's fields to /delete/, ProgramDefaultId included. Without
            // Confirm, DeleteDefault answers with its confirmation form, which lands in
            // divFormGlobal.
            Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Delete.Action = new ActionResult("/delete/");
            Delete.Class.Append(PlatformClass.primary);
            Delete.Class.Append(PlatformClass.sw50);
			// Save and Delete both render their responses into the same divFormGlobal area.
			Delete.AddAttribute(ItemAttribute.Body, "divFormGlobal");
			Delete.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Remote);
			Delete.AddAttribute(ItemAttribute.OldX, 0.5);
			Delete.AddAttribute(ItemAttribute.TooltipDelay, 0.5);
            //FormResult
            AdvObjectItem divFormGlobal = Result.Items.Add("divFormGlobal", ComponentType.Content);
            // PageLinks lives until ShowPage returns, after the form has been compiled.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);

                // Back Parent
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?_Source=Detail&ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.List));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                //Initial
                Back = PageLinks.Items.Add("Initial", ComponentType.Button, HtmlButtonType.submit);
                // The Initial link points outside BaseUrl, at /admin/program/initial/, and carries
                // no ProgramId.
                Back.Action = User.CreateUrl(RunOption, "/admin/program/initial/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Initial));
                Back.Image = User.CreateIcon(RunOption, "/object/initial.png");
                // The form is compiled before it is placed in the page, with a null fourth
                // argument, as the grid is in TotalDefault.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Default), ElementCompiler.Compile(User, RunOption, Result, RunOption.DrawOption, null, BaseDetail.GetList()), "Default", "", "", "", PageLinks, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Shows one editable row per application class, filled from that class's stored default where
    /// one exists.
    /// </summary>
    public static ActionResult TotalDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram) 
    {
        // The class list itself becomes the grid data. Stored default columns are copied onto the
        // class rows below, so classes without a default still show an empty row.
        using (AdvData Valus = Application.ApplicationInfo.Classes.ToData(User, RunOption))
        {
            // Default starts as an empty JsonArray, so the finally block always has an object to
            // dispose, even when no UserId 0 row is read.
            JsonList Default = new JsonArray();
            try
            {
                // SqlParam names the ProgramDefaults table. The filters added below limit the rows
                // before they are loaded.
                using (AdvSql SqlParam = new AdvSql(SqlSource.Table, "ProgramDefaults"))
                {
                    //Filter
                    SqlParam.Append("ProgramId", SelectProgram.ProgramId, FieldType.Int32, "=");
                    // Only rows of the selected program that are not flagged deleted are read.
                    SqlParam.Append("Deleted", false, FieldType.Bit);
                    // This Loads overload takes the prepared SqlParam, not a ProgramId as in
                    // BaseDefault.
                    using (AdvData res = ProgramDefaultHandler.Loads(User, RunOption, SqlParam))
                    {
                        // A null or empty result skips the merge, and every class row keeps only
                        // its class columns.
                        if (res != null && res.Count > 0)
                        {
                            foreach (AdvDataRow v in res)
                            {
                                // A row with UserId 0 is taken as a detail into Default and is not
                                // merged into any class row. If there are several such rows, the
                                // last one wins.
                                if (v["UserId"].ToString() == "0")
                                {
                                    // The row is turned into a detail with ToDetail. Default is
                                    // replaced, and the replacement is the object disposed in
                                    // finally.
                                    Default = v.ToDetail();
                                }
                                else
                                {
                                    // The class rows are scanned for every stored row. With c
                                    // classes and r stored rows, the matching does up to c × r
                                    // comparisons.
                                    if (Valus != null && Valus.Count > 0)
                                    {
                                        foreach (AdvDataRow Val in Valus)
                                        {
                                            // The match is on the string form of
                                            // ApplicationClassId. All columns of the stored row
                                            // are then copied onto the class row, so a later
                                            // matching row overwrites an earlier one.
                                            if (Val["ApplicationClassId"].ToString() == v["ApplicationClassId"].ToString())
                                            {
                                                // A stored row without columns adds nothing, even
                                                // when its class matches.
                                                if (v.Columns != null && v.Columns.Count > 0)
                                                {
                                                    foreach (string name in v.Columns)
                                                    {
                                                        // Example: class row ApplicationClassId 3 and stored
                                                        // row ApplicationClassId 3 with UserId 7. Every
                                                        // column of the stored row, ProgramDefaultId among
                                                        // them, is added to class row 3, which gives the
                                                        // Delete link its id.
                                                        Val.Add(name, v[name]);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The grid is built after the merge, so Valus already holds the copied default
                // columns.
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    // Data is the merged class list: one grid row per application class.
                    Grid.Data = Valus;
                    // DynamicProperty is given BaseUrl as its value.
                    Grid.AddAttribute(ItemAttribute.DynamicProperty, BaseUrl);
                    // The grid and its editable columns are put into InputMode.Edit, so rows show
                    // input fields rather than labels.
                    Grid.ItemMode = InputMode.Edit;
                    //row
                    AdvObjectItem Row = Grid.Items.Add("Row", ComponentType.Label);
                    Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Row.Value = new ActionResult("[inc(_Index)]");
                    Row.ItemWidth = 35;
                    // The hidden ProgramId carries the same value on every row, because it is set
                    // from SelectProgram rather than from row data.
                    AdvObjectItem ProgramId = Grid.Items.Add("ProgramId", ComponentType.Hidden);
                    ProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                    // The hidden ApplicationClassId takes each row's own value from the class
                    // list, since no Value is set.
                    AdvObjectItem ApplicationClassId = Grid.Items.Add("ApplicationClassId", ComponentType.Hidden);
                    // ClassName is read from the class data of each row and is shown as a label,
                    // not an input.
                    AdvObjectItem ClassName = Grid.Items.Add("ClassName", ComponentType.Label);
                    ClassName.Title = new AdvObjectPart(User.Title(Titles.Class));
                    ClassName.ItemWidth = 50;
                    ClassName.ItemIsCompiled = false;
                    // Both theme columns use ThemesCompiler's data with Name as text and value, as
                    // in Form.
                    AdvObjectItem DefaultThemes = Grid.Items.Add("DefaultThemes", ComponentType.TextList);
                    DefaultThemes.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
                    DefaultThemes.ItemWidth = 70;
                    DefaultThemes.ItemMode = InputMode.Edit;
					DefaultThemes.Data = ThemesCompiler.ToData(User, RunOption, true);
                    DefaultThemes.AddAttribute(ItemAttribute.ListText, "Name");
                    DefaultThemes.AddAttribute(ItemAttribute.ListValue, "Name");
                    DefaultThemes.ItemIsCompiled = false;
                    AdvObjectItem DefaultAppThemes = Grid.Items.Add("DefaultAppThemes", ComponentType.TextList);
                    DefaultAppThemes.Title = new AdvObjectPart(User.Title(Titles.DefaultAppThemes));
                    DefaultAppThemes.ItemWidth = 70;
                    DefaultAppThemes.ItemMode = InputMode.Edit;
					DefaultAppThemes.Data = ThemesCompiler.ToData(User, RunOption, true);
					DefaultAppThemes.AddAttribute(ItemAttribute.ListText, "Name");
                    DefaultAppThemes.AddAttribute(ItemAttribute.ListValue, "Name");
                    DefaultAppThemes.ItemIsCompiled = false;
                    AdvObjectItem DefaultDirectory = Grid.Items.Add("DefaultDirectory", ComponentType.Text);
                    DefaultDirectory.Title = new AdvObjectPart(User.Title(Titles.DefaultDirectory));
                    DefaultDirectory.ItemWidth = 100;
                    DefaultDirectory.ItemMode = InputMode.Edit;
                    DefaultDirectory.ItemIsCompiled = false;
                    AdvObjectItem DefaultPage = Grid.Items.Add("DefaultPage", ComponentType.Text);
                    DefaultPage.Title = new AdvObjectPart(User.Title(Titles.DefaultPage));
                    DefaultPage.ItemWidth = 100;
                    DefaultPage.ItemMode = InputMode.Edit;
                    DefaultPage.ItemIsCompiled = false;
                    AdvObjectItem DefaultWebApp = Grid.Items.Add("DefaultWebApp", ComponentType.Text);
                    DefaultWebApp.Title = new AdvObjectPart(User.Title(Titles.AppLogin));
                    DefaultWebApp.ItemWidth = 100;
                    DefaultWebApp.ItemMode = InputMode.Edit;
                    DefaultWebApp.ItemIsCompiled = false;
                    AdvObjectItem DefaultObject = Grid.Items.Add("DefaultObject", ComponentType.Text);
                    DefaultObject.Title = new AdvObjectPart(User.Title(Titles.DefaultObject));
                    DefaultObject.ItemWidth = 70;
                    DefaultObject.ItemMode = InputMode.Edit;
                    DefaultObject.ItemIsCompiled = false;
                    AdvObjectItem DefaultBrowse = Grid.Items.Add("DefaultBrowse", ComponentType.Text);
                    DefaultBrowse.Title = new AdvObjectPart(User.Title(Titles.Browse));
                    DefaultBrowse.ItemWidth = 70;
                    DefaultBrowse.ItemMode = InputMode.Edit;
                    DefaultBrowse.ItemIsCompiled = false;
                    AdvObjectItem DefaultComplete = Grid.Items.Add("DefaultComplete", ComponentType.Text);
                    DefaultComplete.Title = new AdvObjectPart(User.Title(Titles.Complete));
                    DefaultComplete.ItemWidth = 70;
                    DefaultComplete.ItemMode = InputMode.Edit;
                    DefaultComplete.ItemIsCompiled = false;
                    AdvObjectItem DefaultLogin = Grid.Items.Add("DefaultLogin", ComponentType.Text);
                    DefaultLogin.Title = new AdvObjectPart(User.Title(Titles.Login));
                    DefaultLogin.ItemWidth = 70;
                    DefaultLogin.ItemMode = InputMode.Edit;
                    DefaultLogin.ItemIsCompiled = false;
                    AdvObjectItem DefaultAlert = Grid.Items.Add("DefaultAlert", ComponentType.Text);
                    DefaultAlert.Title = new AdvObjectPart(User.Title(Titles.Alert));
                    DefaultAlert.ItemWidth = 70;
                    DefaultAlert.ItemMode = InputMode.Edit;
                    DefaultAlert.ItemIsCompiled = false;
                    AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Buttons);
                    Actions.ItemWidth = 50;
                    Actions.Title = new AdvObjectPart(User.Title(Titles.process));
                    Actions.Items = new AdvObjectItems();
                    // The row's Save button posts to /save/. Draw routes that to SaveDefault,
                    // which requires the same fields that Form checks.
                    AdvObjectItem save2 = Actions.Items.Add("Save", ComponentType.Button, HtmlButtonType.button);
                    save2.Title = new AdvObjectPart(User.Title(Titles.Save));
                    save2.Action = new ActionResult("/save/");
                    save2.ItemWidth = 35;
                    // ModelForm is set to Ultra_Model.post, so the row's inputs are posted as a
                    // form.
                    save2.AddAttribute(ItemAttribute.ModelForm, Ultra_Model.post.ToString());
                    save2.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.direct);

                    // Remove is a submit button, while save2 is a plain button.
                    AdvObjectItem Remove = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.submit);
                    Remove.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    // check(ProgramDefaultId,int) is filled per row. Class rows with no stored
                    // default have no ProgramDefaultId to supply.
                    Remove.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ProgramDefaultId=[check(ProgramDefaultId,int)]");
                    Remove.ItemWidth = 35;
                    // The Remove response is written into divFormGlobal, the content item added
                    // next in the Actions buttons.
                    Remove.AddAttribute(ItemAttribute.Body, "divFormGlobal");
                    Remove.AddAttribute(ItemAttribute.StyleButton, Ultra_Type.Remote);
                    Remove.AddAttribute(ItemAttribute.OldX, 0.6);
                    Remove.AddAttribute(ItemAttribute.TooltipDelay, 0.6);
                    //FormResult
                    AdvObjectItem divFormGlobal = Actions.Items.Add("divFormGlobal", ComponentType.Content);

                    //Page Links
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);
                        // Back Parent
                        Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                        Back.Title = new AdvObjectPart(User.Title(Titles.List));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        //Initial
                        Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);
                        Back.Action = User.CreateUrl(RunOption, "/admin/program/initial/");
                        Back.Title = new AdvObjectPart(User.Title(Titles.Initial));
                        Back.Image = User.CreateIcon(RunOption, "/object/initial.png");

                        // The grid is compiled with a null fourth argument and the request list,
                        // then placed in the page titled with the Default title.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Default), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, null, BaseDetail.GetList()), "Default", "", "", "", PageLinks, BaseDetail);
                    }
                }
            }
            finally
            {
                // Default is disposed even when building the grid throws.
                Default.Dispose();
            }
        }
    }
    /// <summary>
    /// The URL prefix of this section. Draw passes it to GetActionType, and most links join it with
    /// a sub-path such as /Edit/ or /delete/. As a static initializer it is set before any method
    /// of the class runs.
    /// </summary>
    private static string BaseUrl = "/admin/program/default/";
    /// <summary>
    /// Shows the "User" settings page compiled against the application info. It is limited to
    /// administrators.
    /// </summary>
    private static ActionResult ViewSetting(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram) 
    {
        // The administrator check runs before anything is loaded, so a non-administrator gets only
        // the NoAccess prolog.
        if (!User.IsAdministrator) 
        {
            // The prolog records the NoAccess result under the Setting title, with "User Base
            // Setting" as its note.
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NoAccess, Titles.Setting, Messages.NoAccess, "User Base Setting");
        }
        // The settings page named "User" is built first. Its text is then the template for the
        // compile below.
        ActionResult Result = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "User");
        // The settings page output is compiled a second time as a template, so placeholders in it
        // are filled from the application data.
        using (SmartPlatform.Ultra ultra = new SmartPlatform.Ultra(Result.ToString(), null, 1, 1, 0, 0))
        {
            // Valus holds the application info as data. It is disposed after the compile, once
            // Result has been replaced.
            using (AdvData Valus = Application.ApplicationInfo.ToData(User, RunOption)) 
            {
                // Result now holds the compiled output in place of the raw settings page.
                Result = ultra.Compile(User, RunOption, Valus, null, (JsonList)BaseDetail.GetList());
            }
        }
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Link))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.submit);
            // Back returns to this section's list for the same program.
            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Back.Title = new AdvObjectPart(User.Title(Titles.List));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The page is registered under BaseUrl with the Setting title and the "setting" name.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), Result, "setting", "", "", "", PageLinks, BaseDetail);
        }
    }
    /// <summary>
    /// Creates or updates a default from the posted form, then refreshes the program's cached
    /// defaults.
    /// </summary>
    private static ActionResult SaveDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram) 
    {
        // Filled by CheckParam through its out parameter. Its Note is read only when the check
        // fails.
        ActionMessage Result;
        // All of these fields must be present in the post. When one is missing, the attempt is
        // logged and the user is told which parameters failed.
        if (!Application.CheckParam((JsonList)BaseDetail.GetList(), new string[] { "ApplicationClassId", "DefaultThemes", "DefaultDirectory", "DefaultPage", "DefaultObject", "DefaultBrowse", "DefaultComplete", "DefaultLogin", "DefaultAlert" }, out Result))
        {
            // The failure is logged at Information level with ResultType.InvalidParam, while the
            // user sees an Error notice.
            Application.Savelog(User, RunOption, LogType.Information, ResultType.InvalidParam, Titles.Setting, Messages.InvalidParam, "");
            // The user sees the InvalidParam message followed by the note CheckParam produced. For
            // example, a post without DefaultAlert names that field in the note.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.InvalidParam) + Result.Note.ToString(), "");
        }
        // A missing or non-numeric class id leaves ApplicationClassId at 0.
        int ApplicationClassId = 0;
        if (!BaseDetail.IsNull("ApplicationClassId"))
        {
            int ID;
            if (int.TryParse(BaseDetail["ApplicationClassId"].ToString(), out ID))
            {
                ApplicationClassId = ID;
            }
        }
        // The record is built from the whole posted list, including the hidden ProgramDefaultId
        // that Form carried. It is disposed when the block ends.
        using (ProgramDefault ADefault = new ProgramDefault((JsonList)BaseDetail.GetList()))
        {
            int RefreshBusinessId = 0;
            if (Application.IsCheckBusiness)
            {
                RefreshBusinessId = User.Business(RunOption).BusinessId;
            }
            // ProgramId is always set from the selected program, so a posted ProgramId cannot
            // place the record under another program.
            ADefault.ProgramId = SelectProgram.ProgramId;
            // The handler receives the record with ProgramId already overwritten.
            SqlResult Setting = ProgramDefaultHandler.Save(User, RunOption, ADefault);
            // Only a Successful result leads to the refresh. Any other ResultType skips it and
            // shows the handler's error.
            if (Setting.ResultType == ResultType.Successful)
            {
                // The cached defaults are rebuilt so that later requests see the saved values. The
                // notice also asks the user to reload the page.
                User.Program(RunOption, SelectProgram.ProgramId).InitialDefault(User, RunOption);
                // The success notice is shown at Warning level. It joins SaveOk and ReloadPage
                // with a newline.
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Successfull), User.Message(Messages.SaveOk) + "\n" + User.Message(Messages.ReloadPage), "");
            }
            else
            {
                // The notice is built from the Setting result, the same way DeleteDefault reports
                // rs.
                return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Error, Setting);
            }

        }

    }
    /// <summary>
    /// Exports a single default as JSON in the same wrapped shape that ExportAll uses.
    /// </summary>
    private static ActionResult ExportDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramDefaultId)
    {
        // The record is fetched by id alone. It is disposed when the block ends, after
        // serialization and page building.
        using(ProgramDefault Default = ProgramDefaultHandler.Get(User, RunOption, ProgramDefaultId))
        {
            Json Node;
            ActionMessage ErrorMssage;
            // The record is serialized by the handler, and the message returned through
            // ErrorMssage is not read here.
            Node = ProgramDefaultHandler.SaveToJson(User, RunOption, Default, out ErrorMssage);
            // Node is disposed together with the block, after its array has been taken for the
            // output.
            using (Node)
            {
                // Root is the top JSON object. Its only member is the ProgramDefaults array.
                using (Json Root = new Json())
                {
                    // Json
                    JsonItem Item = Root.Add("ProgramDefaults", "");
                    // Setting the type to array makes ProgramDefaults a list. The output is then
                    // shaped like {"ProgramDefaults":[{...record members...}]}.
                    Item.Type = DataType.array;
                    Item.Items = new JsonArray();
                    // The element is added with an empty name, as array entries have no key.
                    JsonItem Items = Item.Items.Add("", "");
                    // A direct item places the serialized record's members straight into the array
                    // element.
                    Items.Type = DataType.direct;
                    // The serialized record's members become the members of this single element.
                    Items.Items = Node.ToArray();
                    // BaseUrl is passed for both follow-up targets, where ExportAll passes the
                    // import URL and the program's list URL.
                    return PortalPage.ShowJson(User, RunOption, Root.ToString(), Titles.Default, BaseUrl, BaseUrl, BaseDetail);
                }
            }
        }
    }
    /// <summary>
    /// Exports every default of the program into one ProgramDefaults array, one element per record,
    /// in the order the handler returns them.
    /// </summary>
    private static ActionResult ExportAll(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramInfo SelectProgram)
    {
        // Opens returns the program's defaults as objects, not as AdvData rows as Loads does. They
        // are disposed together after the JSON is built.
        using (ProgramDefaults Defaults = ProgramDefaultHandler.Opens(User, RunOption, SelectProgram.ProgramId))
        {
            using (Json Root = new Json())
            {
                // Json
                JsonItem Item = Root.Add("ProgramDefaults", "");
                // One array holds every record. A program with no defaults gives a ProgramDefaults
                // array with no elements.
                Item.Type = DataType.array;
                Item.Items = new JsonArray();
                // Each record is serialized on its own, in the order the collection returns them.
                foreach(ProgramDefault apply in Defaults)
                {
                    Json Node;
                    ActionMessage ErrorMssage;
                    Node = ProgramDefaultHandler.SaveToJson(User, RunOption, apply, out ErrorMssage);
                    // Each record gets a new unnamed element, so the array has one element per
                    // record.
                    JsonItem Items = Item.Items.Add("", "");
                    Items.Type = DataType.direct;
                    // As in ExportDefault, the direct element takes the serialized record's
                    // members.
                    Items.Items = Node.ToArray();
                }
                // The JSON view is given the import URL and the list URL of this program as its
                // follow-up targets.
                return PortalPage.ShowJson(User, RunOption, Root.ToString(), Titles.Default, UltraUrl.Combine(BaseUrl, "/import/"), UltraUrl.Combine(BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString()), BaseDetail);
            }
        }
    }
}
