/*
 * Maps objects to object types and lists types. Type rows in ObjectTypes link to objects by name:
 * an ObjectTypeName equals the ObjectName of an entry in Application.Objects. GetByCode and
 * GetCode rely on this link to go from an object code to a type id and back.
 */
namespace ultra_library;

public static class ObjectTypeControl
{
    /// <summary>
    /// نام شئ
    /// </summary>
    public static string GetObjectType(AdvUser User, RunOption RunOption, string ObjectId)
    {
        int Id;
        // A non-numeric ObjectId, or no business, returns an empty string without a query; only
        // the parsed int is put into the SQL.
        if (User.Business(RunOption) != null && int.TryParse(ObjectId, out Id))
            using (var sqlOption = new SqlOption())
            {
                var SqlResult = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sqlOption,
                    "Select ObjectTypeName from ObjectsInfo where (ObjectId=" + Id + ")and(Deleted=0)",
                    "ObjectTypeName");
                // Reads ObjectTypeName from ObjectsInfo for a non-deleted row; a failed query also
                // yields an empty string.
                if (SqlResult.ResultType == ResultType.Success) return SqlResult.Result.ToString();
            }

        return string.Empty;
    }

    /// <summary>
    /// دریافت اقلام
    /// </summary>
    public static AdvData GetObjectTypes(AdvUser User, RunOption RunOption, string ObjectPlatform)
    {
        string Platform = "";
        int PlatformId;
        // The platform filter is added only when ObjectPlatform parses; for example, "2" adds
        // and(ObjectPlatform=2). Otherwise all non-deleted types are returned, ordered by
        // ObjectTypeOrder.
        if (int.TryParse(ObjectPlatform, out PlatformId)) Platform = "and(ObjectPlatform=" + PlatformId + ")";
        //بارگیری اطلاعات
        using (var sqlOption = new SqlOption())
        {
            return Application.Query.ExecSQL(User, RunOption, sqlOption,
                "select * from ObjectTypes where (Deleted=0) " + Platform + " order by ObjectTypeOrder");
        }
    }


    /// <summary>
    /// دریافت اقلام
    /// </summary>
    public static AdvData Load(AdvUser User, RunOption RunOption)
    {
        //بارگیری اطلاعات
        using (var sqlOption = new SqlOption())
        {
            // Works the same as GetObjectTypes, but with no platform filter.
            return Application.Query.ExecSQL(User, RunOption, sqlOption,
                "Select * from ObjectTypes where (Deleted=0) order by ObjectTypeOrder");
        }
    }

    internal static int GetByCode(AdvUser User, RunOption RunOption, string ObjectCode)
    {
        // An unknown object code returns 0 without a query; otherwise the type id is looked up by
        // the object's name.
        var Item = Application.Objects.GetByCode(ObjectCode);
        if (Item != null)
            using (var sql = new AdvSql("ObjectTypes"))
            {
                sql.Output = "ObjectTypeId";
                sql.Append("ObjectTypeName", Item.ObjectName);
                sql.Append("Deleted", false, FieldType.Boolean);
                var SqlResult = Application.Query.ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(),
                    "ObjectTypeId");
                if (SqlResult.ResultType == ResultType.Success) return (int)SqlResult.ResultId;
            }
        else
            return 0;

        return 0;
    }

    internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectTypeId)
    {
        using (var Sql = new AdvSql("ObjectTypes"))
        {
            Sql.Output = "ObjectTypeName";
            Sql.Append("ObjectTypeId", ObjectTypeId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            var SqlResult = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(),
                "ObjectTypeName");
            if (SqlResult.ResultType == ResultType.Success)
            {
                // The stored type name is used to index Application.Objects, and that object's
                // code is returned; the result is an empty string when the query fails or no
                // object matches.
                var ObjectCode = SqlResult.ToString();
                var Object = Application.Objects[ObjectCode];
                if (Object != null)
                    return Object.ObjectCode;
            }
        }

        return string.Empty;
    }
}
