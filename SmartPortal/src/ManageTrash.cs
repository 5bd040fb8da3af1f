/*
 * Builds the admin pages for browsing, restoring and permanently deleting rows that carry a true
 * Deleted flag, across every table that has a deleted column. Initial registers Draw under
 * /admin/trash/, and Draw picks a sub-action from the request and dispatches to the handler for
 * it. The default branch lists one card per table. Each card links to ShowTable, whose grid rows
 * link to ViewTable, RestoreTrash and DeleteTrash. Those links pass the table name, the name of
 * the key column (BaseField) and the row's key value as query parameters. Setting offers the
 * clear-all and shrink actions and is also registered as a start-up settings page.
 */
using System;
using System.Text;
using SmartPlatform.DataControl.Trash;

public static class ManageTrash
{
    /// <summary>
    /// Root path of every trash page; Initial registers it and Draw hands it to Code.GetActionType
    /// to resolve the sub-action.
    /// </summary>
    private static string BaseUrl = "/admin/trash/";
    /// <summary>
    /// Registers ManageTrash under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // The action allows View and Delete, requires a logged-in user and renders in the admin
        // theme; Draw receives every request under BaseUrl.
        ActionItem itm = Application.Add("platform.ManageTrash", "ManageTrash", Draw, new ActionType[] { ActionType.View, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/trash.png");
        itm.ActTitle = new AdvObjectPart("language.ManageTrash");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.System;
        // The settings page is registered together with the action, so Setting is reachable both
        // from /admin/trash/setting/ and from the admin settings panel.
        InitialTrashSetting();
    }
    private static AdvQueryBase SelectQuery(AdvUser User, RunOption RunOption)
    {
        if (User.Program(RunOption).ProgramId == 0)
        {
            return User.Query(RunOption);
        }

        return User.Business(RunOption).Query();
    }
    private static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The resolved keyword selects the handler below; any value not listed, including the bare
        // root URL, falls to the default branch, which builds the table overview.
        var ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "show":
                return ShowTable(User, RunOption, BaseDetail);
            case "view":
                return ViewTable(User, RunOption, BaseDetail);
            case "restore":
                return RestoreTrash(User, RunOption, BaseDetail);
            case "delete":
                return DeleteTrash(User, RunOption, BaseDetail);
            // "clear" shares DeleteTrash with "delete"; DeleteTrash tells them apart by the Table
            // parameter, which the Setting page's clear button sets to AllTable.
            case "clear":
                return DeleteTrash(User, RunOption, BaseDetail);
            case "shrink":
                return ShrinkData(User, RunOption, BaseDetail);
            case "setting":
                return Setting(User, RunOption, BaseDetail);
            default:
                {
                    ActionResult backValue;
                    using (var board = new AdvObjectItem("board", ComponentType.Page))
                    {
                        board.Items = new AdvObjectItems();
                        var Section = board.Items.Add("Section", ComponentType.ResponsiveSection);
                        Section.AddAttribute(ItemAttribute.Html, HtmlSectionType.Header.ToString());
                        Section.Items = new AdvObjectItems();
                        Section.Class.Append("sp-r");
                        // The card is a template repeated once per entry in Section.Data. The
                        // [RowCount], [TableTitle] and [TableName] placeholders are filled from
                        // the keys that the loop below adds to each JSON entry, so those key names
                        // must stay in step.
                        var card = Section.Items.AddByDivision("Card", ComponentType.ResponsivePanel, "sp-c-2");
                        card.Title = new AdvObjectPart("[RowCount]");
                        card.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/database.png"));
                        card.Footer = new AdvObjectPart("[TableTitle]");
                        card.AddAttribute(ItemAttribute.Action, "/admin/trash/show/?table=[TableName]");

                        StringBuilder err = new StringBuilder();
                        backValue = new ActionResult(ResultType.Successful);
                        var Database = User.Program(RunOption).DatabaseSetting;
                        // Reads information_schema.columns for tables that own a column named
                        // deleted. Only those tables can hold trashed rows.
                        using (var dt = new AdvSql(SqlSource.SqlServer, "information_schema.columns"))
                        {
                            dt.Output = "TABLE_NAME";
                            dt.Append("column_name", "deleted", FieldType.String, "=");
                            // Limiting the names to sys.tables keeps views out, because a view can
                            // expose a deleted column too.
                            dt.AppendQuery("(TABLE_NAME in(select Name from sys.tables))", "and");
                            // With a program selected (ProgramId not 0), only tables whose names
                            // start with that program's BeforeTableName prefix are listed; with
                            // ProgramId 0 every matching table appears.
                            if (User.Program(RunOption).ProgramId != 0)
                            {
                                dt.AppendQuery("(TABLE_NAME like '" + Database.BeforeTableName + "%')", "and");
                            }

                            dt.OrderBy = "table_name";
                            using (var Tables = TrashHandler.Loads(User, RunOption, dt))
                            {
                                using (var Data = new JsonArray())
                                {
                                    while (Tables.Read())
                                    {
                                        // Each table becomes one JSON entry keyed by its name, and
                                        // its child items supply the card placeholders.
                                        var it = Data.Append(Tables["TABLE_NAME"].ToString(), null);
                                        it.Items = new JsonArray();
                                        var Id = "";
                                        it.Items.Add("TableName", Tables["TABLE_NAME"].ToString());
                                        // GetTableTitle returns the display title and, through the
                                        // out parameter, the table's model id, which is stored as
                                        // TableId.
                                        it.Items.Add("TableTitle", ProgramModelHandler.GetTableTitle(User, RunOption, false, Tables["TABLE_NAME"].ToString(), out Id).ToString());
                                        it.Items.Add("TableId", Id);
                                        // Counting runs per table inside its own try, so a table
                                        // whose count fails only loses its RowCount. Its message
                                        // goes into err and the loop moves on to the next table.
                                        try
                                        {
                                            using (var query = new AdvSql(SqlSource.SqlServer, Tables["TABLE_NAME"].ToString()))
                                            {
                                                query.Output = "Count(*) as ACount";
                                                // Only rows with Deleted = true are counted, so the
                                                // card shows the trash size and not the table size.
                                                query.Append("Deleted", true, FieldType.Boolean);
                                                string cnt = TrashHandler.GetAccount(User, RunOption, query).Result.ToString();
                                                it.Items.Add("RowCount", cnt);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            err.Append(ex.Message);
                                        }
                                    }

                                    // Section.Data has to be set after the loop, because the whole
                                    // array is converted in one call with its final count.
                                    Section.Data = JsonCompiler.ToData(User, RunOption, Data, Data.Count);
                                }

                                // The board is compiled only after Section.Data is bound, so the
                                // rendered cards carry the per-table values.
                                backValue.Append(ElementCompiler.Compile(User, RunOption, board, RunOption.DrawOption, BaseDetail.GetList()));
                            }
                        }

                        using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Navigation))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            var urlitem = PageLinks.Items.Add("Back", ComponentType.Button);
                            urlitem.Action = User.CreateUrl(RunOption, "/admin/application/");
                            urlitem.Title = new AdvObjectPart(User.Title(Titles.Back));
                            urlitem.Image = User.CreateIcon(RunOption, "/object/back.png");
                            // The compiled cards are wrapped in the standard admin page with the
                            // trash title, the settings URL and a Back link to the application
                            // list.
                            backValue = UltraPage.ShowPage(User, RunOption, "/admin/trash/", User.Title(Titles.Trash), backValue, "", "/admin/trash/setting/", "", PageLinks, BaseDetail);
                        }
                    }

