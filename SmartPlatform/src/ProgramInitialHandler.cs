/// <summary>
/// Reads, writes and deletes rows of the ProgramInitials table in the platform database, each
/// method opening its own SqlOption and making one call on Application.Query. Reads skip rows
/// flagged Deleted. Delete goes through ProDelete keyed on ProgramInitialId, and Save chooses
/// between update and insert from that id.
/// </summary>
public static class ProgramInitialHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, ProgramInitial Initial)
    {
        SqlResult pResult = new SqlResult();

        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        using (JsonList pList = new JsonArray())
        {
            pList.Add("ProgramInitialId", Initial.ProgramInitialId, FieldType.NChar);

            pResult = Application.Query.ProDelete(User, RunOption, pSqlOption, "ProgramInitials", pList, "ProgramInitialId");
        }

        return pResult;
    }

    /// <summary>
    /// Returns at most one live row. An empty result means the id does not exist or its row is
    /// flagged deleted.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramInitialId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, pSqlOption,

                    "Select top 1 * From ProgramInitials where (ProgramInitialId=" + ProgramInitialId.ToString() + ")and" +
                    "(Deleted=0)"

            );
        }
    }

    /// <summary>
    /// All non-deleted initials that belong to one program.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, pSqlOption,

                    "select * from ProgramInitials where (ProgramId=" + ProgramId.ToString() + ")and" +
                    "(deleted=0)"

            );
        }
    }

    /// <summary>
    /// Every non-deleted initial, ordered by ProgramId so that each program's rows come together.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, pSqlOption,

                    "Select * From ProgramInitials where (Deleted=0) order by ProgramId"
            );

        }
    }

    /// <summary>
    /// A positive ProgramInitialId updates that row, while zero or less inserts a new one. Deleted
    /// is sent as false either way.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramInitial Initial)
    {
        using (JsonList pList = new JsonArray())
        {
            pList.Add("ProgramInitialId", Initial.ProgramInitialId, FieldType.NChar);
            pList.Add("InitialName", Initial.InitialName, FieldType.Char);
            pList.Add("InitialTitle", Initial.InitialTitle, FieldType.Char);
            pList.Add("InitialUrl", Initial.InitialUrl, FieldType.Char);
            pList.Add("InitialAction", Initial.InitialAction, FieldType.Char);
            pList.Add("Deleted", "false", FieldType.Bool);

            using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
            {
                if (Initial.ProgramInitialId > 0)
                {
                    pList.Add("ProgramInitialId", Initial.ProgramInitialId.ToString(), FieldType.NChar);
                    return Application.Query.ProUpdate(User, RunOption, pSqlOption, "ProgramInitials", pList, "ProgramInitialId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, pSqlOption, "ProgramInitials", pList, "ProgramInitialId");
                }
            }
        }
    }
}
