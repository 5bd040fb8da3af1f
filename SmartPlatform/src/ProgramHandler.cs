/*
 * Reads and writes program records in the platform database's Programs table and the rows that
 * depend on them. Queries are built either through AdvSql, which adds field filters and a Deleted
 * condition, or as literal SQL strings. Database calls made directly here go through
 * Application.Query, except those in Delete, which use the user's business query. Save checks a
 * program in a fixed order before it inserts or updates. Saves stores the program's child
 * collections under Base.ProgramId, and Delete marks dependent rows deleted before it removes the
 * program row itself. ToData and Opens convert between program lists and AdvData rows.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;

public static class ProgramHandler
{
    /// <summary>
    /// Builds a ProgramInfo from parsed JSON and sets a Success message. A null Json gives a null
    /// result with an ErrorEmptyData message instead, so callers should check Message or the return
    /// value before use. Message is assigned on both paths.
    /// </summary>
    internal static ProgramInfo LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {

        if (Json != null)
        {
            ProgramInfo pProgram = new ProgramInfo(Json);
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return pProgram;
        }

        Message = new ActionMessage(ResultType.Error, Messages.ErrorEmptyData, "input is null");
        return null;
    }

    /// <summary>
    /// Returns the non-deleted programs whose names appear in the comma-separated ProgramNames,
    /// ordered by ProgramOrder. A null or empty list drops the name filter and returns every
    /// non-deleted program.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, string ProgramNames)
    {
        using AdvSql pSql = new AdvSql(SqlSource.Platform, "Programs");
        if (!string.IsNullOrEmpty(ProgramNames))
        {
            // Both sides are lowered, so "Sales,HR" matches stored names sales and Hr.
            // STRING_SPLIT splits on the comma alone, so "Sales, HR" yields " hr" with a leading
            // space, which matches nothing. Single quotes are doubled so that a quote in a name
            // stays part of the literal.
            pSql.AppendQuery("lower(ProgramName) in (select lower(value) from STRING_SPLIT('" + ProgramNames.Replace("'", "''") + "', ','))", "and");
        }

        pSql.Append("Deleted", false, FieldType.Bool);
        pSql.OrderBy = "ProgramOrder";

        return Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pSql.Create());
    }

    /// <summary>
    /// Finds non-deleted programs whose name, title or domain contains Text anywhere. Empty Text
    /// leaves only the Deleted filter.
    /// </summary>
    public static AdvData Search(AdvUser User, RunOption RunOption, string Text)
    {
        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "Programs"))
        {
            if (!string.IsNullOrEmpty(Text))
            {
                // Single quotes are doubled before the text goes inside the N'%...%' literals,
                // which are Unicode so non-Latin text can match. Characters such as % or _ in Text
                // still act as LIKE wildcards.
                string pText = Text.Replace("'", "''");
                // The three conditions are passed with the "or" joiner, unlike the "and" used in
                // the name-list Loads.
                pSql.AppendQuery("(ProgramName like N'%" + pText + "%')", "or");
                pSql.AppendQuery("(ProgramTitle like N'%" + pText + "%')", "or");
                pSql.AppendQuery("(ProgramDomain like N'%" + pText + "%')", "or");
            }

            pSql.Append("Deleted", false, FieldType.Bool);

            return Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pSql.Create());
        }
    }

    /// <summary>
    /// Returns at most one non-deleted row whose ProgramName equals the argument, quoted through
    /// Code.Quote and prefixed with N as a Unicode literal.
    /// </summary>
    public static AdvData GetProgram(AdvUser User, RunOption RunOption, string ProgramName)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, pSqlOption,

                "Select top 1 * from Programs  where (ProgramName=N" + Code.Quote(ProgramName, "'") + ")and" +
                "(Deleted=0)"

            );
        }
    }

    /// <summary>
    /// Same lookup by numeric id. An int is concatenated directly, with no quoting.
    /// </summary>
    public static AdvData GetProgram(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, pSqlOption,

                "Select top 1 * from Programs  where (ProgramId=" + ProgramId.ToString() + ")and" +
                "(Deleted=0)"

            );
        }
    }

    /// <summary>
    /// Opens each non-deleted object of the program on page PageIndex. Pages are
    /// Application.MaxRowCount rows long and ordered by ObjectId.
    /// </summary>
    internal static AdvObjects GetObject(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex, out int ObjectCount)
    {

        AdvObjects pObjects = new AdvObjects();

        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "Objects"))
        {
            pSql.SqlPaging = new SqlPaging(PageIndex, Application.MaxRowCount);
            // Only ObjectId is selected, because each object is loaded in full by
            // ObjectHandler.Open below, one call per row.
            pSql.Output = "ObjectId";

            pSql.Append("ProgramId", ProgramId, FieldType.Int, "=");
            pSql.Append("Deleted", false, FieldType.Bool);

            pSql.OrderBy = "ObjectId";
            using (AdvData pData = Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pSql.SqlPaging, pSql.Create()))
            {
                while (pData.Read())
                {
                    // Rows with a null or non-integer ObjectId are skipped rather than failing the
                    // whole page.
                    if (pData["ObjectId"] != null)
                    {
                        if (int.TryParse(pData["ObjectId"].ToString(), out int pObjectId))
                            pObjects.Add(ObjectHandler.Open(User, RunOption, pObjectId, false, false));
                    }
                }
                // ObjectCount is read from DataCount after the loop and before pData is disposed.
                ObjectCount = pData.DataCount;
            }
        }

        return pObjects;
    }

    /// <summary>
    /// Returns a Warning, or the code check's own result type, at the first failed check: empty
    /// name, reserved name, code check, then duplicate name. The row is written only when all of
    /// them pass.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ProgramInfo Base)
    {
        SqlResult pResult = new SqlResult();

        if (string.IsNullOrEmpty(Base.ProgramName))
        {
            pResult.ResultType = ResultType.Warning;
            pResult.Note = User.Message(Messages.ErrorEmptyAction);

            return pResult;
        }

        // The reserved names are compared lower-cased, so "Platform" or "SETTING" are refused as
        // well.
        if (Base.ProgramName.ToLower() == "setting" || Base.ProgramName.ToLower() == "platform")
        {
            pResult.ResultType = ResultType.Warning;
            pResult.Note = User.Language.GetString(Base.ProgramName + " Is Base Name");

            return pResult;
        }

        // GuidCode checks ProgramCode against Programs, passing the program's own id. A false
        // result copies its message type and text into the returned result.
        using (GuidCode pCode = new GuidCode("Programs", Base.ProgramCode))
        {
            if (pCode.CheckExist(User, RunOption, "ProgramId", Base.ProgramId, "ProgramCode", out ActionMessage pMsg) == false)
            {
                pResult.ResultType = pMsg.ResultType;
                pResult.Note = User.Message(pMsg.Message);

                return pResult;
            }
        }

        // The duplicate-name clause is appended after "(Deleted=0)", so each piece starts with
        // "and".
        StringBuilder pWhere = new StringBuilder("and(ProgramName=" + Code.Quote(Base.ProgramName.ToLower(), "'") + ")");
        // With a real id, the row itself is excluded, so resaving a program under its own name
        // passes. With -1, any non-deleted row of that name blocks the save.
        if (Base.ProgramId != -1) pWhere.Append("and(ProgramId<>" + Base.ProgramId.ToString() + ")");

        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        using (AdvData pData = Application.Query.ExecSQL(User, RunOption, pSqlOption, "Select top 1 * from Programs where (Deleted=0)" + pWhere))
        {
            // Any row found means another live program already has this name.
            if (pData.Empty() == false)
            {
                pResult.ResultType = ResultType.Warning;
                pResult.Note = User.Message(Messages.ErrorExistProgram);

                return pResult;
            }
        }

        // Name, code, title and icon are trimmed before storing. ProgramSchema is stored by its
        // SchemaName and ProgramFile by its ToString text.
        using (JsonList pList = new JsonArray())
        {
            pList.Add("ProgramName", Code.Trim(Base.ProgramName), FieldType.Char);
            pList.Add("ProgramCode", Code.Trim(Base.ProgramCode), FieldType.Char);
            pList.Add("ProgramTitle", Code.Trim(Base.ProgramTitle), FieldType.Char);
            pList.Add("ProgramIcon", Code.Trim(Base.ProgramIcon), FieldType.Char);
            pList.Add("ProgramSchema", Base.ProgramSchema.SchemaName, FieldType.Char);
            pList.Add("ProgramUrl", Base.ProgramUrl, FieldType.Char);
            pList.Add("ProgramFile", Base.ProgramFile.ToString(), FieldType.Char);

            // Version and edition are added only when they are set and not empty, so an empty
            // value is not sent.
            if (Base.ProgramVersion != null && !Base.ProgramVersion.IsEmpty())
                pList.Add("ProgramVersion", Base.ProgramVersion, FieldType.Char);

            if (Base.ProgramEdition != null && !Base.ProgramEdition.IsEmpty())
                pList.Add("ProgramEdition", Base.ProgramEdition, FieldType.Char);

            pList.Add("ProgramActive", Base.ProgramActive, FieldType.Bool);
            pList.Add("ProgramVisible", Base.ProgramVisible, FieldType.Bool);

            pList.Add("ProgramOrder", Base.ProgramOrder, FieldType.Int);
            pList.Add("Deleted", false);

            using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
            {
                // A positive ProgramId updates that row by id. Zero or -1 inserts a new row, with
                // ProgramId named as the key column for ProInsert.
                if (Base.ProgramId > 0)
                {
                    // The id is added only for updates, as text with NChar type, so an insert
                    // carries no id value.
                    pList.Add("ProgramId", Base.ProgramId.ToString(), FieldType.NChar);
                    return Application.Query.ProUpdate(User, RunOption, pSqlOption, "Programs", pList, "ProgramId");
                }
                else
                {
                    return Application.Query.ProInsert(User, RunOption, pSqlOption, "Programs", pList, "ProgramId");
                }
            }
        }
    }

    /// <summary>
    /// Bumps the edition through AdvVersion.AddPatche and writes only that column back, keyed by
    /// ProgramId. A missing edition starts from a new AdvVersion. Base itself is changed, so the
    /// caller's object holds the new edition even if the update fails.
    /// </summary>
    public static SqlResult UpdateEdition(AdvUser User, RunOption RunOption, ProgramInfo Base)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        using (JsonList pList = new JsonArray())
        {
            if (Base.ProgramEdition == null)
                Base.ProgramEdition = new AdvVersion();

            Base.ProgramEdition.AddPatche();

            pList.Add("ProgramId", Base.ProgramId, FieldType.NChar);
            pList.Add("ProgramEdition", Base.ProgramEdition.ToString(), FieldType.Char);

            return Application.Query.ProUpdate(User, RunOption, pSqlOption, "Programs", pList, "ProgramId");
        }
    }

    /// <summary>
    /// Same as UpdateEdition but for ProgramVersion: Base.ProgramVersion is bumped in place before
    /// the single-column update.
    /// </summary>
    public static SqlResult UpdateVersion(AdvUser User, RunOption RunOption, ProgramInfo Base)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        using (JsonList pList = new JsonArray())
        {
            if (Base.ProgramVersion == null)
                Base.ProgramVersion = new AdvVersion();

            Base.ProgramVersion.AddPatche();

            pList.Add("ProgramId", Base.ProgramId, FieldType.NChar);
            pList.Add("ProgramVersion", Base.ProgramVersion.ToString(), FieldType.Char);

            return Application.Query.ProUpdate(User, RunOption, pSqlOption, "Programs", pList, "ProgramId");
        }
    }

    /// <summary>
    /// With Force, the program's objects are deleted first. Then each dependent table's rows for
    /// the program are flagged deleted=1, and finally the Programs row is removed through
    /// ProDelete.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram, bool Force)
    {
        using (SqlOption pOption = new SqlOption(SqlSource.Platform))
        using (JsonList pList = new JsonArray())
        {
            if (Force)
            {
                // Loads is called with four true flags, and each returned object is passed to
                // ObjectHandler.DeleteObject. Without Force, the objects are left in place.
                using (AdvObjects pObjects = ObjectHandler.Loads(User, RunOption, SelectProgram, true, true, true, true))
                foreach (AdvObject pObject in pObjects)
                {
                    ObjectHandler.DeleteObject(User, RunOption, pObject);
                }
            }

            // Every statement below runs through this business's query object with the same
            // Platform option, including those on the logs tables.
            Business pBusiness = User.Business(RunOption);
            // The results of these updates are not checked, so a failed statement does not stop
            // the rest or the final delete.
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramDefaults set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update BusinessPrograms set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramInitials set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramBoards set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramDocuments set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update Tasks set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramPermissions set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramSettingPages set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update Tables set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update logs.ProgramLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update logs.ServiceLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserMenus set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserLogins set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserPrograms set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update ProgramAccess set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update logs.UserLogs set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserRules set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserRestricts set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());
            pBusiness.Query().ExecSQL(User, RunOption, pOption, "Update UserSettings set deleted=1 where ProgramId=" + SelectProgram.ProgramId.ToString());

            pList.Add("ProgramId", SelectProgram.ProgramId);

            // The returned result is only that of the Programs delete.
            return pBusiness.Query().ProDelete(User, RunOption, pOption, "Programs", pList, "ProgramId");

        }
    }

    /// <summary>
    /// Stores each child collection of Base. Every item is given Base.ProgramId before saving, so
    /// Base must already hold the stored program's id. Results are keyed by each item's code, in
    /// collection order. A null Base gives an empty result set.
    /// </summary>
    public static SqlResults Saves(AdvUser User, RunOption RunOption, ProgramInfo Base)
    {
        SqlResults pResults = new SqlResults();

        if (Base != null)
        {
            if (Base.Elements != null)
            {
                foreach (AdvObjectElement pElement in Base.Elements)
                {
                    pElement.ProgramId = Base.ProgramId;
                    // Elements are matched by ElementCode. An existing element is saved only when
                    // the comparison finds a difference, and it takes over the stored
                    // ObjectElementId. An unchanged element adds no result.
                    AdvObjectElement pExist = ObjectElementHandler.CheckByCode(User, RunOption, pElement.ElementCode);

                    if (pExist != null)
                    {
                        using (AdvCompare pChanged = pExist.Equals(pElement))
                        {
                            if (pChanged.HasEqual() == false)
                            {
                                pElement.ObjectElementId = pExist.ObjectElementId;
                                pResults.Add(pElement.ElementCode, ObjectElementHandler.Save(User, RunOption, pElement));
                            }
                        }
                    }
                    else
                    {
                        // An element with no stored match is saved with the id it arrived with.
                        pResults.Add(pElement.ElementCode, ObjectElementHandler.Save(User, RunOption, pElement));
                    }
                }
            }

            if (Base.Defaults != null)
            {
                foreach (ProgramDefault pDefault in Base.Defaults)
                {
                    pDefault.ProgramId = Base.ProgramId;
                    // Defaults follow the same compare-then-save rule, matched by DefaultCode.
                    ProgramDefault pExist = ProgramDefaultHandler.CheckByCode(User, RunOption, pDefault.DefaultCode);

                    if (pExist != null)
                    {
                        using (AdvCompare pChanged = pExist.Equals(pDefault))
                        {
                            if (pChanged.HasEqual() == false)
                            {
                                pDefault.ProgramDefaultId = pExist.ProgramDefaultId;
                                pResults.Add(pDefault.DefaultCode, ProgramDefaultHandler.Save(User, RunOption, pDefault));
                            }
                        }
                    }
                    else
                    {
                        pResults.Add(pDefault.DefaultCode, ProgramDefaultHandler.Save(User, RunOption, pDefault));
                    }
                }
            }

            if (Base.SettingPages != null)
            {
                foreach (ProgramSettingPage pSettingPage in Base.SettingPages)
                {
                    pSettingPage.ProgramId = Base.ProgramId;
                    ProgramSettingPage pExist = ProgramSettingPageHandler.GetByCode(User, RunOption, pSettingPage.SettingCode);
                    // Setting pages are always saved, reusing the stored id when a page with the
                    // same SettingCode exists.
                    if (pExist != null) pSettingPage.ProgramSettingPageId = pExist.ProgramSettingPageId;

                    pResults.Add(pSettingPage.SettingCode, ProgramSettingPageHandler.Save(User, RunOption, pSettingPage));
                }
            }

            if (Base.Settings != null)
            {
                foreach (ProgramSetting pSetting in Base.Settings)
                {
                    pSetting.ProgramId = Base.ProgramId;

                    // A setting is saved only when CheckByCode returns false, with false passed as
                    // the extra Save argument. Settings it reports true for are left as stored and
                    // add no result.
                    if (ProgramSettingHandler.CheckByCode(User, RunOption, pSetting) == false)
                    {
                        pResults.Add(pSetting.SettingCode, ProgramSettingHandler.Save(User, RunOption, pSetting, false));
                    }
                }
            }

            if (Base.Dashboards != null)
            {
                foreach (UserDashboard pBoard in Base.Dashboards)
                {
                    pBoard.ProgramId = Base.ProgramId;
                    // Dashboards, permission sets, permissions, parameters, categories and tags
                    // are saved unconditionally, with no lookup of existing rows.
                    pResults.Add(pBoard.BoardCode, UserDashboardHandler.Save(User, RunOption, pBoard));
                }
            }

            if (Base.PermissionSets != null)
            {
                foreach (ProgramPermissionSet pSet in Base.PermissionSets)
                {
                    pSet.ProgramId = Base.ProgramId;
                    pResults.Add(pSet.SetCode, ProgramPermissionSetHandler.Save(User, RunOption, pSet));
                }
            }

            if (Base.Permissions != null)
            {
                foreach (ProgramPermission pPermission in Base.Permissions)
                {
                    pPermission.ProgramId = Base.ProgramId;
                    pResults.Add(pPermission.PermissionCode, ProgramPermissionHandler.Save(User, RunOption, pPermission));
                }
            }

            if (Base.Parameters != null)
            {
                foreach (ProgramParameter pParameter in Base.Parameters)
                {
                    pParameter.ProgramId = Base.ProgramId;
                    pResults.Add(pParameter.ParameterCode, ProgramParameterHandler.Save(User, RunOption, pParameter));
                }
            }

            if (Base.ObjectCategories != null)
            {
                foreach (AdvObjectCategory pCategory in Base.ObjectCategories)
                {
                    pCategory.ProgramId = Base.ProgramId;
                    pResults.Add(pCategory.CategoryCode, ObjectCategoryHandler.Save(User, RunOption, pCategory));
                }
            }

            if (Base.ObjectTags != null)
            {
                foreach (AdvObjectTag pTag in Base.ObjectTags)
                {
                    pTag.ProgramId = Base.ProgramId;
                    pResults.Add(pTag.TagCode, ObjectTagHandler.Save(User, RunOption, pTag));
                }
            }

            if (Base.Menus != null)
            {
                foreach (ProgramMenuPlatforms pProgramMenu in Base.Menus)
                {

                }
            }

            if (Base.MenuClasses != null)
            {
                foreach (ProgramMenuPlatforms pProgramCategory in Base.MenuClasses)
                {

                }
            }
        }

        return pResults;
    }

    /// <summary>
    /// Returns the first non-deleted program with this exact ProgramCode, or null when none
    /// matches.
    /// </summary>
    public static ProgramInfo GetByCode(AdvUser User, RunOption RunOption, string ProgramCode)
    {
        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "Programs"))
        {
            pSql.Append("ProgramCode", ProgramCode, FieldType.Char, "=");
            pSql.Append("Deleted", false, FieldType.Bool);

            using (AdvData pData = Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pSql.Create()))
            {
                if (pData.Read())
                {
                    return new ProgramInfo(pData.RowToDetail());
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the stored version of the program as AdvVersion writes it; a program with none
    /// stored has the empty version (00.00.00).
    /// </summary>
    public static string GetVersion(AdvUser User, RunOption RunOption, ProgramInfo SelectProgram)
    {
        using (SqlOption pSqlOption = new SqlOption(SqlSource.Platform))
        {
            // When the query yields no value, Result?.ToString() passes null into AdvVersion
            // rather than throwing.
            return new AdvVersion(Application.Query.ExecSQLScaler(User, RunOption, pSqlOption,
                "select top 1 ProgramVersion from Programs where (ProgramId=" + SelectProgram.ProgramId + ")and(Deleted=0)", "ProgramVersion").Result?.ToString()).ToString();
        }
    }

    /// <summary>
    /// Runs a caller-built AdvSql as it is. The caller sets the table, filters and options.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, AdvSql Sql)
    {
        return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
    }

    /// <summary>
    /// Returns the next ProgramOrder: the largest among non-deleted programs plus one. For example,
    /// a maximum of 4 gives 5.
    /// </summary>
    public static int GetMaxOrder(AdvUser User, RunOption RunOption)
    {
        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "Programs"))
        {
            pSql.Output = "Max(ProgramOrder) as AMax";

            pSql.Append("Deleted", false, FieldType.Bool);
            SqlResult pResult = Application.Query.ExecSQLScaler(User, RunOption, pSql.SqlOption, pSql.Create(), "AMax");
            if (pResult.ResultType == ResultType.Success)
            {
                // Max over no rows gives an empty value, so the first program gets 0. A failed
                // query returns -1 below.
                if (!string.IsNullOrEmpty(pResult.Result.ToString()) && int.TryParse(pResult.Result.ToString(), out int AMax))
                {
                    return AMax + 1;
                }
                else
                    return 0;
            }

            return -1;
        }
    }

    /// <summary>
    /// Flattens a Programs list into a new AdvData with one row per non-null program. Titles are
    /// translated into the user's language and each row gets a usable icon.
    /// </summary>
    public static AdvData ToData(AdvUser User, RunOption RunOption, Programs Programs)
    {
        AdvData pData = new AdvData();

        try
        {
            foreach (ProgramInfo pProgram in Programs)
            {
                if (pProgram != null)
                {
                    AdvDataRow pRow = new AdvDataRow();
                    pRow.Add("ProgramId", pProgram.ProgramId);
                    pRow.Add("ProgramName", pProgram.ProgramName);
                    pRow.Add("ProgramCode", pProgram.ProgramCode);
                    pRow.Add("ProgramTitle", User.Language.GetString(pProgram.ProgramTitle));

                    string pIcon = Application.CheckImageUrl(User, RunOption, pProgram.ProgramIcon, "", "");
                    // The icon falls back to the default program icon when the checked URL is
                    // empty, equals the no-image address, or names a file Application.Files cannot
                    // find.
                    if ((string.IsNullOrEmpty(pIcon) || pIcon == Application.NoImageAddress) || Application.Files.Exists(User, RunOption, pIcon) == false)
                    {
                        pIcon = User.GetIcon(RunOption, "/object/program.png");
                    }

                    pRow.Add("ProgramIcon", pIcon);

                    pRow.Add("ProgramSchema", pProgram.ProgramSchema);
                    pRow.Add("ProgramVersion", pProgram.ProgramVersion);
                    pRow.Add("ProgramUrl", pProgram.ProgramUrl);

                    pRow.Add("ProgramOrder", pProgram.ProgramOrder);

                    pRow.Add("ProgramSource", pProgram.ProgramSource);
                    pRow.Add("ProgramSyncDate", pProgram.ProgramSyncDate);

                    pData.Table.Add(pRow);
                }
            }

            // Success is set only after all rows are built. An exception instead logs the error
            // and sets an Error result with id -1, and rows added before the failure stay in the
            // table.
            pData.SqlResult.ResultType = ResultType.Success;
        }

        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.UnExpectedError, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            pData.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }

        return pData;
    }

    /// <summary>
    /// Each Add reads the current row of pData. No rows gives null rather than an empty list, so
    /// callers must check for null.
    /// </summary>
    public static Programs Opens(AdvUser User, RunOption RunOption)
    {
        using (AdvSql pSql = new AdvSql(SqlSource.Platform, "Programs"))
        {
            pSql.Append("Deleted", false, FieldType.Bool);

            using (AdvData pData = Application.Query.ExecSQL(User, RunOption, pSql.SqlOption, pSql.Create()))
            {
                if (!pData.Empty())
                {
                    Programs pPrograms = new Programs();
                    while (pData.Read())
                    {
                        pPrograms.Add(pData);
                    }

                    return pPrograms;
                }
            }
        }

        return null;
    }

}
