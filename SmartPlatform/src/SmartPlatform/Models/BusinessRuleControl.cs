/*
 * Fetches one non-deleted BusinessRules row for a business by rule id, returning it as a
 * BusinessRule or null when none matches.
 */
namespace SmartPlatform.Models
{
    internal static class BusinessRuleControl
    {
        #region public Load
        public static BusinessRule Load(AdvUser User,RunOption RunOption,int BusinessId,int RuleId)
        {
            using (AdvSql Query = new AdvSql("BusinessRules"))
            {
                Query.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                // The RuleId argument is matched against the ObjectRuleId column; only the first
                // row read is used.
                Query.Append("ObjectRuleId", RuleId,FieldType.Integer, "=");
                Query.Append("Deleted", false, FieldType.Boolean);
                using (AdvData AdvData = Application.Query.ExecSQL(User,RunOption,Query.SqlOption,Query.Create()))
                {
                    if (AdvData.Read())
                    {
                        return new BusinessRule(AdvData.RowToDetail());                        
                    }
                    else return null;
                }
            }
        }
        #endregion

    }
}
