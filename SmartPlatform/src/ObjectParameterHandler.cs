/*
 * Stores, looks up and removes the named parameters attached to an object in the platform's
 * ObjectParameters table. Imports go through Saves, which binds every item to the target object
 * and decides for each item whether to update a row found by its ParameterCode or to insert a
 * fresh copy with a new code. Saves then hands each item to SaveObjectParameter.
 * SaveObjectParameter rejects names that are empty, badly formed or reserved, and names already
 * used by another live row of the same object, before it builds the field list for an update or an
 * insert. DeleteExtraParameters removes stored rows whose codes are absent from an incoming set,
 * and the reset helpers prepare items for copying.
 */
using System;
using System.Collections.Generic;

public static class ObjectParameterHandler
{
    /// <summary>
    /// Names on this list are refused by SaveObjectParameter after lowering, so the match ignores
    /// case; for example "OrderBy" becomes "orderby" and is rejected with ErrorObjectIsBase.
    /// </summary>
    public static string[] ObjectBaseParameter = ["orderby"];
    /// <summary>
    /// Returns a new SqlResult when every item saves with success; otherwise it returns the result
    /// of the last failing item. Earlier failures are overwritten and the loop never stops early.
    /// Each item is changed in place: its ObjectId is set, and its id and code may be replaced.
    /// </summary>
    public static SqlResult Saves(AdvUser User, RunOption RunOption, AdvObjectParameters Parameters, int ObjectId, ImportOption Option)
    {
        ResetObject(Parameters, ObjectId);
        var r = new SqlResult();
        foreach (var item in Parameters)
        {
            // With Replace set, an item keeps its code and is matched to a live row of this
            // object; when nothing matches, GetByCode yields 0 and the save becomes an insert.
            // Without Replace, the item always inserts under a newly generated code, so existing
            // rows are left untouched.
            if(Option.Replace != 0)
            {
                item.ObjectParameterId = GetByCode(User, RunOption, ObjectId, item.ParameterCode, out _);
            }
            else
            {
                item.ObjectParameterId = 0;
                item.ParameterCode = Code.GetGuid(0, "");
            }
            item.ObjectId = ObjectId;
            var sr = SaveObjectParameter(User, RunOption, item);
            if (sr.ResultType != ResultType.Success)
            {
                r = sr;
            }
        }
        return r;
    }
    /// <summary>
    /// Validation runs in a fixed order (empty name, name format, reserved name, code uniqueness,
    /// then a duplicate name within the object) and returns the first failure without writing
    /// anything. An ObjectParameterId above 0 means an update of that row; any other value means an
    /// insert.
    /// </summary>
    public static SqlResult SaveObjectParameter(AdvUser User, RunOption RunOption, AdvObjectParameter ObjectParameter)
    {
        SqlResult r = new SqlResult();
        if (string.IsNullOrEmpty(ObjectParameter.ParameterName))
        {
            r.ResultType = ResultType.ErrorName;
            r.Note = User.Message(Messages.ErrorNameIsEmpty);
            return r;
        }
        if (!Code.CheckName(ObjectParameter.ParameterName))
        {
            r.ResultType = ResultType.ErrorIsNotValid;
            r.Note = User.Message(Messages.ErrorNameIsNotValid);
            return r;
        }
        if (Array.IndexOf(ObjectBaseParameter, ObjectParameter.ParameterName.ToLower()) >= 0)
        {
            r.ResultType = ResultType.ErrorIsNotValid;
            r.Note = User.Message(Messages.ErrorObjectIsBase);
            return r;
        }
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (GuidCode code = new GuidCode("ObjectParameters", ObjectParameter.ParameterCode))
            {
                // The GuidCode check is keyed by ObjectParameterId and ParameterCode on
                // ObjectParameters; when it fails, its result type and localized message are
                // returned unchanged.
                if (!code.CheckExist(User, RunOption, "ObjectParameterId", ObjectParameter.ObjectParameterId, "ParameterCode", out var m))
                {
                    r.ResultType = m.ResultType;
                    r.Note = User.Message(m.Message);
                    return r;
                }
            }
            // Another live row of the same object with exactly this name counts as a duplicate.
            // Excluding the row's own id lets an update keep its name, and for an insert the id 0
            // excludes nothing.
            using (AdvData d = Application.Query.ExecSQL(User, RunOption, so, "Select ObjectParameterId from ObjectParameters where (ObjectParameterId!="+ ObjectParameter.ObjectParameterId.ToString() + ")and(ObjectId=" + ObjectParameter.ObjectId.ToString() + ")and(ParameterName=" + Code.Quote(ObjectParameter.ParameterName, "'") + ")and(Deleted=0)"))
            {
                if (!d.Empty())
                {
                    r.ResultType = ResultType.ErrorExist;
                    r.Note = User.Message(Messages.ErrorExistData);
                    return r;
                }
            }
            using (JsonList l = new JsonArray())
            {
                // An item without a code gets a new one here, after the uniqueness check, so the
                // empty code the caller passed is never written.
                if (string.IsNullOrEmpty(ObjectParameter.ParameterCode))
                {
                    ObjectParameter.ParameterCode = Code.GetGuid(0, "");
                }
                l.Add("ObjectId", ObjectParameter.ObjectId, FieldType.Number);
                l.Add("ParameterCode", ObjectParameter.ParameterCode);
                l.Add("ParameterName", ObjectParameter.ParameterName.Trim());
                l.Add("ParameterValue", ObjectParameter.ParameterValue.Trim());
                l.Add("ParameterType", (int)ObjectParameter.ParameterType, FieldType.Number);
                // Every save writes Deleted as false, so updating a row also leaves it marked
                // live.
                l.Add("Deleted", "false", FieldType.Bool);
                // The key field is added only for an update, where ProUpdate uses it to locate the
                // row; an insert lets the table assign the id.
                if (ObjectParameter.ObjectParameterId > 0)
                {
                    l.Add("ObjectParameterId", ObjectParameter.ObjectParameterId, FieldType.Key);
                    return Application.Query.ProUpdate(User, RunOption, so, "ObjectParameters", l, "ObjectParameterId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, so, "ObjectParameters", l, "ObjectParameterId");
                }
            }
        }
    }
    /// <summary>
    /// Removes one row by its ObjectParameterId through ProDelete and returns that call's result
    /// directly.
    /// </summary>
    public static SqlResult DeleteObjectParameter(AdvUser User, RunOption RunOption, int ObjectParameterId)
    {
        var r = new SqlResult();
        using (JsonList d = new JsonArray())
        {
            d.Add("ObjectParameterId", ObjectParameterId, FieldType.Key);
            using (SqlOption so = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, so, "ObjectParameters", d, "ObjectParameterId");
            }
        }
    }
    /// <summary>
    /// Returns 0 both when nothing matches and when the lookup fails, so Saves treats 0 as an
    /// insert. Message tells the cases apart: ErrorFindBusiness when the user has no business for
    /// this run or the code is empty, the query's error when it fails, and Success otherwise.
    /// </summary>
    public static int GetByCode(AdvUser User, RunOption RunOption, int ObjectId, string ParameterCode, out ActionMessage Message)
    {
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(ParameterCode))
        {
            using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectParameters"))
            {
                sql.Output = "ObjectParameterId";
                sql.Append("ObjectId", ObjectId, FieldType.Number,"=");
                sql.Append("ParameterCode", ParameterCode, FieldType.Key,"=");
                sql.Append("Deleted", false);
                SqlResult r = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectParameterId");
                if (r.ResultType == ResultType.Success)
                {
                    Message = new ActionMessage(ResultType.Success, Messages.Success);
                    // A scalar that does not parse as an integer still leaves Message as Success
                    // while 0 is returned.
                    if (int.TryParse(r.ToString(), out int ParameterId))
                    {
                        return ParameterId;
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
    /// Codes from the incoming set are collected first; then every live row of the object whose
    /// code is missing from that set is deleted by code. A null set therefore deletes all coded
    /// rows of the object, and incoming items with empty codes protect nothing.
    /// </summary>
    internal static void DeleteExtraParameters(AdvUser User, RunOption RunOption, AdvObjectParameters Parameters, int ObjectId)
    {
        using (AdvObjectParameters objs = Opens(User, RunOption, ObjectId))
        {
            HashSet<string> existingCodes = new HashSet<string>();
            if (Parameters != null)
            {
                foreach (var item in Parameters)
                {
                    if (!string.IsNullOrEmpty(item.ParameterCode))
                    {
                        existingCodes.Add(item.ParameterCode);
                    }
                }
            }
            foreach (var obj in objs)
            {
                // Stored rows with an empty code are never removed by this pass.
                if (!string.IsNullOrEmpty(obj.ParameterCode) && !existingCodes.Contains(obj.ParameterCode))
                {
                    DeleteByCode(User, RunOption, obj.ParameterCode);
                }
            }
        }
    }
    /// <summary>
    /// The delete is keyed on ParameterCode alone, with no ObjectId condition.
    /// </summary>
    private static SqlResult DeleteByCode(AdvUser User, RunOption RunOption, string ParameterCode)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (JsonList jl = new JsonObject())
            {
                jl.Add("ParameterCode", ParameterCode, FieldType.Key);
                return Application.Query.ProDelete(User, RunOption, so, "ObjectParameters", jl, "ParameterCode");
            }
        }
    }
    /// <summary>
    /// Copies the object's live rows into a new AdvObjectParameters before the reader is disposed;
    /// the caller owns the returned collection.
    /// </summary>
    private static AdvObjectParameters Opens(AdvUser User, RunOption RunOption, int ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            using (AdvData data = Application.Query.ExecSQL(User, RunOption, so, "Select * from ObjectParameters where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)"))
            {
                var r = new AdvObjectParameters();
                while (data.Read())
                {
                    r.Add(new AdvObjectParameter(data.RowToDetail()));
                }
                return r;
            }
        }
    }
    /// <summary>
    /// Returns a reader over at most one live row, which is empty when the id is unknown or
    /// deleted; the caller must dispose it.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectParameterId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            string s = "Select top 1 * from ObjectParameters where (ObjectParameterId=" + ObjectParameterId.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Returns a reader over all live parameters of one object; disposing it is left to the caller.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption,int ObjectId)
    {
        using (SqlOption so = new SqlOption(SqlSource.Platform))
        {
            string s = "Select * from ObjectParameters where (ObjectId=" + ObjectId.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, so, s);
        }
    }
    /// <summary>
    /// Clears ids and gives each item a new code, so saving the items afterwards inserts copies
    /// instead of updating the originals; null or empty input is ignored.
    /// </summary>
    internal static void ResetCode(AdvObjectParameters Items)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (var item in Items)
            {
                item.ObjectParameterId = 0;
                item.ParameterCode = Code.GetGuid(0, "");
            }
        }
    }
    /// <summary>
    /// Binds every item to ObjectId in place; null or empty input is ignored.
    /// </summary>
    internal static void ResetObject(AdvObjectParameters Items, int ObjectId)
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
