/*
 * Stores, finds and deletes the rules attached to an object in the ObjectRules table, where each
 * rule belongs to an ObjectId and carries a RuleCode GUID and a RuleName. SaveObjectRules drives
 * SaveObjectRule over a whole collection. When replacing, it uses GetByName to map each incoming
 * RuleCode to an existing row, so the save becomes an update instead of an insert. SaveObjectRule
 * validates the name, checks the code and the name for clashes, writes history for existing rules
 * and then inserts or updates. The lookups skip rows marked Deleted; the bulk delete by ObjectId
 * adds no such filter.
 */
using System;
using System.Text;

namespace ultra_library
{
    public static class ObjectRuleControl
    {
        /// <summary>
        /// دریافت
        /// </summary>
        public static int GetByName(AdvUser User, RunOption RunOption, int ObjectId, string RuleCode,
            out ActionMessage Message)
        {
            // If there is no business for this run option, or the code is empty, no query is made
            // and the caller gets 0 with an ErrorFindBusiness message.
            if (User.Business(RunOption) != null && !string.IsNullOrEmpty(RuleCode))
            {
                using (AdvSql sql = new AdvSql("ObjectRules"))
                {
                    // Builds a scalar query for the ObjectRuleId with this object, this code and
                    // Deleted false, so a rule marked deleted is never returned.
                    sql.Output = "ObjectRuleId";
                    sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                    sql.Append("RuleCode", RuleCode);

                    sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult SqlResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sql.SqlOption,
                        sql.Create(), "ObjectRuleId");
                    if (SqlResult.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success);
                        int Id;
                        // Success does not by itself mean a row was found: any result text that
                        // does not parse as an int gives 0, which callers treat as no existing
                        // rule.
                        return int.TryParse(SqlResult.ToString(), out Id) ? Id : 0;
                    }

                    // On query failure the error details are passed through in Message and 0 is
                    // returned.
                    Message = new ActionMessage(SqlResult.ResultType, SqlResult.Message, SqlResult.ResultMessage);
                    return 0;
                }
            }

            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness);
            return 0;
        }

        internal static void SaveObjectRules(AdvUser User, RunOption RunOption, AdvObjectRules ObjectRules, int ObjectId,
            bool Replace)
        {
            foreach (AdvObjectRule ObjectRule in ObjectRules)
            {
                // With Replace, the existing row id for this object and RuleCode is looked up so
                // that SaveObjectRule updates that row. For example, a match on row 12 sends an
                // update of row 12, while no match gives 0 and an insert. The lookup message is
                // discarded.
                if (Replace)
                {
                    //گرفتن شماره باز داشت
                    ActionMessage Message;
                    ObjectRule.ObjectRuleId = GetByName(User, RunOption, ObjectId, ObjectRule.RuleCode, out Message);
                }
                else
                {
                    // Without Replace, the id is cleared and a fresh GUID code is assigned, so
                    // each rule is inserted as a new row even if it came from another object.
                    ObjectRule.ObjectRuleId = 0;
                    ObjectRule.RuleCode = Code.GetGuid(0, "");
                }

                ObjectRule.ObjectId = ObjectId;

                // The returned SqlResult is ignored, so a rule that fails validation is skipped
                // and the loop goes on with the next one.
                SaveObjectRule(User, RunOption, ObjectRule);
            }
        }

        /// <summary>
        /// ذخیره
        /// </summary>
        public static SqlResult SaveObjectRule(AdvUser User, RunOption RunOption, AdvObjectRule ObjectRule)
        {
            var SqlResult = new SqlResult();
            // The trimmed name is what the duplicate-name query below compares, after lowercasing.
            string RuleName = ObjectRule.RuleName.Trim();
            if (string.IsNullOrEmpty(ObjectRule.RuleName))
            {
                SqlResult.ResultType = ResultType.NotValid;
                SqlResult.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return SqlResult;
            }

            if (!Code.CheckName(ObjectRule.RuleName))
            {
                SqlResult.ResultType = ResultType.Error;
                SqlResult.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
                return SqlResult;
            }

            //همنام بودن
            var QueryStr = new StringBuilder("and(lower(RuleName)=" + Code.Quote(RuleName.ToLower()) + ")");
            // When updating, the rule's own row is excluded, so saving a rule under its current
            // name is not reported as a clash with itself. Names compare lowercased, so saving
            // "Limit" where the same object already has "limit" returns Exist.
            if (ObjectRule.ObjectRuleId > 0)
                QueryStr.Append("and(ObjectRuleId<>" + ObjectRule.ObjectRuleId + ")");

            using (var sqlOption = new SqlOption())
            {
                //گرفتن کد در مورد وجود نداشتن
                using (var GuidCode = new GuidCode("ObjectRules", ObjectRule.RuleCode))
                {
                    ActionMessage Message;
                    // GuidCode checks RuleCode against the other ObjectRules rows; on failure its
                    // result type and message are returned before anything is written.
                    if (!GuidCode.CheckExist(User, RunOption, "ObjectRules", ObjectRule.ObjectRuleId, "RuleCode", out Message))
                    {
                        SqlResult.ResultType = Message.ResultType;
                        SqlResult.ResultMessage = User.Message(Message.Message);
                        return SqlResult;
                    }
                }

                // Only non-deleted rules of the same ObjectId count as clashes; a non-empty scalar
                // means another row already holds the name.
                var ExistName = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption,
                    "Select ObjectRuleId from ObjectRules where (Deleted=0)and(ObjectId=" +
                    ObjectRule.ObjectId + ")" + QueryStr, "ObjectRuleId").Result.ToString();
                if (!string.IsNullOrEmpty(ExistName))
                {
                    SqlResult.ResultType = ResultType.Exist;
                    SqlResult.ResultMessage = User.Message(Messages.ErrorExistData);
                    return SqlResult;
                }

                // An existing rule gets a history entry holding the rule's JSON before its row is
                // written; a new rule has no id yet and gets none.
                if (ObjectRule.ObjectRuleId > 0)
                    AdvObjectControl.SaveObjectHistory(User, RunOption, ObjectRule.ObjectId, ObjectHistoryType.Rule,
                        ObjectRule.ObjectRuleId, ObjectRule.RuleName, ObjectRule.ToJson());
            }

            //مقدار دهی جزئیات پایه
            using (var BaseDetail = new DetailList())
            {
                // The code is filled only after all checks pass, so a new rule without a code gets
                // its GUID just before the insert.
                if (string.IsNullOrEmpty(ObjectRule.RuleCode))
                    ObjectRule.RuleCode = Code.GetGuid(0, "");

                BaseDetail.Add("ObjectId", ObjectRule.ObjectId);
                BaseDetail.Add("RuleCode", ObjectRule.RuleCode);
                // Name, title and value are stored trimmed and the note as given; Deleted is
                // written as false on both insert and update.
                BaseDetail.Add("RuleName", ObjectRule.RuleName.Trim());
                BaseDetail.Add("RuleTitle", ObjectRule.RuleTitle.Trim());
                BaseDetail.Add("RuleType", (int) ObjectRule.RuleType, FieldType.Integer);
                BaseDetail.Add("RuleValue", ObjectRule.RuleValue.Trim());
                BaseDetail.Add("RuleNote", ObjectRule.RuleNote);
                BaseDetail.Add("RuleDefault", ObjectRule.RuleDefault, FieldType.Boolean);
                BaseDetail.Add("Deleted", "false", FieldType.Boolean);
                using (var SqlOption = new SqlOption())
                {
                    if (ObjectRule.ObjectRuleId > 0)
                    {
                        // The id is added only for updates and is named as the key column, telling
                        // ProUpdate which row to change.
                        BaseDetail.Add("ObjectRuleId", ObjectRule.ObjectRuleId, FieldType.AutoInc);
                        SqlResult = User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption,
                            "ObjectRules", BaseDetail,
                            "ObjectRuleId");
                    }
                    else
                    {
                        SqlResult = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption,
                            "ObjectRules", BaseDetail,
                            "ObjectRuleId");
                        // After a successful insert the new identity is written back into the
                        // object, so saving the same instance again becomes an update.
                        if (SqlResult.ResultType == ResultType.Success) ObjectRule.ObjectRuleId = (int) SqlResult.ResultId;
                    }
                }
            }

            return SqlResult;
        }


        /// <summary>
        /// حذف
        /// </summary>
        public static SqlResult DeleteObjectRule(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            var SqlResult = new SqlResult();
            using (var sqlDetail = new DetailList())
            {
                // If ObjectRuleId is empty, nothing is deleted and a default SqlResult is
                // returned.
                if (!string.IsNullOrEmpty(BaseDetail["ObjectRuleId"].ToString()))
                {
                    sqlDetail.Add("ObjectRuleId", BaseDetail["ObjectRuleId"].ToString(), FieldType.AutoInc);
                    //مقدار دهی جزئیات پایه
                    using (var sqlOption = new SqlOption())
                    {
                        SqlResult = User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectRules",
                            sqlDetail,
                            "ObjectRuleId");
                    }
                }
            }

            return SqlResult;
        }

        /// <summary>
        /// دریافت اقلام
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectId)
        {
            //بارگیری اطلاعات
            using (var sqlOption = new SqlOption())
            {
                // Returns rules of this object, global rules (ObjectId -1) and program-wide rules
                // (ObjectId 0 of the user's program); the Deleted filter applies to every OR
                // branch.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption,
                    "select ObjectRuleId,RuleTitle from ObjectRules where ((ObjectId=-1)or(ObjectId=" + ObjectId +
                    ")or((ObjectId=0)and(ProgramId=" + User.Program(RunOption).ProgramId + ")))and(Deleted=0)");
            }
        }

        public static SqlResult DeleteObjectRules(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (var Sql = new AdvSql("ObjectRules"))
            {
                // Matches every rule of the object by ObjectId alone; unlike the lookups, no
                // Deleted condition is added, so rows already marked deleted are included.
                Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                return User.Business(RunOption).Query().RunSQL(User, RunOption, Sql.SqlOption, Sql.CreateDelete());
            }
        }

        /// <summary>
        /// Reads the RuleCode of a non-deleted rule by id through Application.Query rather than the
        /// user's business, and returns an empty string when the query fails.
        /// </summary>
        internal static string GetCode(AdvUser User, RunOption RunOption, int RuleId)
        {
            using (var Sql = new AdvSql("ObjectRules"))
            {
                Sql.Output = "RuleCode";
                Sql.Append("ObjectRuleId", RuleId, FieldType.Integer, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                var SqlResult = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(),
                    "RuleCode");
                if (SqlResult.ResultType == ResultType.Success)
                    return SqlResult.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// The reverse of GetCode: finds the id of the non-deleted rule with this code across all
        /// objects, and returns 0 when the query fails.
        /// </summary>
        internal static int GetByCode(AdvUser User, RunOption RunOption, string RuleCode)
        {
            using (var Sql = new AdvSql("ObjectRules"))
            {
                Sql.Output = "ObjectRuleId";
                Sql.Append("RuleCode", RuleCode);
                Sql.Append("Deleted", false, FieldType.Boolean);
                var SqlResult = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(),
                    "ObjectRuleId");
                if (SqlResult.ResultType == ResultType.Success)
                    return (int) SqlResult.ResultId;
            }

            return 0;
        }
    }
}
