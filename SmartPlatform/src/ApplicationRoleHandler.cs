/*
 * Reads and writes rows of the ApplicationRoles table on the platform database. Roles can be found
 * by code, id or name. Several reads open SqlOption with a second argument of -1. Loads returns
 * every row as an ApplicationRoles collection and logs when the query fails. Save inserts or
 * updates a role and, after a successful write, calls ApplicationInitial.InitialApplicationRole.
 * SaveToJson and LoadFromJson convert between roles and Json without a query.
 */
using System;
using System.Data;

public static class ApplicationRoleHandler
{
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationRoleId)
    {
        // The empty default is replaced by the ProDelete result.
        SqlResult Result = new SqlResult();
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Json = new JsonArray())
            {                
                // The id is the only value in the Json and is the key that ProDelete receives.
                Json.Add("ApplicationRoleId", ApplicationRoleId, FieldType.BigInt);
                Result = Application.Query.ProDelete(User, RunOption, SqlOption, "ApplicationRoles", Json, "ApplicationRoleId");
            }
        }
        return Result;
    }
    public static ApplicationRole LoadByRoleCode(AdvUser User, RunOption RunOption, string RoleCode)
    {
        // Quotes are doubled and null is treated as empty, so a code like A'B becomes 'A''B' in
        // the literal.
        string SqlCommand = "Select top 1 * from ApplicationRoles where RoleCode='" + (RoleCode ?? "").Replace("'", "''") + "' And Deleted=0";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand);

            if (Data.Read())
                return new ApplicationRole(Data.RowToDetail());
            else
                return null;
        }
    }
    public static ApplicationRole LoadByRoleId(AdvUser User, RunOption RunOption, string ApplicationRoleId)
    {
        // The id is compared as a quoted string literal, e.g. '12', after quote doubling; only
        // live rows match.
        string SqlCommand = "Select top 1 * from ApplicationRoles where ApplicationRoleId='" + (ApplicationRoleId ?? "").Replace("'", "''") + "' And Deleted=0";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform, -1))
        {
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand);

            if (Data.Read())
                return new ApplicationRole(Data.RowToDetail());
            else
                return null;
        }
    }


    public static AdvData Load(AdvUser User, RunOption RunOption, int ApplicationRoleId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform, -1))
        {
            // No Deleted filter, so soft-deleted roles are returned too; the caller owns the
            // unread AdvData.
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ApplicationRoles where ApplicationRoleId=" + ApplicationRoleId.ToString());
        }
    }


    public static ApplicationRoles Loads(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform, -1))
        {
            // No Deleted filter here, so deleted roles are included in the collection.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ApplicationRoles"))
            {
                // On failure the error is logged, the out message gets the result type and note,
                // and null is returned; Message is set on every path.
                if (Data.SqlResult.ResultType != ResultType.Successful)
                {
                    Application.Savelog(User, RunOption, LogType.General, ResultType.None, Application.Message(Messages.ErrorEmptyData), "Application DataBase Error", Data.SqlResult.Note);
                    Message = new ActionMessage(Data.SqlResult.ResultType, Code.Message(Data.SqlResult.ResultType), Data.SqlResult.Note);

                    return null;
                }

                ApplicationRoles Roles = new ApplicationRoles();
                // Each row becomes one role; an empty table gives an empty collection, not null.
                while (Data.Read())
                    Roles.Add(new ApplicationRole(Data.RowToDetail()));

                Message = new ActionMessage(ResultType.Successful, Messages.Success);
                return Roles;

            }
        }
    }


    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationRole Role)
    {
        using (JsonList Json = new JsonArray())
        {
            // A generated code is written back onto Role, so the caller sees the saved code.
            if (string.IsNullOrEmpty(Role.RoleCode))
                Role.RoleCode = Code.GetGuid(0, "");


            Json.Add("RoleCode", Role.RoleCode, FieldType.NVarChar);
            Json.Add("RoleName", Role.RoleName, FieldType.NVarChar);
            Json.Add("RoleTitle", Role.RoleTitle, FieldType.NVarChar);
            // Deleted is written as "0" with Bool type on every save, including updates.
            Json.Add("Deleted", "0", FieldType.Bool);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                SqlResult Result;

                // A positive id means update with the id as key; zero or below means insert.
                if (Role.ApplicationRoleId > 0)
                {
                    Json.Add("ApplicationRoleId", Role.ApplicationRoleId, FieldType.BigInt);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationRoles", Json, "ApplicationRoleId");
                }
                else
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationRoles", Json, "ApplicationRoleId");

                // Role initialization reruns only when the write succeeded.
                if (Result.ResultType == ResultType.Successful)
                    ApplicationInitial.InitialApplicationRole(User, RunOption);

                return Result;
            }
        }
    }


    public static ApplicationRole GetByCode(AdvUser User, RunOption RunOption, string classCode)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationRoles"))
        {
            // The classCode parameter is matched against the RoleCode column, among live rows.
            Sql.Append("RoleCode", classCode, FieldType.NVarChar, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new ApplicationRole(Data.RowToDetail());
                else
                    return null;
            }
        }
    }


    public static ApplicationRole GetByName(AdvUser User, RunOption RunOption, string RoleName)
    {
        using (AdvSql Sql = new AdvSql(SqlSource.Platform, "ApplicationRoles"))
        {
            Sql.Append("RoleName", RoleName, FieldType.NVarChar, "=");
            Sql.Append("Deleted", false, FieldType.Bool);

            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create()))
            {
                if (Data.Read())
                    return new ApplicationRole(Data.RowToDetail());
                else
                    return null;
            }
        }
    }


    public static ApplicationRole LoadById(AdvUser User, RunOption RunOption, string ApplicationRoleId)
    {
        // Same statement and options as LoadByRoleId: a quoted id, live rows only, first match.
        string SqlCommand = "Select top 1 * from ApplicationRoles where ApplicationRoleId='" + (ApplicationRoleId ?? "").Replace("'", "''") + "' And Deleted=0";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform, -1))
        {
            AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlCommand);

            if (Data.Read())
                return new ApplicationRole(Data.RowToDetail());
            else
                return null;
        }
    }

    public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationRole applicationRole, out ActionMessage message)
    {
        Json Json = applicationRole.ToJson();
        Json.Type = DataType.Object;

        message = new ActionMessage(ResultType.Successful, Messages.Success);

        return Json;
    }

    internal static ApplicationRole LoadFromJson(AdvUser User, RunOption RunOption, JsonList Json, out ActionMessage Message)
    {
        // A null input gives an Error message with the note "input is null" and a null role.
        if (Json == null)
        {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorEmptyData, "input is null");
            return null;
        }
        else
        {
            ApplicationRole Role = new ApplicationRole(Json);
            Message = new ActionMessage(ResultType.Successful, Messages.Success);

            return Role;
        }
    }
}
