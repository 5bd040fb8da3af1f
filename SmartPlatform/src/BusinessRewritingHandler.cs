/*
 * Stores URL rewriting entries in the BusinessRewritings table. Reads use either the AdvSql
 * builder or hand-built SQL. The Loads overloads filter out Deleted rows, while LoadById, Load and
 * Open fetch a row by id whatever its flag. Save requires a URL, rejects one already used by
 * another live row, fills in a GUID code when missing, and then updates or inserts depending on
 * whether the id is positive. Delete only sets the Deleted flag, so entries stay readable by id.
 */
using System;
using System.Text;

public static class BusinessRewritingHandler
{
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (AdvSql SqlQuery = new AdvSql(SqlSource.Platform, "BusinessRewritings"))
        {
            // Only the Deleted=false condition is added, so every live entry of every business is
            // returned.
            SqlQuery.Append("Deleted", false, FieldType.Boolean);
            return Application.Query.ExecSQL(User, RunOption, SqlQuery.SqlOption, SqlQuery.Create());
        }
    }

    public static BusinessRewriting LoadById(AdvUser User, RunOption RunOption, string BusinessRewritingId)
    {
        // Text that does not parse becomes 0, and the query then looks for id 0.
        long.TryParse(BusinessRewritingId, out long RewritingRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessRewritings where BusinessRewritingId=" + RewritingRowId.ToString());
            // Null comes back when no row matches. A soft-deleted row still yields an object
            // because the query has no Deleted filter.
            if (Data.Read())
                return new BusinessRewriting(Data.ToDetailByRead());
            else
                return null;
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        // The query is skipped when ReadyQuery fails, and a CanNotOpenDatabase result is returned
        // instead of rows.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, SqlOption,
                        "Select * from BusinessRewritings where (Deleted = 0)and(BusinessId=" + BusinessId.ToString() + ")");
            }
        }
        else
            return new AdvData(ResultType.CanNotOpenDatabase, -1, "Cannot open Database");
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessRewriting businessRewriting, out ActionMessage message)
    {
        //create from current row
        Json Json = businessRewriting.ToJson();
        // Nothing is read from the database: the Json is tagged as object data and the message is
        // always Success.
        Json.Type = DataType.ObjectData;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }

    /*
     * สำหรับนำไป Edit
     */
    public static AdvData Load(AdvUser User, RunOption RunOption, int BusinessRewritingId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessRewritings where BusinessRewritingId=" + BusinessRewritingId.ToString());
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, BusinessRewriting Rewriting)
    {
        using (JsonList Values = new JsonArray())
        {
            // A URL made only of whitespace counts as empty.
            if (string.IsNullOrEmpty(Rewriting.RewritingUrl.Trim()))
                return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorEmptyData));
            // Check Duplicated
            StringBuilder Condition = new StringBuilder("and(RewritingUrl=" + Code.Quote(Rewriting.RewritingUrl.Trim().ToLower(), "'") + ")");

            // For an existing entry its own id is excluded, so saving it again with the same URL
            // passes. For a new entry with id 0, all live rows of all businesses are compared.
            if (Rewriting.BusinessRewritingId > 0)
                Condition.Append("and(BusinessRewritingId<>" + Rewriting.BusinessRewritingId.ToString() + ")");
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // The trimmed, lowercased URL is compared with the column value as stored.
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select top 1 * from BusinessRewritings where (Deleted=0)" + Condition))
                    if (!AdvData.Empty())
                        return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorExistProgram));
            }

            // A generated code is written back to Rewriting, so the caller holds it after the
            // save.
            if (string.IsNullOrEmpty(Rewriting.RewritingCode))
                Rewriting.RewritingCode = Code.GetGuid(GuidType.NoMinus, "");
            Values.Add("BusinessId", Rewriting.BusinessId, FieldType.Integer);
            Values.Add("RewritingCode", Rewriting.RewritingCode, FieldType.VarChar);
            Values.Add("RewritingType", (int)Rewriting.RewritingType, FieldType.Integer);
            Values.Add("RewritingName", Rewriting.RewritingName, FieldType.VarChar);
            // The URL is stored as given, neither trimmed nor lowercased.
            Values.Add("RewritingUrl", Rewriting.RewritingUrl, FieldType.VarChar);
            Values.Add("RewritingValue", Rewriting.RewritingValue, FieldType.VarChar);
            Values.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // A positive id updates that row through its AutoInc key; zero or a negative id
                // inserts a new one.
                if (Rewriting.BusinessRewritingId > 0)
                {
                    Values.Add("BusinessRewritingId", Rewriting.BusinessRewritingId, FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessRewritings", Values, "BusinessRewritingId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessRewritings", Values, "BusinessRewritingId");
            }
        }
    }

    /*
    * สำหรับใช้งานจริง (Public)
    */

    public static SqlResult Delete(AdvUser User, RunOption RunOption, int BusinessRewritingId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // After this, Loads and Save's duplicate check skip the row, but LoadById, Load and
            // Open still find it.
            return Application.Query.RunSQL(User, RunOption, SqlOption,
                "Update BusinessRewritings Set Deleted = 1 " +
                " where BusinessRewritingId=" + BusinessRewritingId.ToString());
        }
    }

    public static BusinessRewriting Open(AdvUser User, RunOption RunOption, int BusinessRewritingId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessRewritings where BusinessRewritingId=" + BusinessRewritingId.ToString()))
            {
                // Unlike LoadById, which uses ToDetailByRead, this builds the detail with
                // RowToDetail.
                if (Data.Read())
                    return new BusinessRewriting(Data.RowToDetail());
                else
                    return null;
            }
        }
    }
}
