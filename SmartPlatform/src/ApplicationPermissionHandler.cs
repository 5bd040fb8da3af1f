/*
 * Manages ApplicationPermissions rows on the platform database and reads per-object permission
 * flags from ProgramConstitutions. Delete goes through User.Business(RunOption).Query(), while the
 * other methods use Application.Query. GetOrder computes the next PermissionOrder from the live
 * rows. LoadItem turns one ProgramConstitutions row into an AdvDataRow of "1", "0" or "" strings.
 * Save checks the name, rejects an exact duplicate among live rows, then inserts when the id is
 * not positive and updates otherwise.
 */
using System;
using System.Data;

public static class ApplicationPermissionHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {
                // The Json carries only the key value that ProDelete uses to find the row.
                Json.Add("ApplicationPermissionId", ApplicationPermissionId);

                return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "ApplicationPermissions", Json, "ApplicationPermissionId");
            }
        }
    }


    /// <summary>
    /// ApplicationPermission Order is maximum value of order to add one 
    /// </summary>
    public static int GetOrder(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // max over live rows only; with no live rows the scalar holds no value rather than a
            // number.
            SqlResult ResultSQL = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select max(PermissionOrder) as PermissionOrder from ApplicationPermissions where (Deleted=0)", "PermissionOrder");
            // A failed query skips this block and ends in -1, so -1 means error and 0 means no
            // order yet.
            if (ResultSQL.ResultType == ResultType.Successful)
            {
                int n;
                // Example: a max of 4 returns 5; an empty or non-integer result falls through to
                // 0.
                if (!string.IsNullOrEmpty(ResultSQL.Result.ToString()) && int.TryParse(ResultSQL.Result.ToString(), out n))
                    return n + 1;
                return 0;
            }
        }
        return -1;
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, int ApplicationPermissionId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The Deleted=0 condition means a soft-deleted permission gives an empty AdvData; the
            // caller owns the returned reader.
            string Query = "Select * from ApplicationPermissions" +
                         " where (ApplicationPermissionId=" + ApplicationPermissionId.ToString() + ")" +
                         "and(Deleted=0)";

            return Application.Query.ExecSQL(User, RunOption, SqlOption, Query);
        }
    }



    public static AdvDataRow LoadItem(AdvUser User, RunOption RunOption, int ObjectId, int ApplicationPermissionId)
    {
        // Each value starts empty and stays empty when no row matches or the column is neither
        // true nor literally "false".
        string ProgramConstitutionId = "";
        string CanView = "";
        string CanInsert = "";
        string CanEdit = "";
        string CanDelete = "";

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The row is chosen by both ObjectId and ApplicationPermissionId; top 1 takes the
            // first live match.
            string Query = "Select top 1 * from ProgramConstitutions" +
                       " where (ObjectId=" + ObjectId.ToString() + ")and(ApplicationPermissionId=" + ApplicationPermissionId.ToString() + ")" +
                       "and(Deleted=0)";

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, Query))
            {
                if (Data.Read())
                {
                    // The id is copied only when the column has a value, otherwise the empty
                    // default stays.
                    if (!Data.IsNullOrEmpty("ProgramConstitutionId"))
                        ProgramConstitutionId = Data["ProgramConstitutionId"].ToString();

                    // Three outcomes: CheckBoolean true gives "1", the text "false" in any case
                    // gives "0", and anything else, such as an empty column, leaves "".
                    if (Code.CheckBoolean(Data["CanView"].ToString()))
                        CanView = "1";
                    else if (Data["CanView"].ToString().ToLower() == "false")
                        CanView = "0";

                    // Same three-way mapping as CanView, applied to CanInsert.
                    if (Code.CheckBoolean(Data["CanInsert"].ToString()))
                        CanInsert = "1";
                    else if (Data["CanInsert"].ToString().ToLower() == "false")
                        CanInsert = "0";

                    // Same three-way mapping, applied to CanEdit.
                    if (Code.CheckBoolean(Data["CanEdit"].ToString()))
                        CanEdit = "1";
                    else if (Data["CanEdit"].ToString().ToLower() == "false")
                        CanEdit = "0";

                    // Same three-way mapping, applied to CanDelete.
                    if (Code.CheckBoolean(Data["CanDelete"].ToString()))
                        CanDelete = "1";
                    else if (Data["CanDelete"].ToString().ToLower() == "false")
                        CanDelete = "0";
                }
            }
        }


        // The row is built even when no ProgramConstitutions row was found, so callers always get
        // all keys, possibly with empty values.
        AdvDataRow Row = new AdvDataRow();
        Row.Add("ProgramConstitutionId", ProgramConstitutionId);

        Row.Add("CanView", CanView);
        // Each flag is stored twice, under a Can key and a Check key, both holding the same
        // string.
        Row.Add("CheckView", CanView);

        Row.Add("CanInsert", CanInsert);
        Row.Add("CheckInsert", CanInsert);

        Row.Add("CanEdit", CanEdit);
        Row.Add("CheckEdit", CanEdit);

        Row.Add("CanDelete", CanDelete);
        Row.Add("CheckDelete", CanDelete);

        return Row;
    }



    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationPermissions"))
        {
            Sql.Append("Deleted", false, FieldType.Bool);

            return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
        }
    }



    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationPermission Base)
    {
        // Name checks run first and return CheckInput with id -1 before any query.
        if (string.IsNullOrEmpty(Base.PermissionName))
            return new SqlResult(ResultType.CheckInput, -1, User.Message(Messages.ErrorNameIsEmpty));
        else if (!Code.CheckName(Base.PermissionName))
            return new SqlResult(ResultType.CheckInput, -1, User.Message(Messages.ErrorNameIsNotValid));


        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The name match is exact, not lower-cased, and excludes this permission's own id; a
            // new permission with id 0 or -1 excludes no real row.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ApplicationPermissions" +
                                                          " where (Deleted=0)" +
                                                          "and(PermissionName=" + Code.Quote(Base.PermissionName, "'") + ")" +
                                                          "and(ApplicationPermissionId <> " + Base.ApplicationPermissionId.ToString() + ")"))
            {
                // Any matching live row blocks the save with CheckSaveData.
                if (!Data.Empty())
                    return new SqlResult(ResultType.CheckSaveData, -1, User.Message(Messages.ErrorExistData));
            }
        }


        using (JsonList Json = new JsonArray())
        {
            string PermissionCode = Base.PermissionCode;
            // A generated code is kept in a local variable only and is not written back to Base.
            if (string.IsNullOrEmpty(Base.PermissionCode))
                PermissionCode = Code.GetGuid(0, "");

            Json.Add("PermissionCode", PermissionCode, FieldType.NVarChar);
            Json.Add("PermissionActive", Base.PermissionActive, FieldType.Bool);
            Json.Add("PermissionName", Base.PermissionName, FieldType.NVarChar);
            Json.Add("PermissionTitle", Base.PermissionTitle, FieldType.NVarChar);
            Json.Add("PermissionNote", Base.PermissionNote, FieldType.NVarChar);
            // PermissionOrder is saved from Base.Order as given; GetOrder can supply the next free
            // value.
            Json.Add("PermissionOrder", Base.Order, FieldType.Numeric);
            Json.Add("Deleted", false, FieldType.Bool);


            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // An id of zero or below means insert; a positive id is added as the key and the
                // row is updated.
                if (Base.ApplicationPermissionId <= 0)
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationPermissions", Json, "ApplicationPermissionId");
                else
                {
                    Json.Add("ApplicationPermissionId", Base.ApplicationPermissionId, FieldType.BigInt);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationPermissions", Json, "ApplicationPermissionId");
                }
            }
        }

    }

    internal static ApplicationPermission GetByCode(AdvUser User, RunOption RunOption, string PermissionCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationPermissions"))
        {
            // Output is set to the id column before the query is built.
            Sql.Output = "ApplicationPermissionId";
            Sql.Append("PermissionCode", PermissionCode, FieldType.NVarChar, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new ApplicationPermission(User, RunOption, Data.RowToDetail());
                else
                    return null;
            }
        }
    }
}
