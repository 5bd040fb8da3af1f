/*
 * Builds the admin page for searching one program's database by text and answers the follow-up
 * requests made from that page. Search reads an action name from the request and either returns
 * the results fragment, returns matching rows from one table, or draws the full page with a form.
 * SearchResult lists tables in one grid, and views, functions and procedures in a second grid,
 * each with buttons that link to other studio pages. SearchRow turns the chosen table name into a
 * bracketed name with TryQuoteTableName, then searches that table's nvarchar columns with LIKE and
 * shows up to 20 rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ScriptDom = Microsoft.SqlServer.TransactSql.ScriptDom;

using SmartSql.Framework.Data.SqlClient;

internal static class DataBaseSearch
{
    /// <summary>
    /// Path of this page: it is the form action and the back link, and UltraUrl.ParentUrl of it is
    /// the base for the edit, show, structure and export links.
    /// </summary>
    private static string BaseUrl = "/admin/studio/database/search/";
    #region Internal
    /// <summary>
    /// Entry point. Both "field" and "row" actions go to SearchRow. Any other action draws the full
    /// page, so a plain visit shows the empty form.
    /// </summary>
    internal static ActionResult Search(
      AdvUser User,
      RunOption RunOption,
      Parameters BaseDetail,
      ProgramBase SelectProgram
    )
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "search":
                return SearchResult(User, RunOption, BaseDetail, SelectProgram);
            case "field":
                return SearchRow(User, RunOption, BaseDetail, SelectProgram);
            case "row":
                return SearchRow(User, RunOption, BaseDetail, SelectProgram);
            default:
                // Only Form is compiled into the page body. The outer Page object just holds Form
                // and is disposed when the method returns.
                using (var Page = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Div))
                {
                    Page.Items = new AdvObjectItems();
                    Page.Class.Append("sp-page");

                    var Form = Page.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = new ActionResult(BaseUrl);
                    Form.Class.Append(PlatformClass.LevelItem);

                    var Text = Form.Items.Add("Text", ComponentType.Text);
                    Text.Title = new AdvObjectPart(User.Title(Titles.Text));
                    Text.AddAttribute(ItemAttribute.MaxLength, 5);

                    var ProgramId = Form.Items.Add("ProgramId", ComponentType.List);
                    ProgramId.Title = new AdvObjectPart(User.Title(Titles.Program));
                    // The program picker is filled from the user's own programs and allows more
                    // than one choice.
                    ProgramId.Data = User.Programs(RunOption).ToData(User, RunOption, ProgramChoice.Multi, ProgramVisible.All);
                    ProgramId.AddAttribute(ItemAttribute.MaxLength, 5);

                    var Search = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                    Search.Title = new AdvObjectPart(User.Title(Titles.Search));
                    Search.Action = new ActionResult("/Search/");
                    Search.Class.Append(PlatformClass.Button1);
                    Search.Class.Append("sp-btn-search");
                    // The button's Id has the same name as the SearchResult item added below.
                    Search.AddAttribute(ItemAttribute.Id, "SearchResult");
                    Search.AddAttribute(ItemAttribute.MaxLength, 2);

                    var Result = Form.Items.Add("SearchResult", ComponentType.Page);
                    // When the request already has search text, the results are built on the
                    // server and placed in the page, so a reload with text shows results without a
                    // second request.
                    if (!BaseDetail.IsNullOrEmpty("text")) Result.Value = SearchResult(User, RunOption, BaseDetail, SelectProgram);

                    using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = User.CreateUrl(RunOption, BaseUrl);
                        Back.Title = new AdvObjectPart(User.Title(Titles.BackToPrev));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // ShowPage runs inside both using blocks, so PageLinks and Page are
                        // disposed only after the page has been built.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Search), ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Search", "", "", PageLinks, BaseDetail);
                    }
                }
        }
    }
    #endregion
    #region Private
    /// <summary>
    /// Builds the results fragment for the text in BaseDetail, with tables in the first panel and
    /// views, functions and procedures in the second. Both grids show the schema and name of each
    /// object, and their buttons carry the program id. Blank text returns an error result instead.
    /// </summary>
    private static ActionResult SearchResult(
      AdvUser User,
      RunOption RunOption,
      Parameters BaseDetail,
      ProgramBase SelectProgram
    )
    {
        // The SqlOption is shared by all four metadata queries. It gets the selected program's id
        // before any query runs.
        using var SqlOption = new SqlOption(SqlSource.Form);

        using (var Page = new AdvObjectItem("Page", ComponentType.Page))
        {
            Page.Items = new AdvObjectItems();
            Page.Class.Append("sp-section");

            if (!BaseDetail.IsNullOrEmpty("text"))
            {
                string Text = BaseDetail["Text"].ToString();
                string DefaultSchema = SelectProgram.DatabaseSetting.DefaultSchema;
                SqlOption.ProgramId = SelectProgram.ProgramId;
                var TablePanel = Page.Items.Add("TablePanel", SystemElementType.Panel);
                TablePanel.Title = new AdvObjectPart(User.Title(Titles.Table));
                TablePanel.Items = new AdvObjectItems();
                var GridTable = TablePanel.Items.Add("Grid", ComponentType.Grid);
                GridTable.Items = new AdvObjectItems();
                // The table query is filtered by the program's default schema and the search text.
                // Its result is turned straight into grid data.
                GridTable.Data = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption, DefaultSchema, Text).ToData(User, RunOption);
                var Row = GridTable.Items.Add("Row", ComponentType.Label);
                Row.Title = new AdvObjectPart(User.Title(Titles.Row));
                Row.ItemWidth = 35;
                Row.Class.Append(PlatformClass.Row);
                var Schema = GridTable.Items.Add("ModelSchema", ComponentType.Label);
                Schema.Title = new AdvObjectPart(User.Title(Titles.Schema));
                var TableName = GridTable.Items.Add("ModelName", ComponentType.Label);
                TableName.Title = new AdvObjectPart(User.Title(Titles.Name));

                // Edit and Structure buttons are added only when the user's access allows editing.
                // View, row, field, parameter and export buttons are always added.
                if (RunOption.Access.CanEdit == true)
                {
                    var Edit = GridTable.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Button);
                    Edit.ItemWidth = 35;
                    // ProgramId is written into this URL now. The bracketed [ModelSchema] and
                    // [ModelName] match the names of the grid's column items.
                    Edit.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/tab/edit/?ProgramId=" + SelectProgram.ProgramId + "&Table=[ModelSchema].[ModelName]&Back=search");
                    Edit.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                    Edit.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                }

                var Table = GridTable.Items.Add("table", ComponentType.Button, HtmlButtonType.Button);
                Table.Title = new AdvObjectPart(User.Title(Titles.View));
                Table.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/show/?ProgramId=[ProgramId]&Table=[ModelSchema].[ModelName]&Text=[Text]");
                Table.Image = User.CreateIcon(RunOption, "/object/table.png");

                var Button = GridTable.Items.Add("Button", ComponentType.Button, HtmlButtonType.Button);
                Button.Title = new AdvObjectPart(User.Title(Titles.View));
                Button.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/show/?ProgramId=[ProgramId]&Table=[ModelSchema].[ModelName]&Text=[Text]");

                var ModelView = GridTable.Items.Add("TableName", ComponentType.Button, HtmlButtonType.Button);
                ModelView.Title = new AdvObjectPart(User.Title(Titles.Row));
                ModelView.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/search/Row/?ProgramId=[ProgramId]&TableName=[ModelSchema].[ModelName]&Text=[Text]");
                ModelView.Image = User.CreateIcon(RunOption, "/object/Row.png");

                var ModelField = GridTable.Items.Add("field", ComponentType.Button, HtmlButtonType.Button);
                ModelField.Title = new AdvObjectPart(User.Title(Titles.FieldGrid));
                ModelField.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/search/field/?ProgramId=[ProgramId]&TableName=[ModelSchema].[ModelName]&Text=[Text]");
                ModelField.Image = User.CreateIcon(RunOption, "/object/Field.png");

                using (AdvData Data = new AdvData())
                {
                    Int32 I = 0;
                    using (var Views = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption, DefaultSchema, Text))
                    {
                        foreach (var View in Views) Data.Table.Add(new AdvDataRow(View, I++));
                    }
                    using (var Functions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption, DefaultSchema, Text))
                    {
                        foreach (var Fun in Functions) Data.Table.Add(new AdvDataRow(Fun, I++));
                    }
                    using (var Procedure = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption, DefaultSchema, Text))
                    {
                        foreach (var Proce in Procedure) Data.Table.Add(new AdvDataRow(Proce, I++));
                    }
                    // The data was filled by hand and not by one query, so it is marked successful
                    // here before the grid uses it.
                    Data.SqlResult = new SqlResult(ResultType.Successful, "");
                    var StructurePanel = Page.Items.Add("StructurePanel", SystemElementType.Panel);
                    StructurePanel.Title = new AdvObjectPart(User.Title(Titles.Structure));
                    StructurePanel.Items = new AdvObjectItems();
                    var GridStructurePanel = StructurePanel.Items.Add("Grid", ComponentType.Grid);
                    GridStructurePanel.Items = new AdvObjectItems();
                    GridStructurePanel.Data = Data;
                    var Rows = GridStructurePanel.Items.Add("Row", ComponentType.Label);
                    Rows.Title = new AdvObjectPart(User.Title(Titles.Row));
                    Rows.ItemWidth = 35;
                    Rows.Class.Append(PlatformClass.Row);
                    var Schemas = GridStructurePanel.Items.Add("ModelSchema", ComponentType.Label);
                    Schemas.Title = new AdvObjectPart(User.Title(Titles.Schema));
                    var Names = GridStructurePanel.Items.Add("ModelName", ComponentType.Label);
                    Names.Title = new AdvObjectPart(User.Title(Titles.Name));

                    if (RunOption.Access.CanEdit == true)
                    {
                        var Structure = GridStructurePanel.Items.Add("Structure", ComponentType.Button, HtmlButtonType.Button);
                        Structure.ItemWidth = 35;
                        Structure.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/tab/Structure/?ProgramId=" + SelectProgram.ProgramId + "&Table=[ModelSchema].[ModelName]&Back=search");
                        Structure.Title = new AdvObjectPart(User.Language.GetString("Structure"));
                        Structure.Image = User.CreateIcon(RunOption, "/object/Structure.png");
                    }

                    var Parameters = GridStructurePanel.Items.Add("Parameters", ComponentType.Button, HtmlButtonType.Button);
                    Parameters.ItemWidth = 35;
                    Parameters.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/tab/parameter/?ProgramId=" + SelectProgram.ProgramId + "&Table=[Modelschema].[ModelName]");
                    Parameters.Title = new AdvObjectPart(User.Language.GetString("Parameter"));
                    Parameters.Image = User.CreateIcon(RunOption, "/object/Parameter.png");

                    // The Parameters variable is reused for the export button. The parameter
                    // button was already added to the grid, so it stays in place.
                    Parameters = GridStructurePanel.Items.Add("export", ComponentType.Button, HtmlButtonType.Button);
                    Parameters.ItemWidth = 35;
                    Parameters.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/exporttable/?ProgramId=" + SelectProgram.ProgramId + "&Table=[Modelschema].[ModelName]");
                    Parameters.Title = new AdvObjectPart(User.Language.GetString("export"));
                    Parameters.Image = User.CreateIcon(RunOption, "/object/export.png");

                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
                }
            }

            // Reached only when the text is blank. The error names the "text" field.
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, User.Title(Titles.Manage), User.Message(Messages.EmptyText), "text");
        }
    }

    /// <summary>
    /// Searches one table for the text. Every nvarchar column is tested with LIKE, rows marked
    /// deleted are skipped when the table has a "deleted" column, and at most 20 rows are shown. A
    /// table name that does not parse stops the search with a field error before any query runs.
    /// </summary>
    private static ActionResult SearchRow(
      AdvUser User,
      RunOption RunOption,
      Parameters BaseDetail,
      ProgramBase SelectProgram
    )
    {
        // Field is used only as a list of column names. Each entry's name and value are both the
        // column name.
        using (var Field = new Parameters())
        {
            if (!TryQuoteTableName(BaseDetail["TableName"].ToString(), out string TableName))
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.NotSuccess, User.Title(Titles.Search), User.Message(Messages.FieldValueNotValid), "TableName");
            // The default filter always holds. It changes only when a column named exactly
            // "deleted" is found; the comparison is case-sensitive.
            string DeletedWhere = "(1=1)";
            using (var SqlOption = new SqlOption(SqlSource.Form))
            {
                // The column query gets an empty schema, since the schema is already part of the
                // quoted table name.
                using (var BaseModelItems = SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, "", TableName))
                {
                    foreach (var Item in BaseModelItems)
                    {
                        // Only nvarchar columns are searched. Other types, including varchar, are
                        // skipped.
                        switch (Item.FieldType.ToString().ToLower())
                        {
                            case "nvarchar":
                                Field.Add(Item.ItemName, Item.ItemName);
                                break;
                            default: break;
                        }
                        if (Item.ItemName == "deleted") DeletedWhere = "(Deleted=0)";
                    }
                }

                ActionResult SqlWhere = new ActionResult(ResultType.Successful);
                string Text = BaseDetail["Text"].ToString();
                // Single quotes in the text are doubled, so O'Neil becomes O''Neil inside the
                // N'...' literal.
                string SafeText = Text == null ? null : Text.Replace("'", "''");
                // One LIKE test per column, joined with or. For columns Name and Title and text ab
                // this gives (Name like N'%ab%')or(Title like N'%ab%').
                if (Field.Count > 0)
                {
                    for (Int32 I = 0; I < Field.Count; I++)
                    {
                        if (I != 0) SqlWhere.Append("or");
                        SqlWhere.Append("(" + Field[I].Name + " like N'%" + SafeText + "%')");
                    }
                }
                else SqlWhere.Append("(1=0)");
                // For example: Select top 20 * from [dbo].[Orders] where (Deleted=0)and((Name like
                // N'%ab%')).
                using (AdvData ViewTable = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SqlOption, "Select top 20 * from " + TableName + " where " + DeletedWhere + "and(" + SqlWhere + ")"))
                {
                    using (var PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        var Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        Back.Action = new ActionResult(BaseUrl); ;
                        Back.Title = new AdvObjectPart(User.Title(Titles.BackToPrev));
                        Back.Image = User.CreateIcon(RunOption, "/object/back.png");
                        return UltraPage.ShowPage(User, RunOption, BaseUrl + "/search/row/", "Search", DataBaseQuery.ViewTable(User, RunOption, ViewTable, BaseDetail, true, false), "Search", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits a possibly dotted name with the T-SQL parser and rebuilds each part in square
    /// brackets. For example, dbo.Orders becomes [dbo].[Orders]. Blank input, any parse error, or a
    /// name with no parts gives false and a null QuotedName.
    /// </summary>
    private static bool TryQuoteTableName(string TableName, out string QuotedName)
    {
        QuotedName = null;
        if (string.IsNullOrWhiteSpace(TableName)) return false;
        // The false argument turns QUOTED_IDENTIFIER off, so double-quoted text is not read as an
        // identifier.
        var Parser = new ScriptDom.TSql160Parser(false);
        ScriptDom.SchemaObjectName Name;
        IList<ScriptDom.ParseError> Errors;
        using (var Reader = new StringReader(TableName))
        {
            Name = Parser.ParseSchemaObjectName(Reader, out Errors);
        }
        if (Name == null || (Errors != null && Errors.Count > 0) || Name.Identifiers.Count == 0) return false;
        // A closing bracket inside a part is doubled, so a part a]b becomes [a]]b].
        QuotedName = string.Join(".", Name.Identifiers.Select(Part => "[" + Part.Value.Replace("]", "]]") + "]"));
        return true;
    }
    #endregion
}
