/*
 * Maintains the BusinessRestricts table of IP address entries. Delete sets the Deleted flag rather
 * than removing rows. Load and LoadById read a single row by its RestrictId column, and the two
 * Loads overloads return the live rows of one business or of all businesses. Save requires an IP
 * address, refuses one already held by another live row, then updates or inserts. SaveToJson only
 * wraps an object as Json.
 */
using System;
using System.Text;

public static class BusinessRestrictHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, string RestrictId)
    {
        // Text that does not parse becomes 0, which then targets id 0.
        long.TryParse(RestrictId, out long RestrictRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // This is a soft delete: the row stays, and the Loads overloads hide it through their
            // Deleted = 0 condition.
            return Application.Query.RunSQL(User, RunOption, SqlOption,
                "Update BusinessRestricts Set Deleted = 1 " +
                " where BusinessRestrictId=" + RestrictRowId.ToString());
        }
    }

    public static AdvData Load(AdvUser User, RunOption RunOption, string RestrictId)
    {
        long.TryParse(RestrictId, out long RestrictRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // No Deleted filter is applied, so a soft-deleted entry is still returned.
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessRestricts where RestrictId=" + RestrictRowId.ToString());
        }
    }

    public static BusinessRestrict LoadById(AdvUser User, RunOption RunOption, string RestrictId)
    {
        long.TryParse(RestrictId, out long RestrictRowId);
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption,
                "Select top 1 * from BusinessRestricts where RestrictId=" + RestrictRowId.ToString()))
            {
                // Only the first row is used; its detail is built from the row Read has just moved
                // to.
                if (Data.Read())
                    return new BusinessRestrict(Data.ToDetailByRead());
                else
                    return null;
            }
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, BusinessRestrict businessRestrict, out ActionMessage message)
    {
        //create from current row
        Json Json = businessRestrict.ToJson();
        Json.Type = DataType.ObjectData;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }

    /// <summary>
    /// Returns the rows of the business that are not soft-deleted.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, Business SelectBusiness)
    {
        // The query is skipped when ReadyQuery fails, and a CanNotOpenDatabase result is returned
        // instead of rows.
        if (Application.ReadyQuery(User, RunOption))
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, SqlOption,
                        "Select * from BusinessRestricts where (Deleted = 0) and BusinessId=" + SelectBusiness.BusinessId.ToString());
            }
        }
        else
            return new AdvData(ResultType.CanNotOpenDatabase, -1, "Cannot open Database");
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
            "Select * from BusinessRestricts where (Deleted = 0)");
        }
    }

    public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (JsonList Values = new JsonArray())
        {
            // The address is required. Its trimmed, lowercased form is what the duplicate check
            // compares.
            if (string.IsNullOrEmpty(BaseDetail["RestrictIPAddress"].ToString().Trim()))
                return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorEmptyData));
            // Check Duplicated
            StringBuilder Condition = new StringBuilder("and(RestrictIPAddress=" + Code.Quote(BaseDetail["RestrictIPAddress"].ToString().Trim().ToLower(), "'") + ")");

            // When RestrictId holds a real id (not empty and not -1), that row is excluded so an
            // edit can keep its own address. For example, RestrictId "7" adds and(RestrictId<>7).
            if ((!BaseDetail.IsNullOrEmpty("RestrictId")) && (BaseDetail["RestrictId"].ToString() != "-1"))
            {
                long.TryParse(BaseDetail["RestrictId"].ToString(), out long CurrentRestrictId);
                Condition.Append("and(RestrictId<>" + CurrentRestrictId.ToString() + ")");
            }

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // Condition has no BusinessId term, so the duplicate check spans every live row of
                // the table.
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption,
                    "Select top 1 * from BusinessRestricts where (Deleted=0)" + Condition))
                    if (!AdvData.Empty())
                        return new SqlResult(ResultType.Fail, User.Message(Messages.ErrorExistProgram));
            }
            // The stored address keeps the value as given; only the duplicate check used the
            // trimmed, lowercased form.
            Values.Add("RestrictIPAddress", BaseDetail["RestrictIPAddress"].ToString());
            Values.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // An existing row is recognised by a non-empty BusinessRestrictId entry in
                // BaseDetail, which is added as the AutoInc value. Otherwise a new row is
                // inserted.
                if (!BaseDetail.IsNullOrEmpty("BusinessRestrictId"))
                {
                    Values.Add("BusinessRestrictId", BaseDetail["BusinessRestrictId"].ToString(), FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessRestricts", Values, "RestrictId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessRestricts", Values, "RestrictId");
            }
        }
    }
}
