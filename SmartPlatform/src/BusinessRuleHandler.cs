/*
 * Keeps per-business switches that say whether an object rule can be used. Load finds the live
 * BusinessRules row for a business and rule through the AdvSql builder. SaveRule uses that lookup
 * to choose between updating the row found and inserting a new one, so repeated saves for the same
 * pair update that row rather than adding another. The Loads overloads list live rules; the
 * per-business one reads the BusinessRulesInfo source and returns CanNotOpenDatabase when the
 * database is not ready.
 */
using System;

public static class BusinessRuleHandler
{
    public static BusinessRule Load(AdvUser User, RunOption RunOption, int BusinessId, int ObjectRuleId)
    {
        using (AdvSql SqlQuery = new AdvSql(SqlSource.Platform, "BusinessRules"))
        {
            // All three conditions are combined, so only a live row for this exact business and
            // rule matches.
            SqlQuery.Append("BusinessId", BusinessId, FieldType.Integer, "=");
            SqlQuery.Append("ObjectRuleId", ObjectRuleId, FieldType.Integer, "=");
            SqlQuery.Append("Deleted", false, FieldType.Boolean);
            using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlQuery.SqlOption,
                SqlQuery.Create()))
            {
                // Only the first matching row is used; when there is none, control falls through
                // to return null.
                if (AdvData.Read())
                    return new BusinessRule(AdvData.RowToDetail());
            }
        }
        return null;
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption,
            "Select * From BusinessRules where (Deleted=0)");
        }
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int BusinessId)
    {
        if (Application.ReadyQuery(User, RunOption))
        {
            using (AdvSql SqlQuery = new AdvSql(SqlSource.Platform, "BusinessRulesInfo"))
            {
                SqlQuery.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                SqlQuery.Append("Deleted", false, FieldType.Boolean);
                return Application.Query.ExecSQL(User, RunOption, SqlQuery.SqlOption, SqlQuery.Create());
            }
        }
        else
            return new AdvData(ResultType.CanNotOpenDatabase, -1, "Cannot open Database");
    }

    /*
     * Update Can Use of Business Rule
     */
    public static SqlResult SaveRule(AdvUser User, RunOption RunOption, int BusinessId, AdvObjectRule ObjectRule, bool CanUse)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Values = new JsonArray())
            {
                Values.Add("BusinessId", BusinessId, FieldType.Integer);
                Values.Add("RuleCode", ObjectRule.RuleCode, FieldType.VarChar);
                Values.Add("ObjectRuleId", ObjectRule.ObjectRuleId, FieldType.Integer);
                Values.Add("CanUse", CanUse, FieldType.Boolean);
                Values.Add("Deleted", false, FieldType.Boolean);
                // The existing row is looked up on every save, through a separate query from the
                // SqlOption opened above.
                BusinessRule BusinessRule = Load(User, RunOption, BusinessId, ObjectRule.ObjectRuleId);
                // A row found with id 0 is treated as absent, and a new row is inserted.
                if ((BusinessRule != null) && (BusinessRule.BusinessRuleId != 0))
                {
                    Values.Add("BusinessRuleId", BusinessRule.BusinessRuleId.ToString(), FieldType.AutoInc);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "BusinessRules", Values, "BusinessRuleId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "BusinessRules", Values, "BusinessRuleId");
            }
        }
    }
}
