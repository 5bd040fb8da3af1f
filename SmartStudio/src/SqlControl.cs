/*
 * Builds SQL Server table and view scripts from a list of model fields, and can run them on a
 * program's database. CreateTable(Schema, Table, Fields) only assembles the text. The run forms
 * pass that text, or a CREATE VIEW built here, to Run, which executes it on the program's database
 * and maps the outcome to Succeed or Error. Name and TypeName serve both scripts, so tables and
 * views get the same bracket quoting and type mapping.
 */
using System;
using System.Text;

/// <summary>
/// The studio's table scripts: CreateTable(Schema, Table, Fields) writes the CREATE TABLE text of a
/// table's fields (as the table structure page shows it); the (User, RunOption, ProgramId, ...) forms
/// run a CREATE TABLE / CREATE VIEW of the given fields on that program's database.
/// </summary>
public static class SqlControl
{
    /// <summary>
    /// Columns come out one per line, comma-separated, in the order of Fields. Primary fields are
    /// collected along the way and written as one composite constraint at the end. Example: schema
    /// dbo, table Note, fields Id (int, identity, primary, not null) and Title (nvarchar, length 0,
    /// null) give [dbo].[Note] with [Id] int IDENTITY(1, 1) NOT NULL, [Title] nvarchar(max) NULL
    /// and CONSTRAINT [PK_Note] PRIMARY KEY ([Id]). A null Fields gives an empty column list.
    /// </summary>
    public static string CreateTable(string Schema, string TableName, BaseModelItems Fields)
    {
        StringBuilder Result = new StringBuilder();
        Result.AppendLine("CREATE TABLE " + Name(Schema, TableName) + " (");
        string Primary = "";
        int Index = 0;
        if (Fields != null)
        {
            foreach (BaseModelItem Field in Fields)
            {
                // Index counts the columns already written, so the separator goes before every
                // column except the first.
                Result.Append((Index++ > 0 ? ",\r\n" : "") + "  [" + Field.ItemName + "] " + TypeName(Field));
                // Any nonzero ItemIdentity turns identity on, with seed and increment fixed at 1;
                // the value itself is not used.
                if (Field.ItemIdentity != 0)
                    Result.Append(" IDENTITY(1, 1)");
                Result.Append(Field.ItemIsNull ? " NULL" : " NOT NULL");
                if (Field.ItemPrimary)
                    Primary += (Primary.Length > 0 ? ", " : "") + "[" + Field.ItemName + "]";
            }
        }
        // With no primary field the constraint line is left out. The constraint is named PK_ plus
        // the bare table name, without the schema.
        if (Primary.Length > 0)
            Result.Append(",\r\n  CONSTRAINT [PK_" + TableName + "] PRIMARY KEY (" + Primary + ")");
        Result.AppendLine();
        Result.Append(")");
        return Result.ToString();
    }

    public static SqlResult CreateTable(AdvUser User, RunOption RunOption, int ProgramId, string Schema, string TableName, BaseModelItems Fields)
    {
        return Run(User, RunOption, ProgramId, CreateTable(Schema, TableName, Fields));
    }

    /// <summary>
    /// A new view that selects each given field as an empty column; the designer fills its query.
    /// </summary>
    public static SqlResult CreateView(AdvUser User, RunOption RunOption, int ProgramId, string Schema, string ViewName, BaseModelItems Fields)
    {
        // Each field becomes a NULL cast to the field's type, so the view has the right column
        // names and types before it has a real query.
        StringBuilder Columns = new StringBuilder();
        if (Fields != null)
        {
            foreach (BaseModelItem Field in Fields)
                Columns.Append((Columns.Length > 0 ? ", " : "") + "CAST(NULL AS " + TypeName(Field) + ") AS [" + Field.ItemName + "]");
        }
        // With no fields, a single NULL column named Id keeps the SELECT valid, since a view needs
        // at least one column.
        return Run(User, RunOption, ProgramId, "CREATE VIEW " + Name(Schema, ViewName) + " AS SELECT " + (Columns.Length > 0 ? Columns.ToString() : "NULL AS [Id]"));
    }

    private static SqlResult Run(AdvUser User, RunOption RunOption, int ProgramId, string Script)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.DataBase))
        {
            // The program is looked up by ProgramId for this user, and that program's own query
            // object runs the script, so the statement runs against that program's database.
            SqlResult Result = User.Program(RunOption, ProgramId).Query(User, RunOption).RunSQL(User, RunOption, SqlOption, Script);
            // RunSQL answers OK or ErrorMissing; the studio's insert forms read Succeed and Error.
            Result.ResultType = Result.ResultType == ResultType.OK ? ResultType.Succeed : ResultType.Error;
            return Result;
        }
    }

    private static string Name(string Schema, string Name)
    {
        // Closing brackets inside names are doubled so they cannot end the quoted identifier, and
        // an empty schema drops the prefix. Example: schema null, name a]b gives [a]]b].
        return (string.IsNullOrEmpty(Schema) ? "" : "[" + Schema.Replace("]", "]]") + "].") + "[" + Name.Replace("]", "]]") + "]";
    }

    private static string TypeName(BaseModelItem Field)
    {
        // String and NVarChar both map to nvarchar. Types not listed fall back to the field's own
        // ItemType text, or else to the enum name in lower case.
        switch (Field.FieldType)
        {
            case FieldType.String:
            case FieldType.NVarChar:
                return "nvarchar(" + Length(Field) + ")";
            case FieldType.VarChar: return "varchar(" + Length(Field) + ")";
            case FieldType.Char: return "char(" + Length(Field) + ")";
            case FieldType.NChar: return "nchar(" + Length(Field) + ")";
            case FieldType.Binary: return "binary(" + Length(Field) + ")";
            case FieldType.VarBinary: return "varbinary(" + Length(Field) + ")";
            // ItemLength serves as the precision here and defaults to 18 when it is not positive;
            // ItemScale is written as it is. Example: length 0, scale 2 gives decimal(18,2).
            case FieldType.Decimal: return "decimal(" + (Field.ItemLength > 0 ? Field.ItemLength : 18) + "," + Field.ItemScale + ")";
            case FieldType.Integer: return "int";
            case FieldType.Boolean: return "bit";
            default:
                return !string.IsNullOrEmpty(Field.ItemType) ? Field.ItemType : Field.FieldType.ToString().ToLower();
        }
    }

    private static string Length(BaseModelItem Field)
    {
        // A length of zero or less is written as max, so length 0 gives nvarchar(max).
        return Field.ItemLength > 0 ? Field.ItemLength.ToString() : "max";
    }
}
