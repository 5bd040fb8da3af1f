/*
 * Reads and writes rows of the ProgramConstitutions table on the platform database; each row holds
 * view, insert, edit and delete flags for an ApplicationPermissionId and ObjectId pair. Save
 * decides between update and insert from the id already on the object. Rows are soft-deleted
 * through a Deleted flag, and Get, Load, HasObject and LoadsPaging match only rows with Deleted =
 * 0. Each method opens its own SqlOption in a using block, and the methods share no state.
 */
using System;

public static class ProgramConstitutionHandler
{
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramConstitution constitution)
    {

        using (SqlOption Opt = new SqlOption(SqlSource.Platform))
        {

            using (JsonList JsonUpdate = new JsonObject())
            {
                // A missing code is filled with a new GUID before the field list is built. The
                // GUID is written back onto the passed object, so the caller sees the code that
                // was stored.
                if (string.IsNullOrEmpty(constitution.ConstitutionCode))
                {
                    constitution.ConstitutionCode = Code.GetGuid();
                }
                JsonUpdate.Add("ConstitutionCode", constitution.ConstitutionCode, FieldType.Text);
                JsonUpdate.Add("ApplicationPermissionId", constitution.ApplicationPermissionId, FieldType.Int);
                JsonUpdate.Add("ObjectId", constitution.ObjectId, FieldType.Int);
                JsonUpdate.Add("CanView", constitution.CanView, FieldType.Boolean);
                JsonUpdate.Add("CanInsert", constitution.CanInsert, FieldType.Boolean);
                JsonUpdate.Add("CanEdit", constitution.CanEdit, FieldType.Boolean);
                JsonUpdate.Add("CanDelete", constitution.CanDelete, FieldType.Boolean);
                // Every save writes Deleted as false, so saving a soft-deleted row makes it live
                // again.
                JsonUpdate.Add("Deleted", false, FieldType.Boolean);
                // An id above zero means the row already exists. Only on this branch is the id
                // added to the field list, where it serves as the key column for the update; zero
                // or negative ids go to the insert.
                if (constitution.ProgramConstitutionId > 0)
                {
                    JsonUpdate.Add("ProgramConstitutionId", constitution.ProgramConstitutionId, FieldType.Int);
                    return Application.Query.ProUpdate(User, RunOption, Opt, "ProgramConstitutions", JsonUpdate, "ProgramConstitutionId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, Opt, "ProgramConstitutions", JsonUpdate, "ProgramConstitutionId");
                }
            }
        }
    }

    public static ProgramConstitution Get(AdvUser User, RunOption RunOption, int id)
    {
        using (SqlOption Opt = new SqlOption(SqlSource.Platform))
        {
            // Only the first live row with this id is turned into an object; null is returned when
            // no live row matches.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Opt, "SELECT * FROM dbo.ProgramConstitutions WHERE ProgramConstitutionId = " + id.ToString() + " AND Deleted = 0"))
            {
                if (Data.Read())
                {
                    return new ProgramConstitution(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
    }

    /// <summary>
    /// Load
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, string ProgramConstitutionId)
    {
        // Load Data Here !
        long.TryParse(ProgramConstitutionId, out long ConstitutionId);
        // When the text does not parse, TryParse leaves ConstitutionId at 0 and the query runs
        // with id 0. The AdvData is returned still open, so the caller is responsible for
        // disposing it.
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, Option, "Select * from ProgramConstitutions where (ProgramConstitutionId=" + ConstitutionId.ToString() + ")and(Deleted=0)");
        }
    }
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ProgramConstitutionId)
    {
        using (JsonList Json = new JsonArray())
        {
            // The id is passed as the raw string without parsing. This delete runs through the
            // user's business query object rather than Application.Query.
            Json.Add("ProgramConstitutionId", ProgramConstitutionId);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "ProgramConstitutions", Json, "ProgramConstitutionId");
            }
        }
    }
    public static bool HasObject(AdvUser User, RunOption RunOption, string ProgramConstitutionId)
    {
        Boolean bResult = false;
        // Text that is not a number returns false without querying the database.
        if (!long.TryParse(ProgramConstitutionId, out long ConstitutionId))
        {
            return bResult;
        }
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Counts the live rows with this id; the scalar is read back from the ACount column
            // alias.
            SqlResult result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select Count(1)as ACount from ProgramConstitutions where (ProgramConstitutionId=" + ConstitutionId.ToString() + ")and(Deleted=0)", "ACount");
            // Any result type other than Result, such as a failed query, gives false.
            if (result.ResultType == ResultType.Result)
            {
                if (result.Result.ToString() == "0")
                {
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
            }
            else
            {
                bResult = false;
            }
        }
        return bResult;
    }
    /// <summary>
    /// Load Date By ApplicationPermissionId With Paging - Give me AdvData
    /// </summary>
    public static AdvData LoadsPaging(AdvUser User, RunOption RunOption, string ApplicationPermissionId, int PageIndex)
    {
        // Text that does not parse becomes 0, because TryParse sets its out value to 0 on failure.
        long.TryParse(ApplicationPermissionId, out long PermissionId);
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Application.MaxRowCount sets the page size, and PageIndex picks the page. The list
            // is ordered newest first by descending ProgramConstitutionId.
            using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
            {
                return Application.Query.ExecSQL(User, RunOption, Option, Paging, "Select * from ProgramConstitutions where (ApplicationPermissionId=" + PermissionId.ToString() + ")and(Deleted=0) order by ProgramConstitutionId desc");
            }
        }
    }

}
