/*
 * Lets a ManageSystem user view and change the columns of one database table of the selected
 * program by issuing ALTER TABLE statements. Draw resolves the schema and table names from the
 * request, dispatches insert, edit, delete and default actions, and otherwise shows a grid of the
 * table's fields with per-row buttons and page links. Insert and edit take two steps: the first
 * request renders FormField, whose hidden fields make the second request run the SQL. QuoteName,
 * QuoteLiteral and QuoteTable wrap every identifier placed in the generated statements.
 */
using System;
using SmartPlatform.Managers;
using SmartPlatform.Objects;
using SmartPlatform.Security;

namespace SmartPlatform.Managers
{ 
    static class DesignTable
    {
        /// <summary>
        /// Shared prefix for action detection, the form post target and the grid button URLs.
        /// </summary>
        private static string BaseUrl = "/admin/studio/database/design/";
        /// <summary>
        /// Entry point for every request under BaseUrl; the ProgramBase argument supplies the query
        /// object used for metadata reads and for the ALTER statements.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
        {
            // Access is refused before any request value is read.
            if (!RunOption.CheckAccess(User, AccessRole.ManageSystem))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "DataBase", User.Title(Titles.DataBase), User.Message(Messages.ErrorNoAccess), "", "");
            // Table is read on every request, so every route needs it present.
            string TableName = BaseDetail["Table"].ToString();
            string SchemaName = "";
            // An explicit Schema wins; otherwise a dotted table name is split at its first dot, so
            // "sales.Orders" gives schema "sales" and table "Orders", and "a.b.c" gives "a" and
            // "b.c". With neither, SchemaName stays empty.
            if (BaseDetail["Schema"] != null)
                SchemaName = BaseDetail["Schema"].ToString();
            else if (TableName.Contains("."))
            {
                SchemaName = TableName.Substring(0, TableName.IndexOf("."));
                TableName = TableName.Substring(TableName.IndexOf(".") + 1);
            }
            // The action handlers receive the names already split, so they behave the same whether
            // the schema came separately or inside Table.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "insert":
                    return InsertField(User, RunOption, BaseDetail, SelectProgram, SchemaName, TableName);
                case "edit":
                    return EditField(User, RunOption, BaseDetail, SelectProgram, SchemaName, TableName);
                case "delete":
                    return DeleteField(User, RunOption, BaseDetail, SelectProgram, SchemaName, TableName);
                case "default":
                    return DefaultField(User, RunOption, BaseDetail, SelectProgram, SchemaName, TableName);
            }
            // This stays a plain OperationIsDone result when the table has no fields, so the page
            // then shows links but no grid.
            var Result = new ActionResult(ResultType.OperationIsDone);

