// プログラム全体で使うユーティリティー
public static class ModelControl
{
    /// <summary>
    /// Returns the non-deleted DataModels rows of one program. ProgramId is an int, so it goes into
    /// the query unquoted.
    /// </summary>
    public static AdvData GetTables(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (var sql = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, sql,
                      "Select * from DataModels where (ProgramId=" + ProgramId.ToString() + ")"
                    + "and(Deleted=0)"
                    );
        }
    }
    /// <summary>
    /// Looks a table up by name and returns its TableTitle. When no row matches or the title is
    /// empty, it returns TableName instead. TableId is set from the row, or stays empty if nothing
    /// matched.
    /// </summary>
    public static string GetTableTitle(AdvUser User, RunOption RunOption, bool IsPlatform, string TableName, out string TableId)
    {
        var Title = "";
        TableId = "";
        using (var sql = new SqlOption())
        using (var work = User.Business(RunOption).Query().ExecSQL(User, RunOption, sql,
           "Select * from Tables where (TableName=" + Code.Quote(TableName, "'") + ")"
          + "and(Deleted=0)"
          ))
        {
            // Only the first matching row is read.
            if (work.Read())
            {
                TableId = work["TableId"].ToString();
                Title = work["TableTitle"].ToString();
            }
            if (!string.IsNullOrEmpty(Title)) return Title;
            else return TableName;
        }
    }
    public static string GetFieldTitle(AdvUser User, RunOption RunOption, bool IsPlatform, int TableId, string FieldName)
    {
        using (var sql = new SqlOption())
        {
            // Reads the field's FieldTitle within the given table. An empty title falls back to
            // FieldName.
            string Result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sql,
           "Select FieldTitle from DataModelItems where (TableId=" + TableId.ToString() + ")"
          + "and(FieldName=" + Code.Quote(FieldName, "'") + ")", "FieldTitle").Result.ToString();
            if (!string.IsNullOrEmpty(Result)) return Result;
            else return FieldName;
        }
    }
}
