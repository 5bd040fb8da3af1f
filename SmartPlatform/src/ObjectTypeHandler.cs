/*
 * Keeps the ObjectTypes table in step with the four in-memory object registries (Objects,
 * ServiceObjects, AppObjects, FrameObjects) and answers lookups between type ids, names and codes.
 * Reads use the Platform SQL source and skip rows flagged Deleted. Name and code lookups search
 * the registries in that fixed order, and the first match wins. Initial walks all four registries
 * and saves one row per object through Save, reusing existing ids so that existing rows are
 * updated. Delete only sets the Deleted flag, which hides the row from every other query here.
 */
using System;
using System.Linq;

public static class ObjectTypeHandler
{
    #region -- Select ---------------
    /// <summary>
    /// Returns the type name of one object from ObjectsInfo, or an empty string in every failing
    /// case.
    /// </summary>
    public static string GetObjectType(AdvUser User, RunOption RunOption, string ObjectId)
    {
        string iObjectId = ObjectId;
        long iId;
        // No query runs unless the user has a business for this RunOption and the id parses as a
        // long. For example, "42" queries ObjectId=42, while "abc" or an empty string returns ""
        // at once.
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(iObjectId) && long.TryParse(iObjectId, out iId))
        {
            using (SqlOption sOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, sOption, "Select ObjectTypeName from ObjectsInfo where (ObjectId=" + iId.ToString() + ")and(Deleted=0)", "ObjectTypeName");
                if (Result.ResultType == ResultType.Successful)
                {
                    return Result.Result.ToString();
                }
                return string.Empty;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// The platform filter is optional. Null or empty lists all live types, "2" adds
    /// and(ObjectPlatform=2), and any text that does not parse as an int gives an empty result.
    /// </summary>
    public static AdvData GetObjectTypes(AdvUser User, RunOption RunOption, string ObjectPlatform)
    {
        string sWhere = "";

        if (!string.IsNullOrEmpty(ObjectPlatform))
        {
            int iPlatform;
            if (int.TryParse(ObjectPlatform, out iPlatform))
            {
                sWhere = "and(ObjectPlatform=" + iPlatform.ToString() + ")";
            }
            else
            {
                // 1=0 is never true, so an unparsable platform returns no rows rather than an
                // unfiltered list.
                sWhere = "and(1=0)";
            }
        }

        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, sOption, "select * from ObjectTypes where (Deleted=0) " + sWhere + " order by ObjectTypeOrder");
        }
    }
    /// <summary>
    /// All live types, ordered by ObjectTypeOrder, the same as GetObjectTypes with no platform
    /// filter.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, sOption, "Select * from ObjectTypes where (Deleted=0) order by ObjectTypeOrder");
        }
    }
    /// <summary>
    /// Writes the type's platform, code, name, option and order, with Deleted forced to false, so
    /// saving also clears a deleted flag on the row.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvObjectType ObjectType)
    {
        using (JsonList jList = new JsonObject())
        {
            jList.Add("ObjectPlatform", (int)ObjectType.ObjectPlatform, FieldType.Integer);
            jList.Add("ObjectTypeCode", ObjectType.ObjectTypeCode, FieldType.Guid);
            jList.Add("ObjectTypeName", ObjectType.ObjectTypeName, FieldType.Text);
            jList.Add("ObjectTypeOption", ObjectType.ObjectTypeOption, FieldType.Text);
            jList.Add("ObjectTypeOrder", ObjectType.ObjectTypeOrder, FieldType.Text);
            jList.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption sOption = new SqlOption(SqlSource.Platform))
            {
                // Only a positive id leads to an update; zero or a negative id inserts a new row.
                if (ObjectType.ObjectTypeId > 0)
                {
                    jList.Add("ObjectTypeId", ObjectType.ObjectTypeId, FieldType.Identity);
                    return Application.Query.ProUpdate(User, RunOption, sOption, "ObjectTypes", jList, "ObjectTypeId");
                }
                return Application.Query.ProInsert(User, RunOption, sOption, "ObjectTypes", jList, "ObjectTypeId");
            }
        }
    }
    /// <summary>
    /// Resolves an object code to a type id in two steps. First the code is looked up in the
    /// registries, then the matching object's name is looked up in ObjectTypes. It returns 0 when
    /// either step finds nothing.
    /// </summary>
    internal static int GetByCode(AdvUser User, RunOption RunOption, string ObjectCode)
    {
        // Registries are searched in a fixed order, and the first one holding the code decides
        // which object name is used.
        var uItem = Application.Objects.GetByCode(ObjectCode);
        if (uItem == null)
        {
            uItem = Application.ServiceObjects.GetByCode(ObjectCode);
        }
        if (uItem == null)
        {
            uItem = Application.AppObjects.GetByCode(ObjectCode);
        }
        if (uItem == null)
        {
            uItem = Application.FrameObjects.GetByCode(ObjectCode);
        }

        // The type row is matched by ObjectTypeName equal to the registry object's name, among
        // live rows only.
        if (uItem != null)
        {
            using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectTypes"))
            {
                sql.Output = "ObjectTypeId";
                sql.Append("ObjectTypeName", uItem.ObjectName, FieldType.Text, "=");
                sql.Append("Deleted", false, FieldType.Boolean);
                SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), sql.Output);
                if (Result.ResultType == ResultType.Successful)
                {
                    return (int)Result.ResultId;
                }
                return 0;
            }
        }
        else
        {
            return 0;
        }

    }
    /// <summary>
    /// Maps a type id to its stored name among live rows, returning "" when no row is found or the
    /// query fails.
    /// </summary>
    internal static string GetName(AdvUser User, RunOption RunOption, int objectType)
    {
        using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectTypes"))
        {
            sql.Output = "ObjectTypeName";
            sql.Append("ObjectTypeId", objectType, FieldType.Text, "=");
            sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), sql.Output);
            if (Result.ResultType == ResultType.Successful)
            {
                return Result.Result.ToString();
            }
            return "";
        }
    }
    /// <summary>
    /// Maps a type id to an object code by reading the stored type name and then finding that name
    /// in the registries.
    /// </summary>
    internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectTypeId)
    {
        using (AdvSql sql = new AdvSql(SqlSource.Platform, "ObjectTypes"))
        {
            sql.Output = " top 1 ObjectTypeName";
            sql.Append("ObjectTypeId", ObjectTypeId, FieldType.Integer, "=");
            sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectTypeName");
            if (Result.ResultType == ResultType.Successful)
            {
                string ObjectName = Result.ToString();

                // The name is looked up in the same registry order as GetByCode. The first
                // registry that has an entry gives the code, and no match gives an empty string.
                UltraObjectItem uItem = Application.Objects[ObjectName];
                if (uItem != null) { return uItem.ObjectCode; }

                uItem = Application.ServiceObjects[ObjectName];
                if (uItem != null) { return uItem.ObjectCode; }

                uItem = Application.AppObjects[ObjectName];
                if (uItem != null) { return uItem.ObjectCode; }

                uItem = Application.FrameObjects[ObjectName];
                if (uItem != null) { return uItem.ObjectCode; }

                return string.Empty;
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns at most one live row for the type id.
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption, int ObjectTypeId)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, sOption, "Select top 1 * from ObjectTypes where (ObjectTypeId=" + ObjectTypeId + ")and(Deleted=0)");
        }
    }
    /// <summary>
    /// Rebuilds ObjectTypes from the registries. Every registry object is saved in turn, and each
    /// save result is collected under the object's name.
    /// </summary>
    public static SqlResult Initial(AdvUser User, RunOption RunOption)
    {
        using (JsonList jIDs = new JsonObject())
        {
            using (SqlOption sOption = new SqlOption(SqlSource.Platform))
            {
                using (AdvData rData = Application.Query.ExecSQL(User, RunOption, sOption, "Select * from ObjectTypes where Deleted = 0"))
                {
                    // If reading the existing types fails, that result is returned and nothing is
                    // saved.
                    if (rData.SqlResult.ResultType != ResultType.Successful)
                    {
                        return rData.SqlResult;
                    }
                    while (rData.Read())
                    {
                        // Maps each existing type name, lowercased, to its id, so that known
                        // objects below keep their current row id.
                        jIDs.Add(rData["ObjectTypeName"].ToString().ToLower(), rData["ObjectTypeId"].ToString().ToLower());
                    }
                    SqlResults Result = new SqlResults();
                    // The order counter is shared across all four loops, so ObjectTypeOrder runs
                    // on through Objects, then ServiceObjects, AppObjects and FrameObjects. For
                    // example, three web objects get 0–2 and the first service object gets 3.
                    int i = 0;
                    foreach (var uItem in Application.Objects)
                    {
                        using (AdvObjectType objType = new AdvObjectType())
                        {
                            int iID;
                            // When the object's name is found in the map with a numeric id, that
                            // id is set, so Save updates the row; otherwise the id stays unset and
                            // Save inserts.
                            if (jIDs[uItem.ObjectName] != null && int.TryParse(jIDs[uItem.ObjectName].ToString(), out iID))
                            {
                                objType.ObjectTypeId = iID;
                            }
                            // The platform written for each row depends only on which registry the
                            // object came from: Web, WebService, WebApp or WebFrame.
                            objType.ObjectPlatform = ObjectPlatform.Web;
                            objType.ObjectTypeName = uItem.ObjectName;
                            objType.ObjectTypeCode = uItem.ObjectCode;

                            objType.ObjectTypeOption = "";
                            objType.ObjectTypeOrder = i++;

                            Result.Add(uItem.ObjectName, Save(User, RunOption, objType));
                        }
                    }
                    foreach (var uItem in Application.ServiceObjects)
                    {
                        using (AdvObjectType objType = new AdvObjectType())
                        {
                            int iID;
                            if (jIDs[uItem.ObjectName] != null && int.TryParse(jIDs[uItem.ObjectName].ToString(), out iID))
                            {
                                objType.ObjectTypeId = iID;
                            }
                            objType.ObjectPlatform = ObjectPlatform.WebService;
                            objType.ObjectTypeName = uItem.ObjectName;
                            objType.ObjectTypeCode = uItem.ObjectCode;

                            objType.ObjectTypeOption = "";
                            objType.ObjectTypeOrder = i++;
                            Result.Add(uItem.ObjectName, Save(User, RunOption, objType));
                        }
                    }
                    foreach (var uItem in Application.AppObjects)
                    {
                        using (AdvObjectType objType = new AdvObjectType())
                        {
                            int iID;
                            if (jIDs[uItem.ObjectName] != null && int.TryParse(jIDs[uItem.ObjectName].ToString(), out iID))
                            {
                                objType.ObjectTypeId = iID;
                            }
                            objType.ObjectPlatform = ObjectPlatform.WebApp;
                            objType.ObjectTypeName = uItem.ObjectName;
                            objType.ObjectTypeCode = uItem.ObjectCode;

                            objType.ObjectTypeOption = "";
                            objType.ObjectTypeOrder = i++;
                            Result.Add(uItem.ObjectName, Save(User, RunOption, objType));
                        }
                    }
                    foreach (var uItem in Application.FrameObjects)
                    {
                        using (AdvObjectType objType = new AdvObjectType())
                        {
                            int iID;
                            if (jIDs[uItem.ObjectName] != null && int.TryParse(jIDs[uItem.ObjectName].ToString(), out iID))
                            {
                                objType.ObjectTypeId = iID;
                            }
                            objType.ObjectPlatform = ObjectPlatform.WebFrame;
                            objType.ObjectTypeName = uItem.ObjectName;
                            objType.ObjectTypeCode = uItem.ObjectCode;

                            objType.ObjectTypeOption = "";
                            objType.ObjectTypeOrder = i++;
                            Result.Add(uItem.ObjectName, Save(User, RunOption, objType));
                        }
                    }
                    // The per-object results are reduced to a single SqlResult carrying the
                    // collection's overall ResultType and Note.
                    return new SqlResult(Result.ResultType, Result.Note);
                }
            }
        }

    }
    #endregion
    #region -- Delete -------------
    /// <summary>
    /// Soft delete: the row stays in the table with Deleted = 1, and every read in this class then
    /// leaves it out.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ObjectTypeId)
    {
        using (SqlOption sOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.RunSQL(User, RunOption, sOption, "Update ObjectTypes set Deleted = 1 where ObjectTypeId=" + ObjectTypeId.ToString());
        }
    }
    #endregion
}
