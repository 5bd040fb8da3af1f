/*
 * Manages validation rules kept in the ObjectRules table. A rule belongs to one object (its
 * ObjectId), or to a program when ObjectId is 0 and ProgramId is set; rows with ObjectId -1 are
 * listed for every object by one Loads overload. Saving checks the name, checks that the code and
 * the name are unique within the object, writes a history entry before an existing rule is
 * overwritten, and then updates or inserts. Imports go through Saves, which binds rules to the
 * target object and chooses update-by-code or insert-with-new-code for each rule. DeleteExtraRules
 * prunes stored rules whose codes are absent from an incoming set. The other members read rules by
 * id, object, program or a caller-supplied filter, and remove them by id, code or object.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class ObjectRuleHandler
{
    /// <summary>
    /// Returns the live rule id for this code within the object, or 0 when none matches or the
    /// lookup fails. Message is ErrorFindBusiness when the user has no business for this run or the
    /// code is empty, the query's error when the query fails, and Success otherwise, even when 0 is
    /// returned.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string RuleCode, out ActionMessage Message)
    {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(RuleCode))
        {
            using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectRules"))
            {
                sql.Output = "ObjectRuleId";
                sql.Append("ObjectId", ObjectId, FieldType.Number, "=");
                sql.Append("RuleCode", RuleCode, FieldType.Key, "=");
                sql.Append("Deleted", false);
                SqlResult r = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectRuleId");
                if (r.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    if (int.TryParse(r.ToString(), out int RuleId))
                    {
                        return RuleId;
                    }
                    return 0;
                }
                else
                {
                    Message = new ActionMessage(r);
                    return 0;
                }
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.ErrorIsNotValid, Messages.ErrorFindBusiness, "", null);
            return 0;
        }
    }
    /// <summary>
    /// Rules are changed in place. With Replace set, a rule whose code matches a live rule of the
    /// object updates that rule, and any other rule is inserted; without Replace, every rule gets
    /// id 0 and a new code. The result of each save is discarded, so a rule that fails validation
    /// is skipped and the remaining rules still save.
    /// </summary>
    internal static void Saves(AdvUser User, RunOption RunOption, AdvObjectRules Rules, int ObjectId, ImportOption Option)
    {
        ResetObject(Rules, ObjectId);
        foreach (var item in Rules)
        {
            if (Option.Replace != 0)
            {
                item.ObjectRuleId = GetByCode(User, RunOption, ObjectId, item.RuleCode, out _);
            }
            else
            {
                item.ObjectRuleId = 0;
                item.RuleCode = Code.GetGuid(0, "");
            }
            item.ObjectId = ObjectId;
            SaveObjectRule(User, RunOption, item);
        }
    }
    /// <summary>
    /// Checks run in order (empty name, name format, code uniqueness, then a case-insensitive name
    /// clash with another live rule of the same object), and the first failure returns without
    /// writing. After a successful insert, the new id is written back into ObjectRule.ObjectRuleId.
    /// </summary>
    public static SqlResult SaveObjectRule(AdvUser User, RunOption RunOption, AdvObjectRule ObjectRule)
    {
        SqlResult r = new SqlResult();
        // The trimmed and lowered name is what the duplicate check compares, so a new rule named "
        // Total" clashes with a stored rule named "total": trimming gives "Total", lowering gives
        // "total".
        string name = ObjectRule.RuleName.Trim();
        if (string.IsNullOrEmpty(ObjectRule.RuleName))
        {
            r.ResultType = ResultType.ErrorName;
            r.Note = User.Message(Messages.ErrorNameIsEmpty);
            return r;
        }
        if (!Code.CheckName(ObjectRule.RuleName))
        {
            r.ResultType = ResultType.ErrorIsNotValid;
            r.Note = User.Message(Messages.ErrorNameIsNotValid);
            return r;
        }
        using (GuidCode code = new GuidCode("ObjectRules", ObjectRule.RuleCode))
        {
            if (!code.CheckExist(User, RunOption, "ObjectRuleId", ObjectRule.ObjectRuleId, "RuleCode", out ActionMessage m))
            {
                r.ResultType = m.ResultType;
                r.Note = User.Message(m.Message);
                return r;
            }
        }
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            // These conditions are appended after the object filter; for an update, the rule's own
            // id is excluded so it may keep its own name.
            StringBuilder sb = new StringBuilder("and(lower(RuleName)=" + Code.Quote(name.ToLower(), "'") + ")");
            if (ObjectRule.ObjectRuleId > 0)
            {
                sb.Append("and(ObjectRuleId<>" + ObjectRule.ObjectRuleId.ToString() + ")");
            }
            // The scalar result is read as text, and any non-empty value means another live rule
            // of this object already uses the name.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, so, "Select ObjectRuleId from ObjectRules where (Deleted=0)and(ObjectId=" + ObjectRule.ObjectId.ToString() + ")" + sb, "ObjectRuleId").Result.ToString()))
            {
                r.ResultType = ResultType.ErrorExist;
                r.Note = User.Message(Messages.ErrorExistData);
                return r;
            }
        }
        // Only updates take a history snapshot, and the snapshot is taken before the write, so the
        // history entry exists even when the update that follows fails.
        if (ObjectRule.ObjectRuleId > 0)
        {
            ObjectHandler.SaveObjectHistory(User, RunOption, ObjectRule.ObjectId, ObjectHistoryType.Rule, ObjectRule.ObjectRuleId, ObjectRule.RuleName, ObjectRule.ToJson());
        }
        using (JsonList jl = new JsonArray())
        {
            // A missing code is generated only after the uniqueness checks have passed.
            if (string.IsNullOrEmpty(ObjectRule.RuleCode))
            {
                ObjectRule.RuleCode = Code.GetGuid(0, "");
            }
            jl.Add("ObjectId", ObjectRule.ObjectId, FieldType.Number);
            jl.Add("ProgramId", ObjectRule.ProgramId, FieldType.Number);
            jl.Add("RuleCode", ObjectRule.RuleCode, FieldType.Key);
            jl.Add("RuleName", ObjectRule.RuleName.Trim());
            jl.Add("RuleTitle", ObjectRule.RuleTitle.Trim());
            jl.Add("RuleType", (int)ObjectRule.RuleType, FieldType.Number);
            jl.Add("RuleValue", ObjectRule.RuleValue.Trim());
            jl.Add("RuleNote", ObjectRule.RuleNote);
            jl.Add("RuleDefault", ObjectRule.RuleDefault, FieldType.Bool);
            jl.Add("Deleted", "false", FieldType.Bool);
            using (SqlOption sot = new SqlOption(SqlSource.Platform))
            {
                // A positive id selects an update keyed on ObjectRuleId; otherwise the rule is
                // inserted and the table assigns its id.
                if (ObjectRule.ObjectRuleId > 0)
                {
                    jl.Add("ObjectRuleId", ObjectRule.ObjectRuleId, FieldType.Key);
                    r = Application.Query.ProUpdate(User, RunOption, sot, "ObjectRules", jl, "ObjectRuleId");
                }
                else
                {
                    r = Application.Query.ProInsert(User, RunOption, sot, "ObjectRules", jl, "ObjectRuleId");
                    // The new id comes from ResultId and is cast to int; on failure the rule keeps
                    // its id of 0 or less.
                    if (r.ResultType == ResultType.Success)
                    {
                        ObjectRule.ObjectRuleId = (int)r.ResultId;
                    }
                }
            }
        }
        return r;
    }
    /// <summary>
    /// Removes one rule by id through ProDelete and returns that call's result directly.
    /// </summary>
    public static SqlResult DeleteObjectRule(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        var r = new SqlResult();
        using (JsonList d = new JsonArray())
        {
            d.Add("ObjectRuleId", ObjectRuleId, FieldType.Key);
            using (SqlOption so = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, so, "ObjectRules", d, "ObjectRuleId");
            }
        }
    }
    /// <summary>
    /// Returns a reader over at most one live rule; the caller must dispose it.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            string s = "Select top 1 * from ObjectRules where (ObjectRuleId=" + ObjectRuleId.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Builds the rule from the first live row with this id, or returns null when there is none;
    /// unlike Load, the reader is disposed here.
    /// </summary>
    public static AdvObjectRule Open(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (AdvData d = Application.Query.ExecSQL(User, RunOption, so, "Select top 1 * from ObjectRules where (ObjectRuleId=" + ObjectRuleId.ToString() + ")and(Deleted=0)"))
            {
                if (d.Read())
                {
                    return new AdvObjectRule(d.RowToDetail());
                }
                return null;
            }
        }
    }
    /// <summary>
    /// Lists the program-level rules, meaning rows of this ProgramId whose ObjectId is 0, so rules
    /// bound to a specific object are left out.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption,int ProgramId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            string s = "select * from ObjectRules where (ProgramId=" + ProgramId.ToString() + ")and(ObjectId=0)and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Lists the id and title of every live rule available to one object: rows with ObjectId -1,
    /// the object's own rows, and rows with ObjectId 0 for the program returned by
    /// User.Program(RunOption).
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            string s = "select ObjectRuleId,RuleTitle from ObjectRules where ((ObjectId=-1)or(ObjectId=" + ObjectId.ToString() + ")or((ObjectId=0)and(ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")))and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// A non-numeric ObjectId string parses to 0, so the query then returns every live rule with
    /// ObjectId 0 across all programs instead of failing.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, string ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            int.TryParse(ObjectId, out int objectId);
            string s = "Select * from ObjectRules where (ObjectId=" + objectId.ToString() + ")and(Deleted = 0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Builds a delete statement whose only condition is ObjectId, so rows of the object are
    /// included whatever their Deleted flag.
    /// </summary>
    public static SqlResult DeleteByObject(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectRules"))
        {
            sql.Append("ObjectId", ObjectId, FieldType.Number, "=");
            return Application.Query.RunSQL(User, RunOption, sql.SqlOption, sql.CreateDelete());
        }
    }

    /// <summary>
    /// Returns the code of the live rule with this id, or an empty string when the lookup does not
    /// succeed.
    /// </summary>
    internal static string GetCode(AdvUser User, RunOption RunOption, int RuleId)
    {
        using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectRules"))
        {
            sql.Output = "RuleCode";
            sql.Append("ObjectRuleId", RuleId, FieldType.Number, "=");
            sql.Append("Deleted", false);
            SqlResult r = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "RuleCode");
            if (r.ResultType == ResultType.Success)
            {
                return r.ToString();
            }
            return string.Empty;
        }
    }
    /// <summary>
    /// The match is not limited to one object, and the id is read from ResultId rather than parsed
    /// from the scalar text; 0 means the lookup did not succeed.
    /// </summary>
    internal static int GetByCode(AdvUser User, RunOption RunOption, string RuleCode)
    {
        using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectRules"))
        {
            sql.Output = "ObjectRuleId";
            sql.Append("RuleCode", RuleCode, FieldType.Number, "=");
            sql.Append("Deleted", false);
            SqlResult r = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectRuleId");
            if (r.ResultType == ResultType.Success)
            {
                return (int)r.ResultId;
            }
            return 0;
        }
    }
    /// <summary>
    /// Returns every live rule with ObjectId 0, across all programs.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, so, "Select * from ObjectRules where (ObjectId=0)and(Deleted=0)");
        }
    }
    /// <summary>
    /// Only sets Deleted to 1, so the row stays in the table but every query here that filters on
    /// Deleted=0 stops returning it.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectRuleId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, so, "Update ObjectRules set Deleted = 1 where ObjectRuleId=" + ObjectRuleId.ToString());
        }
    }
    /// <summary>
    /// Query is appended word for word after (Deleted=0), so it must begin with something such as
    /// and(...) to form valid SQL; an empty string returns every live rule. This runs on the
    /// business's query object rather than on Application.Query.
    /// </summary>
    public static AdvData LoadsByQuery(AdvUser User, RunOption RunOption, string Query)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, so, "Select * from ObjectRules where (Deleted=0)" + Query);
        }
    }
    /// <summary>
    /// Same object filter as the string overload of Loads, including the fallback to 0 for
    /// non-numeric input, but it returns only id and title and runs on the business's query object.
    /// </summary>
    public static AdvData LoadsByObjectId(AdvUser User, RunOption RunOption, string ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            int.TryParse(ObjectId, out int objectId);
            string s = "Select ObjectRuleId,RuleTitle from ObjectRules where (ObjectId=" + objectId.ToString() + ")and(Deleted=0)";
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Nothing is saved here: the rule's JSON is returned with its type set to Array, and Message
    /// is always Success.
    /// </summary>
    public static Json SaveToJson(AdvUser User, RunOption RunOption,AdvObjectRule Rule,out ActionMessage Message)
    {
        var json = Rule.ToJson();
        json.Type = DataType.Array;
        Message = new ActionMessage(ResultType.Success, Messages.Success);
        return json;
    }
    /// <summary>
    /// Codes from the incoming set are collected first; then every live rule of the object whose
    /// code is missing from that set is deleted by code. A null set therefore deletes all coded
    /// rules of the object, and incoming rules with empty codes protect nothing.
    /// </summary>
    internal static void DeleteExtraRules(AdvUser User, RunOption RunOption, AdvObjectRules Rules, int ObjectId)
    {
        using (AdvObjectRules objs = Opens(User, RunOption, ObjectId))
        {
            HashSet<string> existingCodes = new HashSet<string>();
            if (Rules != null)
            {
                foreach (var item in Rules)
                {
                    if (!string.IsNullOrEmpty(item.RuleCode))
                    {
                        existingCodes.Add(item.RuleCode);
                    }
                }
            }
            foreach (var obj in objs)
            {
                if (!string.IsNullOrEmpty(obj.RuleCode) && !existingCodes.Contains(obj.RuleCode))
                {
                    DeleteByCode(User, RunOption, obj.RuleCode);
                }
            }
        }
    }
    /// <summary>
    /// Copies the object's live rules into a new AdvObjectRules before the reader is disposed; the
    /// caller owns and disposes the collection.
    /// </summary>
    private static AdvObjectRules Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (AdvData data = Application.Query.ExecSQL(User, RunOption, so, "Select * from ObjectRules where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
            {
                var r = new AdvObjectRules();
                while (data.Read())
                {
                    r.Add(new AdvObjectRule(data.RowToDetail()));
                }
                return r;
            }
        }
    }
    /// <summary>
    /// The delete is keyed on RuleCode alone, with no ObjectId condition.
    /// </summary>
    private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string RuleCode)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (JsonList jl = new JsonObject())
            {
                jl.Add("RuleCode", RuleCode, FieldType.Key);
                return Application.Query.ProDelete(User, RunOption, so, "ObjectRules", jl, "RuleCode");
            }
        }
    }
    /// <summary>
    /// Clears ids and gives each rule a new code, so saving the rules afterwards inserts copies
    /// instead of updating the originals; null or empty input is ignored.
    /// </summary>
    internal static void ResetCode(AdvObjectRules Items)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                item.ObjectRuleId = 0;
                item.RuleCode = Code.GetGuid(0, "");
            }
        }
    }
    /// <summary>
    /// Binds every rule to ObjectId in place; null or empty input is ignored.
    /// </summary>
    internal static void ResetObject(AdvObjectRules Items, int ObjectId)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                item.ObjectId = ObjectId;
            }
        }
    }
}
