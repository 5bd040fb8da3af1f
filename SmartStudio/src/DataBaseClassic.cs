// Source Version 17F8C5C3974AE869D80BEE262F0B53E6
internal static class DataBaseClassic
{
    /// <summary>
    /// Route prefix used by every URL this class builds. Some URLs join it with UltraUrl.Combine,
    /// others with plain string concatenation, and others pass it as the base argument of
    /// User.CreateUrl. A change here therefore moves every link, tab action and insert button at
    /// once.
    /// </summary>
    private static string BaseUrl = "/admin/studio/database/";
    /// <summary>
    /// Entry point for the classic database view. It resolves an action name from the request. For
    /// a listed name it returns one compiled fragment: the tab list or a single object grid. For
    /// any other name it builds the whole page. SelectProgram is dereferenced on every path, so it
    /// must not be null.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // The prefix passed here is BaseUrl joined with "/classic/". The tab actions built in
        // Refresh use that same prefix, for example "/classic/tables/".
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(BaseUrl, "/classic/"));
        switch (ActionType)
        {
            // Each named case returns only a compiled fragment with no page frame, so the Refresh
            // button and the tab actions can replace one part of a page already drawn. A name that
            // does not exactly match one of these lowercase strings, including an empty one, falls
            // through to the full page.
            case "refresh": return Refresh(User, RunOption, BaseDetail, SelectProgram);
            case "tables": return Tables(User, RunOption, BaseDetail, SelectProgram);
            case "views": return Views(User, RunOption, BaseDetail, SelectProgram);
            case "products": return products(User, RunOption, BaseDetail, SelectProgram);
            case "functions": return Functions(User, RunOption, BaseDetail, SelectProgram);
            case "triggers": return Triggers(User, RunOption, BaseDetail, SelectProgram);
            // Full page: a form card holding a program selector and a Refresh button, a Result
            // block already filled with the tab list, and a separate set of page links. All of it
            // is handed to UltraPage.ShowPage.
            default:
                {
                    // Root block of the page. Its Items collection must be created before any
                    // child is added through Page.Items.Add.
                    AdvObjectItem Page = new AdvObjectItem("Page");
                    Page.ElementId = (int)ComponentType.Block;
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    #region Form
                    // Form card. Its children are added through Form.Items, which is created on
                    // the next line.
                    AdvObjectItem Form = Page.Items.Add("Form");
                    Form.ElementId = (int)ComponentType.Form;
                    Form.Items = new AdvObjectItems();
                    // Submitting the form goes to the database route, built for the current user
                    // and run option.
                    Form.Action = User.CreateUrl(RunOption, BaseUrl);
                    Form.Class.Append(PlatformClass.Card);
                    // Program selector offering every program the user has, with neither a choice
                    // filter nor a visibility filter. It and the Refresh button each take
                    // FlexWidth 6.
                    AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Types);
                    ProgramId.Title = new AdvObjectPart(User.Title(Titles.Programs));
                    ProgramId.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Everything, ProgramVisible.Everything);
                    ProgramId.AddAttribute(ItemAttribute.FlexWidth, 6);
                    // Submit button. Its load type Update and LoadingId "Result" point it at the
                    // block named "Result" added below, so the two names must stay equal.
                    AdvObjectItem RefreshButton = Form.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.submit);
                    RefreshButton.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                    RefreshButton.Class.Append(PlatformClass.Right);
                    RefreshButton.Class.Append("sp-btn-refresh");
                    // Relative action "/classic/refresh/", whose last segment matches the
                    // "refresh" case of Draw.
                    RefreshButton.Action = new ActionResult("/classic/refresh/");
                    RefreshButton.AddAttribute(ItemAttribute.FlexWidth, 6);
                    RefreshButton.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Update);
                    RefreshButton.AddAttribute(ItemAttribute.LoadingId, "Result");
                    #endregion
                    #region Result
                    // Result block, the target the Refresh button reloads.
                    AdvObjectItem Result = Page.Items.Add("Result", ComponentType.Block);
                    // Filled now with the same fragment the "refresh" action returns. The first
                    // render therefore already shows the tab list with the Tables grid built, and
                    // drawing the full page runs the table query once here.
                    Result.Value = Refresh(User, RunOption, BaseDetail, SelectProgram);
                    #endregion
                    #region PageLinks
                    // The page links live in their own tree, not under Page. ShowPage receives
                    // them as a separate argument, and they are disposed on their own below.
                    AdvObjectItem PageLinks = new AdvObjectItem("PageLinks");
                    PageLinks.ElementId = (int)ComponentType.PageLinks;
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.button);
                    // Back returns to the database route for the same program, carrying ProgramId
                    // in the query string.
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    AdvObjectItem Query = PageLinks.Items.Add("Query", ComponentType.Button, HtmlButtonType.button);
                    // Opens the query tab for the same program with load type Show.
                    Query.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/query/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Query.Title = new AdvObjectPart(User.Language.GetString("Query"));
                    Query.Image = User.CreateIcon(RunOption, "/object/Query.png");
                    Query.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Show);
                    // Page is compiled with the request's draw option and parameter list before
                    // ShowPage runs. The page path is BaseUrl plus "/Classic/", the title is the
                    // localized "ManageDataBase" string, and the icon is DataBase.png.
                    ActionResult Return = UltraPage.ShowPage(User, RunOption, BaseUrl + "/Classic/", User.Language.GetString("ManageDataBase").ToString(), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "DataBase.png", "", "", PageLinks, BaseDetail);
                    #endregion
                    // Both trees are disposed only after ShowPage has produced Return, so the
                    // order of these three steps must stay as it is.
                    PageLinks.Dispose();
                    Page.Dispose();
                    return Return;
                }
        }
    }
    /// <summary>
    /// Builds the tab strip. Only the Tables tab gets its content now, by calling Tables directly.
    /// Views, products, Functions and Triggers get only an action URL under "/classic/", and those
    /// names correspond to the cases in Draw that call the builders of the same names.
    /// </summary>
    private static ActionResult Refresh(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Root block named "Page"; the tab strip is its only child.
        AdvObjectItem TabList = new AdvObjectItem("Page");
        TabList.ElementId = (int)ComponentType.Block;
        TabList.Items = new AdvObjectItems();
        #region TabList
        // Tabs container. Each tab is added through its Items collection, which must be created
        // first.
        AdvObjectItem TablesTab = TabList.Items.Add("TabList", ComponentType.Tabs);
        TablesTab.Items = new AdvObjectItems();
        AdvObjectItem TablesItem = TablesTab.Items.Add("Tables", ComponentType.Tab);
        TablesItem.Title = new AdvObjectPart(User.Title(Titles.Tables));
        // Action whose last segment matches the "tables" case of Draw.
        TablesItem.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/classic/tables/"));
        // Eager content: the Tables grid is compiled into this tab's value here, so every call to
        // Refresh runs the table query once.
        TablesItem.Value = Tables(User, RunOption, BaseDetail, SelectProgram);
        AdvObjectItem Views = TablesTab.Items.Add("Views", ComponentType.Tab);
        Views.Title = new AdvObjectPart(User.Title(Titles.Views));
        Views.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/classic/Views/"));
        // The tab is named "products" and its action ends in "/classic/products/", the same string
        // as the case in Draw. Its title comes from Titles.Stores.
        AdvObjectItem Stores = TablesTab.Items.Add("products", ComponentType.Tab);
        Stores.Title = new AdvObjectPart(User.Title(Titles.Stores));
        Stores.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/classic/products/"));
        AdvObjectItem Functions = TablesTab.Items.Add("Functions", ComponentType.Tab);
        Functions.Title = new AdvObjectPart(User.Title(Titles.Functions));
        Functions.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/classic/Functions/"));
        // The tabs are added in the order Tables, Views, products, Functions, Triggers.
        AdvObjectItem Triggers = TablesTab.Items.Add("Triggers", ComponentType.Tab);
        Triggers.Title = new AdvObjectPart(User.Title(Titles.Triggers));
        Triggers.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/classic/Triggers/"));
        #endregion
        // Compiled with the same draw option and parameter list as the full page. TabList is
        // disposed only after Return holds the compiled result.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail.GetList());
        TabList.Dispose();
        return Return;
    }
    /// <summary>
    /// Builds the tables section: a header with an insert button, and a grid with one row per table
    /// returned for the selected program. The Edit, Design and Rename columns depend on CanEdit,
    /// and the Delete column depends on CanDelete.
    /// </summary>
    private static ActionResult Tables(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Reads the "Text" request parameter. When it is absent, TabId stays empty and is still
        // passed to the table query unchanged.
        string TabId = "";
        if (BaseDetail["Text"] != null) TabId = BaseDetail["Text"].ToString();

        // Section root. The header and the grid are its two children, added in that order.
        AdvObjectItem Page = new AdvObjectItem("Section");
        Page.ElementId = (int)ComponentType.Block;
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-section");
        #region TablesHeader
        AdvObjectItem TablesHeader = Page.Items.Add("TablesHeader", ComponentType.Block);
        TablesHeader.Items = new AdvObjectItems();
        TablesHeader.Class.Append("sp-header");

        #region TablesInsert
        // Insert button. Its action is a relative path joined with UltraUrl.Combine rather than a
        // URL built by CreateUrl.
        AdvObjectItem TablesInsert = TablesHeader.Items.Add("TablesInsert", ComponentType.Button, HtmlButtonType.button);
        TablesInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
        TablesInsert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/inserttable/"));
        TablesInsert.Class.Append(PlatformClass.Right);
        TablesInsert.Class.Append("sp-btn-new");
        #endregion
        #endregion
        #region Grid
        // Grid whose Items hold the column definitions and whose Data holds the rows.
        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
        Grid.Items = new AdvObjectItems();
        // The SqlOption exists only for the query and is disposed right after it. Its ProgramId is
        // set before the query runs.
        using (SqlOption SqlOption = new SqlOption(SqlSource.Table))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Loads the program by id, opens its query object, lists tables in the program's
            // default schema with TabId, and converts the result into grid data. Grid.Data is read
            // below for its Count, so it must not be null.
            Grid.Data = User.Program(RunOption, SelectProgram.ProgramId).Query(User, RunOption).Tables(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, TabId).ToData(User, RunOption);
        }
        // Double-clicking the grid goes to the classic route for the same program. This URL is
        // concatenated directly, not passed through CreateUrl.
        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);
        // SelectRow is one more than the number of rows: with 12 tables it is 13.
        Grid.AddAttribute(ItemAttribute.SelectRow, Grid.Data.Count + 1);
        // Index
        AdvObjectItem Index = Grid.Items.Add("Row", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Index.Value = new ActionResult("[inc(_Index)]");
        Index.ItemWidth = 35;
        Index.Class.Append("sp-center");
        // Show
        Index = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // The Table parameter uses the same bracketed tokens that the Name column shows as its
        // value. Back=Classic is appended to this URL.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/show/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("Show"));
        Index.Image = User.CreateIcon(RunOption, "/object/Show.png");
        // Edit
        if (RunOption.Access.CanEdit == true)
        {
            Index = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.button);
            Index.ItemWidth = 35;
            Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
            Index.Title = new AdvObjectPart(User.Language.GetString("Edit"));
            Index.Image = User.CreateIcon(RunOption, "/object/Edit.png");
        }
        // DataModel
        Index = Grid.Items.Add("DataModel", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // The DataModel link points outside BaseUrl, at the data model studio, so only the full
        // path is given to CreateUrl.
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
        Index.Image = User.CreateIcon(RunOption, "/object/Info.png");
        // Name
        Index = Grid.Items.Add("Name", ComponentType.Link);
        // Name column: a link 300 wide whose value is the object name. It opens the same show URL
        // as the Show button, loaded as a page link.
        Index.ItemWidth = 300;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/show/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("Name"));
        Index.Value = new ActionResult("[Modelschema].[ModelName]");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.PageLink);
        // Design
        if (RunOption.Access.CanEdit == true)
        {
            // Design column, added only when CanEdit is true.
            Index = Grid.Items.Add("Design", ComponentType.Button, HtmlButtonType.button);
            Index.ItemWidth = 35;
            Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/design/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
            Index.Title = new AdvObjectPart(User.Language.GetString("design"));
            Index.Image = User.CreateIcon(RunOption, "/object/design.png");
        }
        // Templates
        Index = Grid.Items.Add("Template", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        // Template opens in a box 0.6 wide and 0.6 high instead of a new page.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/template/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("Template"));
        Index.Image = User.CreateIcon(RunOption, "/object/Template.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Export
        Index = Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // In this section Export goes through "/tab/exporttable/". The products, Functions and
        // Triggers sections build their export URL without "/tab".
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/exporttable/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Export"));
        Index.Image = User.CreateIcon(RunOption, "/object/Export.png");
        // Document
        Index = Grid.Items.Add("Document", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // The document editor lives outside BaseUrl, and this URL carries no Back parameter.
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Document"));
        Index.Image = User.CreateIcon(RunOption, "/object/Document.png");
        // Rename
        if (RunOption.Access.CanEdit == true)
        {
            // Rename, added only with CanEdit, opens in a 0.6 by 0.6 box like Delete, Depends and
            // Index below.
            Index = Grid.Items.Add("Rename", ComponentType.Button, HtmlButtonType.button);
            Index.ItemWidth = 35;
            Index.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
            Index.Title = new AdvObjectPart(User.Language.GetString("Rename"));
            Index.Image = User.CreateIcon(RunOption, "/object/Rename.png");
            Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
            Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
            Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        }
        // Delete
        if (RunOption.Access.CanDelete == true)
        {
            // Delete column, added only when CanDelete is true. Its title comes from Titles rather
            // than from a language string.
            Index = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
            Index.ItemWidth = 35;
            Index.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
            Index.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Index.Image = User.CreateIcon(RunOption, "/object/Delete.png");
            Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
            Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
            Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        }
        // Depends
        Index = Grid.Items.Add("Depends", ComponentType.Button, HtmlButtonType.button);
        // Depends column, always present, opened in a box.
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/depends/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Depends"));
        Index.Image = User.CreateIcon(RunOption, "/object/Depends.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Index
        Index = Grid.Items.Add("Index", ComponentType.Button, HtmlButtonType.button);
        // Last column, labelled Index. Here the local variable Index just holds this column item.
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/index/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Index"));
        Index.Image = User.CreateIcon(RunOption, "/object/Index.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        #endregion
        // Compiles the section with the request's draw option. The whole tree, columns included,
        // is disposed after compiling.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        Page.Dispose();
        return Return;
    }
    /// <summary>
    /// Builds the views section in the same shape as Tables, but with a views query and a different
    /// column set. None of its columns depend on access rights, and its Show and Name links carry
    /// no Back parameter.
    /// </summary>
    private static ActionResult Views(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string TabId = "";
        // "Text" parameter, empty when missing, passed to the views query.
        if (BaseDetail["Text"] != null) TabId = BaseDetail["Text"].ToString();

        AdvObjectItem Page = new AdvObjectItem("Section");
        Page.ElementId = (int)ComponentType.Block;
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-section");
        #region TablesHeader
        // Header block for the views section; the local variable names keep the Tables wording.
        AdvObjectItem TablesHeader = Page.Items.Add("ViewsHeader", ComponentType.Block);
        TablesHeader.Items = new AdvObjectItems();
        TablesHeader.Class.Append("sp-header");

        #region ViewsInsert
        AdvObjectItem TablesInsert = TablesHeader.Items.Add("ViewsInsert", ComponentType.Button, HtmlButtonType.button);
        TablesInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
        // Insert button with the relative path "/insertview/".
        TablesInsert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/insertview/"));
        TablesInsert.Class.Append(PlatformClass.Right);
        TablesInsert.Class.Append("sp-btn-new");
        #endregion
        #endregion
        #region Grid
        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
        // Same SqlOption setup as Tables: source Table, program id set before the query, disposed
        // after it.
        using (SqlOption SqlOption = new SqlOption(SqlSource.Table))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Lists views in the default schema with TabId and converts them into grid data.
            Grid.Data = User.Program(RunOption, SelectProgram.ProgramId).Query(User, RunOption).Views(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, TabId).ToData(User, RunOption);
        }
        // One more than the number of views, as in Tables.
        Grid.AddAttribute(ItemAttribute.SelectRow, Grid.Data.Count + 1);

        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);
        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);

        // The column collection is created here, after the attributes and events but before the
        // first column is added below.
        Grid.Items = new AdvObjectItems();
        // Index
        AdvObjectItem Index = Grid.Items.Add("Row", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Index.Value = new ActionResult("[inc(_Index)]");
        Index.ItemWidth = 35;
        Index.Class.Append("sp-center");
        // Show
        Index = Grid.Items.Add("Show", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Show URL without Back=Classic, unlike the Tables section.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/show/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Show"));
        Index.Image = User.CreateIcon(RunOption, "/object/Show.png");
        // DataModel
        Index = Grid.Items.Add("DataModel", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
        Index.Image = User.CreateIcon(RunOption, "/object/Info.png");
        // Name
        Index = Grid.Items.Add("Name", ComponentType.Link);
        Index.ItemWidth = 300;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/show/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Name"));
        Index.Value = new ActionResult("[Modelschema].[ModelName]");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.PageLink);
        // structure
        Index = Grid.Items.Add("structure", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/structure/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Structure"));
        Index.Image = User.CreateIcon(RunOption, "/object/Structure.png");
        // export
        Index = Grid.Items.Add("export", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Export URL under "/tab/exporttable/", as in Tables.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/exporttable/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("export"));
        Index.Image = User.CreateIcon(RunOption, "/object/export.png");
        // Document
        Index = Grid.Items.Add("Document", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("document"));
        Index.Image = User.CreateIcon(RunOption, "/object/document.png");
        // Rename
        Index = Grid.Items.Add("Rename", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Rename, Delete and Depends each open in a 0.6 by 0.6 box.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Rename"));
        Index.Image = User.CreateIcon(RunOption, "/object/Rename.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Delete
        Index = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Index.Image = User.CreateIcon(RunOption, "/object/delete.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Depends
        Index = Grid.Items.Add("Depends", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/Depends/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Depends"));
        Index.Image = User.CreateIcon(RunOption, "/object/Depends.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        #endregion
        // Compile, then dispose the tree, as in the other builders.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        Page.Dispose();
        return Return;
    }
    /// <summary>
    /// Builds the section whose rows come from the program's procedures query, while the method,
    /// tab and insert route are named products. Its Name column is a link with no action, and it
    /// adds a Parameters column. No column depends on access rights.
    /// </summary>
    private static ActionResult products(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string TabId = "";
        // "Text" parameter, empty when missing, passed to the procedures query.
        if (BaseDetail["Text"] != null) TabId = BaseDetail["Text"].ToString();

        AdvObjectItem Page = new AdvObjectItem("Section");
        Page.ElementId = (int)ComponentType.Block;
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-section");
        #region StoresHeader
        AdvObjectItem StoresHeader = Page.Items.Add("StoresHeader", ComponentType.Block);
        StoresHeader.Items = new AdvObjectItems();
        StoresHeader.Class.Append("sp-header");
        #region StoresInsert
        AdvObjectItem StoresInsert = StoresHeader.Items.Add("StoresInsert", ComponentType.Button, HtmlButtonType.button);
        StoresInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
        // Insert button with the relative path "/insertproduct/".
        StoresInsert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/insertproduct/"));
        StoresInsert.Class.Append(PlatformClass.Right);
        StoresInsert.Class.Append("sp-btn-new");
        #endregion
        #endregion
        #region Grid
        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Table))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Lists procedures in the default schema with TabId and converts them into grid data.
            Grid.Data = User.Program(RunOption, SelectProgram.ProgramId).Query(User, RunOption).Procedures(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, TabId).ToData(User, RunOption);
        }
        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);
        // One more than the number of procedures: 0 procedures gives 1.
        Grid.AddAttribute(ItemAttribute.SelectRow, Grid.Data.Count + 1);

        // The column collection is created after the grid's event and attributes, and it must
        // exist before the first Add below.
        Grid.Items = new AdvObjectItems();
        // Index
        AdvObjectItem Index = Grid.Items.Add("Row", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Index.Value = new ActionResult("[inc(_Index)]");
        Index.ItemWidth = 35;
        Index.Class.Append("sp-center");
        // Name
        Index = Grid.Items.Add("Name", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Language.GetString("Name"));
        Index.ItemWidth = 300;
        Index.Value = new ActionResult("[Modelschema].[ModelName]");
        // Design
        Index = Grid.Items.Add("Design", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Design opens "/tab/structure/" for this row.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/structure/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Design"));
        Index.Image = User.CreateIcon(RunOption, "/object/Design.png");
        // DataModel
        Index = Grid.Items.Add("DataModel", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
        Index.Image = User.CreateIcon(RunOption, "/object/Info.png");
        // Parameters
        Index = Grid.Items.Add("Parameters", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/parameter/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Parameters"));
        Index.Image = User.CreateIcon(RunOption, "/object/Parameters.png");
        // Export
        Index = Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Export path without the "/tab" segment.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/exporttable/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Export"));
        Index.Image = User.CreateIcon(RunOption, "/object/Export.png");
        // Document
        Index = Grid.Items.Add("Document", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Document"));
        Index.Image = User.CreateIcon(RunOption, "/object/Document.png");
        // Rename
        Index = Grid.Items.Add("Rename", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        // Rename opens in a 0.6 by 0.6 box, as do Delete and Depends below.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Rename"));
        Index.Image = User.CreateIcon(RunOption, "/object/Rename.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Delete
        Index = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Index.Image = User.CreateIcon(RunOption, "/object/Delete.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Depends
        Index = Grid.Items.Add("Depends", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/Depends/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Depends"));
        Index.Image = User.CreateIcon(RunOption, "/object/Depends.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        #endregion
        // Compile, then dispose the tree.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        Page.Dispose();
        return Return;
    }
    /// <summary>
    /// Builds the functions section from the functions query. Its columns follow the products
    /// layout, except that the Parameters column uses the "Parameter" label and icon. No column
    /// depends on access rights.
    /// </summary>
    private static ActionResult Functions(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string TabId = "";
        // "Text" parameter, empty when missing, passed to the functions query.
        if (BaseDetail["Text"] != null) TabId = BaseDetail["Text"].ToString();

        AdvObjectItem Page = new AdvObjectItem("Section");
        Page.ElementId = (int)ComponentType.Block;
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-section");
        #region FunctionsHeader
        AdvObjectItem FunctionsHeader = Page.Items.Add("FunctionsHeader", ComponentType.Block);
        FunctionsHeader.Items = new AdvObjectItems();
        FunctionsHeader.Class.Append("sp-header");
        #region FunctionsInsert
        AdvObjectItem FunctionsInsert = FunctionsHeader.Items.Add("FunctionsInsert", ComponentType.Button, HtmlButtonType.button);
        FunctionsInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
        // Insert button using "/insertproduct/", the same path as the products section.
        FunctionsInsert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/insertproduct/"));
        FunctionsInsert.Class.Append(PlatformClass.Right);
        FunctionsInsert.Class.Append("sp-btn-new");
        #endregion
        #endregion
        #region Grid
        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Table))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Lists functions in the default schema with TabId and converts them into grid data.
            Grid.Data = User.Program(RunOption, SelectProgram.ProgramId).Query(User, RunOption).Functions(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, TabId).ToData(User, RunOption);
        }
        // Here the column collection is created before the event and attributes are set. It must
        // exist before the first Add below.
        Grid.Items = new AdvObjectItems();
        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);
        // One more than the number of functions.
        Grid.AddAttribute(ItemAttribute.SelectRow, Grid.Data.Count + 1);
        // Index
        AdvObjectItem Index = Grid.Items.Add("Row", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Index.Value = new ActionResult("[inc(_Index)]");
        Index.ItemWidth = 35;
        Index.Class.Append("sp-center");
        // Name
        Index = Grid.Items.Add("Name", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Language.GetString("Name"));
        Index.ItemWidth = 300;
        Index.Value = new ActionResult("[Modelschema].[ModelName]");
        // Design
        Index = Grid.Items.Add("Design", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/structure/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Design"));
        Index.Image = User.CreateIcon(RunOption, "/object/Design.png");
        // DataModel
        Index = Grid.Items.Add("DataModel", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
        Index.Image = User.CreateIcon(RunOption, "/object/Info.png");
        // Parameters
        Index = Grid.Items.Add("Parameters", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Parameters column, opening "/tab/parameter/"; its label and icon use the singular
        // "Parameter".
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/parameter/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Parameter"));
        Index.Image = User.CreateIcon(RunOption, "/object/Parameter.png");
        // export
        Index = Grid.Items.Add("export", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Export path without the "/tab" segment, as in products.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/exporttable/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("export"));
        Index.Image = User.CreateIcon(RunOption, "/object/export.png");
        // Document
        Index = Grid.Items.Add("Document", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Document"));
        Index.Image = User.CreateIcon(RunOption, "/object/Document.png");
        // Rename
        Index = Grid.Items.Add("Rename", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Rename, Delete and Depends each open in a 0.6 by 0.6 box.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Rename"));
        Index.Image = User.CreateIcon(RunOption, "/object/Rename.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Delete
        Index = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Index.Image = User.CreateIcon(RunOption, "/object/delete.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Depends
        Index = Grid.Items.Add("Depends", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/Depends/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Depends"));
        Index.Image = User.CreateIcon(RunOption, "/object/Depends.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        #endregion
        // Compile, then dispose the tree.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        Page.Dispose();
        return Return;
    }
    /// <summary>
    /// Builds the triggers section from the triggers query. Its columns match the products section
    /// one for one, including Parameters, and none depends on access rights.
    /// </summary>
    private static ActionResult Triggers(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string TabId = "";
        // "Text" parameter, empty when missing, passed to the triggers query.
        if (BaseDetail["Text"] != null) TabId = BaseDetail["Text"].ToString();

        AdvObjectItem Page = new AdvObjectItem("Section");
        Page.ElementId = (int)ComponentType.Block;
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-section");
        #region TriggersHeader
        AdvObjectItem TriggersHeader = Page.Items.Add("TriggersHeader", ComponentType.Block);
        TriggersHeader.Items = new AdvObjectItems();
        TriggersHeader.Class.Append("sp-header");
        #region TriggersInsert
        AdvObjectItem TriggersInsert = TriggersHeader.Items.Add("TriggersInsert", ComponentType.Button, HtmlButtonType.button);
        TriggersInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
        // Insert button sharing the "/insertproduct/" path.
        TriggersInsert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/insertproduct/"));
        TriggersInsert.Class.Append(PlatformClass.Right);
        TriggersInsert.Class.Append("sp-btn-new");
        #endregion
        #endregion
        #region Grid
        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Table))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Lists triggers in the default schema with TabId and converts them into grid data.
            Grid.Data = User.Program(RunOption, SelectProgram.ProgramId).Query(User, RunOption).Triggers(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, TabId).ToData(User, RunOption);
        }
        Grid.AddEvent(ItemEvent.DoubleClick, BaseUrl + "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
        Grid.AddAttribute(ItemAttribute.ClassicStyle, true);
        // One more than the number of triggers.
        Grid.AddAttribute(ItemAttribute.SelectRow, Grid.Data.Count + 1);

        // The column collection is created after the events and attributes, and before the first
        // Add below.
        Grid.Items = new AdvObjectItems();
        // Index
        AdvObjectItem Index = Grid.Items.Add("Row", ComponentType.Link);
        Index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        Index.Value = new ActionResult("[inc(_Index)]");
        Index.ItemWidth = 35;
        Index.Class.Append("sp-center");
        // Name
        Index = Grid.Items.Add("Name", ComponentType.Link);
        // Name column shows the object name and has no action.
        Index.Title = new AdvObjectPart(User.Language.GetString("Name"));
        Index.ItemWidth = 300;
        Index.Value = new ActionResult("[Modelschema].[ModelName]");
        // Design
        Index = Grid.Items.Add("Design", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Design opens "/tab/structure/" for this row.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/structure/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Design"));
        Index.Image = User.CreateIcon(RunOption, "/object/Design.png");
        // DataModel
        Index = Grid.Items.Add("DataModel", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/table/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]&Back=Classic");
        Index.Title = new AdvObjectPart(User.Language.GetString("DataModel"));
        Index.Image = User.CreateIcon(RunOption, "/object/Info.png");
        // Parameters
        Index = Grid.Items.Add("Parameters", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Parameters column, opening "/tab/parameter/".
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/parameter/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Parameters"));
        Index.Image = User.CreateIcon(RunOption, "/object/Parameters.png");
        // Export
        Index = Grid.Items.Add("Export", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Export path without the "/tab" segment.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/exporttable/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Export"));
        Index.Image = User.CreateIcon(RunOption, "/object/Export.png");
        // Document
        Index = Grid.Items.Add("Document", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.Action = User.CreateUrl(RunOption, "/admin/studio/document/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Document"));
        Index.Image = User.CreateIcon(RunOption, "/object/Document.png");
        // Rename
        Index = Grid.Items.Add("Rename", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        // Rename opens in a 0.6 by 0.6 box.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/rename/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Rename"));
        Index.Image = User.CreateIcon(RunOption, "/object/Rename.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Delete
        Index = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Delete takes its title from Titles and opens in a box.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Index.Image = User.CreateIcon(RunOption, "/object/delete.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        // Depends
        Index = Grid.Items.Add("Depends", ComponentType.Button, HtmlButtonType.button);
        Index.ItemWidth = 35;
        // Depends, the last column of this grid.
        Index.Action = User.CreateUrl(RunOption, BaseUrl, "/Depends/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=[Modelschema].[ModelName]");
        Index.Title = new AdvObjectPart(User.Language.GetString("Depends"));
        Index.Image = User.CreateIcon(RunOption, "/object/Depends.png");
        Index.AddAttribute(ItemAttribute.LoadType, Ultra_Type.Box);
        Index.AddAttribute(ItemAttribute.BoxWidth, 0.6);
        Index.AddAttribute(ItemAttribute.BoxHeight, 0.6);
        #endregion
        // Compile, then dispose the tree.
        ActionResult Return = ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        Page.Dispose();
        return Return;
    }
}
