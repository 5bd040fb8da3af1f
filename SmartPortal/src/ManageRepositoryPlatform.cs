/*
 * Builds the admin pages for the platform repository. Draw reads a sub-action below BaseUrl and
 * hands release, database, files, themes, javascript and language to their Check methods. Any
 * other value draws a summary of the business's platform, with a board of links to those same
 * sub-actions. Each handler builds a tree of AdvObjectItem components, turns it into markup with
 * ElementCompiler.Compile, and wraps the result with UltraPage.ShowPage together with a Back link
 * group. The database handler goes one level deeper and sends a nested compare action to
 * CompareDataBase, which draws ComparePage for one model chosen by query parameters.
 */
using SmartPlatform;
using System;
using System.Linq;

/// <summary>
/// Holds no instance state; the only shared value is BaseUrl, which every handler uses both to
/// parse the action and to build links and page addresses.
/// </summary>
static class ManageRepositoryPlatform
{
    /// <summary>
    /// Entry point for requests under BaseUrl. The summary branch needs the user's business code to
    /// find a platform. When none is found, R carries an information note instead of the layout,
    /// but the Back link and page shell are still produced, so the user gets a full page either
    /// way.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The switch has no default, so an unrecognised or absent action falls through to the
        // summary below rather than failing.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "release": return CheckRelease(User, RunOption, BaseDetail);
            case "database": return CheckDatabase(User, RunOption, BaseDetail);
            case "files": return CheckFiles(User, RunOption, BaseDetail);
            case "themes": return CheckThemes(User, RunOption, BaseDetail);
            case "javascript": return CheckJavascript(User, RunOption, BaseDetail);
            case "language": return CheckLangauge(User, RunOption, BaseDetail);
        }
        ActionResult R = new ActionResult(ResultType.Success);
        // The platform is disposed when this block ends, which is after ShowPage has been
        // evaluated, so it stays usable for the whole summary build.
        using (PlatformInfo platform = RepositoryBusiness.GetPlatform(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage Message))
        {
            // Message comes from GetPlatform's out parameter, and its Note text becomes the body
            // of the information note.
            if (platform == null) R.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), Message.Note.ToString()));
            else
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Container))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem Body = Page.Items.Add("Body", ComponentType.Division);
                    Body.Items = new AdvObjectItems();
                    // The Left column (class sp-c-8) lists code, version and date; the Right
                    // column (sp-c-4) holds only a titled ProgramIcon picture with no image source
                    // set here.
                    AdvObjectItem L = Body.Items.AddByDivision("Body", ComponentType.Column, "sp-c-8");
                    L.Items = new AdvObjectItems();
                    AdvObjectItem pn = L.Items.Add("PlatformCode", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.PlatformCode));
                    pn.Value = new ActionResult(platform.PlatformCode);
                    pn = L.Items.Add("PlatformVersion", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.Version));
                    pn.Value = new ActionResult(platform.PlatformVersion);
                    pn = L.Items.Add("PlatformDate", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.Date));
                    pn.Value = new ActionResult(platform.PlatformDate.ToString());
                    AdvObjectItem Right = Body.Items.AddByDivision("Right", ComponentType.Column, "sp-c-4");
                    Right.Items = new AdvObjectItems();
                    AdvObjectItem Pc = Right.Items.Add("ProgramIcon", ComponentType.Picture);
                    Pc.Title = new AdvObjectPart(User.Title(Titles.ProgramIcon));
                    // The board carries class sp-c-12 and groups the operation links below the two
                    // columns.
                    AdvObjectItem pg = Body.Items.Add("Board", ComponentType.Board);
                    pg.Items = new AdvObjectItems();
                    pg.Title = new AdvObjectPart(User.Title(Titles.Operation));
                    pg.Class.Append("sp-c-12");
                    AdvObjectItem pm = pg.Items.Add("Buttons", ComponentType.Division);
                    // Right-to-left user languages add the sp-rtl class to the button row.
                    if (User.Language.IsRightToLeft) pm.Class.Append("sp-rtl");
                    pm.Items = new AdvObjectItems();
                    // Each ImageLink targets a sub-path of BaseUrl whose segment mirrors one of
                    // the action names switched on above. Each one passes _Source=Detail and
                    // appends the platform's code to the query string by plain concatenation.
                    AdvObjectItem pl = pm.Items.Add("Release", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Release));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/Release/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));
                    pl = pm.Items.Add("DataBase", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Database));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/DataBase/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage("DataBase.png");
                    pl = pm.Items.Add("files", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Files));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/files/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage("DataBase.png");
                    pl = pm.Items.Add("Themes", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Themes));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/themes/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage("DataBase.png");
                    pl = pm.Items.Add("Javascript", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Javascript));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/Javascript/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage("Javascript.png");
                    pl = pm.Items.Add("Language", SystemElementType.ImageLink);
                    pl.Title = new AdvObjectPart(User.Title(Titles.Language));
                    pl.Action = User.CreateUrl(RunOption, BaseUrl, "/Language/?_Source=Detail&PlatformCode=" + platform.PlatformCode);
                    pl.Image = new AdvObjectImage("Language.png");
                    // The compiled layout is appended to R, which otherwise stays the empty
                    // success result created at the start.
                    R.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()));
                }
            }
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                // Back from the summary points at UltraUrl.ParentUrl(BaseUrl), whereas every
                // sub-page's Back returns to BaseUrl itself.
                Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                // ShowPage receives BaseUrl as the page address, the repository title, the body R
                // and the Back link group.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), R, "", "Repository.png", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Shows platform code, platform version and assembly for the platform returned by
    /// RepositoryPlatform.Get, which, unlike Draw's lookup, is called without a business code. R is
    /// replaced, not appended to, by either an information note or the compiled division.
    /// </summary>
    private static ActionResult CheckRelease(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (PlatformInfo platform = RepositoryPlatform.Get(User, RunOption, out ActionMessage Message))
        {
            ActionResult R = new ActionResult(ResultType.Success);
            if (platform == null) R = UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Message(Messages.NoInformation), Message.Note.ToString());
            else
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Out))
                {
                    Page.Items = new AdvObjectItems();
                    AdvObjectItem pn = Page.Items.Add("PlatformCode", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.PlatformCode));
                    pn.Value = new ActionResult(platform.PlatformCode);
                    pn = Page.Items.Add("PlatformVersion", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.VersionPlatform));
                    pn.Value = new ActionResult(platform.PlatformVersion);
                    pn = Page.Items.Add("ApplicationVersion", ComponentType.Data);
                    pn.Title = new AdvObjectPart(User.Title(Titles.VersionPlatform));
                    pn.Value = new ActionResult(platform.PlatformAssembly);
                    R = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // The Back link and page shell are built on both branches, so a missing platform still
            // appears inside the normal page.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                // Back returns to BaseUrl, which with no sub-action is handled by Draw's summary
                // branch.
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/release/").ToString(), User.Title(Titles.Repository), R, "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Lists the synchronisation state of the database models returned by
    /// RepositoryPlatform.SyncDataBase in a grid, with per-row Compare and Receive buttons. The
    /// action is read again relative to the /database/ sub-path, so a nested compare segment goes
    /// to CompareDataBase and any other value draws this list.
    /// </summary>
    private static ActionResult CheckDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/database/"));
        if (ActionType == "compare") return CompareDataBase(User, RunOption, BaseDetail);
        using (AdvData? data = RepositoryPlatform.SyncDataBase(User, RunOption).ToData(User, RunOption))
        {
            // On a non-success SQL result the method returns only the information note from
            // ShowNote, without the Back link and page shell that the success path wraps around
            // the grid.
            if (data.SqlResult.ResultType != ResultType.Success) return UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.NoSynchronizes));
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.Items = new AdvObjectItems();
                Grid.Data = data;
                // Row colouring uses the handler text from ComparePage.OnDrawRowColor, so this
                // grid and the compare page share the same colour rules.
                Grid.AddEvent(ItemEvent.DrawRowColor, ComparePage.OnDrawRowColor().ToString());
                AdvObjectItem pn = Grid.Items.Add("Row", ComponentType.Data);
                pn.Title = new AdvObjectPart(User.Title(Titles.No));
                // The No column's value is the template expression [inc(_index)] rather than a
                // data field; it is centred and 35 wide.
                pn.Value = new ActionResult("[inc(_index)]");
                pn.Class.Append("sp-center");
                pn.ItemWidth = 35;
                pn = Grid.Items.Add("ModelType", ComponentType.Data);
                pn.Title = new AdvObjectPart("Type");
                pn = Grid.Items.Add("ModelSchema", ComponentType.Data);
                pn.Title = new AdvObjectPart("ModelSchema");
                pn = Grid.Items.Add("ModelName", ComponentType.Data);
                pn.Title = new AdvObjectPart("Name");
                pn = Grid.Items.Add("SyncType", ComponentType.Data);
                pn.Title = new AdvObjectPart("Status");
                AdvObjectItem ob = Grid.Items.Add("Compare", ComponentType.Button);
                ob.Title = new AdvObjectPart(User.Title(Titles.Compare));
                // [ModelSchema] and [ModelName] match the grid's own column names, so each row's
                // button carries that row's model to the compare action parsed at the top of this
                // method.
                ob.Action = User.CreateUrl(RunOption, BaseUrl, "/database/compare/?ModelSchema=[ModelSchema]&ModelName=[ModelName]");
                ob.ItemWidth = 35;
                ob.AddAttribute(ItemAttribute.ActionMode, Ultra_Type.Normal);
                // The 0.9 image width and height factors and ActionMode Normal are set identically
                // on both row buttons.
                ob.AddAttribute(ItemAttribute.ImageWidth, 0.9);
                ob.AddAttribute(ItemAttribute.ImageHeight, 0.9);
                ob = Grid.Items.Add("Receive", ComponentType.Button);
                ob.Title = new AdvObjectPart(User.Title(Titles.Receive));
                ob.Action = User.CreateUrl(RunOption, BaseUrl, "/database/Receive/?ModelSchema=[ModelSchema]&ModelName=[ModelName]");
                ob.ItemWidth = 35;
                ob.AddAttribute(ItemAttribute.ActionMode, Ultra_Type.Normal);
                ob.AddAttribute(ItemAttribute.ImageWidth, 0.9);
                ob.AddAttribute(ItemAttribute.ImageHeight, 0.9);
                using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
                {
                    Links.Items = new AdvObjectItems();
                    AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // The grid is compiled inline as ShowPage's body, and the using blocks dispose
                    // Grid and data only after ShowPage returns.
                    return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/database/").ToString(), User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// Both ModelSchema and ModelName must be non-empty; otherwise the body is the same
    /// NoSynchronizes note the list uses. For a valid pair, it takes the BaseModel that
    /// PlatformDataModels finds by name. It also takes the model ProgramModelHandler loads from the
    /// database for Platform.PlatformProgram. ComparePage.Draw receives both models.
    /// </summary>
    private static ActionResult CompareDataBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult R = new ActionResult(ResultType.Success);
        string ModelSchema = BaseDetail.Get("ModelSchema");
        string ModelName = BaseDetail.Get("ModelName");
        if (!string.IsNullOrEmpty(ModelSchema) && !string.IsNullOrEmpty(ModelName))
        {
            // Initial is called before GetByName on each request; keep that order if the lookup
            // moves.
            PlatformDataModels.Initial();
            BaseModel model = PlatformDataModels.GetByName(ModelName);
            // The schema is used only for the database load; the BaseModel lookup takes the name
            // alone.
            using (ProgramModel pm = ProgramModelHandler.LoadDataBase(User, RunOption, Platform.PlatformProgram, ModelSchema, ModelName))
            {
                R.Append(ComparePage.Draw(User, RunOption, model, pm));
            }
        }
        else R.Append(UltraPage.ShowNote(User, RunOption, ResultType.Information, User.Title(Titles.Repository), User.Message(Messages.NoSynchronizes)));
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
        {
            Links.Items = new AdvObjectItems();
            AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
            // Back goes to BaseUrl, the platform summary, not to the database list.
            Back.Action = User.CreateUrl(RunOption, BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The page title is a fixed string and the icon argument is empty.
            string Title = "Compare";
            return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/database/compare/").ToString(), Title, R, "", "", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Draws the files sub-page. The Page division gets no child items here, so the body is
    /// whatever ElementCompiler produces for that division. It is framed with a Back link to
    /// BaseUrl, and the page address is BaseUrl plus /files/.
    /// </summary>
    private static ActionResult CheckFiles(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Out))
        {
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/files/").ToString(), User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Same shape as CheckFiles; only the /themes/ path passed to ShowPage differs.
    /// </summary>
    private static ActionResult CheckThemes(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Out))
        {
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/themes/").ToString(), User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Same shape as CheckFiles; only the /javascript/ path passed to ShowPage differs.
    /// </summary>
    private static ActionResult CheckJavascript(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Out))
        {
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/javascript/").ToString(), User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Same shape as CheckFiles; only the /language/ path passed to ShowPage differs.
    /// </summary>
    private static ActionResult CheckLangauge(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Out))
        {
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Back);
                Back.Action = User.CreateUrl(RunOption, BaseUrl);
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, User.CreateUrl(RunOption, BaseUrl, "/language/").ToString(), User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "Repository", "", Links, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Root path for this area: action parsing, every link and every page address in this class are
    /// built from it, so changing it moves all of them together.
    /// </summary>
    private static string BaseUrl = "/admin/repository/platform/";
}