                    return backValue;
                }

        }
    }

    /// <summary>
    /// Public because InitialTrashSetting assigns it as the settings page handler. It draws two
    /// option buttons, one to clear trashed rows from every table and one to shrink the database.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (var board = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            board.Items = new AdvObjectItems();
            var btn = board.Items.Add("DeleteTrash", SystemElementType.OptionButton);
            btn.Title = new AdvObjectPart(User.Title(Titles.ClearTrash));
            // Table=AllTable is the value that sends DeleteTrash into its all-tables branch
            // instead of the single-table path.
            btn.Action = User.CreateUrl(RunOption, "/admin/trash/clear/?Table=AllTable");
            btn.Image = new AdvObjectImage("DeleteTrash.png");

            btn = board.Items.Add("ShrinkData", SystemElementType.OptionButton);
            btn.Title = new AdvObjectPart(User.Title(Titles.ShrinkData));
            btn.Action = User.CreateUrl(RunOption, "/admin/trash/shrink/");
            btn.Image = new AdvObjectImage("ShrinkData.png");
            using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Navigation))
            {
                PageLinks.Items = new AdvObjectItems();
                var urlitem = PageLinks.Items.Add("back", ComponentType.Button);
                urlitem.Action = User.CreateUrl(RunOption, "/admin/application/");
                urlitem.Title = new AdvObjectPart(User.Title(Titles.Back));
                urlitem.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/trash/setting/", User.Title(Titles.Trash), ElementCompiler.Compile(User, RunOption, board, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", PageLinks, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Lists up to 100 trashed rows of the table named by the "table" parameter. Column 0 is taken
    /// as the row key for the View, Restore and Delete links.
    /// </summary>
    private static ActionResult ShowTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult backValue = new ActionResult(ResultType.Successful);
        var TableName = BaseDetail["table"].ToString();
        // Doubling any "]" keeps the whole name inside one bracketed identifier; for example, a]b
        // becomes [a]]b].
        using (var AdvData = TrashHandler.Loads(User, RunOption, "Select top 100 * from [" + TableName.Replace("]", "]]") + "] Where Deleted = 1"))
        {

            if (!(AdvData.Empty()))
            {
                using (var Grid = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    Grid.Items = new AdvObjectItems();
                    Grid.Data = AdvData;
                    string NameOfView = "";
                    // The first column is treated as the key. DeleteTrash reads dt.Columns[0] the
                    // same way, so both pages agree on which field identifies a row.
                    var BaseField = AdvData.Columns[0];
                    // Starting at 1 leaves the key column out of the visible grid; it is used only
                    // in the links.
                    for (int fcol = 1; fcol < AdvData.Columns.Count; fcol++)
                    {
                        // Columns whose lower-cased name contains any of the listed fragments are
                        // hidden, as a substring match. For example, ParentId, SortOrder and
                        // MetaDescription are all dropped.
                        if ((!AdvData.Columns[fcol].ToLower().Contains("value") && !AdvData.Columns[fcol].ToLower().Contains("width") && !AdvData.Columns[fcol].ToLower().Contains("height") && !AdvData.Columns[fcol].ToLower().Contains("parentid") && !AdvData.Columns[fcol].ToLower().Contains("deleted") && !AdvData.Columns[fcol].ToLower().Contains("order") && !AdvData.Columns[fcol].ToLower().Contains("keywords")) && (!AdvData.Columns[fcol].ToLower().Contains("description") && !AdvData.Columns[fcol].ToLower().Contains("sql") && !AdvData.Columns[fcol].ToLower().Contains("html") && !AdvData.Columns[fcol].ToLower().Contains("query")))
                        {
                            // When the request carries a numeric TableId from the overview card,
                            // field titles come from the program model. Otherwise the lower-cased
                            // column name is the header.
                            if(BaseDetail["TableId"] != null && int.TryParse(BaseDetail["TableId"].ToString(), out var TableId))
                            {
                                NameOfView = ProgramModelHandler.GetFieldTitle(User, RunOption, false, TableId, AdvData.Columns[fcol].ToLower()).ToString();
                            }
                            else
                            {
                                NameOfView = AdvData.Columns[fcol].ToLower();
                            }
                            // The check runs before each add, so the grid can reach nine columns:
                            // the add happens while the count is 0 through 8.
                            if (Grid.Items.Count <= 8)
                            {
                                Grid.Items.Add(NameOfView, "[" + AdvData.Columns[fcol] + "]", NameOfView);
                            }
                        }
                    }


                    // Width is spread as 900 divided by the column count using integer division.
                    // For example, 9 columns get 100 each. The loop starts at 1, so the first
                    // column keeps its default width.
                    for (int Cnt = 1; Cnt < Grid.Items.Count; Cnt++)
                    {
                        Grid.Items[Cnt].ItemWidth = System.Convert.ToInt16(900 / Grid.Items.Count);
                    }

                    // The action buttons are added after the width loop, so their fixed width of
                    // 30 is not overwritten.
                    var Link = Grid.Items.Add("View", ComponentType.Button);
                    Link.ItemWidth = 30;
                    // BaseField carries the key column's name, and a second parameter of that same
                    // name carries the row's [placeholder] value. For example, with key Id the
                    // link ends BaseField=Id&Id=[Id], and each row substitutes its own Id.
                    Link.Action = User.CreateUrl(RunOption, "/admin/Trash/View/?IsPlatform=false&Table=" + TableName + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                    Link.Title = new AdvObjectPart(User.Title(Titles.View));
                    Link.Image = new AdvObjectImage("View.png");
                    Link.AddAttribute(ItemAttribute.FormMethod, Ultra_Type.GET.ToString());
                    Link.AddAttribute(ItemAttribute.IconWidth, 0.8);
                    Link.AddAttribute(ItemAttribute.IconHeight, 0.8);
                    Link = Grid.Items.Add("Restore", ComponentType.Button);
                    Link.ItemWidth = 30;
                    Link.ElementId = 7;
                    // Restore and Delete are sent by POST while View uses GET, so the
                    // state-changing actions go through form submission.
                    Link.Action = User.CreateUrl(RunOption, "/admin/Trash/Restore/?IsPlatform=false&Table=" + TableName + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                    Link.Title = new AdvObjectPart(User.Title(Titles.RestoreTrash));
                    Link.Image = new AdvObjectImage("Restore.png");
                    Link.AddAttribute(ItemAttribute.FormMethod, Ultra_Type.POST);

                    Link = Grid.Items.Add("Delete", ComponentType.Button);
                    Link.ItemWidth = 30;
                    Link.Action = User.CreateUrl(RunOption, "/admin/Trash/delete/?IsPlatform=false&Table=" + TableName + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                    Link.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Link.Image = new AdvObjectImage("DeleteTrash.png");
                    Link.AddAttribute(ItemAttribute.FormMethod, Ultra_Type.POST);
                    using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Navigation))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        var urlitem = PageLinks.Items.Add("back", ComponentType.Button);
                        urlitem.Action = User.CreateUrl(RunOption, "/admin/trash/");
                        urlitem.Title = new AdvObjectPart(User.Title(Titles.Back));
                        urlitem.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, "/admin/trash/show/", User.Title(Titles.Trash), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "Trash", "", PageLinks, BaseDetail);
                    }
                }
            }
            else
            {
                // Reached when the table has no row with Deleted = 1, or when nothing loaded.
                return UltraPage.ShowNote(User, RunOption, ResultType.Failed, Titles.Note, Messages.InformationNotFound, new Enum[] { Suggestions.EnterInformationCorrectly }, "", "");
            }
        }
    }

    /// <summary>
    /// Shows one trashed row as a label list and offers Delete, Restore and a link back to the
    /// table listing.
    /// </summary>
    private static ActionResult ViewTable(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // This default is what the page shows when the key parameter is missing or no row matches.
        ActionResult backValue = new ActionResult(User.Message(Messages.NoMenu));
        string TableName = BaseDetail["Table"].ToString();
        string MainField = "";
        if (BaseDetail["BaseField"] != null)
        {
            MainField = BaseDetail["BaseField"].ToString();
        }
        // The row lookup runs only when the parameter named by BaseField is present in the
        // request.
        if (MainField != null && BaseDetail[MainField] != null)
        {
            using (var dt = TrashHandler.Load(User, RunOption, TableName, MainField, BaseDetail.GetList()))
            {
                if (dt.Read())
                {
                    backValue = new ActionResult("<ul>");
                    // Column 0 is the key and is skipped. Every other column becomes a title/value
                    // pair in the list.
                    for (int fcol = 1; fcol < dt.Columns.Count; fcol++)
                    {
                        backValue.Append("<li><label class=\"sp-f-title\">" + dt.Columns[fcol] + "</label>");
                        backValue.Append("<label class=\"sp-f-value\">" + dt[fcol] + "</label></li>");
                    }

                    backValue.Append("</ul>");
                }
            }
        }

        using (var Grid = new AdvObjectItem("View", ComponentType.Page))
        {
            Grid.Items = new AdvObjectItems();
            var itm = Grid.Items.Add("View", ComponentType.Content);
            itm.Value = backValue;
            var Link = Grid.Items.Add("Delete", ComponentType.Button);
            // The Delete and Restore links rebuild the same Table, BaseField and key parameters
            // that ShowTable produced, so those handlers find the same row.
            Link.Action = User.CreateUrl(RunOption, "/admin/Trash/Delete/?IsPlatform=false&Table=" + TableName + "&BaseField=" + MainField + "&" + MainField + "=" + BaseDetail.Get(MainField));
            Link.Title = new AdvObjectPart(User.Title(Titles.Delete));
            Link.AddAttribute(ItemAttribute.FormMethod, Ultra_Type.POST);
            Link = Grid.Items.Add("Restore", ComponentType.Button);
            Link.Action = User.CreateUrl(RunOption, "/admin/Trash/Restore/?IsPlatform=false&Table=" + TableName + "&BaseField=" + MainField + "&" + MainField + "=" + BaseDetail.Get(MainField));
            Link.Title = new AdvObjectPart(User.Title(Titles.RestoreTrash));
            Link.AddAttribute(ItemAttribute.FormMethod, Ultra_Type.POST);
            using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.Navigation))
            {
                PageLinks.Items = new AdvObjectItems();
                var PageLink = PageLinks.Items.Add("Back", ComponentType.Button);
                PageLink.Action = User.CreateUrl(RunOption, "/admin/trash/");
                PageLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                PageLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                PageLink = PageLinks.Items.Add("Trash", ComponentType.Button);
                // This second link returns to the listing of the same table, not to the overview.
                PageLink.Action = new ActionResult("/admin/trash/show/?table=" + TableName);
                PageLink.Title = new AdvObjectPart(TableName);
                PageLink.Image = new AdvObjectImage("Trash.png");
                return UltraPage.ShowPage(User, RunOption, "/admin/trash/", User.Title(Titles.Trash), ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail.GetList()), "", "Trash", "", PageLinks, BaseDetail);

            }
        }
    }

    /// <summary>
    /// Restores one row. The row is loaded first, and the restore through
    /// TrashHandler.DeleteByUpdate runs only when that load returns data and the request carries
    /// the key value named by BaseField.
    /// </summary>
    private static ActionResult RestoreTrash(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult backValue;
        // Without a Table parameter nothing is loaded and a not-found warning is returned.
        if (BaseDetail["Table"] != null)
        {
            var BaseField = BaseDetail["BaseField"].ToString();
            using (var dt = TrashHandler.Load(User, RunOption, BaseDetail))
            {

                if (!(dt.Empty()) && BaseDetail[BaseField] != null)
                {
                    // ResultId is read as the number of affected rows; above zero counts as
                    // restored, and zero is reported as not found.
                    var RAffect = TrashHandler.DeleteByUpdate(User, RunOption, BaseDetail, BaseField).ResultId;
                    if (RAffect > 0)
                    {
                        backValue = JavaScript.ShowNotice(User, LogType.Information, Titles.Restore, Messages.SaveSuccessful);
                    }
                    else
                    {
                        backValue = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error_in_Execute), User.Message(Messages.NotFoundInformation));
                    }
                }
                else
                {
                    // A missing row or a missing key value gives the same warning as a missing
                    // table.
                    backValue = JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.HasntPermission), User.Message(Messages.NotFoundInformation));
                }
            }
        }
        else
        {
            backValue = JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.HasntPermission), User.Message(Messages.NotFoundInformation));
        }

        return backValue;
    }

    /// <summary>
    /// Permanently removes trashed data after a CanDelete check. It has three paths: the whole
    /// table when AllRow is given, one row identified by its key, or every table when Table is
    /// AllTable.
    /// </summary>
    private static ActionResult DeleteTrash(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        ActionResult backValue;
        // The permission check comes before any parameter is read, so users without delete rights
        // get a note and nothing runs.
        if (RunOption.CheckAccess(User, AccessRole.CanDelete) == false)
        {
            return UltraPage.ShowNote(User, RunOption, ResultType.Failed, User.Title(Titles.Delete), User.Message(Messages.Note_NoPermission));
        }

        if (BaseDetail["Table"] != null)
        {

            if (BaseDetail["Table"].ToString() != "AllTable")
            {
                // AllRow switches to deleting the table's trash as a whole through
                // TrashHandler.Delete, with no per-row key.
                if (BaseDetail["AllRow"] != null)
                {
                    var sqlr = TrashHandler.Delete(User, RunOption, BaseDetail);
                    if (sqlr.ResultType == ResultType.Successful)
                    {
                        backValue = JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Restore), User.Message(Messages.DeleteSuccessful));
                    }
                    else
                    {
                        // Only admin-group users see the handler's Note with the failure detail;
                        // others get the generic failure message.
                        if(User.IsAdminGroup)
                        {
                            backValue = JavaScript.ShowNotice(User, LogType.Error, Titles.Error_in_Execute, Messages.DeleteOperationWasNotSuccessful, sqlr.Note);
                        }
                        else
                        {
                            backValue = JavaScript.ShowNotice(User, LogType.Error, Titles.Error_in_Execute, Messages.DeleteOperationWasNotSuccessful);
                        }
                        
                    }
                }
                else
                {

                    using (var dt = TrashHandler.Load(User, RunOption, BaseDetail))
                    {
                        // Column 0 of the loaded row is the key, the same column ShowTable put
                        // into the link, so the key parameter name matches.
                        var BaseField = dt.Columns[0];
                        if (!(dt.Empty()) && BaseDetail[BaseField] != null)
                        {
                            // ResultId is treated as the affected-row count: zero means no row was
                            // removed.
                            var RAffect = TrashHandler.Delete(User, RunOption, BaseDetail, BaseField).ResultId;
                            if (RAffect > 0)
                            {
                                backValue = JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Restore), User.Message(Messages.DeleteSuccessful));
                            }
                            else
                            {
                                backValue = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error_in_Execute), User.Message(Messages.NotFoundInformation));
                            }
                        }
                        else
                        {
                            backValue = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error_in_Execute), User.Message(Messages.NotFoundInformation));
                        }
                    }
                }
            }
            else
            {
                backValue = new ActionResult(ResultType.Successful);
                // Lists the candidate tables from the information schema and clears each one in
                // turn, writing one status line per table.
                using (var DateTable = TrashHandler.GetTableNamesFormInformationSchema(User, RunOption))
                {
                    backValue.Append("<div>" + User.Title(Titles.DeleteAllTables) + "</div>");
                    while (DateTable.Read())
                    {
                        // A table is reported as "Clear" when rows were removed and as "Is Clean"
                        // when nothing was affected, so an already-empty trash is not an error.
                        var RAffect = TrashHandler.DeleteFromAdvData(User, RunOption, DateTable).ResultId;
                        if (RAffect > 0)
                        {
                            backValue.Append(DateTable["TABLE_NAME"].ToString() + " Clear </br>");
                        }
                        else
                        {
                            backValue.Append(DateTable["TABLE_NAME"].ToString() + " Is Clean<br/>");
                        }
                    }
                }

                // The per-table report and the success notice are returned together as one HTML
                // result.
                return new ActionResult(backValue.ToString() + JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Restore), User.Message(Messages.DeleteSuccessful)));
            }
        }
        else
        {
            // A request without a Table parameter deletes nothing.
            backValue = JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error_in_Execute), User.Message(Messages.NotFoundInformation));
        }

        return backValue;
    }

    /// <summary>
    /// Runs TrashHandler.Shrink once. A successful result shows a notice, and any other result type
    /// opens the error prolog for ShrinkData.
    /// </summary>
    private static ActionResult ShrinkData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (TrashHandler.Shrink(User, RunOption).ResultType == ResultType.Successful)
        {
            return JavaScript.ShowNotice(User, LogType.Information, Titles.Restore, Messages.SaveSuccessful);
        }
        else
        {
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.Error, "ShrinkData");
        }
    }

    /// <summary>
    /// Adds a StartUp settings page under the admin panel whose content handler is Setting, the
    /// same method Draw uses for /admin/trash/setting/.
    /// </summary>
    public static void InitialTrashSetting()
    {
        ProgramSettingPage page = Application.SettingPages.Add(SettingType.StartUp, ActionCategory.AdminPanel, "Trash","Trash","Trash");
        page.OnPage = Setting;
    }
}
