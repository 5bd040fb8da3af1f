/// <summary>
/// Static handler for the ObjectTags table, scoped by program.
/// </summary>
public static class ObjectTagHandler
{
    #region Public Methods

    /// <summary>
    /// Returns the unread AdvData for one non-deleted tag by id. Unlike Open, it builds no
    /// AdvObjectTag, so the caller reads the rows itself.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectTagId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectTags where (ObjectTagId=" + ObjectTagId.ToString() + ")and(Deleted=0)");
    }

    /// <summary>
    /// Runs the same query as Load but turns the first row into an AdvObjectTag and disposes the
    /// data before returning. It returns null when no non-deleted tag has this id.
    /// </summary>
    public static AdvObjectTag Open(AdvUser User, RunOption RunOption, int ObjectTagId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 1 * from ObjectTags where (ObjectTagId=" + ObjectTagId.ToString() + ")and(Deleted=0)"))
            if (Data.Read())
                return new AdvObjectTag(Data.RowToDetail());
        return null;
    }

    /// <summary>
    /// Looks a tag up by TagCode with the query text built directly, passing the code through
    /// Code.Quote. It returns null when no non-deleted tag carries the code. GetByCode below does
    /// the same lookup through AdvSql.
    /// </summary>
    public static AdvObjectTag LoadByCode(AdvUser User, RunOption RunOption, string TagCode)
    {
        string SWhere = "Select top 1 * from ObjectTags where TagCode=" + Code.Quote(TagCode) + " And Deleted=0";
        using (SqlOption sqlOption = new SqlOption(SqlSource.Platform))
        using (AdvData Data = Application.Query.ExecSQL(User, RunOption, sqlOption, SWhere))
            if (Data.Read())
                return new AdvObjectTag(Data.RowToDetail());
        return null;
    }

    /// <summary>
    /// Returns an error AdvData with id -1 instead of querying when the application query is not
    /// ready.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        AdvData oData;
        // The readiness check comes before any SqlOption is opened. Callers always get an AdvData
        // back, never null, and must test its ResultType to tell this error apart from an empty
        // list.
        if (Application.ReadyQuery(User, RunOption))
        {
            // Rows come back sorted by TagOrder, so callers receive the program's tags already in
            // that order.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                oData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ObjectTags where (Deleted=0)and(ProgramId=" + ProgramId.ToString() + ") order by TagOrder");
        }
        else
            return new AdvData(ResultType.Error, -1, "Cannot open Database");
        return oData;
    }

    /// <summary>
    /// Plain save with no name validation, no history and no TagCode; SaveObjectTag is the checked
    /// path.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectTag Tag)
    {
        // TagCode, TagOrder, UpdateDate and TagStatus are not in Values. An update through this
        // path leaves those columns as stored, and an insert gets whatever the table supplies for
        // them.
        using (JsonList Values = new JsonArray())
        {
            Values.Add("ProgramId", Tag.ProgramId, FieldType.Number);
            Values.Add("TagType", Tag.TagType, FieldType.Number);
            Values.Add("TagName", Tag.TagName, FieldType.Text);
            Values.Add("TagTitle", Tag.TagTitle, FieldType.Text);
            Values.Add("TagUrl", Tag.TagUrl, FieldType.Text);
            Values.Add("TagNote", Tag.TagNote, FieldType.Text);
            Values.Add("Deleted", "false", FieldType.Boolean);
            // The id alone decides insert or update. Unlike SaveObjectTag, the new id from an
            // insert is not written back into Tag, so callers must take it from the returned
            // SqlResult.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                if (Tag.ObjectTagId > 0)
                {
                    // The id joins Values with FieldType.None and is named as the key column in
                    // the ProUpdate call, so it selects the row rather than being written.
                    Values.Add("ObjectTagId", Tag.ObjectTagId, FieldType.None);
                    return Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectTags", Values, "ObjectTagId");
                }
                else
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "ObjectTags", Values, "ObjectTagId");
        }
    }

    /// <summary>
    /// Removes a tag through ProDelete keyed on ObjectTagId and returns its SqlResult unchanged,
    /// without the history that SaveObjectTag records.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectTagId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        using (JsonList Wheres = new JsonArray())
        {
            Wheres.Add("ObjectTagId", ObjectTagId, FieldType.None);
            return Application.Query.ProDelete(User, RunOption, SqlOption, "ObjectTags", Wheres, "ObjectTagId");
        }
    }

    /// <summary>
    /// Tag names must be unique, ignoring case, among non-deleted tags of ProgramId. The duplicate
    /// check uses the ProgramId argument, while the saved row takes ObjectTag.ProgramId.
    /// </summary>
    public static SqlResult SaveObjectTag(AdvUser User, RunOption RunOption, AdvObjectTag ObjectTag, int ProgramId)
    {
        SqlResult Result = new SqlResult();
        // The checks run in a fixed order: empty name, then CheckName, then duplicates. An empty
        // name therefore reports ErrorNameEmpty and never reaches CheckName or the database.
        if (string.IsNullOrEmpty(ObjectTag.TagName))
        {
            Result.ResultType = ResultType.ErrorNameEmpty;
            Result.Note = User.Message(Messages.ErrorNameIsEmpty);
            return Result;
        }
        else if (!Code.CheckName(ObjectTag.TagName))
        {
            Result.ResultType = ResultType.Error;
            Result.Note = User.Message(Messages.ErrorNameIsNotValid);
            return Result;
        }
        // The name is lower-cased before quoting and compared with lower(TagName), so "Urgent" and
        // "URGENT" clash. It is not trimmed, unlike in ObjectSettingHandler, so "Urgent " and
        // "Urgent" are treated as different names.
        System.Text.StringBuilder SWhere = new System.Text.StringBuilder(string.Format("and(lower(TagName)={0})", Code.Quote(ObjectTag.TagName.ToLower())));
        // Any non-zero id excludes that row from its own duplicate check.
        if (ObjectTag.ObjectTagId != 0)
            SWhere.Append("and(ObjectTagId<>" + ObjectTag.ObjectTagId.ToString() + ")");
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // A non-empty scalar means another non-deleted tag in ProgramId already uses the name.
            // An empty one means no clash, and the save goes on.
            if (!string.IsNullOrEmpty(Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select ObjectTagId from ObjectTags where (Deleted=0) and ProgramId=" + ProgramId.ToString() + SWhere, "ObjectTagId").Result.ToString()))
            {
                Result.ResultType = ResultType.ErrorDuplicatedData;
                Result.Note = User.Message(Messages.ErrorExistData);
                return Result;
            }
        }
        // History is recorded with object id 0 and before the save, so on insert it carries the
        // tag's id as still unsaved.
        using (Json TagValue = new Json(ObjectTag))
            ObjectHandler.SaveObjectHistory(User, RunOption, 0, ObjectHistoryType.ObjectTag, ObjectTag.ObjectTagId, ObjectTag.TagName, TagValue);

        // Values are built after the history entry. For a tag with no code, the TagCode generated
        // here is missing from the history JSON, which was taken before it was set.
        using (JsonList Values = new JsonArray())
        {
            Values.Add("ProgramId", ObjectTag.ProgramId, FieldType.Number);
            Values.Add("TagType", ObjectTag.TagType, FieldType.Number);
            // A code is generated only when empty, so existing tags keep the code that GetByCode
            // and LoadByCode look up.
            if (string.IsNullOrEmpty(ObjectTag.TagCode))
                ObjectTag.TagCode = Code.GetGuid();
            Values.Add("TagCode", ObjectTag.TagCode, FieldType.Text);
            Values.Add("TagName", ObjectTag.TagName, FieldType.Text);
            Values.Add("TagTitle", ObjectTag.TagTitle, FieldType.Text);
            Values.Add("TagUrl", ObjectTag.TagUrl, FieldType.Text);
            Values.Add("TagNote", ObjectTag.TagNote, FieldType.Text);
            Values.Add("TagOrder", ObjectTag.TagOrder, FieldType.Number);
            Values.Add("UpdateDate", ObjectTag.UpdateDate, FieldType.Date);
            Values.Add("TagStatus", ObjectTag.TagStatus, FieldType.Number);
            // Only an id above 0 updates. A negative id such as -1 passes the duplicate check
            // excluding itself (which tests != 0) and is then inserted here as a new row.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                if (ObjectTag.ObjectTagId > 0)
                {
                    Values.Add("ObjectTagId", ObjectTag.ObjectTagId, FieldType.None);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ObjectTags", Values, "ObjectTagId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ObjectTags", Values, "ObjectTagId");
                    // The inserted id is copied back only on success; on failure the tag keeps id
                    // 0.
                    if (Result.ResultType == ResultType.Success)
                        ObjectTag.ObjectTagId = (int)Result.ResultId;
                }
        }
        return Result;
    }

    /// <summary>
    /// Does the same lookup as LoadByCode, but the conditions go through AdvSql with typed fields.
    /// Only the first row is read, and null is returned when nothing matches.
    /// </summary>
    public static AdvObjectTag GetByCode(AdvUser User, RunOption RunOption, string TagCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectTags"))
        {
            // All columns are selected so that RowToDetail can fill every field of the
            // AdvObjectTag.
            Sql.Output = "*";
            Sql.Append("TagCode", TagCode, FieldType.Text, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData TagData = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
                if (TagData.Read())
                    return new AdvObjectTag(TagData.RowToDetail());
        }
        return null;
    }

    /// <summary>
    /// Returns the tag's code, or an empty string when the query does not succeed.
    /// </summary>
    internal static string GetById(AdvUser User, RunOption RunOption, int ObjectTagId)
    {
        // This is the reverse of GetByCode, mapping an id to its code. GetByCode and LoadByCode
        // can then use that code to find the tag again.
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ObjectTags"))
        {
            // Only TagCode is selected, so ExecSQLScaler returns that single value from the first
            // matching row.
            Sql.Output = "TagCode";
            Sql.Append("ObjectTagId", ObjectTagId, FieldType.Number, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "TagCode");
            if (Result.ResultType == ResultType.Success)
                return Result.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Never fails: always returns the tag as DockType JSON with a success message.
    /// </summary>
    public static Json SaveToJson(AdvUser user, RunOption runOption, AdvObjectTag objectTag, out ActionMessage Message)
    {
        // ToJson builds the JSON from the tag's current fields, including unsaved changes. Setting
        // DockType then fixes the form in which it is serialized. Json is disposable, as the using
        // blocks above show, so the caller takes over its disposal.
        Json Result = objectTag.ToJson();
        Result.Type = DataType.DockType;
        Message = new ActionMessage(ResultType.Success, Messages.Success);
        return Result;
    }

    #endregion
}
