/*
 * Serves the studio's database administration pages for one selected program. Initial registers
 * ManageDataBase as the handler for BaseUrl. ManageDataBase resolves the program, reads an action
 * word from the request path and passes it either to the page-shell builders (MainDatabase,
 * ShowTab, ShowMain, Summary) or to RunDatabase, which maps each word to a page or an operation.
 * Pages are trees of AdvObjectItem elements compiled by ElementCompiler and framed by
 * UltraPage.ShowPage, while operations run SQL through SelectProgram's query object and reply with
 * JavaScript notices. Several handlers write SQL into BaseDetail["Query"] and open it with
 * DataBaseQuery.ShowQuery. EditTable and its save, edit and refresh handlers share the grid's SQL
 * through User.Settings, keyed by a generated id.
 */
using System;
using System.Text;
using System.Collections.Generic;
using SmartPlatform;
using SmartPlatform.Models;
using SmartPlatform.Objects;

/// <summary>
/// Static and without instance state; the only field is BaseUrl. Request data reaches every handler
/// through the BaseDetail parameters, and many handlers add values to them (Query, RunType,
/// ProgramId) before passing them on.
/// </summary>
public static class Database
{
    /// <summary>
    /// Registers the single entry point "studio.ManageDataBase" with the application. Every page in
    /// this class is reached through ManageDataBase at BaseUrl, with the flags, security level,
    /// admin theme and icon given here.
    /// </summary>
    public static void Initial()
    {
        Application.Add("studio.ManageDataBase", "ManageDataBase", ManageDataBase, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Hidden }, SecurityType.Normal, ThemesType.AdminThemes, BaseUrl, "Database.png");
    }
    #region "Private"
    /// <summary>
    /// Root path for this module. It is the prefix passed to Code.GetActionType to pull sub-action
    /// words out of the request path, and the base for most links built with User.CreateUrl and for
    /// the page paths given to UltraPage.ShowPage.
    /// </summary>
    private static string BaseUrl = "/admin/studio/database/";

    private static string ScriptText(string Value)
    {
        StringBuilder Result = new StringBuilder();
        foreach (char C in Value)
        {
            if (char.IsLetterOrDigit(C) || C == '.' || C == '_')
                Result.Append(C);
            else
                Result.Append("\\u" + ((int)C).ToString("x4"));
        }
        return Result.ToString();
    }

    /// <summary>
    /// Entry handler for every request under BaseUrl. It resolves which program's database to work
    /// on, refuses unknown programs with a BreakAccess prolog, then routes by the action word read
    /// from the path.
    /// </summary>
    private static ActionResult ManageDataBase(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The default is the program the user is currently working in.
        int ProgramId = User.Program(RunOption).ProgramId;
        // A ProgramId in the request overrides the default. Int32.TryParse sets its out value to 0
        // when parsing fails, so a non-numeric value looks up program 0 rather than keeping the
        // default. When the request has no ProgramId, the default is written back into BaseDetail
        // so later handlers and hidden form fields (as in ReName) can read it.
        if (!BaseDetail.IsNullOrEmpty("ProgramId"))
            Int32.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
        else
            BaseDetail.Add("ProgramId", ProgramId.ToString());

        // A null result means the id does not resolve to a program for this user. Every handler
        // below receives SelectProgram and relies on it being non-null.
        ProgramBase SelectProgram = User.Program(RunOption, ProgramId);

        if (SelectProgram == null)
        {
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, User.Title(Titles.ProgramId), User.Message(Messages.NullValue), "ProgramId:" + ProgramId.ToString());
        }
        else
        {
            // The action word is read relative to BaseUrl. "tab" and "main" are shells that embed
            // a further sub-action; the empty word means the bare module URL.
            string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (Action)
            {
                case "tab":
                    return ShowTab(User, RunOption, BaseDetail, SelectProgram);
                case "main":
                    // ShowMain renders the sub-action below /main/, and MainDatabase then frames
                    // it with the tree pane and page links.
                    return MainDatabase(User, RunOption, BaseDetail, ShowMain(User, RunOption, BaseDetail, SelectProgram), SelectProgram);
                case "":
                   // The bare module URL opens the full shell with the Summary page in the
                   // right-hand pane.
                   return MainDatabase(User, RunOption, BaseDetail, Summary(User, RunOption, BaseDetail, SelectProgram), SelectProgram);    
                default:
                    return RunDatabase(User, RunOption, BaseDetail, Action, SelectProgram);
            }
        }
    }

    /// <summary>
    /// Maps an action word to its handler. It is called directly by ManageDataBase for non-shell
    /// actions, and by ShowTab and ShowMain with the word found below /tab/ or /main/, so every
    /// action listed here can also appear inside those tab frames.
    /// </summary>
    private static ActionResult RunDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail, string Action, ProgramBase SelectProgram)
    {
        switch (Action)
        {
            case "classic":
                return DataBaseClassic.Draw(User, RunOption, BaseDetail, SelectProgram);
            case "query":
                return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
            case "design":
                return DesignTable.Draw(User, RunOption, BaseDetail, SelectProgram);
            case "compare":
                return DatabaseCompare.Compare(User, RunOption, BaseDetail, SelectProgram);
            case "tree":
                return DatabaseTree.Draw(User, RunOption, BaseDetail);
            case "search":
                return DataBaseSearch.Search(User, RunOption, BaseDetail, SelectProgram);
            // "show" and "showtable" are two spellings of the same page, as are "edit" and
            // "edittable" below.
            case "show":
            case "showtable":
                return ShowTable(User, RunOption, BaseDetail, SelectProgram);
            case "edit":
            case "edittable":
                return EditTable(User, RunOption, BaseDetail, SelectProgram);
            case "exporttable":
                return ExportTable(User, RunOption, BaseDetail, SelectProgram);
            case "structure":
                return StructurePage(User, RunOption, BaseDetail, SelectProgram);
            case "parameter":
                return Parameters(User, RunOption, BaseDetail, SelectProgram);
            case "inserttable":
                return InsertTable(User, RunOption, BaseDetail, SelectProgram);
            case "insertview":
                return InsertView(User, RunOption, BaseDetail, SelectProgram);
            case "insertfunction":
                return InsertFunction(User, RunOption, BaseDetail, SelectProgram);
            case "insertprocedure":
                return InsertProcedure(User, RunOption, BaseDetail, SelectProgram);
            case "inserttriger":
                return InsertTrigger(User, RunOption, BaseDetail, SelectProgram);
            case "import":
                return Import(User, RunOption, BaseDetail, SelectProgram);
            case "export":
                return Export(User, RunOption, BaseDetail, SelectProgram);
            case "overview":
                return OverviewDatabase(User, RunOption, BaseDetail, SelectProgram);
            case "setting":
                return SettingDatabase(User, RunOption, BaseDetail, SelectProgram);
            case "refresh":
                return RefreshDatabase(User, RunOption, BaseDetail, SelectProgram);
            case "rename":
                return ReName(User, RunOption, BaseDetail, SelectProgram);
            case "delete":
                return Delete(User, RunOption, BaseDetail, SelectProgram);
            case "template":
                return Template(User, RunOption, BaseDetail, SelectProgram);
            case "depends":
                return Depends(User, RunOption, BaseDetail, SelectProgram);
            case "index":
                return Index(User, RunOption, BaseDetail, SelectProgram);
            case "summary":
                return Summary(User, RunOption, BaseDetail, SelectProgram);
            case "history":
                return History(User, RunOption, BaseDetail, SelectProgram);
            case "select":
                return Select(User, RunOption, BaseDetail, SelectProgram);
            case "encrypt":
                return Encrypt(User, RunOption, BaseDetail, SelectProgram);
            // Any word not listed above gets an error note instead of an exception, so a mistyped
            // path still renders a page.
            default:
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.ProgramId), User.Message(Messages.Value_Is_Not_In_The_List), "", "", "");
        }
    }

    /// <summary>
    /// Builds the module's two-pane shell: a horizontal toggle with the database tree on the left
    /// and PageValue (Summary, ShowMain or ShowTab output) on the right, plus corner links to the
    /// studio, the query tab and the classic view.
    /// </summary>
    private static ActionResult MainDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionResult PageValue, ProgramBase SelectProgram)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-page");
            // The Toggle element holds exactly two children, ToggleLeft and ToggleRight, in that
            // order.
            AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Horizontal);
            Toggle.Items = new AdvObjectItems();
            AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Division, HtmlDivisionType.PlatformPage);
            ToggleLeft.Items = new AdvObjectItems();
            // The tree is rebuilt on every shell render from BaseDetail, the same request
            // parameters the right-hand pane uses.
            ToggleLeft.Value = DatabaseTree.Draw(User, RunOption, BaseDetail);
            AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Division, HtmlDivisionType.PlatformPage);
            ToggleRight.Items = new AdvObjectItems();
            ToggleRight.Class.Append("sp-section");
            // DataBaseResult wraps the caller's content. It is a named division inside the
            // section, so it can serve as a target for partial updates.
            AdvObjectItem DataBaseResult = ToggleRight.Items.Add("DataBaseResult", ComponentType.Division, HtmlDivisionType.PlatformPage);
            DataBaseResult.Items = new AdvObjectItems();
            DataBaseResult.Value = PageValue;

            // PageLinks is passed to ShowPage separately from the page body, so its buttons appear
            // in the page corners rather than inside the toggle.
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, "/admin/studio/?ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");

                // All three corner buttons are added under the item name "Back" and the same
                // variable is reused. Only the Action, Title and Image set after each Add tell
                // them apart.
                Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/tab/query/?ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Language.GetString("Query"));
                Back.Image = User.CreateIcon(RunOption, "/object/Query.png");
                // UpdateSection marks the Query and Classic buttons to load their target into a
                // section of the current page instead of navigating away. The first Back button
                // has no such attribute and navigates normally.
                Back.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateSection);


                Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/Classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Language.GetString("Classic"));
                Back.Image = User.CreateIcon(RunOption, "/object/Advance.png");
                Back.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateSection);

                // The compile and ShowPage calls run inside both using blocks on purpose. Page and
                // PageLinks are disposed as the method returns, so they must be turned into output
                // before that happens.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("ManageDataBase"), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "DataBase.png", BaseUrl + "/setting/", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Builds a read-only overview of the server and database from three SQL Server queries, in
    /// order: server identity, sp_helpdb details and the ten most recent backups. Each section is
    /// appended as raw HTML divs to one ActionResult.
    /// </summary>
    private static ActionResult OverviewDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        ActionResult PageValue = new ActionResult(ResultType.Succeed);
        string DataBaseName = "";
        using (SqlOption BaseOption = new SqlOption(SqlSource.DataBase))
        {
            // @@SERVERNAME, @@VERSION and DB_NAME() describe the connection that SelectProgram's
            // query object uses. Only the first row is read.
            using (AdvData ServerInfo = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, BaseOption, "Select @@SERVERNAME as SERVERNAME,@@VERSION as VERSION, DB_NAME() as DataBaseName"))
            {
                if (ServerInfo.Read())
                {
                    PageValue.Append("<div><h2>Server</h2></div>");
                    PageValue.Append("<div><title>Server Name:</title>" + ServerInfo["SERVERNAME"].ToString() + "</div>");
                    // @@VERSION is a multi-line string, so newlines become <br/> to keep its
                    // layout in HTML.
                    PageValue.Append("<div><title>Version:</title>" + ServerInfo["VERSION"].ToString().Replace("\n", "<br/>") + "</div>");
                    PageValue.Append("<div><title>Database Name:</title>" + ServerInfo["DataBaseName"].ToString() + "</div>");
                    // The database name is captured here for the next two queries. If this query
                    // returns no row, DataBaseName stays empty and sp_helpdb runs with no
                    // argument, in which case SQL Server reports every database and the loop below
                    // adds one block per row.
                    DataBaseName = ServerInfo["DataBaseName"].ToString();
                }
            }
        }

        PageValue.Append("<div><h2>Database</h2></div>");
        using (SqlOption BaseOption = new SqlOption(SqlSource.DataBase))
        {
            // The name is appended to the exec statement unquoted. The columns read below
            // (db_size, owner, created, status, compatibility_level) are those of sp_helpdb's
            // first result set.
            using (AdvData ServerInfo = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, BaseOption, "exec sp_helpdb " + DataBaseName))
            {
                while (ServerInfo.Read())
                {
                    PageValue.Append("<div><title>db Size:</title>" + ServerInfo["db_size"].ToString() + "</div>");
                    PageValue.Append("<div><title>owner :</title>" + ServerInfo["owner"].ToString() + "</div>");
                    PageValue.Append("<div><title>Created :</title>" + ServerInfo["Created"].ToString() + "</div>");
                    PageValue.Append("<div><title>status :</title>" + ServerInfo["status"].ToString().Replace("\n", "<br/>") + "</div>");
                    PageValue.Append("<div><title>db Version :</title>" + ServerInfo["compatibility_level"].ToString().Replace("\n", "<br/>") + "</div>");
                }
            }
        }

        PageValue.Append("<div><h2>Backup</h2></div>");
        using (SqlOption BaseOption = new SqlOption(SqlSource.DataBase))
        {
            // msdb.dbo.backupset keeps the backup history for the server. Rows are filtered by
            // name and ordered by backup_finish_date descending, so "top 10" gives the latest ten.
            // With no backups the loop adds nothing and the Backup heading stands alone.
            using (AdvData ServerInfo = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, BaseOption, "select top 10 * from msdb.dbo.backupset  where database_name=" + Code.Quote(DataBaseName, "'") + " order by backup_finish_date desc"))
            {
                while (ServerInfo.Read())
                {
                    PageValue.Append("<div>");
                    PageValue.Append("<div><title>backup date:</title>" + ServerInfo["backup_finish_date"].ToString() + "</div>");
                    PageValue.Append("<div><title>backup size :</title>" + ServerInfo["backup_size"].ToString() + "</div>");
                    PageValue.Append("<div><title>Compressed :</title>" + ServerInfo["compressed_backup_size"].ToString() + "</div>");
                    PageValue.Append("<div><title>Server name :</title>" + ServerInfo["server_name"].ToString() + "</div>");
                    PageValue.Append("<div><title>Collation name :</title>" + ServerInfo["collation_name"].ToString() + "</div>");
                    PageValue.Append("<div><title>Machine name :</title>" + ServerInfo["machine_name"].ToString() + "</div>");
                    
                    PageValue.Append("</div>");
                }
            }
        }

        // Corner links lead back to the module root, to the import page and to the data-model
        // update page for this program.
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, BaseUrl , "/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/import/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Back.Title = new AdvObjectPart(User.Title(Titles.Import));
            Back.Image = User.CreateIcon(RunOption, "/object/import.png");
            Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = User.CreateUrl(RunOption, "/admin/studio/datamodel/update/?ProgramId=" + SelectProgram.ProgramId.ToString());
            Back.Title = new AdvObjectPart(User.Language.GetString("Update"));
            Back.Image = User.CreateIcon(RunOption, "/object/update.png");
            // The page is registered under BaseUrl + "/overview/", and "ManageDataBase" is passed
            // both as the title and in the icon slot.
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/overview/", "ManageDataBase", PageValue, "ManageDataBase", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Shows the "DataBase" settings page that InitialDatabaseSetting registers with
    /// Application.SettingPages, framed with a title that names the selected program.
    /// </summary>
    private static ActionResult SettingDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        ActionResult PageValue = Application.SettingPages.ShowPage(User, RunOption, BaseDetail, "DataBase");
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            // A back URL carried in the request takes priority, so the page returns to wherever it
            // was opened from. Without one it falls back to the module root.
            if (Code.IsBackUrl(RunOption, BaseDetail.GetList()))
                Back.Action = new ActionResult(Code.GetBackUrl(RunOption, BaseDetail.GetList()));
            else
                Back.Action = new ActionResult(BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            // The title is built as the localized "DataBaseSetting" text followed by the program
            // title and its name in parentheses, for example "Database Settings Sales(sales_app)".
            string Title = User.Language.GetString("DataBaseSetting") + " " + SelectProgram.ProgramTitle + "(" + SelectProgram.ProgramName + ")";
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/setting/", Title, PageValue, "setting.png", BaseUrl + "/overview/?ProgramId=" + SelectProgram.ProgramId.ToString(), "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Re-applies the program's default settings and reports the boolean outcome as a JavaScript
    /// notice, with no page frame.
    /// </summary>
    private static ActionResult RefreshDatabase(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (SelectProgram.InitialDefaultSetting(User, RunOption))
            return JavaScript.ShowNotice(User, LogType.Succeed, Titles.Notice, Messages.Done, "", "");
        else
            return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.Not_Success,"","");
    }

    /// <summary>
    /// Renames a table, and optionally moves it to another schema first, in two requests. Without
    /// NewTable it renders a form that carries the current values; with NewTable it checks the name
    /// prefix, runs ALTER SCHEMA ... TRANSFER if the schema changes, then sp_rename, and confirms
    /// each step with an Object_Id lookup.
    /// </summary>
    private static ActionResult ReName(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Both the form and the rename require Edit access, so the check comes before any other
        // branch.
        if (!RunOption.CheckAccess(User, AccessRole.Edit))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "ReName", User.Title(Titles.Notice), User.Message(Messages.AccessDenied));

        if (BaseDetail["Table"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "RenameDatabase", User.Message(Messages.FieldNotFound), "Field:Table");

        // First request: NewTable is absent, so only the form is rendered and nothing touches the
        // database.
        if (BaseDetail["NewTable"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Class.Append(PlatformClass.FormStyle);
                // The hidden fields carry Schema, table and ProgramId forward so the second
                // request reaches the same program and object. Each field is filled only when the
                // incoming value is present.
                AdvObjectItem Schema = Form.Items.Add("Schema", ComponentType.HiddenField);
                if (BaseDetail["Schema"] != null)
                    Schema.Value = new ActionResult(BaseDetail["Schema"].ToString());
                AdvObjectItem table = Form.Items.Add("table", ComponentType.HiddenField);
                if (BaseDetail["table"] != null)
                    table.Value = new ActionResult(BaseDetail["table"].ToString());
                AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.HiddenField);
                if (BaseDetail["ProgramId"] != null)
                    ProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Action = new ActionResult(BaseUrl);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/rename/", "DataBaseRename", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                }
            }
        }
        // The prefix rule comes from the user's current program's DatabaseSetting, not from
        // SelectProgram.
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        string NewTableName = BaseDetail["NewTable"].ToString();
        // The comparison ignores case. With BeforeTableName "app_", "App_Orders" passes and
        // "Orders" is refused with a BreakAccess prolog before any SQL runs.
        if (!NewTableName.ToLower().StartsWith(Setting.BeforeTableName.ToLower()))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "RenameDatabase", "New Name bad Name", "does not start " + Setting.BeforeTableName);

        string tableName = BaseDetail["Table"].ToString();
        string schemaName = BaseDetail["Schema"].ToString();
        // A dotted table value overrides the Schema parameter. It is split at the first dot, so
        // "sales.Orders" gives schema "sales" and table "Orders".
        if (tableName.Contains("."))
        {
            schemaName = tableName.Substring(0, tableName.IndexOf("."));
            tableName = tableName.Substring(tableName.IndexOf(".") + 1);
        }
        string NewSchema = BaseDetail["NewSchema"].ToString();
        using (SqlOption SqlBaseOption = new SqlOption(SqlSource.DataBase))
        {
            // The schema move runs only when the target schema differs from the current one. ALTER
            // SCHEMA ... TRANSFER moves the object without renaming it, so the rename step
            // afterwards still finds it by its old name.
            if (schemaName != NewSchema)
            {
                SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SqlBaseOption, "Alter Schema " + NewSchema + " TRANSFER " + schemaName + "." + tableName);
                // Object_Id under the new schema checks the move. A non-Succeed result is logged
                // and reported, and the rename is not attempted.
                SqlResult ObjectIdResult = SelectProgram.Query(User, RunOption).ExecSQLScaler(User, RunOption, SqlBaseOption, "Select Object_Id(" + Code.Quote(NewSchema + "." + tableName, "'") + ") as ObjectId", "ObjectId");
                if (ObjectIdResult.ResultType != ResultType.Succeed)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Rename", "Error in Alter schema", ObjectIdResult.Note);
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in Alter schema" + ObjectIdResult.Note, "");
                }
                // Later steps must address the object where it now lives, so schemaName is
                // switched to the new schema once the transfer is confirmed.
                schemaName = NewSchema;
            }
        }
        // sp_rename takes the schema-qualified current name as objname and a bare new name as
        // newname, so the object stays in schemaName under NewTableName.
        using (JsonObject SpRenameData = new JsonObject())
        {
            SpRenameData.Add("objname", schemaName + "." + tableName);
            SpRenameData.Add("newname", NewTableName);
            using (SqlOption SqlBaseOption = new SqlOption(SqlSource.DataBase))
            {
                SelectProgram.Query(User, RunOption).RunPro(User, RunOption, SqlBaseOption, "sp_rename", SpRenameData);
                // The check looks up schemaName.NewTableName. A Succeed result shows a notice and
                // appends a script that reloads the module root for this program.
                SqlResult ObjectIdResult = SelectProgram.Query(User, RunOption).ExecSQLScaler(User, RunOption, SqlBaseOption, "select Object_Id(" + Code.Quote(schemaName + "." + NewTableName, "'") + ") as ObjectId", "ObjectId");
                if (ObjectIdResult.ResultType == ResultType.Succeed)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Rename", "Error in Alter schema", ObjectIdResult.Note);
                    return JavaScript.ShowNotice(LogType.Succeed, User.Title(Titles.Notice), "Object renamed" + ObjectIdResult.Note, "").Append(JavaScript.ShowPage(BaseUrl + "/?ProgramId=" + SelectProgram.ProgramId.ToString(), ""));
                }
                else
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in renamed", "");
            }
        }
    }

    /// <summary>
    /// Drops a table in two requests. Without Confirm it renders only the page frame with a Back
    /// link; with Confirm it runs DROP TABLE on the Table value.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (!RunOption.CheckAccess(User, AccessRole.Delete))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "DeleteDatabase", User.Title(Titles.Notice), User.Message(Messages.AccessDenied));

        if (BaseDetail["Table"] == null)
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "DeleteDatabase", User.Message(Messages.FieldNotFound), "Field:Table");

        // The first request carries Table but no Confirm, so nothing is dropped until a later
        // request adds Confirm.
        if (BaseDetail["Confirm"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Action = new ActionResult(BaseUrl);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/delete/", "DataBaseDelete", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                }
            }
        }
                
        // The table value is used as given, so a schema-qualified name such as "sales.Orders"
        // drops that schema's table.
        string TableName = BaseDetail["Table"].ToString();
       
        SqlResult DeleteResult;
        using (SqlOption SqlBaseOption = new SqlOption(SqlSource.DataBase))
        {
            // On success a notice is shown and the module root is reloaded for this program. On
            // failure the notice text comes from Code.Message for the returned ResultType.
            DeleteResult = SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SqlBaseOption, "Drop Table " + TableName);
            if (DeleteResult.ResultType == ResultType.Succeed)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "Rename", "Error in Alter schema", DeleteResult.Note);
                return JavaScript.ShowNotice(LogType.Succeed, User.Title(Titles.Notice), "Object Deleted", "").Append(JavaScript.ShowPage(BaseUrl + "/?ProgramId=" + SelectProgram.ProgramId.ToString(), ""));
            }
            else
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(DeleteResult.ResultType)), "");
        }
    }

    /// <summary>
    /// Offers SQL templates for a table. The bare /template/ path renders the Template.htm page
    /// with one button per template file. Any word after /template/ is treated as a template name
    /// and handed to RunTemplate.
    /// </summary>
    private static ActionResult Template(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Only the empty word falls through to the listing below; every other word, whatever its
        // value, goes to RunTemplate.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/template/"))
        {
            case "":
                break;
            default:
                return RunTemplate(User, RunOption, BaseDetail, SelectProgram);
        }

        // A Table parameter is required, because both the buttons and the field data are built for
        // that table.
        if (BaseDetail["Table"] != null)
        {
            // Only files directly in the Template folder are listed (TopDirectoryOnly); subfolders
            // are ignored.
            AdvFiles Templates = Application.Files.Files(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Database/Template/", "*", System.IO.SearchOption.TopDirectoryOnly);
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");
            }


            // Template.htm is read through the memory cache and its short codes are expanded
            // before it is used below as an Ultra template.
            ActionResult PageValue = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Database/Template.htm", ActionCache.Memory, out ActionMessage ResultMessage);
            PageValue = ShortCodes.Compile(User, RunOption, PageValue, null, BaseDetail.GetList(), 0, false);
            using (AdvObjectItem Buttons = new AdvObjectItem("Buttons", ComponentType.Buttons))
            {
                Buttons.Items = new AdvObjectItems();
                if (Templates != null && Templates.Count > 0)
                {
                    foreach (AdvFile T in Templates)
                    {
                        // The button name is the lowercased file name with every ".sql" removed,
                        // so "Insert.SQL" becomes "insert". RunTemplate later adds ".sql" back to
                        // open the file.
                        string TemplateName = T.FileName.ToLower().Replace(".sql", "");
                        AdvObjectItem BTN = Buttons.Items.Add(TemplateName, SystemElementType.PlatformButton);
                        // Both the template name and the table name go through ScriptText, because
                        // they are placed inside single-quoted JavaScript string arguments of
                        // RunTemplate.
                        BTN.Ultra = new HtmlUltra("click(javascript:RunTemplate('" + ScriptText(TemplateName) + "','" + ScriptText(BaseDetail["Table"].ToString()) + "'));");
                        BTN.Title = new AdvObjectPart(TemplateName);
                    }
                }

                using (SqlOption BaseSqlOption = new SqlOption(SqlSource.DataBase))
                {
                    BaseSqlOption.ProgramId = SelectProgram.ProgramId;
                    // The table's field list becomes the data source for the template, so the page
                    // can repeat its markup once per column.
                    using (BaseModelItems SchemaStructure = SelectProgram.Query(User, RunOption).Fields(User, RunOption, BaseSqlOption, "", BaseDetail["Table"].ToString()))
                    {
                        using (Ultra Template = new Ultra(PageValue.ToString(), null, 1, 1))
                        {
                            using (AdvData PageData = SchemaStructure.ToData(User, RunOption))
                            {
                                // PageValue is replaced by the compiled template. The button
                                // markup is then inserted where the page contains the [Templates]
                                // token.
                                PageValue = new ActionResult(UltraCompiler.CompileUltra(User, RunOption, Template, PageData, null, BaseDetail.GetList()));
                                PageValue.Replace("[Templates]", ElementCompiler.Compile(User, RunOption, Buttons, RunOption.DrawOption, BaseDetail.GetList()).ToString());
                                return PageValue;
                            }
                        }
                    }
                }
            }
        }
        // Reached only when Table is missing; a plain FieldNotFound message is returned without a
        // page frame.
        return new ActionResult(User.Message(Messages.FieldNotFound));
    }
    /// <summary>
    /// Fills a .sql template with the table's field list and opens the result in the query editor.
    /// The template name is the last segment of the request path, and the table comes from the
    /// Table parameter.
    /// </summary>
    private static ActionResult RunTemplate(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // The path prefix and every slash are stripped, so for a path ending in
        // "/template/insert/" the name is "insert".
        string TemplateName = RunOption.Page.Path(RunOption).Replace(BaseUrl + "/template/", "").Replace("/", "");
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-page");
        }


        // The file is read from the same Template folder that Template lists, with ".sql" appended
        // to the name.
        ActionResult PageValue = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Database/Template/" + TemplateName + ".sql", ActionCache.Memory, out ActionMessage ResultMessage);

        string[] ListFeilds = BaseDetail["Fields"].ToString().Split('|');
        using (SqlOption BaseSqlOption = new SqlOption(SqlSource.DataBase))
        {
            using (BaseModelItems SchemaStructure = SelectProgram.Query(User, RunOption).Fields(User, RunOption, BaseSqlOption, "", BaseDetail["Table"].ToString()))
            {
                using (Ultra Template = new Ultra(PageValue.ToString(), null, 1, 1))
                {
                    using (AdvData PageData = SchemaStructure.ToData(User, RunOption))
                    {
                        // The compiled SQL is stored as BaseDetail["Query"]; ShowQuery reads it
                        // from there to prefill the editor.
                        BaseDetail.Add("Query",UltraCompiler.CompileUltra(User, RunOption, Template, PageData, null, BaseDetail.GetList()).ToString());
                    }
                }
                return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
            }
        }
    }

    /// <summary>
    /// Produces a CREATE TABLE script for a table from its field list, as generated by
    /// SqlControl.CreateTable.
    /// </summary>
    private static string StructureTable(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, string Schema, string TableName)
    {
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            using (BaseModelItems SchemaStructure = SelectProgram.Query(User, RunOption).Fields(User, RunOption, SQLOption, Schema, TableName))
            {
                return SqlControl.CreateTable(Schema, TableName, SchemaStructure);
            }
        }
    }

    /// <summary>
    /// Returns the stored source text of a non-table object (view, function, procedure or trigger)
    /// through SQL Server's OBJECT_DEFINITION. If the query returns no row, the not-found message
    /// is returned in place of code.
    /// </summary>
    private static string StructureCode(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, string SchemaName, string ObjectName)
    {
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // The schema-qualified name is sent as a Unicode literal (N prefix) to OBJECT_ID, and
            // the definition comes back in a column aliased Name.
            using (AdvData Functionldata = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, "SELECT OBJECT_DEFINITION (OBJECT_ID(N" + Code.Quote(SchemaName + "." + ObjectName, "'") + ")) as Name"))
            {
                if (Functionldata.Read())
                    return Functionldata["Name"].ToString();
                else
                    return User.Message(Messages.Not_Found_Item);
            }
        }
    }

    /// <summary>
    /// Importing from csv and excel
    /// <para>Insert Data</para>
    /// <para>Create Table</para>
    /// </summary>
    private static ActionResult Import(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // PageValue collects the output of whichever of the three import stages runs and is framed
        // once at the end. The stage is chosen by which parameters are present: no FileName,
        // FileName without Tablename, or both.
        ActionResult PageValue = new ActionResult(ResultType.Succeed);

        //Open Flat File
        if (BaseDetail["FileName"] == null)
        {
            // Stage one asks for a file name. The Import submit button posts to /import/ and
            // places the answer in the divImport division, so the next stage renders inside this
            // form.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);
                Form.Class.Append(PlatformClass.FormStyle);

                AdvObjectItem FileName = Form.Items.Add("FileName", ComponentType.TextFeild);
                FileName.Title = new AdvObjectPart(User.Title(Titles.FileName));

                FileName = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                FileName.Title = new AdvObjectPart(User.Title(Titles.Import));
                FileName.Action = new ActionResult("/import/");
                FileName.AddAttribute(ItemAttribute.Target, "divImport");
                FileName.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                FileName = Form.Items.Add("divImport", ComponentType.Division);
                PageValue.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        else if (BaseDetail["Tablename"] == null)
        {// Create Table Page
            // Stage two proposes a table name derived from the file name: the text after the last
            // '/', cut at the first '.'. For "uploads/Sales.2024.csv" this gives "Sales".
            string TableName = BaseDetail["FileName"].ToString();
            if (TableName.Contains("/"))
                TableName = TableName.Substring(TableName.LastIndexOf("/") + 1);
            if (TableName.IndexOf(".") != -1)
                TableName = TableName.Substring(0, TableName.IndexOf("."));

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                Form.Items = new AdvObjectItems();
                Form.Action = new ActionResult(BaseUrl);
                Form.Class.Append(PlatformClass.FormStyle);
                // FileName travels on as a hidden field, so stage three receives both the file and
                // the chosen table name.
                AdvObjectItem FileName = Form.Items.Add("FileName", ComponentType.HiddenField);
                FileName.Title = new AdvObjectPart(User.Title(Titles.FileName));
                FileName.Value = new ActionResult(BaseDetail["FileName"].ToString());

                // The editable TableName field is prefilled with the derived name and can be
                // changed before the import runs.
                FileName = Form.Items.Add("TableName", ComponentType.TextFeild);
                FileName.FieldName = TableName;
                FileName.Title = new AdvObjectPart(User.Title(Titles.FileName));
                FileName.Value = new ActionResult(TableName);

                FileName = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
                FileName.Title = new AdvObjectPart(User.Title(Titles.Import));
                FileName.Action = new ActionResult("/import/");
                FileName.AddAttribute(ItemAttribute.Button, HtmlButtonType.Submit);
                FileName.AddAttribute(ItemAttribute.Target, "divImport");
                FileName.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                FileName = Form.Items.Add("divImport", ComponentType.Division);

                PageValue.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()));
            }
        }
        else
        {
            try
            {
                // Stage three: the file is parsed, a table is created from the first row's column
                // names, and every row is inserted one statement at a time. Any exception in this
                // block becomes a single error prolog.
                string FileName = BaseDetail["FileName"].ToString();

                AdvData Data;
   
                // Only a ".xlsx" ending (any case) selects the Excel reader; every other extension
                // is parsed as CSV.
                if (FileName.ToLower().EndsWith(".xlsx"))
                    Data = new AdvExcel().Open(User, RunOption, FileName);
                else
                    Data = new AdvCsv().ParseFile(User, RunOption, FileName);
                string TableName = BaseDetail["TableName"].ToString();
                // The parsed data is disposed when the block ends, whether the import succeeds or
                // throws.
                using (Data)
                {
                    using (SqlOption SqlBaseOption = new SqlOption(SqlSource.DataBase))
                    {
                        using (JsonList row = Data.ToDetail())
                        {
                            // An empty file, or a first row without items, produces only the
                            // NullValue message; no table is created.
                            if (row.Count > 0 && row[0].Items != null)
                            {
                                // Every column is nvarchar(4000), whatever the source type.
                                // Columns Name and City give "Create table T (Name
                                // nvarchar(4000),City nvarchar(4000))".
                                StringBuilder Sql = new StringBuilder("Create table " + TableName + " (");
                                for (int i = 0; i < row[0].Items.Count; i++)
                                {
                                    Sql.Append(row[0].Items[i].Name + " nvarchar(4000)");
                                    if (i + 1 != row[0].Items.Count)
                                        Sql.Append(",");
                                }
                                Sql.Append(")");
                                SqlResult CreateResult = SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SqlBaseOption, Sql.ToString());
                                // Only ResultType.Error stops the import; any other result is
                                // treated as a created table and the inserts proceed.
                                if (CreateResult.ResultType == ResultType.Error)
                                {
                                    PageValue.Append("Error in Create Table" + CreateResult.Note);
                                }
                                else
                                {
                                    PageValue.Append("Created Table");
                                    int Succeed = 0, Error = 0;
                                    // Each row is sent as its own INSERT, so one failed row is
                                    // counted in Error and does not stop the rest.
                                    for (int i = 0; i < row.Count; i++)
                                    {
                                        Sql = new StringBuilder("insert into " + TableName + " (");
                                        for (int j = 0; j < row[i].Items.Count; j++)
                                        {
                                            Sql.Append(row[i].Items[j].Name);
                                            if (j + 1 != row[0].Items.Count)
                                                Sql.Append(",");
                                        }
                                        Sql.Append(")");
                                        Sql.Append("Values(");
                                        for (int j = 0; j < row[i].Items.Count; j++)
                                        {
                                            // Every value is sent as an N-prefixed, single-quoted
                                            // Unicode string literal built with Code.Quote,
                                            // matching the nvarchar columns created above.
                                            Sql.Append("N" + Code.Quote(row[i].Items[j].ToString(), "'"));
                                            if (j + 1 != row[0].Items.Count)
                                                Sql.Append(",");
                                        }
                                        Sql.Append(")");
                                        SqlResult InsertResult = SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SqlBaseOption, Sql.ToString());
                                        if (InsertResult.ResultType == ResultType.Succeed)
                                            Succeed++;
                                        else
                                            Error++;
                                    }
                                    // The counts are appended back to back, as in
                                    // "RowCount:3Succeed:2Error:1". Succeed plus Error equals
                                    // RowCount.
                                    PageValue.Append("RowCount:" + row.Count.ToString());
                                    PageValue.Append("Succeed:" + Succeed.ToString());
                                    PageValue.Append("Error:" + Error.ToString());
                                }
                            }
                            else
                            {
                                PageValue.Append(User.Message(Messages.NullValue));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is passed to the prolog, so parse or file errors appear on
                // the page.
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.OtherError, "FormFlatFile", User.Message(Messages.ValueIsInvalid), ex.Message);
            }
        }
        // All three stages share this frame under BaseUrl + "/import/".
        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/import/", "ShowImport", PageValue, "", "ShowImport", "", null, BaseDetail);
    }

    /// <summary>
    /// Runs the SQL script stored in a file under the user's directory, statement by statement, and
    /// returns the collected error text. Without an Export parameter it renders only an empty page
    /// frame with a link back to /admin/Object/.
    /// </summary>
    private static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (BaseDetail["Export"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, "/admin/Object/");
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    return UltraPage.ShowPage(User, RunOption, "", "ShowImport", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "ShowImport", "", PageLinks, BaseDetail);
                }
            }
        }

        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-page");

            // The file name is split on both '/' and '\' and refused if any segment is exactly
            // "..". So "scripts/../x.sql" is rejected, while "a..b.sql" is allowed because that
            // segment is not "..".
            if (Array.IndexOf(BaseDetail["FileName"].ToString().Split('/', '\\'), "..") >= 0)
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "Export", User.Message(Messages.ValueIsInvalid), "FileName");
            // The path is built as "/" + the user's directory + "/" + FileName, so the file is
            // resolved under that user's own folder.
            ActionResult PageValue = Application.Files.OpenFile(User, RunOption, "/" + User.Directory(RunOption) + "/" + BaseDetail["FileName"].ToString(), ActionCache.Memory, out ActionMessage ResultMessage);
            try
            {
                using (SqlOption SqlBaseOption = new SqlOption(SqlSource.DataBase))
                {
                    // SqlParser2 splits the script into separate statements. A note it reports is
                    // kept as the first line of the error text, and the statements still run.
                    List<string> Query = SqlParser2.Parse(PageValue.ToString(), out ActionMessage Result);
                    StringBuilder Errors = new StringBuilder();
                    if (Result != null && !string.IsNullOrEmpty(Result.Note))
                        Errors.Append(Result.Note + "\n");
                    for (int i = 0; i < Query.Count; i++)
                    {
                        // Statements run against the user's current program (User.Program), not
                        // SelectProgram. Any result other than ResultType.OK adds its note as one
                        // line.
                        SqlResult RunResult = User.Program(RunOption).Query(User, RunOption).RunSQL(User, RunOption, SqlBaseOption, Query[i]);
                        if (RunResult.ResultType != ResultType.OK)
                            Errors.Append(RunResult.Note + "\n");
                    }
                    // The result is plain text with one line per problem; an empty result means
                    // every statement returned OK and the parser reported no note.
                    return new ActionResult(Errors.ToString());
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and their message is returned as the whole response.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.BreakAccess, "", "Error ->", ex.Message);
                return new ActionResult(ex.Message);
            }
        }

    }

    /// <summary>
    /// Returns the definition script of a table or other object. An Ultra request gets raw
    /// text/plain without the theme frame; any other request sees it prefilled in the query editor.
    /// </summary>
    private static ActionResult ExportTable(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (BaseDetail["Table"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Structure), User.Message(Messages.SchemaNotChanged), "", "", "");

        string TableName = BaseDetail["Table"].ToString();
        ActionResult PageValue = Structure(User, RunOption, BaseDetail, SelectProgram);
        // Turning off ShowThemes and switching the content type makes the response the bare script
        // text, which suits a download or a fetch.
        if(RunOption.ActType == ActType.Ultra)
        {
            RunOption.Page.ShowThemes = false;
            RunOption.Page.ContentType = "text/plain";
            return PageValue;
        }
        else
        {
            BaseDetail.Add("Query", PageValue);
            return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
        }
        
    }

    /// <summary>
    /// Picks the script type for an object. If Tables finds a table by that schema and name it
    /// returns CREATE TABLE from the field list; otherwise it returns the stored definition from
    /// OBJECT_DEFINITION.
    /// </summary>
    private static ActionResult Structure(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (BaseDetail["Table"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Structure), User.Message(Messages.SchemaNotChanged), "", "", "");

        string SchemaName = "";
        if (BaseDetail["Schema"] != null)
            SchemaName = BaseDetail["Schema"].ToString();

        string TableName = BaseDetail["Table"].ToString();
        // As in ReName, a dotted name is split at the first dot and overrides the Schema
        // parameter, so "dbo.vOrders" gives schema "dbo" and name "vOrders".
        if (TableName.Contains("."))
        {
            SchemaName = TableName.Substring(0, TableName.IndexOf("."));
            TableName = TableName.Substring(TableName.IndexOf(".") + 1);
        }
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // A count of zero does not mean the object is missing; it only sends the lookup to
            // StructureCode, which handles views, procedures, functions and triggers.
            using (BaseModels CheckTable = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SQLOption, SchemaName, TableName))
            {
                if (CheckTable.Count > 0)
                    return new ActionResult(StructureTable(User, RunOption, SelectProgram, SchemaName, TableName));
                else
                    return new ActionResult(StructureCode(User, RunOption, SelectProgram, SchemaName, TableName));
            }
        }
    }

    /// <summary>
    /// Opens an object's definition script in the query editor by storing it as
    /// BaseDetail["Query"].
    /// </summary>
    private static ActionResult StructurePage(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (BaseDetail["Table"] == null)
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Structure), User.Message(Messages.SchemaNotChanged), "", "", "");

        BaseDetail.Add("Query", Structure(User, RunOption, BaseDetail, SelectProgram));
        return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
    }

    /// <summary>
    /// Lists the parameters of a procedure or function from sys.parameters in a grid: id, name,
    /// type name, maximum length and default information.
    /// </summary>
    private static ActionResult Parameters(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string TableName = BaseDetail["Table"].ToString();
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // type_name(user_type_id) turns the type id into its name. object_id() resolves the
            // quoted name, so a schema-qualified value such as "dbo.GetOrders" works.
            using (AdvData ParametersData = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, "select parameter_id,name,type_name(user_type_id) as type,max_length,has_default_value,default_value from sys.parameters " +
                                                                                            " where object_id=object_id(" + Code.Quote(TableName, "'") + ")"))
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = ParametersData;
                    Grid.AddAttribute(ItemAttribute.Paging, true);
                    // The page size is the row count plus one, so every parameter fits on a single
                    // page. Three parameters give a page size of 4.
                    Grid.AddAttribute(ItemAttribute.PageSize, ParametersData.Count + 1);
                    // parameter_id is added through the Add overload that takes a field, a blank
                    // value and a title, with the localized Code title.
                    AdvObjectItem Item = Grid.Items.Add("parameter_id", "", User.Title(Titles.Code));

                    Item = Grid.Items.Add("Name", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                    Item.ItemWidth = 200;

                    Item = Grid.Items.Add("type", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
                    Item.ItemWidth = 150;

                    Item = Grid.Items.Add("max_length", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart(User.Language.GetString("Length"));
                    Item.ItemWidth = 150;

                    // has_default_value and default_value both carry the localized "Default"
                    // title.
                    Item = Grid.Items.Add("has_default_value", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart(User.Language.GetString("Default"));
                    Item.ItemWidth = 150;

                    Item = Grid.Items.Add("default_value", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart(User.Language.GetString("Default"));
                    Item.ItemWidth = 150;

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Item.Action = new ActionResult(BaseUrl);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/parameter/", "parameter " + TableName, ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the user's run history in a grid. Each row has a View button that opens the stored
    /// query in a popup; with no history a "Can Not Find History" note is shown in place of the
    /// grid.
    /// </summary>
    private static ActionResult History(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        ActionResult PageValue = new ActionResult(ResultType.Succeed);
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // Only history entries of type AdvObjectActionType.Run are loaded.
            using (AdvData HistoryData = ObjectHistoryHandler.Loads(User, RunOption, AdvObjectActionType.Run))
            {
                if (!HistoryData.Empty())
                {
                    using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = HistoryData;
                        Grid.AddAttribute(ItemAttribute.Paging, true);
                        // As in Parameters, the page size is the row count plus one, so all
                        // entries show on one page.
                        Grid.AddAttribute(ItemAttribute.PageSize, HistoryData.Count + 1);
                        AdvObjectItem Item = Grid.Items.Add("UserId", ComponentType.GridCell);
                        Item.Title = new AdvObjectPart(User.Language.GetString("UserId"));
                        Item.ItemWidth = 150;

                        Item = Grid.Items.Add("WeblogId", ComponentType.GridCell);
                        Item.Title = new AdvObjectPart(User.Language.GetString("WeblogId"));
                        Item.ItemWidth = 150;

                        Item = Grid.Items.Add("HistoryDate", ComponentType.GridColumn);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Date));

                        Item = Grid.Items.Add("HistoryName", ComponentType.GridCell);
                        Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
                        Item.ItemWidth = 200;

                        Item = Grid.Items.Add("View", ComponentType.Button, HtmlButtonType.Button);
                        Item.ItemWidth = 35;
                        // [ObjectHistoryId] is a per-row placeholder, filled from each history row
                        // when the grid renders, so every View button opens its own entry in the
                        // query page.
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/query/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&ObjectHistoryId=[ObjectHistoryId]");
                        Item.Title = new AdvObjectPart(User.Language.GetString("View"));
                        Item.Image = User.CreateIcon(RunOption, "/object/View.png");
                        // AutoPlayPopupInCell with TimeOut 0.6 and Duration 0.7 controls how the
                        // popup opens from the grid cell.
                        Item.AddAttribute(ItemAttribute.DataType, Ultra_Type.AutoPlayPopupInCell);
                        Item.AddAttribute(ItemAttribute.TimeOut, 0.6);
                        Item.AddAttribute(ItemAttribute.Duration, 0.7);

                        PageValue.Append(ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()));
                    }
                }
                else
                    PageValue.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.History), "Can Not Find History", "", "", ""));
            }
        }

        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
        {
            PageLinks.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Back.Action = new ActionResult(BaseUrl);
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/query/History/", "History ", PageValue, "", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Returns an empty Succeed result with no content.
    /// </summary>
    private static ActionResult Select(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        return new ActionResult(ResultType.Succeed);
    }

    /// <summary>
    /// Creates a new table holding one column. The first request renders the FormTable form; a
    /// request with TableName checks the name prefix, creates the table through
    /// SqlControl.CreateTable and sends the browser to the design page.
    /// </summary>
    private static ActionResult InsertTable(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Create access is checked before both the form and the creation.
        if (!RunOption.CheckAccess(User, AccessRole.Create))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, "DataBase", User.Title(Titles.Notice), User.Message(Messages.AccessDenied), "", "");

        if (BaseDetail["TableName"] == null)
        {
            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
            {
                PageLinks.Items = new AdvObjectItems();
                // Back=classic (any case) points the Back link at the classic view; every other
                // value points at the module root.
                if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "classic")
                {
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                }
                else
                {
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                }

                // FormTable supplies the body. Its Save button posts to /InsertTable/ and shows
                // the reply in divMessage, so the second request's notice appears inside the form.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("ManageDataBase"), FormTable(User, RunOption, BaseDetail, SelectProgram), "ManageDataBase", "", "", PageLinks, BaseDetail);
            }
        }
        string SchemaName = BaseDetail["SchemaName"].ToString();
        string TableName = BaseDetail["TableName"].ToString();
        string FieldName = BaseDetail["FieldName"].ToString();
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        // Same prefix rule as ReName, read from the user's current program: with "app_" a name
        // such as "Orders" is refused before any SQL runs.
        if (!TableName.ToLower().StartsWith(Setting.BeforeTableName.ToLower()))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "InsertTable", "New Name bad Name", "does not start " + Setting.BeforeTableName);


        using (ProgramModelItems CreateTableItem = new ProgramModelItems())
        {
            // The table starts with a single string column named by FieldName; further columns are
            // meant to be added on the design page opened after creation.
            CreateTableItem.Add(0, FieldName, FieldType.String, 0, 0, false, "", "", true, 1, "");
            SqlResult CreateTableResult = SqlControl.CreateTable(User, RunOption, SelectProgram.ProgramId, SchemaName, TableName, CreateTableItem);
            // Only ResultType.Error counts as failure here. Any other result shows
            // Insert_Completed and opens /design/ for schema.table.
            if (CreateTableResult.ResultType == ResultType.Error)
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), CreateTableResult.Note, "");
            else
                return JavaScript.ShowNotice(LogType.Succeed, User.Title(Titles.Notice), User.Message(Messages.Insert_Completed), "").Append(JavaScript.ShowPage(BaseUrl + "/design/?table=" + SchemaName + "." + TableName, ""));
        }
    }

    /// <summary>
    /// Creates a view in two requests, like InsertTable. The first shows the InsertView.htm page;
    /// the second checks the name against BeforeViewName and calls SqlControl.CreateView with a
    /// single-field item list.
    /// </summary>
    private static ActionResult InsertView(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (BaseDetail["TableName"] == null)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");


                // The form markup comes from InsertView.htm after short-code expansion, not from
                // FormTable.
                ActionResult PageValue = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/Database/InsertView.htm", ActionCache.Memory, out ActionMessage ResultMessage);
                PageValue = ShortCodes.Compile(User, RunOption, PageValue, null, BaseDetail.GetList(), 0, false);
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                {
                    PageLinks.Items = new AdvObjectItems();
                    if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "classic")
                    {
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }
                    else
                    {
                        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                    }
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Language.GetString("ManageDataBase"), PageValue, "ManageDataBase", "", "", PageLinks, BaseDetail);
                }
            }
        }
        string SchemaName = BaseDetail["SchemaName"].ToString();
        string TableName = BaseDetail["TableName"].ToString();
        string FieldName = BaseDetail["FieldName"].ToString();
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        // Views use the BeforeViewName prefix (case-insensitive) instead of BeforeTableName; the
        // log entry still uses the "InsertTable" label.
        if (!TableName.ToLower().StartsWith(Setting.BeforeViewName.ToLower()))
            return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.BreakAccess, "InsertTable", "New Name bad Name", "does not start " + Setting.BeforeViewName);


        using (ProgramModelItems CreateTableItem = new ProgramModelItems())
        {
            CreateTableItem.Add(0, FieldName, FieldType.String, 0, 0, false, "", "", true, 1, "");
            SqlResult CreateTableResult = SqlControl.CreateView(User, RunOption, SelectProgram.ProgramId, SchemaName, TableName, CreateTableItem);
            // Unlike InsertTable, only ResultType.Succeed counts as success here; every other
            // result shows the returned note as an error.
            if (CreateTableResult.ResultType == ResultType.Succeed)
                return JavaScript.ShowNotice(LogType.Succeed, User.Title(Titles.Notice), User.Message(Messages.Insert_Completed), "").Append(JavaScript.ShowPage(BaseUrl + "/design/?table=" + SchemaName + "." + TableName, ""));
            else
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), CreateTableResult.Note, "");
        }
    }

    /// <summary>
    /// Builds a CREATE FUNCTION skeleton and opens it in the query editor for the user to finish.
    /// Nothing is run against the database here.
    /// </summary>
    private static ActionResult InsertFunction(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        // The local StringBuilder named Code hides the Code helper class inside this method, so
        // Code.Quote or Code.GetActionType cannot be called here without renaming it. The same
        // holds in InsertProcedure and InsertTrigger.
        StringBuilder Code = new StringBuilder("--=============================================\n");
        // The null-conditional ToString leaves the author blank when the user has no UserLName
        // option instead of throwing.
        Code.Append("--Author:\t" + User.GetOption(RunOption, "UserLName", BaseDetail.GetList())?.ToString() + "\n");
        Code.Append("--Create date: " + DateTime.Now.ToString() + "\n");
        Code.Append("--Description: \n");
        Code.Append("-- =============================================\n");
        // The function name is the BeforeTableName prefix from the current program's settings.
        Code.Append("CREATE FUNCTION dbo." + Setting.BeforeTableName + "\n");
        Code.Append("(\n");
        Code.Append("    @Param1 int\n");
        Code.Append(")\n");
        Code.Append("RETURNS int\n");
        Code.Append("AS\n");
        Code.Append("BEGIN\n");
        Code.Append("   DECLARE @ResultVar int\n");
        Code.Append("   Select @ResultVar from " + Setting.BeforeTableName + "\n");
        Code.Append("   return ResultVar\n");
        Code.Append("END\n");
        // Query is the key ShowQuery reads to prefill the editor.
        BaseDetail.Add("Query", Code.ToString());
        return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
    }

    /// <summary>
    /// Builds a CREATE PROCEDURE skeleton named with the BeforeStoreName prefix and opens it in the
    /// query editor without running it.
    /// </summary>
    private static ActionResult InsertProcedure(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        StringBuilder Code = new StringBuilder("-- =============================================\n");
        Code.Append("--Author:\t" + User.GetOption(RunOption, "UserLName", BaseDetail.GetList())?.ToString() + "\n");
        Code.Append("--Create date: " + DateTime.Now.ToString() + "\n");
        Code.Append("--Description: \n");
        Code.AppendLine("-- =============================================");
        Code.Append("CREATE PROCEDURE dbo." + Setting.BeforeStoreName + "\n");
        Code.Append("< @Param1 int,\n");
        Code.Append("AS\n");
        Code.Append("BEGIN\n");
        Code.Append("SET NOCOUNT ON;\n");
        Code.Append("SELECT @Param1 \n");
        Code.Append("END\n");
        BaseDetail.Add("Query", Code.ToString());
        return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
    }

    /// <summary>
    /// Builds only the header and the first CREATE Trigger line, named with BeforeStoreName, and
    /// opens it in the editor for the user to complete.
    /// </summary>
    private static ActionResult InsertTrigger(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
        StringBuilder Code = new StringBuilder("-- =============================================\n");
        Code.Append("--Author:\t" + User.GetOption(RunOption, "UserLName", BaseDetail.GetList())?.ToString() + "\n");
        Code.Append("--Create date: " + DateTime.Now.ToString() + "\n");
        Code.Append("--Description: \n");
        Code.AppendLine("-- =============================================");
        Code.Append("CREATE Trigger dbo." + Setting.BeforeStoreName + "\n");
        BaseDetail.Add("Query", Code.ToString());
        return DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram);
    }

    /// <summary>
    /// Renders the one-row entry form above the EditTable grid: a header row of column names and an
    /// input row with a Save button. Cell widths are percentages of a layout width that includes
    /// the Save column.
    /// </summary>
    private static ActionResult ViewEditor(AdvUser User, RunOption RunOption, AdvData Data, bool Show)
    {
        // The hidden "type" input starts as "insert"; EditData's script sets it to "edit", and
        // SaveData reads it as the Type parameter to choose update or insert.
        ActionResult FormHtml = new ActionResult("<form id=\"FrmSaveData\"><input type=\"hidden\" id=\"type\" value=\"insert\" />");
        int layoutWidth = 0;
        // With no data or no columns only the opening form tag and the hidden input are returned.
        if (Data != null && Data.Columns != null)
        {
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                int cellWidth = 150;
                switch (Data.Table.GetColumnType(i))
                {
                    case "Boolean": cellWidth = 50; break;
                    case "Int16":
                    case "Int32":
                    case "Int64": cellWidth = 75; break;
                    case "DateTime": cellWidth = 75; break;

                }
                // Boolean columns weigh 50, integer and DateTime columns 75, everything else 150.
                // These weights are summed to make the layout width.
                layoutWidth += cellWidth;
            }
            // The Save column's fixed weight of 75 is added after the loop, so it is part of the
            // total every percentage is divided by.
            layoutWidth += 75; //for save
            FormHtml.Append("<section class=\"sp-grid\"><div class=\"sp-grid-header\">");
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                int cellWidth = 150;
                switch (Data.Table.GetColumnType(i))
                {
                    case "Boolean": cellWidth = 50; break;
                    case "Int16":
                    case "Int32":
                    case "Int64": cellWidth = 75; break;
                    case "DateTime": cellWidth = 75; break;

                }
                // Each width is weight times 99 divided by the total, rounded to two places. For
                // Int32, String and Boolean columns the total is 75+150+50+75 = 350, giving
                // 21.21%, 42.43% and 14.14%, plus 21.21% for Save, about 99% in all.
                FormHtml.Append("<div class=\"sp-grid-cell\" style=\"width:" + Math.Round((double)(cellWidth * 99) / layoutWidth, 2).ToString(User.NumberFormat(RunOption).Format) + "%\">");
                FormHtml.Append(Data.Columns[i]);
                FormHtml.Append("</div>");
            }
            var SaveWidth = Math.Round((double)(75 * 99) / layoutWidth, 2).ToString(User.NumberFormat(RunOption).Format);
            FormHtml.Append("<div class=\"sp-grid-cell\" style=\"width:" + SaveWidth + "%\">Save</div>");
            FormHtml.Append("</div>");
            FormHtml.Append("<div class=\"sp-grid-row\" style=\"height:50px;\">");
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                int cellWidth = 150;
                // This pass lowercases the type name and also treats "bit" as boolean, while the
                // header pass above matches the exact names "Boolean", "Int16" and so on.
                switch (Data.Table.GetColumnType(i).ToLower())
                {
                    case "bit":
                    case "boolean":
                        cellWidth = 50;
                        break;
                    case "int16":
                    case "int32":
                    case "int64":
                        cellWidth = 75;
                        break;
                    case "datetime":
                        cellWidth = 75;
                        break;
                    default:
                        cellWidth = 150;
                        break;
                }
                FormHtml.Append("<div class='sp-g-cell' style='width:" + Math.Round((double)(cellWidth * 99) / layoutWidth, 2).ToString(User.NumberFormat(RunOption).Format) + "%'>");
                // The first column is treated as the row key. It gets a hidden input marked with
                // "*", so it is filled only by EditData's script and is not typed by the user.
                if (i == 0)
                    FormHtml.Append("*<input type=\"hidden\" id='" + Data.Columns[i] + "' />");
                else
                    FormHtml.Append("<input type=\"text\" id=\"" + Data.Columns[i] + "\" style=\"max-width:100%\"/>");
                FormHtml.Append("</div>");
            }
            FormHtml.Append("<div class='sp-g-cell' style='width:" + SaveWidth + "%'><input type='button' value='save' onclick='SaveData();'/></div>");
            FormHtml.Append("</div></section>");
        }
        return FormHtml;
    }

    /// <summary>
    /// Shows the first hundred rows of a table in the query page, with a Back link and an Edit link
    /// to the editable grid for the same table.
    /// </summary>
    private static ActionResult ShowTable(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        // Query and RunType are written into BaseDetail because ShowQuery, called at the end,
        // reads them from there.
        BaseDetail.Add("Query", "select top 100 * from " + BaseDetail["Table"].ToString());
        BaseDetail.Add("RunType", "Show");
        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
        {
            PageLinks.Items = new AdvObjectItems();
            // As elsewhere, Back=classic returns to the classic view; this branch sets no icon on
            // the Back button.
            if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "classic")
            {
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            }
            else
            {
                AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = User.CreateIcon(RunOption, "/object/back.png");
            }
            // The Edit link passes the same Table value to /edit/, so EditTable builds its own
            // "select top 100" for the same table.
            AdvObjectItem Edit = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&Table=" + BaseDetail["Table"].ToString());
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");
            return UltraPage.ShowPage(User, RunOption, BaseUrl + "/show/", "ShowTable", DataBaseQuery.ShowQuery(User, RunOption, BaseDetail, SelectProgram), "", "", "", PageLinks, BaseDetail);
        }
    }

    /// <summary>
    /// Builds the create-table form used by InsertTable and embedded at the top of EditTable:
    /// hidden ProgramId, a schema list, table name and first field name, and a Save button that
    /// posts to /InsertTable/.
    /// </summary>
    private static ActionResult FormTable(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-page");
            AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Class.Append(PlatformClass.FormStyle);
            AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.HiddenField);
            ProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
            // The schema list is filled from the database's schemas, showing the Name field and
            // submitting the schema field.
            AdvObjectItem Schema = Form.Items.Add("Schema", ComponentType.ComboBox);
            Schema.Title = new AdvObjectPart(User.Title(Titles.Schemas));

            using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
            {
                // The SqlOption names SelectProgram, although the query object comes from the
                // user's current program.
                SQLOption.ProgramId = SelectProgram.ProgramId;
                Schema.Data = User.Program(RunOption).Query(User, RunOption).Schemas(User, RunOption, SQLOption).ToData(User, RunOption);
            }
            Schema.AddAttribute(ItemAttribute.FieldTextName, "Name");
            Schema.AddAttribute(ItemAttribute.FieldValueName, "schema");
            AdvObjectItem TableName = Form.Items.Add("TableName", ComponentType.TextFeild);
            TableName.Title = new AdvObjectPart(User.Title(Titles.TableName));

            AdvObjectItem FieldName = Form.Items.Add("FieldName", ComponentType.TextFeild);
            FieldName.Title = new AdvObjectPart(User.Title(Titles.FA));

            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            // The reply is shown in the divMessage division added below, so the notice appears
            // inside the form without leaving the page.
            Save.Action = new ActionResult("/InsertTable/");
            Save.AddAttribute(ItemAttribute.Target, "divMessage");
            Save.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);
            Form.Items.Add("divMessage", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Editable grid over a query or a table. The sub-action words save, edit and refresh go to the
    /// data handlers; any other word renders the page, which holds the create-table form, the
    /// ViewEditor entry row and the data grid.
    /// </summary>
    private static ActionResult EditTable(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/edit/"))
        {
            case "save":
                return SaveData(User, RunOption, BaseDetail);
            case "edit":
                return EditData(User, RunOption, BaseDetail);
            case "refresh":
                return RefreshData(User, RunOption, BaseDetail);
        }
        // An explicit Query wins; otherwise the SQL is "select top 100 * \n from " plus Table.
        // With neither, sql stays empty.
        string sql = "";
        if (BaseDetail["Query"] != null)
            sql = BaseDetail["Query"].ToString();
        else
        {
            if (BaseDetail["Table"] != null)
                sql = "select top 100 * \n from " + BaseDetail["Table"].ToString();
        }

        // The SQL is stored in the user's settings under a new 16-character id, so later save,
        // edit and refresh requests can find it by their TableId parameter. A new id is created on
        // every page render.
        string ViewId = Code.GetGuid(16, "");
        User.Settings.Add(ViewId, sql);
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // The query runs once, and its result feeds both the entry row (for column names and
            // types) and the grid below.
            using (AdvData TableData = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, sql))
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    AdvObjectItem Table = Page.Items.Add("Table", ComponentType.Division);
                    Table.Value = FormTable(User, RunOption, BaseDetail, SelectProgram);

                    AdvObjectItem View = Page.Items.Add("ViewItem", ComponentType.Division);
                    View.Value = ViewEditor(User, RunOption, TableData, true);

                    AdvObjectItem DataView = Page.Items.Add("divSaveData", ComponentType.Division);
                    // The two trailing true flags are passed to DataBaseQuery.ViewTable, and the
                    // grid sits in divSaveData.
                    DataView.Value = DataBaseQuery.ViewTable(User, RunOption, TableData, BaseDetail, true, true);

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "classic")
                        {
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }
                        else
                        {
                            AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                            Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?ProgramId=" + SelectProgram.ProgramId.ToString());
                            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        }
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/edit/", "EditTable", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Edit", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-runs the SQL stored by EditTable and returns just the grid, for in-place refresh after a
    /// save.
    /// </summary>
    private static ActionResult RefreshData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Both a TableId parameter and a stored entry under that id are required; otherwise a
        // warning notice is returned.
        if (BaseDetail["TableId"] == null || User.Settings[0, BaseDetail["TableId"].ToString()] == null)
            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Error), "Can not find Table", "");

        // The stored SQL is lowercased before use, so names in it are sent to the database in
        // lowercase.
        string sql = User.Settings[0, BaseDetail["TableId"].ToString()].ToString().ToLower();
        // A stored value without "select " is taken as a table name, so "orders" becomes "select
        // top 100 * from orders".
        if (!sql.Contains("select "))
            sql = "select top 100 * from " + sql;

        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            using (AdvData TableData = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, sql))
            {
                return DataBaseQuery.ViewTable(User, RunOption, TableData, BaseDetail, true, true);
            }
        }
    }

    /// <summary>
    /// Inserts or updates one row of the table behind the stored SQL, using request values named
    /// after its columns. The first column is the key: it is left out of inserts and used as the
    /// update key.
    /// </summary>
    private static ActionResult SaveData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["TableId"] == null || User.Settings[0, BaseDetail["TableId"].ToString()] == null)
            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Error), "Can not find Table", "");

        string sql = User.Settings[0, BaseDetail["TableId"].ToString()].ToString().ToLower();
        string newsql = sql;
        // The target table is the text between "from " and "where ". For "select top 100 * \n from
        // dbo.orders where id>5" this gives "dbo.orders".
        if (newsql.Contains("select "))
        {
            newsql = newsql.Substring(newsql.IndexOf("from ") + 5);
            if (newsql.Contains("where "))
                newsql = newsql.Substring(0, newsql.IndexOf("where "));
            newsql = newsql.Trim();
        }
        // A bare table name is wrapped so the column list can still be read. A SELECT runs as
        // stored, which may return more rows than needed.
        if (!sql.Contains("select "))
            sql = "select top 1 * from " + sql;

        using (Parameters InsertParamters = new Parameters())
        {
            using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
            {
                using (AdvData TableData = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, sql))
                {
                    // Columns start at index 1 because column 0 is the key. Each one becomes a
                    // typed parameter: Boolean to Bool, Int16/32/64 to Integer, DateTime to Date,
                    // Binary to Byte, anything else None.
                    for (int i = 1; i < TableData.Columns.Count; i++)
                    {
                        FieldType Type = FieldType.None;
                        switch (TableData.Table.GetColumnType(i))
                        {
                            case "Boolean": Type = FieldType.Bool; break;
                            case "Int16":
                            case "Int32":
                            case "Int64": Type = FieldType.Integer; break;
                            case "DateTime": Type = FieldType.Date; break;
                            case "Binary": Type = FieldType.Byte; break;
                        }
                        InsertParamters.Add(TableData.Columns[i], "", Type);
                    }
                    // Values come from the request fields named after each column, which match the
                    // input ids ViewEditor writes.
                    for (int i = 0; i < InsertParamters.Count; i++)
                        InsertParamters[i].Value = BaseDetail[InsertParamters[i].Name].ToString();

                    // Type is the hidden "type" input: "edit" (any case) updates and every other
                    // value inserts.
                    if (BaseDetail["Type"].ToString().ToLower() == "edit")
                    {
                        // The key column and its request value are appended last and named as the
                        // key argument to ProUpdate.
                        InsertParamters.Append(TableData.Columns[0], BaseDetail[TableData.Columns[0]].ToString(), FieldType.String);
                        if (User.Program(RunOption).Query(User, RunOption).ProUpdate(User, RunOption, SQLOption, newsql, InsertParamters.GetList(), TableData.Columns[0]).ResultType == ResultType.Succeed)
                            return new ActionResult("Saved(Update)" + JavaScript.ShowScript("ClearData();"));
                        else
                            return new ActionResult("Erorr(Update)");
                    }
                    else
                    {
                        // The insert passes no key name, so the key column is left for the
                        // database to fill.
                        if (User.Program(RunOption).Query(User, RunOption).ProInsert(User, RunOption, SQLOption, newsql, InsertParamters.GetList(), "").ResultType == ResultType.Succeed)
                            return new ActionResult("Saved(Insert)" + JavaScript.ShowScript("ClearData();"));
                        else
                            return new ActionResult("Erorr(Insert)");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads one row by key and returns a script that fills the entry form with it and switches the
    /// form to edit mode.
    /// </summary>
    private static ActionResult EditData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["TableId"] == null || User.Settings[0, BaseDetail["TableId"].ToString()] == null)
            return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Error), "Can not find Table", "");

        // Same lookup and bare-table-name handling as SaveData, but wrapped as "select top 1 *
        // from" the name.
        StringBuilder sql = new StringBuilder(User.Settings[0, BaseDetail["TableId"].ToString()].ToString().ToLower());
        if (!sql.ToString().Contains("select "))
            sql = new StringBuilder("select top 1 * from " + sql);

        string Field = "";
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            using (AdvData TableData = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, sql.ToString()))
            {
                // The key column name is the result's first column, and it is set only when the
                // query returns a row.
                if (TableData.Read())
                    Field = TableData.Columns[0];
            }

            // The key filter joins with " and " when the SQL already has a WHERE, otherwise with "
            // where ". For "select top 1 * from orders" and id 7 this gives "select top 1 * from
            // orders where (orderid='7')".
            if (sql.ToString().Contains("where "))
                sql.Append(" and ");
            else
                sql.Append(" where ");
            sql.Append("(" + Field + "=" + Code.Quote(BaseDetail["id"].ToString(), "'") + ")");
            using (AdvData TableData = User.Program(RunOption).Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, sql.ToString()))
            {
                if (TableData.Read())
                {
                    ActionResult Script = new ActionResult(ResultType.Succeed);
                    // The script uses the client helper _('id') to reach elements by id: it sets
                    // type to "edit", then sets each column's input, including the hidden key
                    // input, from the row.
                    Script.Append("_('type').value=\"edit\";\n");
                    for (int i = 0; i < TableData.Columns.Count; i++)
                        Script.Append("_('" + TableData.Columns[i] + "').value=\"" + TableData[i].ToString() + "\";\n");
                    return JavaScript.ShowScript(Script.ToString());
                }
                else
                    return JavaScript.ShowNotice(LogType.Warning, User.Message(Messages.Error), User.Message(Messages.NullValue), "");
            }
        }
    }

    /// <summary>
    /// Lists the objects that reference a given object and the objects it references, from
    /// sys.sql_expression_dependencies, with links to each one's design page.
    /// </summary>
    private static ActionResult Depends(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "Table" }, out ActionMessage Result))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, "Table", User.Message(Messages.FieldNotFound) + Result.Note, "", "", "");

        string TableName = BaseDetail["Table"].ToString();
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // One query covers both directions by matching the object on referenced_id or
            // referencing_id. OBJECT_NAME supplies readable names for both sides.
            using (AdvData DependsData = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SQLOption, "select OBJECT_NAME(referenced_id)as BaseObject,OBJECT_NAME(referencing_id)as ReferObject ,* from sys.sql_expression_dependencies" +
                                                                            " where referenced_id=OBJECT_ID(N" + Code.Quote(TableName, "'") + ")" +
                                                                            "or referencing_id = OBJECT_ID(N" + Code.Quote(TableName, "'") + ")"))
            {
                using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = DependsData;
                    AdvObjectItem Base = Grid.Items.Add("BaseObject", ComponentType.GridCell);
                    Base.ItemWidth = 170;
                    // [BaseObject] and [ReferObject] are per-row placeholders, so each cell links
                    // to the design page of the object named in that row.
                    Base.Action = User.CreateUrl(RunOption, BaseUrl, "/design/?programid=" + SelectProgram.ProgramId.ToString() + "&table=" + "[BaseObject]");
                    Base.Title = new AdvObjectPart(User.Language.GetString("BaseObject"));
                    Base.ItemValidate = "[BaseObject]";
                    Base.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                    AdvObjectItem Refer = Grid.Items.Add("ReferObject", ComponentType.GridCell);
                    Refer.ItemWidth = 170;
                    Refer.Action = User.CreateUrl(RunOption, BaseUrl, "/design/?programid=" + SelectProgram.ProgramId.ToString() + "&table=" + "[ReferObject]");
                    Refer.Title = new AdvObjectPart(User.Language.GetString("ReferObject"));
                    Refer.ItemValidate = "[ReferObject]";
                    Refer.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                    // The class-description columns use the Add overload with a blank value and a
                    // fixed title.
                    Refer = Grid.Items.Add("referenced_class_desc", "", "BaseClass");
                    Refer.ItemWidth = 50;

                    Refer = Grid.Items.Add("referencing_class_desc", "", "ReferClass");
                    Refer.ItemWidth = 50;
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        Refer = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
                        // The Back link is built as a plain path of BaseUrl, a slash and the
                        // program id, not through User.CreateUrl.
                        Refer.Action = new ActionResult(BaseUrl + "/" + SelectProgram.ProgramId.ToString());
                        Refer.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Refer.Image = User.CreateIcon(RunOption, "/object/back.png");
                        string Title = User.Language.GetString("Depends") + " " + User.Language.GetString("Table") + " " + TableName;
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/tab/depends/", Title, ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "DataBase", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lists a table's indexes in a grid with name, type, data space and key fields, plus per-row
    /// edit and delete links and an Insert link.
    /// </summary>
    private static ActionResult Index(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        if (!Application.CheckParam(BaseDetail.GetList(), new string[] { "Table" }, out ActionMessage Result))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, "Table", User.Message(Messages.FieldNotFound) + Result.Note, "", "", "");

        string TableName = BaseDetail["Table"].ToString();
        using (SqlOption SQLOption = new SqlOption(SqlSource.DataBase))
        {
            // The index list comes from the query object's Indexes call with an empty schema,
            // converted to grid data.
            using (AdvData IndexData = SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SQLOption, "", TableName).ToData(User, RunOption))
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");
                    AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = IndexData;

                    AdvObjectItem Item = Grid.Items.Add("Name", "", "Name");
                    Item.ItemWidth = 150;

                    Item = Grid.Items.Add("type_desc", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart("Type");
                    Item.ItemWidth = 100;

                    Item = Grid.Items.Add("data_space_id", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart("Space");
                    Item.ItemWidth = 50;

                    Item = Grid.Items.Add("Fields", ComponentType.GridCell);
                    Item.Title = new AdvObjectPart("Fields");
                    Item.ItemWidth = 250;

                    Item = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 35;
                    // [Table] and [Name] are per-row placeholders, so each Edit and Delete button
                    // carries its own row's table and index name.
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Index/edit/?Table=[Table]&Name=[Name]");
                    Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                    Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                    Item.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                    Item = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                    Item.ItemWidth = 35;
                    Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Index/delete/?Table=[Table]&Name=[Name]");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Item.Image = User.CreateIcon(RunOption, "/object/delete.png");
                    Item.AddAttribute(ItemAttribute.DataType, Ultra_Type.AutoPlayPopupInCell);
                    Item.AddAttribute(ItemAttribute.TimeOut, 0.6);
                    Item.AddAttribute(ItemAttribute.Duration, 0.6);
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        Item = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/" + SelectProgram.ProgramId.ToString());
                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                        Item = PageLinks.Items.Add("Insert", ComponentType.Button, HtmlButtonType.Button);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Index/Insert/" + SelectProgram.ProgramId.ToString());
                        Item.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                        Item.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                        string Title = "Index Table " + TableName;
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/tab/Index/", Title, ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "DataBase", "", "", PageLinks, BaseDetail);

                    }
                }
            }
        }
    }

    /// <summary>
    /// Renders a tab bar whose SqlQuery tab holds the output of the action below /tab/, the same
    /// path as the /tab/query/ link MainDatabase builds. A full Ultra request gets the result
    /// wrapped in the MainDatabase shell; any other request gets only the tab bar.
    /// </summary>
    private static ActionResult ShowTab(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using (AdvObjectItem Tab = new AdvObjectItem("TabList", ComponentType.TabBar))
        {
            Tab.Items = new AdvObjectItems();
            AdvObjectItem SqlQuery = Tab.Items.Add("SqlQuery", ComponentType.TabItem);
            SqlQuery.Title = new AdvObjectPart("SqlQuery");

            AdvObjectItem Table = Tab.Items.Add("popdown", ComponentType.PopDownList);
            Table.Class.Append("sp-popdown");
            Table.Items = new AdvObjectItems();
            AdvObjectItem Insert = Table.Items.Add("Insert", ComponentType.Button);
            Insert.Title = new AdvObjectPart("Insert");
            // The inner action runs with a copy of RunOption switched to ActType.Run, so its
            // output is made for embedding, while the outer RunOption keeps its own type for the
            // choice below.
            using (RunOption NewRunOption = new RunOption(RunOption, ActType.Run))
            {
                NewRunOption.SetType(ActType.Run);
                SqlQuery.Value = RunDatabase(User, NewRunOption, BaseDetail, Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/tab/"), SelectProgram);
            }

            // The outer ActType decides the wrapping: Ultra gets the full shell with the tree;
            // other types get the fragment, so a partial update replaces only the tabs.
            if (RunOption.ActType == ActType.Ultra)
                return MainDatabase(User, RunOption, BaseDetail, ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail.GetList()), SelectProgram);
            else
                return ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Same tab bar as ShowTab for the action below /main/, but it always returns the bare
    /// fragment; ManageDataBase adds the MainDatabase shell.
    /// </summary>
    private static ActionResult ShowMain(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using (AdvObjectItem Tab = new AdvObjectItem("TabList", ComponentType.TabBar))
        {
            Tab.Items = new AdvObjectItems();
            AdvObjectItem SqlQuery = Tab.Items.Add("SqlQuery", ComponentType.TabItem);
            SqlQuery.Title = new AdvObjectPart("SqlQuery");

            AdvObjectItem Table = Tab.Items.Add("popdown", ComponentType.PopDownList);
            Table.Class.Append("sp-popdown");
            Table.Items = new AdvObjectItems();
            AdvObjectItem Insert = Table.Items.Add("Insert", ComponentType.Button);
            Insert.Title = new AdvObjectPart("Insert");
            using (RunOption NewRunOption = new RunOption(RunOption, ActType.Run))
            {
                NewRunOption.SetType(ActType.Run);
                SqlQuery.Value = RunDatabase(User, NewRunOption, BaseDetail, Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/main/"), SelectProgram);
            }
            return ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the landing page shown in the shell's right pane. It has four blocks: database facts
    /// from DatabaseInfo, created date and status, popup buttons for search, history, compare and
    /// encrypt, and the current database settings with links to edit or refresh them.
    /// </summary>
    private static ActionResult Summary(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.PlatformPage))
        {
            Page.Items = new AdvObjectItems();

            // DatabaseInfo is built for SelectProgram and supplies the name, owner, version,
            // collation, access, recovery and size values shown below.
            DatabaseInfo Info = new DatabaseInfo(User, RunOption, SelectProgram.ProgramId);

            AdvObjectItem DataBase = Page.Items.Add("DataBase", LayoutElementType.PlatformWeblog);
            DataBase.Items = new AdvObjectItems();

            AdvObjectItem DataBaseTitle = DataBase.Items.Add("Title", ComponentType.Label);
            DataBaseTitle.Title = new AdvObjectPart(User.Title(Titles.ProgramId));
            DataBaseTitle.Value = new ActionResult("Check DataBase Information");


            AdvObjectItem DataBaseDivision = DataBase.Items.Add("Division", ComponentType.Division, HtmlDivisionType.PlatformPage);
            DataBaseDivision.Items = new AdvObjectItems();

            AdvObjectItem DataBaseCell = DataBaseDivision.Items.Add("DataBaseName", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Title(Titles.Name));
            DataBaseCell.Value = new ActionResult(Info.Name);
            // Grid 6 is set on each cell of the block.
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseOwner", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Owner"));
            DataBaseCell.Value = new ActionResult(Info.Owner);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseVersion", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Version"));
            DataBaseCell.Value = new ActionResult(Info.Version);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseCollation", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Collation"));
            DataBaseCell.Value = new ActionResult(Info.Collation);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseAccess", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Access"));
            DataBaseCell.Value = new ActionResult(Info.Access);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseRecovery", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Recovery"));
            DataBaseCell.Value = new ActionResult(Info.Recovery);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseLogSize", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("LogSize"));
            DataBaseCell.Value = new ActionResult(Info.LogSize);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseRowSize", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("RowSize"));
            DataBaseCell.Value = new ActionResult(Info.RowSize);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseTotalSize", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("TotalSize"));
            DataBaseCell.Value = new ActionResult(Info.TotalSize);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);



            AdvObjectItem DataBaseProp = Page.Items.Add("Information", LayoutElementType.PlatformWeblog);
            DataBaseProp.Items = new AdvObjectItems();

            AdvObjectItem DataBasePropTitle = DataBaseProp.Items.Add("Title", ComponentType.Label);
            DataBasePropTitle.Title = new AdvObjectPart(User.Title(Titles.Data_Base_Information));
            DataBasePropTitle.Value = new ActionResult("DataBase Information");

            DataBaseDivision = DataBaseProp.Items.Add("Division", ComponentType.Division);
            DataBaseDivision.Items = new AdvObjectItems();

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseCreated", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Created"));
            // The created date is shown only when it is non-empty and parses as a DateTime; it is
            // then formatted as yyyy/MM/dd in the user's calendar. Otherwise the cell has no
            // value.
            if (!string.IsNullOrEmpty(Info.Created) && DateTime.TryParse(Info.Created, out DateTime CreatedDate))
                DataBaseCell.Value = new ActionResult(AdvDate.ToString(User, RunOption, User.CalendarType(RunOption), CreatedDate, "yyyy/MM/dd"));
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            DataBaseCell = DataBaseDivision.Items.Add("DataBaseStatus", ComponentType.Label);
            DataBaseCell.Title = new AdvObjectPart(User.Language.GetString("Status"));
            DataBaseCell.Value = new ActionResult(Info.Status);
            DataBaseCell.AddAttribute(ItemAttribute.Grid, 6);

            AdvObjectItem DataBaseWork = Page.Items.Add("Advanced", LayoutElementType.PlatformWeblog);
            DataBaseWork.Items = new AdvObjectItems();

            AdvObjectItem DataBaseWorkTitle = DataBaseWork.Items.Add("Title", ComponentType.Label);
            DataBaseWorkTitle.Title = new AdvObjectPart(User.Title(Titles.Advanced));
            DataBaseWorkTitle.Value = new ActionResult("Advanced");

            AdvObjectItem DataBaseAdvanced = DataBaseWork.Items.Add("Buttons", ComponentType.Buttons);
            DataBaseAdvanced.Items = new AdvObjectItems();
            // These buttons open their pages as popups (PlayPopup) over the summary instead of
            // navigating away.
            AdvObjectItem DataBaseButton = DataBaseAdvanced.Items.Add("Search", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Title(Titles.Search));
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/Search.png");
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Search/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.PlayPopup);

            DataBaseButton = DataBaseAdvanced.Items.Add("History", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Language.GetString("History"));
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/History.png");
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/history/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.PlayPopup);

            DataBaseButton = DataBaseAdvanced.Items.Add("Compare", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Language.GetString("Compare"));
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/compare.png");
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/compare/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.PlayPopup);

            DataBaseButton = DataBaseAdvanced.Items.Add("Encrypt", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Language.GetString("Encrypt"));
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/Encrypt.png");
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Encrypt/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.PlayPopup);

            AdvObjectItem DataBaseSettingList = Page.Items.Add("Setting", LayoutElementType.PlatformWeblog);
            DataBaseSettingList.Items = new AdvObjectItems();

            AdvObjectItem DataBaseSettingTitle = DataBaseSettingList.Items.Add("Title", ComponentType.Label);
            DataBaseSettingTitle.Title = new AdvObjectPart(User.Title(Titles.Settings));
            DataBaseSettingTitle.Value = new ActionResult("Database Setting");
            // The settings shown come from the user's current program, while the Setting and
            // refresh links pass SelectProgram's id.
            DatabaseSetting Setting = User.Program(RunOption).DatabaseSetting;
            AdvObjectItem SettingList = DataBaseSettingList.Items.Add("SettingList", ComponentType.Division, HtmlDivisionType.PlatformPage);
            SettingList.Items = new AdvObjectItems();
            SettingList.Class.Append("sp-c-12");
            AdvObjectItem SettingButton = SettingList.Items.Add("SettingButton", ComponentType.Buttons, HtmlButtonsType.Horizontal);
            SettingButton.Items = new AdvObjectItems();

            DataBaseButton = SettingButton.Items.Add("Setting", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Language.GetString("Setting"));
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Setting/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/Setting.png");
            // The Setting button opens in a popup with TimeOut and Duration of 0.8; Refresh below
            // uses UpdateDiv so its notice replaces content in place.
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.AutoPlayPopupInCell);
            DataBaseButton.AddAttribute(ItemAttribute.TimeOut, 0.8);
            DataBaseButton.AddAttribute(ItemAttribute.Duration, 0.8);

            DataBaseButton = SettingButton.Items.Add("refresh", SystemElementType.PlatformButton);
            DataBaseButton.Title = new AdvObjectPart(User.Language.GetString("Refresh"));
            DataBaseButton.Action = User.CreateUrl(RunOption, BaseUrl, "/refresh/?ProgramId=" + SelectProgram.ProgramId.ToString());
            DataBaseButton.Image = User.CreateIcon(RunOption, "/object/refresh.png");
            DataBaseButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

            AdvObjectItem SettingPage = SettingList.Items.Add("SettingPage", ComponentType.PropertyGrid);
            SettingPage.Items = new AdvObjectItems();

            AdvObjectItem Cell = SettingPage.Items.Add("Version", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("Version"));
            // A null Setting leaves each settings cell without a value.
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.DataBaseVersion);
            Cell.AddAttribute(ItemAttribute.Grid, 6);

            Cell = SettingPage.Items.Add("DefaultSchema", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("DefaultSchema"));
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.DefaultSchema);
            Cell.AddAttribute(ItemAttribute.Grid, 6);

            Cell = SettingPage.Items.Add("BeforeTableName", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("BeforeTableName"));
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.BeforeTableName);
            Cell.AddAttribute(ItemAttribute.Grid, 6);

            Cell = SettingPage.Items.Add("BeforeViewName", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("BeforeViewName"));
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.BeforeViewName);
            Cell.AddAttribute(ItemAttribute.Grid, 6);

            Cell = SettingPage.Items.Add("BeforeFunctionName", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("BeforeFunctionName"));
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.BeforeFunctionName);
            Cell.AddAttribute(ItemAttribute.Grid, 6);

            Cell = SettingPage.Items.Add("BeforeStoreName", ComponentType.GridCell);
            Cell.Title = new AdvObjectPart(User.Language.GetString("BeforeStoreName"));
            if (Setting != null)
                Cell.Value = new ActionResult(Setting.BeforeStoreName);
            Cell.AddAttribute(ItemAttribute.Grid, 6);
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Small encrypt/decrypt tool. The words encrypt and decrypt below /encrypt/ return the
    /// transformed Key text; any other word renders the form.
    /// </summary>
    public static ActionResult Encrypt(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl + "/encrypt/"))
        {
            case "encrypt":
                return EncryptEncode(User, RunOption, BaseDetail, SelectProgram);
            case "decrypt":
                return EncryptDecode(User, RunOption, BaseDetail, SelectProgram);
            default:
                // The form has one Key text area, Encrypt and Decrypt submit buttons and an
                // EncryptResult text area. Both buttons send their reply into that text area.
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();

                    AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = User.CreateUrl(RunOption, BaseUrl, "/encrypt/");
                    Form.Class.Append(PlatformClass.FormStyle);

                    AdvObjectItem KeyText = Form.Items.Add("Key", ComponentType.TextArea);
                    KeyText.Title = new AdvObjectPart(User.Title(Titles.Key));
                    KeyText.Class.Append("sp-html");

                    AdvObjectItem RunButtons = Form.Items.Add("Buttons", ComponentType.Buttons);
                    RunButtons.Items = new AdvObjectItems();


                    // The button actions "/Encrypt/" and "/Decrypt/" supply the sub-action words
                    // matched in the switch above.
                    AdvObjectItem EncryptButton = RunButtons.Items.Add("Encrypt", ComponentType.Button, HtmlButtonType.Submit);
                    EncryptButton.Title = new AdvObjectPart(User.Title(Titles.Encrypt));
                    EncryptButton.Action = new ActionResult("/Encrypt/");
                    EncryptButton.Class.Append(PlatformClass.PlatformButton);
                    EncryptButton.Class.Append("sp-btn-run");
                    EncryptButton.AddAttribute(ItemAttribute.Target, "EncryptResult");
                    EncryptButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                    EncryptButton = RunButtons.Items.Add("Decrypt", ComponentType.Button, HtmlButtonType.Submit);
                    EncryptButton.Title = new AdvObjectPart(User.Title(Titles.Decrypt));
                    EncryptButton.Action = new ActionResult("/Decrypt/");
                    EncryptButton.Class.Append(PlatformClass.PlatformButton);
                    EncryptButton.Class.Append("sp-btn-run");
                    EncryptButton.AddAttribute(ItemAttribute.Target, "EncryptResult");
                    EncryptButton.AddAttribute(ItemAttribute.DataType, Ultra_Type.UpdateDiv);

                    EncryptButton = Form.Items.Add("EncryptResult", ComponentType.TextArea); //for Result
                    EncryptButton.Title = new AdvObjectPart(User.Title(Titles.Notice));
                    EncryptButton.Class.Append("sp-html");

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageCorners))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        EncryptButton = PageLinks.Items.Add("back", ComponentType.Button, HtmlButtonType.Button);
                        EncryptButton.Action = new ActionResult(BaseUrl);
                        EncryptButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                        EncryptButton.Image = User.CreateIcon(RunOption, "/object/back.png");

                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/encrypt/", User.Title(Titles.Decrypt), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "DataBase", "", "", PageLinks, BaseDetail);
                    }
                }
        }
    }

    /// <summary>
    /// Encrypts the Key request value with Application.Hashing.Encrypt and returns the result as
    /// bare text.
    /// </summary>
    public static ActionResult EncryptEncode(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string Key = BaseDetail["Key"].ToString();
        return new ActionResult(Application.Hashing.Encrypt(Key));
    }
    /// <summary>
    /// Inverse of EncryptEncode: the Key request value goes through Application.Hashing.Decrypt and
    /// the result is returned as bare text.
    /// </summary>
    public static ActionResult EncryptDecode(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
    {
        string Key = BaseDetail["Key"].ToString();
        return new ActionResult(Application.Hashing.Decrypt(Key));
    }
    #endregion
    #region "Must"
    /// <summary>
    /// Make Initial Setting
    /// </summary>
    public static void InitialDatabaseSetting()
    {
        // Registers the "DataBase" settings page, the one SettingDatabase displays by that name,
        // with five text fields: default schema and the name prefixes for tables, views, stored
        // procedures and functions.
        ProgramSettingPage Setting = Application.SettingPages.Add(SettingType.DataBase, ActionCategory.Admin, "DataBase", "DataBase", "DataBase");
        ProgramSettingPageItem SettingItem = Setting.Add("AppDefaultSchema", Titles.DefaultSchema, ComponentType.TextFeild);
        SettingItem.ItemClass.Append("sp-html");

        SettingItem = Setting.Add("AppBeforeTableName", Titles.BeforeTableName, ComponentType.TextFeild);
        SettingItem.ItemClass.Append("sp-html");

        SettingItem = Setting.Add("AppBeforeViewName", Titles.BeforeViewName, ComponentType.TextFeild);
        SettingItem.ItemClass.Append("sp-html");

        SettingItem = Setting.Add("AppBeforeStoreName", Titles.BeforeStoreName, ComponentType.TextFeild);
        SettingItem.ItemClass.Append("sp-html");

        SettingItem = Setting.Add("AppBeforeFunctionName", Titles.BeforeFunctionName, ComponentType.TextFeild);
        SettingItem.ItemClass.Append("sp-html");

    }
    #endregion
}