            using (SqlOption SQLOption = new SqlOption(SqlSource.Database))
            {
                // Field metadata is read through the program's query object against the Database
                // SQL source.
                using (var Models = SelectProgram.Query(User, RunOption).Fields(User, RunOption, SQLOption, SchemaName, TableName))
                {
                    if (Models.Count > 0)
                    {
                        using (var Temp = new AdvObjectItem("Grid", ComponentType.PowerGrid))
                        {
                            Temp.AddAttribute(ItemAttribute.Rows, Models.Count);
                            Temp.Items = new AdvObjectItems();
                            Temp.Data = Models.ToData(User, RunOption);
                            var Item = Temp.Items.Add("Row", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Title(Titles.No));
                            Item.Value = new ActionResult("[inc(_Index)]");
                            Item.ItemWidth = 35;
                            Item = Temp.Items.Add("FieldIsNull", ComponentType.CheckBox);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldIsNull"));
                            Item.ItemWidth = 75;
                            Item = Temp.Items.Add("FieldName", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldName"));
                            Item = Temp.Items.Add("FieldType", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldType"));
                            Item = Temp.Items.Add("EditorType", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Title(Titles.EditorType));
                            Item.ItemWidth = 50;
                            Item = Temp.Items.Add("FieldLength", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldLength"));
                            Item = Temp.Items.Add("FieldScale", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldScale"));
                            Item = Temp.Items.Add("FieldCollation", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldCollation"));
                            Item.ItemWidth = 150;
                            Item = Temp.Items.Add("FieldDefault", ComponentType.Data);
                            Item.Title = new AdvObjectPart(User.Language.GetString("FieldDefault"));
                            Item = Temp.Items.Add("Default", ComponentType.Button, HtmlButtonType.Default);
                            Item.ItemWidth = 50;
                            // [FieldName] is left in the URL as a token for each row, so each
                            // Default, Edit and Delete button names its own column along with the
                            // page's schema and table.
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/default/?schema=" + SchemaName + "&table=" + TableName + "&FieldName=[FieldName]");
                            Item.Title = new AdvObjectPart(User.Language.GetString("Default"));
                            Item.Image = User.CreateIcon(RunOption, "/object/Default.png");
                            Item.AddAttribute(ItemAttribute.IconType, Ultra_Type.Circle);
                            Item.AddAttribute(ItemAttribute.IconSize, 0.6);
                            Item.AddAttribute(ItemAttribute.Size, 0.7);
                            Item = Temp.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Default);
                            Item.ItemWidth = 50;
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?schema=" + SchemaName + "&table=" + TableName + "&FieldName=[FieldName]");
                            Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                            Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                            Item.AddAttribute(ItemAttribute.IconType, Ultra_Type.Circle);
                            Item.AddAttribute(ItemAttribute.IconSize, 0.6);
                            Item.AddAttribute(ItemAttribute.Size, 0.7);
                            Item = Temp.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Default);
                            Item.ItemWidth = 50;
                            Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?schema=" + SchemaName + "&table=" + TableName + "&FieldName=[FieldName]");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                            Item.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                            Item.AddAttribute(ItemAttribute.IconType, Ultra_Type.Circle);
                            Item.AddAttribute(ItemAttribute.IconSize, 0.6);
                            Item.AddAttribute(ItemAttribute.Size, 0.7);
                            Result = ElementCompiler.Compile(User, RunOption, Temp, RunOption.DrawOption, BaseDetail.GetList());

                        }
                    }
                }
            }
            using (var Temp = new AdvObjectItem("PageLinks", ComponentType.LinkGroup))
            {
                Temp.Items = new AdvObjectItems();
                var Item = Temp.Items.Add("Back", ComponentType.Button, HtmlButtonType.Default);
                Item.Title = new AdvObjectPart(User.Title(Titles.BackToList));
                Item.Image = User.CreateIcon(RunOption, "/object/back.png");
                // The back link returns to the classic database view only when Back equals
                // "classic" in any letter case; any other or missing value goes to the tab view.
                if (BaseDetail["Back"] != null && BaseDetail["Back"].ToString().ToLower() == "classic")
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/database/classic/?ProgramId=" + SelectProgram.ProgramId.ToString());
                else
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/database/tab/?ProgramId=" + SelectProgram.ProgramId.ToString());

                Item = Temp.Items.Add("Fields", ComponentType.Button, HtmlButtonType.Default);
                // The insert link carries the split TableName without the schema, so on that
                // request SchemaName is empty unless Table itself contains a dot.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&table=" + TableName);
                Item.Title = new AdvObjectPart(User.Language.GetString("Insert"));
                Item.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                Item.AddAttribute(ItemAttribute.IconType, Ultra_Type.Circle);
                Item.AddAttribute(ItemAttribute.IconSize, "0.7");
                Item.AddAttribute(ItemAttribute.Size, 0.7);

                Item = Temp.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Default);
                Item.Action = User.CreateUrl(RunOption, "/admin/studio/database/tab/edit/?ProgramId=" + SelectProgram.ProgramId.ToString() + "&table=" + TableName);
                Item.Title = new AdvObjectPart(User.Title(Titles.TablePropertise));
                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                var Title = User.Title(Titles.TablePropertise) + " " + User.Language.GetString("Table") + " " + TableName;
                return UltraPage.ShowPage(User, RunOption, "/admin/studio/database/", Title, Result, "ManageDataBase", "", "", Temp, BaseDetail);
            }
            
        }

        /// <summary>
        /// Builds the shared insert and edit form from the detail it is given, setting a control's
        /// value only when that entry is non-empty, so one method renders a blank form for insert
        /// and a filled one for edit.
        /// </summary>
        private static ActionResult FormField(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram)
        {
            using (var Element = new AdvObjectItem("Form", ComponentType.Form))
            {
                Element.Items = new AdvObjectItems();
                Element.Action = new ActionResult(BaseUrl);
                Element.Class.Append(PlatformClass.Col_12);
                // The hidden ProgramId, Schema and Table fields make the posted form address the
                // same program and table.
                var Item = Element.Items.Add("ProgramId", ComponentType.HiddenBox);
                Item.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                var SchemaName = Element.Items.Add("Schema", ComponentType.HiddenBox);
                if (!BaseDetail.IsNullOrEmpty("Schema"))
                    SchemaName.Value = new ActionResult(BaseDetail["Schema"].ToString());
                SchemaName.ItemIsRequired = true;
                var TableName = Element.Items.Add("Table", ComponentType.HiddenBox);
                if (!BaseDetail.IsNullOrEmpty("Table"))
                    TableName.Value = new ActionResult(BaseDetail["Table"].ToString());
                TableName.ItemIsRequired = true;
                // Confirm is always posted as true; EditField uses its presence to skip the form
                // and apply the change.
                var Confirm = Element.Items.Add("Confirm", ComponentType.HiddenBox);
                Confirm.Value = new ActionResult("true");
                // OldName keeps the name the form was opened with, so EditField can tell a rename,
                // e.g. OldName "Qty" with FieldName "Quantity", from an unchanged name; for insert
                // it stays empty.
                var OldName = Element.Items.Add("OldName", ComponentType.HiddenBox);
                if (!BaseDetail.IsNullOrEmpty("FieldName"))
                    OldName.Value = new ActionResult(BaseDetail["FieldName"].ToString());

                var FieldName = Element.Items.Add("FieldName", ComponentType.TextBox);
                FieldName.Title = new AdvObjectPart(User.Title(Titles.FieldName));
                if (!BaseDetail.IsNullOrEmpty("FieldName"))
                    FieldName.Value = new ActionResult(BaseDetail["FieldName"].ToString());
                FieldName.ItemIsRequired = true;
                
                var FieldIsNull = Element.Items.Add("FieldIsNull", ComponentType.CheckBox);
                FieldIsNull.Title = new AdvObjectPart(User.Title(Titles.FieldIsNull));
                if (!BaseDetail.IsNullOrEmpty("FieldIsNull"))
                    FieldIsNull.Value = new ActionResult(BaseDetail["FieldIsNull"].ToString());

                // FieldType and FieldCollection are lists whose selected value comes from the
                // detail; no options are attached to them here.
                var FieldType = Element.Items.Add("FieldType", ComponentType.List);
                FieldType.Title = new AdvObjectPart(User.Title(Titles.FieldType));
                if (!BaseDetail.IsNullOrEmpty("FieldType"))
                    FieldType.Value = new ActionResult(BaseDetail["FieldType"].ToString());
                var FieldSize = Element.Items.Add("FieldSize", ComponentType.TextBox);
                FieldSize.Title = new AdvObjectPart(User.Title(Titles.FieldSize));
                if (!BaseDetail.IsNullOrEmpty("FieldSize"))
                    FieldSize.Value = new ActionResult(BaseDetail["FieldSize"].ToString());
                var FieldDecimal = Element.Items.Add("FieldDecimal", ComponentType.TextBox);
                FieldDecimal.Title = new AdvObjectPart(User.Title(Titles.FieldDecimal));
                if (!BaseDetail.IsNullOrEmpty("FieldDecimal"))
                    FieldDecimal.Value = new ActionResult(BaseDetail["FieldDecimal"].ToString());

                var FieldDefault = Element.Items.Add("FieldDefault", ComponentType.TextBox);
                FieldDefault.Title = new AdvObjectPart(User.Title(Titles.FieldDefault));
                if (!BaseDetail.IsNullOrEmpty("FieldDefault"))
                    FieldDefault.Value = new ActionResult(BaseDetail["FieldDefault"].ToString());

                var FieldCollection = Element.Items.Add("FieldCollection", ComponentType.List);
                FieldCollection.Title = new AdvObjectPart(User.Title(Titles.FieldCollection));
                if (!BaseDetail.IsNullOrEmpty("FieldCollection"))
                    FieldCollection.Value = new ActionResult(BaseDetail["FieldCollection"].ToString());

                var FieldDescription = Element.Items.Add("FieldDescription", ComponentType.Area);
                FieldDescription.Title = new AdvObjectPart(User.Title(Titles.FieldDescription));
                if (!BaseDetail.IsNullOrEmpty("FieldDescription"))
                    FieldDescription.Value = new ActionResult(BaseDetail["FieldDescription"].ToString());

                var SaveButton = Element.Items.Add("save", ComponentType.Button, HtmlButtonType.Submit);
                SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
                // The bracketed Type token corresponds to the Type entry that InsertField and
                // EditField put in the detail, "Insert" or "Edit", which is the list passed to
                // Compile.
                SaveButton.Action = new ActionResult("/[Type]/");
                SaveButton.AddAttribute(ItemAttribute.Form, "divSaveField");
                var Division = Element.Items.Add("divSaveField", ComponentType.DivisionLine);
                return ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, BaseDetail.GetList());
            }
            
        }
        /// <summary>
        /// Adds one column in two steps: a blank form first, then the ALTER TABLE when the form is
        /// posted.
        /// </summary>
        private static ActionResult InsertField(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram, string SchemaName, string TableName)
        {
            // No FieldName in the request means the first step; the form always posts FieldName,
            // so its submission takes the SQL path below.
            if (BaseDetail["FieldName"] == null)
            {
                using (Parameters NewDetail = new Parameters())
                {
                    NewDetail.Add("Type", "Insert");
                    NewDetail.Add("ProgramId", SelectProgram.ProgramId, FieldType.Int);
                    NewDetail.Add("Table", TableName);
                    NewDetail.Add("Schema", SchemaName);
                    NewDetail.Add("FieldName", "");
                    NewDetail.Add("FieldSize", "");
                    NewDetail.Add("FieldDecimal", "");
                    NewDetail.Add("FieldDefault", "");
                    NewDetail.Add("FieldDescription", "");
                    return FormField(User, RunOption, NewDetail, SelectProgram);
                }
            }
            // Size suffixes are added only for these exact lowercase names: nvarchar with
            // FieldSize 50 becomes nvarchar(50), and decimal with 18 and 2 becomes decimal(18,2).
            // Boolean in any letter case becomes bit, and other types are used as posted.
            var DataType = BaseDetail["FieldType"].ToString();
            if (DataType == "nvarchar" || DataType == "varchar" || DataType == "varbinary")
                DataType = DataType + "(" + BaseDetail["FieldSize"].ToString() + ")";
            if (DataType == "decimal" || DataType == "numeric")
                DataType = DataType + "(" + BaseDetail["FieldSize"].ToString() + "," + BaseDetail["FieldDecimal"].ToString() + ")";
            if (DataType.ToLower() == "boolean")
                DataType = "bit";
            using (SqlOption SQLOption = new SqlOption(SqlSource.Database))
            {
                // The column is added first so the default constraint below can refer to it;
                // schema dbo, table Orders, field Total and type int give Alter Table
                // [dbo].[Orders] Add [Total] int.
                SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "Alter Table " + QuoteTable(SchemaName, TableName) + " Add " + QuoteName(BaseDetail["FieldName"].ToString()) + " " + DataType);
                // The constraint is named DF_<table>_<field>, e.g. [DF_Orders_Total], and
                // FieldDefault is inserted as written, so it must be a valid SQL expression that
                // carries its own quotes for text.
                if (!BaseDetail.IsNullOrEmpty("FieldDefault"))
                {
                    User.Program(RunOption).Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "Alter Table  " + QuoteTable(SchemaName, TableName) + " add constraint " + QuoteName("DF_" + TableName + "_" + BaseDetail["FieldName"].ToString()) + " default " + BaseDetail["FieldDefault"].ToString() + " for " + QuoteName(BaseDetail["FieldName"].ToString()));
                }
                // The user is then sent to the tab design page with the schema-qualified table
                // name, e.g. dbo.Orders.
                return JavaScript.ShowNotice(LogType.Note, User.Title(Titles.DataBase), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage("/admin/studio/database/tab/Design/?table=" + SchemaName + "." + TableName, ""));
            }
        }
        private static ActionResult EditField(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram, string SchemaName, string TableName)
        {
            ActionMessage Message;
            // FieldName and Table are needed even to show the form; the names of missing entries
            // are appended to the error note.
            if (!Application.CheckParam(BaseDetail.GetList(), new string[2] { "FieldName", "Table" }, out Message))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "EditField", User.Message(Messages.ErrorFieldRequired) + Message.Note.ToString(), "", "", "");
            using (SqlOption SQLOption = new SqlOption(SqlSource.Database))
            {
                // Without Confirm this is the first step: the column's current definition prefills
                // FormField, with the type name lowercased and length and scale added as integers.
                if (BaseDetail["Confirm"] == null)
                {
                    using (BaseModelItem Field = SelectProgram.Query(User, RunOption).Field(User, RunOption, SQLOption, SchemaName, TableName, BaseDetail["FieldName"].ToString()))
                    {
                        using (Parameters NewDetail = new Parameters())
                        {
                            NewDetail.Add("Type", "Edit");
                            NewDetail.Add("ProgramId", SelectProgram.ProgramId, FieldType.Int);
                            NewDetail.Add("Table", TableName);
                            NewDetail.Add("Schema", SchemaName);
                            NewDetail.Add("FieldName", Field.ItemName);
                            NewDetail.Add("FieldType", Field.FieldType.ToString().ToLower());
                            NewDetail.Add("FieldSize", Field.ItemLength, FieldType.Int);
                            NewDetail.Add("FieldDecimal", Field.ItemScale, FieldType.Int);
                            NewDetail.Add("FieldDefault", Field.ItemDefault);
                            NewDetail.Add("FieldDescription", Field.ItemDescription);
                            return FormField(User, RunOption, NewDetail, SelectProgram);

                        }
                    }
                }
                // The save step needs all of these, and OldName comes from the form's hidden
                // field.
                if (!Application.CheckParam(BaseDetail.GetList(), new string[7] { "OldName", "Table", "Schema", "FieldName", "FieldType", "FieldSize", "FieldDecimal" }, out Message))
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "EditField", User.Message(Messages.ErrorFieldRequired) + Message.Note.ToString(), "", "", "");
                }
                var FieldName = BaseDetail["OldName"].ToString();
                var NewFieldName = BaseDetail["FieldName"].ToString();
                // The whole type is lowercased first, so NVARCHAR with size 100 also becomes
                // nvarchar(100).
                var DataType = BaseDetail["FieldType"].ToString().ToLower();
                if (DataType == "nvarchar" || DataType == "varchar" || DataType == "varbinary")
                    DataType = DataType + "(" + BaseDetail["FieldSize"].ToString() + ")";
                if (DataType == "decimal" || DataType == "numeric")
                    DataType = DataType + "(" + BaseDetail["FieldSize"].ToString() + "," + BaseDetail["FieldDecimal"].ToString() + ")";
                if (DataType == "boolean")
                    DataType = "bit";
                // The rename runs before ALTER COLUMN because that statement names the column by
                // NewFieldName, which exists only after sp_rename. Its first argument is the
                // bracketed schema.table.column path with quotes doubled, e.g.
                // N'[dbo].[Orders].[Qty]'.
                if (NewFieldName != FieldName)
                    SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "EXEC sp_rename N'" + QuoteLiteral(QuoteName(SchemaName) + "." + QuoteName(TableName) + "." + QuoteName(FieldName)) + "', N'" + QuoteLiteral(NewFieldName) + "', 'COLUMN';");
                // The type is always reapplied, even when unchanged, e.g. ALTER TABLE
                // [dbo].[Orders] ALTER COLUMN [Quantity] nvarchar(100);.
                SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "ALTER TABLE " + QuoteName(SchemaName) + "." + QuoteName(TableName) + " ALTER COLUMN " + QuoteName(NewFieldName) + " " + DataType + ";");
                // Only a non-empty NewDefault adds a constraint, named
                // DF_<schema>_<table>_<field>, e.g. DF_dbo_Orders_Quantity, with the value
                // inserted as written.
                if (BaseDetail["NewDefault"] != null && BaseDetail["NewDefault"].ToString() != "")
                {
                    SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "Alter Table  " + QuoteName(SchemaName) + "." + QuoteName(TableName) + " add constraint " + QuoteName("DF_" + SchemaName + "_" + TableName + "_" + NewFieldName) + " default " + BaseDetail["NewDefault"].ToString() + " for " + QuoteName(BaseDetail["FieldName"].ToString()));
                }
                return JavaScript.ShowNotice(LogType.Note, User.Title(Titles.DataBase), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage("/admin/studio/database/tab/Design/?table=" + SchemaName + "." + TableName, ""));
            }
        }
        private static ActionResult DeleteField(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram, string SchemaName, string TableName)
        {
            ActionMessage Message;
            // All three names are required, and there is no confirmation step here, so the column
            // is dropped on this request.
            if (!Application.CheckParam(BaseDetail.GetList(), new string[3] { "Table", "Schema", "FieldName" }, out Message))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "DeleteField", User.Message(Messages.ErrorFieldRequired) + Message.Note.ToString(), "", "", "");
            using (SqlOption SQLOption = new SqlOption(SqlSource.Database))
            {
                // Dropping uses the bracketed schema and table, e.g. Alter Table [dbo].[Orders]
                // drop column [Qty].
                SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "Alter Table " + QuoteName(SchemaName) + "." + QuoteName(TableName) + " drop column " + QuoteName(BaseDetail["FieldName"].ToString()));
            }
            return JavaScript.ShowNotice(LogType.Note, User.Title(Titles.DataBase), User.Message(Messages.SuccessDelete), "").Append(JavaScript.ShowPage("/admin/studio/database/tab/Design/?table=" + TableName, ""));
        }
        /// <summary>
        /// Adds a default constraint to one existing column in two steps, keyed on Confirm.
        /// </summary>
        private static ActionResult DefaultField(AdvUser User, RunOption RunOption, Parameters BaseDetail, ProgramBase SelectProgram, string SchemaName, string TableName)
        {
            ActionMessage Message;
            if (!Application.CheckParam(BaseDetail.GetList(), new string[2] { "Table", "FieldName" }, out Message))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "DefaultField", User.Message(Messages.ErrorFieldRequired) + Message.Note.ToString(), "", "", "");
            // Without Confirm, only an empty division page is compiled and no SQL runs.
            if (BaseDetail["Confirm"] == null)
            {
                using (var Element = new AdvObjectItem("Page", ComponentType.DivisionLine))
                {
                    Element.Items = new AdvObjectItems();
                    return ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
            // With Confirm, DefaultValue must be present before the constraint is created.
            if (!Application.CheckParam(BaseDetail.GetList(), new string[1] { "DefaultValue" }, out Message))
                return UltraPage.ShowNote(User, RunOption, ResultType.ErrorSecurity, "DefaultField", User.Message(Messages.ErrorFieldRequired) + Message.Note.ToString(), "", "", "");
            var FieldName = BaseDetail["FieldName"].ToString();
            using (SqlOption SQLOption = new SqlOption(SqlSource.Database))
            {
                // The constraint name DF_<schema>_<table>_<field> is quoted as one identifier,
                // e.g. [DF_dbo_Orders_Total], and DefaultValue becomes the default expression as
                // written.
                SelectProgram.Query(User, RunOption).RunSQL(User, RunOption, SQLOption, "Alter Table  " + QuoteTable(SchemaName, TableName) + " add constraint " + QuoteName("DF_" + SchemaName + "_" + TableName + "_" + FieldName) + " default " + BaseDetail["DefaultValue"].ToString() + " for " + QuoteName(BaseDetail["FieldName"].ToString()));
            }
            return JavaScript.ShowNotice(LogType.Note, User.Title(Titles.DataBase), User.Message(Messages.SuccessSave), "").Append(JavaScript.ShowPage(BaseUrl + "/?table=" + TableName, ""));
        }
        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so "a]b"
        /// becomes [a]]b] and stays one identifier; null becomes [].
        /// </summary>
        private static string QuoteName(string Name)
        {
            return "[" + (Name ?? "").Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Doubles single quotes for use inside an N'...' literal, so O'Hara becomes O''Hara, and
        /// null becomes empty text; it adds no surrounding quotes.
        /// </summary>
        private static string QuoteLiteral(string Value)
        {
            return (Value ?? "").Replace("'", "''");
        }
        /// <summary>
        /// Gives [schema].[table] when a schema is known and only [table] when SchemaName is null
        /// or empty, e.g. an empty schema with Orders gives [Orders].
        /// </summary>
        private static string QuoteTable(string SchemaName, string TableName)
        {
            return (string.IsNullOrEmpty(SchemaName) ? "" : QuoteName(SchemaName) + ".") + QuoteName(TableName);
        }
    }
}
