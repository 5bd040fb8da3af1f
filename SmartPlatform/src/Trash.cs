/// <summary>
/// Manages rows that are soft-deleted with a Deleted = 1 flag: it lists every table that has a
/// Deleted column, with a count of flagged rows, shows up to 100 flagged rows of one table, shows
/// one row in detail, restores or permanently removes rows, clears all tables at once, or shrinks
/// the database. Initial registers ManageTrash as the /admin/trash/ action and adds the Trash
/// settings page. ManageTrash dispatches on the action type to the other methods. Their pages carry
/// buttons that call back into the same action with Table, BaseField and key-value query
/// parameters. Every database call goes through SelectQuery, and a nonzero program id also limits
/// the table search to names that start with the program's table prefix. In ShowTable, ViewTable,
/// RestoreTrash and single-table DeleteTrash, table and column names pass through SqlName and key
/// values through SqlValue.
/// </summary>
public static class Trash
{
    #region Initial

    public static void Initial()
    {
        ActionItem action;
        // Registers ManageTrash as the handler for /admin/trash/ with a high security level, so
        // every trash route reaches the switch in ManageTrash. The returned item is kept so its
        // title can be set next.
        action = Application.Add(hash: "Platform.ManageTrash", name: "ManageTrash", code: ManageTrash,
            actionTypeList: new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools },
            securityLevel: SecurityType.High, themesCategory: ThemesType.AdminThemes, locationPath: "/admin/trash/",
            icon: "trash.png");
        action.ActTitle = new AdvObjectPart(value: "language.ManageTrash");
        // Registers the settings page straight after the action, so both exist once Initial has
        // run.
        InitialTrashSetting();
    }

    /// <summary>
    /// Chooses the query object for every statement in this class. With program id 0 the user's own
    /// query is used; any other id goes through the user's business query.
    /// </summary>
    private static AdvQueryBase SelectQuery(AdvUser User, RunOption RunOption)
    {
        if (User.Program(RunOption).ProgramId == 0)
        {
            return User.Query(RunOption);
        }
        else
        {
            return User.Business(RunOption).Query();
        }
    }

    /// <summary>
    /// Wraps a name in square brackets and doubles any closing bracket inside it, so the name stays
    /// one identifier. For example, a]b becomes [a]]b].
    /// </summary>
    private static string SqlName(string name)
    {
        return "[" + name.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// Builds an N-prefixed Unicode string literal and doubles each single quote. For example,
    /// O'Neil becomes N'O''Neil'.
    /// </summary>
    private static string SqlValue(string value)
    {
        return "N'" + value.Replace("'", "''") + "'";
    }

    #endregion

    private static ActionResult ManageTrash(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The switch below dispatches on the string this returns. Both "delete" and "clear" map to
        // DeleteTrash, which tells them apart by its Table parameter. Any unknown value falls
        // through to the not-found message.
        string value = Code.GetActionType(User, RunOption, BaseDetail, "/admin/trash/");
        switch (value)
        {
            case "show":
                return ShowTable(User, RunOption, BaseDetail);
            case "view":
                return ViewTable(User, RunOption, BaseDetail);
            case "restore":
                return RestoreTrash(User, RunOption, BaseDetail);
            case "delete":
                return DeleteTrash(User, RunOption, BaseDetail);
            case "clear":
                return DeleteTrash(User, RunOption, BaseDetail);
            case "shrink":
                return ShrinkData(User, RunOption, BaseDetail);
            case "setting":
                return Setting(User, RunOption, BaseDetail);
            // An empty action type renders the landing page, which shows one card per table that
            // has a Deleted column.
            case "":
                using (AdvObjectItem board = new AdvObjectItem("board", ComponentType.Board))
                {
                    board.Items = new AdvObjectItems();
                    AdvObjectItem section;
                    section = board.Items.Add("Section", ComponentType.Section);
                    section.AddAttribute(ItemAttribute.Css_Type, HtmlSectionType.NoContainer.ToString());
                    section.Items = new AdvObjectItems();
                    section.Class.Append("sp-r");
                    AdvObjectItem card;
                    card = section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");
                    // The bracketed names are placeholders that match the keys each table's Detail
                    // list receives in the loop below: TableName, TableTitle, TableId and
                    // RowCount.
                    card.Title = new AdvObjectPart("[RowCount]");
                    card.Image = new AdvObjectImage(User.GetIcon(RunOption, path: "/object/database.png"));
                    card.Footer = new AdvObjectPart("[TableTitle]");
                    // Each card opens the show action for its own table through the TableName
                    // placeholder.
                    card.AddAttribute(ItemAttribute.Ultra_Action, "/admin/trash/show/?table=[TableName]");
                    // Collects the messages of per-table count failures, so one broken table does
                    // not stop the listing.
                    System.Text.StringBuilder cd = new System.Text.StringBuilder();
                    ActionResult action;
                    action = new ActionResult(ResultType.Success);
                    DatabaseSetting databaseSetting;
                    databaseSetting = User.Program(RunOption).DatabaseSetting;
                    using (AdvSql query = new AdvSql("information_schema.columns"))
                    {
                        query.Output = "TABLE_NAME";
                        // Restricts the schema search to columns named deleted. The next clause
                        // keeps only names found in sys.tables.
                        query.Append(FieldName: "column_name", Value: "deleted");
                        query.AppendQuery(WhereQuery: "(TABLE_NAME in(select Name from sys.tables))", UseAnd: "and");
                        if (User.Program(RunOption).ProgramId != 0)
                        {
                            // For a program other than 0, only tables whose names start with the
                            // program's BeforeTableName prefix are listed.
                            query.AppendQuery(WhereQuery: "(TABLE_NAME like '" + databaseSetting.BeforeTableName + "%')", UseAnd: "and");
                        }
                        query.OrderBy = "table_name";

                        using (AdvData data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, query.SqlOption, query.Create()))
                        {
                            using (DetailList list = new DetailList())
                            {
                                while (data.Read())
                                {
                                    DetailItem item;
                                    // Each result row becomes one list item named after the table.
                                    // Its Detail list feeds the card placeholders.
                                    item = list.Append(name: data["TABLE_NAME"].ToString(), value: "");
                                    item.Detail = new DetailList();
                                    string tableId;
                                    tableId = "";
                                    item.Detail.Add("TableName", data["TABLE_NAME"].ToString());
                                    // GetTableTitle returns the title and, through the out
                                    // parameter, the table id. That id is stored as TableId next
                                    // to it.
                                    item.Detail.Add("TableTitle", ModelControl.GetTableTitle(User, RunOption, IsPlatform: false, data["TABLE_NAME"].ToString(), tableId: out tableId).ToString());
                                    item.Detail.Add("TableId", tableId);
                                    // Counting runs per table inside its own try. If it throws,
                                    // that table still gets a card but has no RowCount entry, and
                                    // the message goes to cd.
                                    try
                                    {
                                        using (AdvSql innerQuery = new AdvSql(data["TABLE_NAME"].ToString()))
                                        {
                                            innerQuery.Output = "Count(*) as ACount";
                                            innerQuery.Append("Deleted", true);
                                            string dataCount;
                                            // Counts the rows with Deleted set to true, read as a
                                            // scalar from the ACount alias and stored as text.
                                            dataCount = SelectQuery(User, RunOption).ExecSQLScaler<string>(User, RunOption, innerQuery.SqlOption, innerQuery.Create(), FieldName: "ACount").Result.ToString();
                                            item.Detail.Add("RowCount", dataCount);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        cd.Append(ex.Message);
                                    }
                                }
                                // The section data is attached only after the loop, so the card
                                // template repeats once for each table collected in list.
                                section.Data = new AdvData(User, RunOption, list, list.Count);
                            }
                            action.Append(ElementCompiler.Compile(User, RunOption, advObject: board, drawOption: RunOption.DrawOption, BaseDetail: BaseDetail));
                        }
                    }
                    using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLink.Items = new AdvObjectItems();
                        AdvObjectItem link;
                        link = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        link.Action = User.CreateUrl(RunOption, path: "/admin/application/");
                        link.Title = new AdvObjectPart(text: User.Title(Titles.Back));
                        link.Image = new AdvObjectImage("Back.png");
                        // The setting argument points the page's settings link at the "setting"
                        // action, which is handled by Setting.
                        return UltraPage.ShowPage(User, RunOption, path: "/admin/trash/", title: User.Title(Titles.ManageTrash), action, image: "", setting: "/admin/trash/setting/", help: "", PageLink, BaseDetail: BaseDetail);
                    }
                }
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }
    /// <summary>
    /// Builds the page with the two trash tools. It is reached both through the "setting" action
    /// and as the OnPage handler of the Trash settings page.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvObjectItem objects = new AdvObjectItem("Buttons", ComponentType.Buttons))
        {
            objects.Items = new AdvObjectItems();
            AdvObjectItem tools;
            tools = objects.Items.Add("DeleteTrash", SystemElementType.LinkIcon);
            tools.Title = new AdvObjectPart(User.Title(Titles.DeleteTrash));
            // AllTable is the marker value that DeleteTrash checks to clear flagged rows from
            // every table instead of one.
            tools.Action = User.CreateUrl(RunOption, path: "/admin/trash/clear/?Table=AllTable");
            tools.Image = new AdvObjectImage("DeleteTrash.png");

            tools = objects.Items.Add("ShrinkData", SystemElementType.LinkIcon);
            tools.Title = new AdvObjectPart(User.Title(Titles.ShrinkData));
            // Links to ShrinkData through the "shrink" action.
            tools.Action = User.CreateUrl(RunOption, path: "/admin/trash/shrink/");
            tools.Image = new AdvObjectImage("ShrinkData.png");

            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLink.Items = new AdvObjectItems();
                tools = PageLink.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                tools.Action = User.CreateUrl(RunOption, path: "/admin/application/");
                tools.Title = new AdvObjectPart(text: User.Title(Titles.Back));
                tools.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, path: "/admin/trash/setting/", title: User.Title(Titles.ManageTrash), ElementCompiler.Compile(User, RunOption, objects, RunOption.DrawOption, BaseDetail), image: "", setting: "", help: "", PageLink, BaseDetail: BaseDetail);
            }
        }
    }

    private static ActionResult ShowTable(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult action;
        action = new ActionResult(ResultType.Success);
        // Reads the lowercase "table" key, which matches the parameter in the landing page's card
        // URL.
        string table = BaseDetail["table"].ToString();
        using (SqlOption sqlOption = new SqlOption())
        {
            // Shows at most 100 flagged rows, with the table name bracket-quoted by SqlName.
            using (AdvData data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, $"Select top 100 * from {SqlName(table)} Where Deleted = 1"))
            {
                // A table with no flagged rows gets an error note instead of an empty grid.
                if (!data.Empty())
                {
                    using (AdvObjectItem list = new AdvObjectItem("Grid", ComponentType.Grid))
                    {
                        list.Items = new AdvObjectItems();
                        list.Data = data;
                        string viewTitle;
                        viewTitle = "";
                        string BaseField;
                        // The first column is taken as the row key. It is passed to the view,
                        // restore and delete URLs and is not shown as a grid column.
                        BaseField = data.Columns[0];
                        for (int i = 1; i < data.Columns.Count; i++)
                        {
                            string column;
                            column = data.Columns[i].ToLower();
                            // Hides columns whose lowercased names contain any of these
                            // substrings. For example, ParentId and OrderDate are skipped, while
                            // Title is shown. The Deleted flag itself is always hidden.
                            if (!column.Contains(value: "value") && !column.Contains(value: "width") && !column.Contains(value: "height") && !column.Contains(value: "parentid") && !column.Contains(value: "deleted") && !column.Contains(value: "order") && !column.Contains(value: "keywords") && !column.Contains(value: "description") && !column.Contains(value: "sql") && !column.Contains(value: "html") && !column.Contains(value: "query"))
                            {
                                // Field titles are looked up only when a TableId parses as an
                                // integer. Otherwise the lowercased column name serves as the
                                // heading.
                                if (BaseDetail["TableId"] != null && int.TryParse(BaseDetail["TableId"].ToString(), out int TableId))
                                {
                                    viewTitle = ModelControl.GetFieldTitle(User, RunOption, false, TableId, column).ToString();
                                }
                                else
                                {
                                    viewTitle = column;
                                }
                                // The check runs before each add while the count is 0 through 8,
                                // so at most nine data columns are added.
                                if (list.Items.Count <= 8)
                                {
                                    list.Items.Add(viewTitle, viewTitle, viewTitle);
                                }
                            }
                        }
                        // Runs before the button columns are added, so those keep their fixed
                        // width of 30. Index 0 keeps its default width. For example, with 9
                        // columns each of columns 1 to 8 gets 900 / 9 = 100; the division is done
                        // on integers before the cast.
                        for (int i = 1; i < list.Items.Count; i++)
                        {
                            list.Items[i].ItemWidth = Convert.ToInt16(value: 900 / list.Items.Count);
                        }
                        AdvObjectItem view;
                        view = list.Items.Add("View", ComponentType.Button, HtmlButtonType.Ultra);
                        view.ItemWidth = 30;
                        // The bracketed [BaseField] placeholder is filled per row by the grid.
                        // Each row's key value is therefore sent under its own column name, for
                        // example &Id=[Id].
                        view.Action = User.CreateUrl(RunOption, path: "/admin/Trash/View/?IsPlatform=false&Table=" + table + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                        view.Title = new AdvObjectPart(text: User.Title(Titles.View));
                        view.Image = new AdvObjectImage(path: "View.png");
                        view.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        view.AddAttribute(ItemAttribute.Ultra_Width, value: .8);
                        view.AddAttribute(ItemAttribute.Ultra_Height, value: .8);
                        AdvObjectItem Restore;
                        // Restore and Delete are added through a different Add overload than View.
                        // They call the restore and delete actions as runs rather than opening a
                        // dialog.
                        Restore = list.Items.Add(1, "Restore");
                        Restore.ItemWidth = 30;
                        Restore.ElementId = 7;
                        Restore.Action = User.CreateUrl(RunOption, path: "/admin/Trash/Restore/?IsPlatform=false&Table=" + table + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                        Restore.Title = new AdvObjectPart(text: User.Title(Titles.Restore));
                        Restore.Image = new AdvObjectImage(path: "Restore.png");
                        Restore.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        AdvObjectItem Delete;
                        Delete = list.Items.Add(1, "Delete");
                        Delete.ItemWidth = 30;
                        Delete.ElementId = 7;
                        Delete.Action = User.CreateUrl(RunOption, path: "/admin/Trash/delete/?IsPlatform=false&Table=" + table + "&BaseField=" + BaseField + "&" + BaseField + "=[" + BaseField + "]");
                        Delete.Title = new AdvObjectPart(text: User.Title(Titles.Delete));
                        Delete.Image = new AdvObjectImage(path: "DeleteTrash.png");
                        Delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLink.Items = new AdvObjectItems();
                            AdvObjectItem tools;
                            tools = PageLink.Items.Add("back", ComponentType.Button, HtmlButtonType.Ultra);
                            tools.Action = User.CreateUrl(RunOption, path: "/admin/trash/");
                            tools.Title = new AdvObjectPart(text: User.Title(Titles.Back));
                            tools.Image = new AdvObjectImage("Back.png");
                            // The setting argument here is "Trash", which is the name
                            // InitialTrashSetting gives the settings page.
                            return UltraPage.ShowPage(User, RunOption, path: "/admin/trash/show/", title: User.Title(Titles.ManageTrash), ElementCompiler.Compile(User, RunOption, list, RunOption.DrawOption, BaseDetail), image: "", setting: "Trash", help: "", PageLink, BaseDetail: BaseDetail);
                        }
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Trash, Messages.ErrorNotFindData, Suggestions.TryAgain, link: "", footnote: "");
                }
            }
        }
    }

    private static ActionResult ViewTable(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        ActionResult action;
        // Starts as the no-data message. It is replaced by an HTML list only when a flagged row
        // with the given key is found.
        action = new ActionResult(User.Message(Messages.NoDataFound));
        // Reads the capitalised "Table" key, which matches the parameter in ShowTable's View URL.
        string table = BaseDetail["Table"].ToString();
        string BaseField;
        BaseField = "";
        if (BaseDetail["BaseField"] != null)
        {
            BaseField = BaseDetail["BaseField"].ToString();
        }
        // The query runs only when the request carries a value under the key named by BaseField.
        if (BaseField != null && BaseDetail[key: BaseField] != null)
        {
            AdvData data;
            using (SqlOption sqlOption = new SqlOption())
            {
                // Selects the single flagged row whose key column equals the requested value. Both
                // name and value are quoted through SqlName and SqlValue.
                data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, $"Select top 1 * from {SqlName(table)} Where ({SqlName(BaseField)}={SqlValue(BaseDetail[key: BaseField].ToString())})and(Deleted = 1)");

                using (data)
                {
                    if (data.Read())
                    {
                        action = new ActionResult("<ul>");
                        // Starts at column 1, skipping the key column. Every column name and value
                        // is HTML-encoded before it goes into the markup.
                        for (int i = 1; i < data.Columns.Count; i++)
                        {
                            action.Append("<li><label class=\"sp-f-title\">" + System.Net.WebUtility.HtmlEncode(data.Columns[i]) + "</label>");
                            action.Append("<label class=\"sp-f-value\">" + System.Net.WebUtility.HtmlEncode(data[i].ToString()) + "</label></li>");
                        }
                        action.Append("</ul>");
                    }
                }
            }
        }
        // The key value is URL-escaped for the button links below, so a value such as a b is sent
        // as a%20b. It is empty when BaseField is empty or no value was given.
        string keyValue = (BaseField != "" && BaseDetail[key: BaseField] != null) ? Uri.EscapeDataString(BaseDetail[key: BaseField].ToString()) : "";
        using (AdvObjectItem view = new AdvObjectItem("View", ComponentType.Division))
        {
            view.Items = new AdvObjectItems();
            AdvObjectItem item;
            item = view.Items.Add("View", ComponentType.Label);
            item.Value = action;
            AdvObjectItem delete;
            delete = view.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
            delete.Action = User.CreateUrl(RunOption, path: "/admin/Trash/Delete/?IsPlatform=false&Table=" + table + "&BaseField=" + BaseField + "&" + BaseField + "=" + keyValue);
            delete.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            AdvObjectItem Restore;
            Restore = view.Items.Add("Restore", ComponentType.Button, HtmlButtonType.Ultra);
            Restore.Action = User.CreateUrl(RunOption, path: "/admin/Trash/Restore/?IsPlatform=false&Table=" + table + "&BaseField=" + BaseField + "&" + BaseField + "=" + keyValue);
            Restore.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLink.Items = new AdvObjectItems();
                AdvObjectItem tools;
                // Adds a link back to the show list for the same table, labelled with the table
                // name.
                tools = PageLink.Items.Add("", action: "/admin/trash/show/?table=" + table, table);
                tools.Image = new AdvObjectImage("Trash.png");

                tools = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                tools.Action = User.CreateUrl(RunOption, path: "/admin/trash/");
                tools.Title = new AdvObjectPart(text: User.Title(Titles.Back));
                tools.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, path: "/admin/trash/", title: User.Title(Titles.ManageTrash), ElementCompiler.Compile(User, RunOption, view, RunOption.DrawOption, BaseDetail), image: "", setting: "Trash", help: "", PageLink, BaseDetail: BaseDetail);
            }
        }
    }

    private static ActionResult RestoreTrash(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        AdvData data;
        string Field;
        if (BaseDetail["Table"] != null)
        {
            // The column name to match on comes from the BaseField parameter, which ShowTable and
            // ViewTable set to the table's first column.
            Field = BaseDetail["BaseField"].ToString();
            using (SqlOption sqlOption = new SqlOption())
            {
                // Checks that the table has at least one flagged row before trying to restore one.
                data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, $"Select top 1 * from {SqlName(BaseDetail["Table"].ToString())} Where Deleted = 1");
                using (data)
                {
                    if (!data.Empty() && BaseDetail[key: Field] != null)
                    {
                        // Clears the flag on at most one matching flagged row. For example,
                        // Table=Posts, BaseField=PostId and PostId=5 produce Update top(1) [Posts]
                        // set Deleted = 0 Where ([PostId]=N'5')and(Deleted = 1). A ResultId above
                        // zero is treated as success.
                        if (SelectQuery(User, RunOption).RunSQL(User, RunOption, sqlOption, $"Update top(1) {SqlName(BaseDetail["Table"].ToString())} set Deleted = 0 Where ({SqlName(Field)}={SqlValue(BaseDetail[key: Field].ToString())})and(Deleted = 1)").ResultId > 0)
                        {
                            return JavaScript.ShowNotice(logType: LogType.Success, title: User.Title(Titles.Result), message: User.Message(Messages.SuccessSave), detail: "");
                        }
                        else
                        {
                            return JavaScript.ShowNotice(logType: LogType.Error, title: User.Title(Titles.Error), message: User.Message(Messages.ErrorInDelete), detail: "");
                        }
                    }
                    else
                    {
                        // Reached when the table has no flagged rows or the request lacks the key
                        // value. This path reuses the delete error text.
                        return JavaScript.ShowNotice(logType: LogType.Warning, title: User.Title(Titles.Warning), message: User.Message(Messages.ErrorInDelete), detail: "");
                    }
                }
            }
        }
        return JavaScript.ShowNotice(logType: LogType.Warning, title: User.Title(Titles.Warning), message: User.Message(Messages.ErrorInDelete), detail: "");
    }

    private static ActionResult DeleteTrash(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The delete permission is checked before anything else, so "delete" and "clear" both stop
        // here for users without it.
        if (!RunOption.Access.CanDelete)
        {
            return UltraPage.ShowNote(User, RunOption, type: ResultType.Error, title: User.Title(Titles.Delete), message: User.Message(Messages.ErrorNotDeleteAccess), detail: "", link: "", footnote: "");
        }
        ActionResult action;
        using (SqlOption sqlOption = new SqlOption())
        {
            if (BaseDetail["Table"] != null)
            {
                if (BaseDetail["Table"].ToString() != "AllTable")
                {
                    // Only the presence of AllRow is tested, not its value. When it is present,
                    // every flagged row in the named table is removed.
                    if (BaseDetail["AllRow"] != null)
                    {
                        SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, $"Delete from {SqlName(BaseDetail["Table"].ToString())} Where Deleted = 1");
                        action = JavaScript.ShowNotice(logType: LogType.Success, title: User.Title(Titles.Result), message: User.Message(Messages.SuccessDelete), detail: "");
                        return action;
                    }
                    AdvData data;
                    // Fetches one flagged row only to learn the table's column list, whose first
                    // entry is the key column.
                    data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, $"Select top 1 * from {SqlName(BaseDetail["Table"].ToString())} Where Deleted=1");
                    using (data)
                    {
                        // send fist column to select-query and cannot send baseDetail[BaseDetail["Table"].ToString()+"Id"]
                        // because it is may different in statistics
                        string Field;
                        Field = data.Columns[0];
                        if (!data.Empty() && BaseDetail[key: Field] != null)
                        {
                            // Permanently removes only flagged rows whose key column matches the
                            // requested value. A ResultId above zero is treated as success.
                            if (SelectQuery(User, RunOption).RunSQL(User, RunOption, sqlOption, $"Delete from {SqlName(BaseDetail["Table"].ToString())} Where ({SqlName(Field)}={SqlValue(BaseDetail[key: Field].ToString())})and(Deleted=1)").ResultId > 0)
                            {
                                action = JavaScript.ShowNotice(logType: LogType.Success, title: User.Title(Titles.Result), message: User.Message(Messages.SuccessDelete), detail: "");
                                return action;
                            }
                            else
                            {
                                action = JavaScript.ShowNotice(logType: LogType.Error, title: User.Title(Titles.Error), message: User.Message(Messages.ErrorInDelete), detail: "");
                                return action;
                            }
                        }
                        else
                        {
                            // Reached when the table has no flagged rows or the request does not
                            // carry a value for the key column.
                            return JavaScript.ShowNotice(logType: LogType.Error, title: User.Title(Titles.Error), message: User.Message(Messages.ErrorInDelete), detail: "");
                        }
                    }
                }
                else
                {
                    ActionResult result;
                    result = new ActionResult(ResultType.Success);
                    // Clearing covers every table that has a Deleted column, with the same
                    // table-prefix filter as in the listing.
                    using (AdvData data = SelectQuery(User, RunOption).ExecSQL(User, RunOption, sqlOption, "Select TABLE_NAME from information_schema.columns where column_name ='Deleted' and (TABLE_NAME in (select Name from sys.tables))" + (User.Program(RunOption).ProgramId != 0 ? " and (TABLE_NAME like " + SqlValue(User.Program(RunOption).DatabaseSetting.BeforeTableName + "%") + ")" : "") + " order by table_name"))
                    {
                        // Builds an HTML log with one line per table. Each table name is
                        // HTML-encoded.
                        result.Append("<div>" + User.Title(Titles.Data) + "</div>");
                        while (data.Read())
                        {
                            // Each listed table is cleared in turn. A ResultId above zero is
                            // logged as Clear, and anything else is logged as Is Clean.
                            if (SelectQuery(User, RunOption).RunSQL(User, RunOption, sqlOption, $"Delete from { data["TABLE_NAME"].ToString() } Where(Deleted = 1)").ResultId > 0)
                            {
                                result.Append(System.Net.WebUtility.HtmlEncode(data["TABLE_NAME"].ToString()) + " Clear </br>");
                            }
                            else
                            {
                                result.Append(System.Net.WebUtility.HtmlEncode(data["TABLE_NAME"].ToString()) + " Is Clean<br/>");
                            }
                        }
                    }
                    // Returns the per-table log followed by the success notice as a single result.
                    action = new ActionResult(result.ToString() + JavaScript.ShowNotice(logType: LogType.Success, title: User.Title(Titles.Result), message: User.Message(Messages.SuccessDelete), detail: "")?.ToString());
                    return action;
                }
            }
            else
            {
                // A request without a Table parameter gets an error notice, which is returned
                // after the option is disposed.
                action = JavaScript.ShowNotice(logType: LogType.Error, title: User.Title(Titles.Error), message: User.Message(Messages.ErrorInDelete), detail: "");
            }
        }
        return action;
    }
    private static ActionResult ShrinkData(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (SqlOption sqlOption = new SqlOption())
        {
            string Sql;
            // Shrinks the current database, named through DB_NAME(), to leave 10 percent free
            // space. It then selects the name so that a scalar result can confirm the batch ran.
            Sql = @" declare @Name sysname 
  set @Name = DB_NAME() 
  DBCC SHRINKDATABASE(@Name, 10); 
  Select @Name as DataName";
            // Success depends only on the result type of the scalar call, not on the returned
            // name.
            if (SelectQuery(User, RunOption).ExecSQLScaler<string>(User, RunOption, sqlOption, Sql, FieldName: "DataName").ResultType == ResultType.Success)
            {
                return JavaScript.ShowNotice(logType: LogType.Success, title: User.Title(Titles.Result), message: User.Message(Messages.SuccessSave), detail: "");
            }
            // Any other result type is reported through ShowProlog under the ShrinkData hash.
            return Application.ShowProlog(User, RunOption, type: LogType.Error, result: ResultType.UnKnown, hash: "ShrinkData", fileName: "", suggestion: "");
        }
    }
    public static void InitialTrashSetting()
    {
        SettingPage settingPage;
        // Creates the application settings page named Trash in the control category, which is the
        // name ShowTable and ViewTable pass as their setting.
        settingPage = Application.SettingPages.Add(settingType: SettingType.Application, category: ActionCategory.Control, name: "Trash", title: "Trash", icon: "Trash");
        // Opening the settings page renders the same tool page as the "setting" action.
        settingPage.OnPage = Setting;
    }
}
