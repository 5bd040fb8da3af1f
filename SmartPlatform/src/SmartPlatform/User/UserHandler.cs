/*
 * Manages platform users against the Platform SQL source: looking up user and group rows,
 * registering, saving and deleting users, changing passwords, keeping notes, tags and messages,
 * and running the whole sign-in and sign-out cycle. Sign-in has two stages. One of the Login*
 * credential methods (stored procedure, directory bind, remote web service, email or mobile)
 * returns the user's row as a JsonList. Login then applies that row to the AdvUser, checking
 * security, group, activity, restrictions, start business and default program, and finishes with
 * SetBegin and a redirect. Between requests, state lives either in Application.Session under the
 * user's UserKey setting (SmartClient root) or in "token" and "initial" cookies; SetSession writes
 * it and GetSession reads it back. Users and groups share the Users table, told apart by UserModel
 * 1 and 0, and most queries skip rows flagged Deleted.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using SmartPlatform.Controls;
using SmartPlatform.DataControl.User;

namespace SmartPlatform.User
{
    /// <summary>
    /// Static class with no fields: each call gets its user, run options and database access from
    /// the AdvUser and RunOption it is passed, so methods can be called in any order except where
    /// one documents a needed prior step.
    /// </summary>
    public static class UserHandler
    {
        #region Functions
        /// <summary>
        /// Loads one user row (UserModel=1, so group rows never match) that is not soft-deleted,
        /// and returns null when nothing matches. The UserInfo is built from the current row inside
        /// the using block, before the reader and SqlOption are disposed.
        /// </summary>
        public static UserInfo Get(AdvUser User, RunOption RunOption, int UserId)
        {
            // Two stacked using statements dispose the query data first and then the SqlOption, on
            // every return path.
            using (var sql = new SqlOption(SqlSource.Platform))
            using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from UsersInfo where (UserId=" + UserId.ToString() + ")and(UserModel=1)and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return new UserInfo(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Builds the full name in SQL as FirstName, a space, then LastName. For FirstName "A" and
        /// LastName "B" the scalar is "A B". Any result that is not Successful gives an empty
        /// string, so a caller cannot tell a missing user from a query failure.
        /// </summary>
        public static string GetName(AdvUser User, RunOption RunOption, long UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                var aResult = Application.Query.ExecSQLScaler(User, RunOption, sql, "Select FirstName+' '+LastName as FullName from UsersInfo where (UserId=" + UserId.ToString() + ")and(UserModel=1)and(Deleted=0)","FullName");
                if (aResult.ResultType == ResultType.Successful)
                {
                    return aResult.Result.ToString();
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Returns the raw, unread AdvData for one active user row. The caller owns it: it must
        /// call Read before using fields and must dispose it.
        /// </summary>
        public static AdvData GetData(AdvUser User, RunOption RunOption, long UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from UsersInfo where (UserId=" + UserId.ToString() + ")and(UserModel=1)and(Deleted=0)");
            }
        }
        /// <summary>
        /// Same lookup by user name, but it returns null at once when the current user has no
        /// business for this RunOption. Callers must handle both a null and an empty result.
        /// </summary>
        public static AdvData GetData(AdvUser User, RunOption RunOption, string UserName)
        {
            if (User.Business(RunOption) == null)
                return null;
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                // The user name is passed through Code.Quote with a single-quote character before
                // it is placed into the WHERE clause.
                return Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from UsersInfo where (UserName=" + Code.Quote(UserName, "'") + ")and(UserModel=1)and(Deleted=0)");
            }
        }
        /// <summary>
        /// Finds a user by mobile number. The query has no top 1, so when several active user rows
        /// share a number only the first one read is used. Returns null when none match.
        /// </summary>
        public static UserInfo GetByPhone(AdvUser User, RunOption RunOption, string UserMobile)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select * From UsersInfo Where (UserMobile=" + Code.Quote(UserMobile, "'") + ")and(UserModel=1)and(Deleted=0)"))
                {
                    if (Data.Read())
                    {
                        return new UserInfo(Data.RowToDetail());
                    }
                    else
                        return null;
                }
            }
        }
        /// <summary>
        /// Administrative password reset: sets the hash for any UserId without checking the old
        /// password, then ends all of that user's sessions so every client must sign in again with
        /// the new password.
        /// </summary>
        public static SqlResult ChangePassword(AdvUser User, RunOption RunOption, int UserId, string NewPass)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
                using(JsonList List = new JsonObject())
            {
                // The hashing helper is built per call; the hash text is prefixed with 0X and
                // tagged ByteArray so that UserPass is written as binary rather than as text.
                var hash = new AdvHashing(HashingType.MD5);
                List.Add("UserId", UserId.ToString(), FieldType.NA);
                List.Add("UserPass", "0X" + hash.Encrypt(NewPass), FieldType.ByteArray);
                var aResult = Application.Query.ProUpdate(User, RunOption, sql, "Users", List, "UserId");
                // Runs after the update and ends every session of the target user; its outcome
                // does not change the returned SqlResult.
                UserSessionHandler.Terminate(User, RunOption, UserId);//recall Login
                return aResult;
            }
        }
        /// <summary>
        /// Self-service password change for the signed-in user: the old password must match before
        /// the new hash is written, and on success every other session of the user is ended.
        /// </summary>
        public static FunctionResult ChangePassword(AdvUser User, RunOption RunOption, string OldPass, string NewPass)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                // The old password is hashed by SQL Server's hashbytes('md5', ...) and compared
                // with the stored UserPass, so a wrong old password just yields no row.
                // ParentId<>0 and deleted=0 must also hold.
                var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * From UsersInfo where (ParentId<>0)and(UserId=" + User.UserId.ToString() + ")And(UserPass=hashbytes('md5'," + Code.Quote(OldPass, "'") + "))and(deleted=0)");
                // Data is not held in a using statement, so the finally block below disposes it on
                // every return path, including the early error returns.
                try
                {
                    if (Data.Read())
                    {
                        // The ChangePassword user log is written before the update runs, so it is
                        // recorded even when the update then fails.
                        using (JsonList Detail = new JsonObject())
                        {
                            Detail.Add("UserId", User.UserId.ToString());
                            Detail.Add("LogTypeId", ((int)UserLogType.ChangePassword).ToString());
                            UserLogHandler.SaveUserLog(User, RunOption, Detail);
                        }
                        var aUltraEncoding = new AdvHashing(HashingType.MD5);
                        // Builds the binary literal directly: 0x followed by the hash text. top(1)
                        // limits the change to a single row.
                        var aResult = Application.Query.RunSQL(User, RunOption, sql, "Update top(1) Users Set UserPass=0x" + aUltraEncoding.Encrypt(NewPass) + " where (UserId=" + User.UserId.ToString() + ")");
                        // ResultId is read as the count of affected rows; zero means nothing was
                        // updated and the error branch logs the failure.
                        if (aResult.ResultId > 0)
                        {
                            // With a live session, only the other sessions are ended so the caller
                            // stays signed in; with no session object, all sessions of the user
                            // are ended.
                            if (User.Session != null)
                            {
                                UserSessionHandler.TerminateOther(User, RunOption, User.UserId, User.Session.SessionId);
                            }
                            else
                            {
                                UserSessionHandler.Terminate(User, RunOption, User.UserId);
                            }
                            return new FunctionResult(User.Message(global::Smart.Messages.SuccessUpdate));
                        }
                        else
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.UnsuccessfulSave, Titles.Password, global::Smart.Messages.ErrorInSave, RunOption.SaveToJson(User));
                            return new FunctionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorInSave));
                        }
                    }
                    else
                    {
                        // No matching row is reported as ErrorPassword, whether the old password
                        // was wrong or the user failed the ParentId or deleted filter.
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.EmptyData, Titles.Password, global::Smart.Messages.ErrorPassword, RunOption.SaveToJson(User));
                        return new FunctionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorPassword));
                    }
                }
                finally
                {
                    Data?.Dispose();
                }
            }
        }
        /// <summary>
        /// Registers a new user after CheckUser confirms the name, email and mobile are free.
        /// Returns the new UserId, or -1 with Message explaining the failure.
        /// </summary>
        public static long RegisterUser(AdvUser User, RunOption RunOption, UserInfo UserInfo, string Password, out ActionMessage Message)
        {
            // A clash found by CheckUser stops registration before any write; Message is the one
            // CheckUser set.
            if (!CheckUser(User, RunOption, UserInfo, out Message))
                return -1;
            using (var UserList = new JsonObject())
            {
                UserList.Add("UserName", UserInfo.UserName, FieldType.NVarChar);
                UserList.Add("ParentId", UserInfo.ParentId.ToString(), FieldType.Number);
                UserList.Add("FirstName", UserInfo.FirstName, FieldType.NVarChar);
                UserList.Add("LastName", UserInfo.LastName, FieldType.NVarChar);
                UserList.Add("UserEmail", UserInfo.UserEmail, FieldType.NVarChar);
                // The mobile number is added with no explicit FieldType, unlike the other text
                // columns, so its type comes from JsonList.Add's default.
                UserList.Add("UserMobile", UserInfo.UserMobile);
                UserList.Add("UserActive", UserInfo.UserActive.ToString(), FieldType.TrueFalse);
                // New users start with the icon that User.GetIcon resolves for
                // "/profile/unknown.png".
                UserList.Add("UserImg", User.GetIcon(RunOption, "/profile/unknown.png"), FieldType.NVarChar);
                // Fixed defaults for a new row: LoginMax 1000, a fresh GUID as SecurityCode,
                // UserModel 1 (a user, not a group), UserClass 0, BusinessId 0 and not deleted.
                UserList.Add("LoginMax", "1000", FieldType.Number);
                UserList.Add("SecurityCode", Code.GetGuid());
                UserList.Add("UserModel", "1", FieldType.Number);
                UserList.Add("UserClass", "0", FieldType.Number);
                UserList.Add("BusinessId", "0", FieldType.Number);
                UserList.Add("Deleted", "0", FieldType.TrueFalse);
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    // ProInsert returns the new key in ResultId; that value is used as the UserId
                    // for the password write and the log entry below.
                    var aResult = Application.Query.ProInsert(User, RunOption, sql, "Users", UserList, "UserId");
                    if (aResult.ResultType == ResultType.Successful)
                    {
                        // With an empty or null password, the row is inserted and no password
                        // write happens.
                        if (!string.IsNullOrEmpty(Password))
                        {
                            using (var PassDetail = new JsonObject())
                            {
                                PassDetail.Add("UserId", aResult.ResultId, FieldType.NA);
                                PassDetail.Add("UserPass", "0X" + new AdvHashing(HashingType.MD5).Encrypt(Password), FieldType.ByteArray);
                                // The password is written in a second update keyed on the new
                                // UserId. Its result is not checked; the method's outcome depends
                                // only on the insert.
                                Application.Query.ProUpdate(User, RunOption, sql, "Users", PassDetail, "UserId");
                            }
                        }
                        using (var LogDetail = new JsonObject())
                        {
                            // Records a Register user log carrying the new UserId.
                            LogDetail.Add("UserId", aResult.ResultId);
                            LogDetail.Add("LogTypeId", ((int)UserLogType.Register).ToString());
                            UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                        }
                        Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.SuccessSave,"",null);
                        return aResult.ResultId;
                    }
                    else
                    {
                        // On insert failure the caller gets ErrorInRegister and the insert's Note
                        // goes to the application log.
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInRegister, "Error in Register",null);
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.UnsuccessfulSave, Titles.Register, global::Smart.Messages.ErrorInRegister, aResult.Note);
                        return -1;
                    }
                }
            }
        }
        /// <summary>
        /// Checks that a user name, email and mobile are not already in use. Returns false with a
        /// warning Message at the first clash, checked in that order, and true otherwise.
        /// </summary>
        public static bool CheckUser(AdvUser User, RunOption RunOption, UserInfo UserInfo, out ActionMessage Message)
        {
            // Shared filter suffix, appended to each of the three lookups so they all use the same
            // scope.
            System.Text.StringBuilder Query = new System.Text.StringBuilder();
            // With business checking on, only rows in the caller's business or in business 0
            // count. For BusinessId 12 the fragment is "and(BusinessId=12 or BusinessId = 0)", so
            // users in business 0 clash with every business.
            if (Application.IsCheckBusiness)
            {
                Query.Append("and(BusinessId=" + User.BusinessId.ToString() + " or BusinessId = 0)");
            }
            // When editing an existing user, its own row is excluded. For UserId 7 the fragment
            // adds "and(UserId<>7)", so keeping the same name is not a clash.
            if (UserInfo.UserId > 0)
            {
                Query.Append("and(UserId<>" + UserInfo.UserId.ToString() + ")");
            }
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                // The name check reads UsersInfo with UserModel=1, so a group row with the same
                // name does not count as a clash here.
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from UsersInfo where (UserName=" + Code.Quote(UserInfo.UserName, "'") + ")" + Query.ToString() + "and(Deleted=0)and(UserModel=1)"))
                {
                    if (!Data.Empty())
                    {
                        Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.User, global::Smart.Messages.WarningExistUserName, RunOption.SaveToJson(User));
                        Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.WarningExistUserName, User.Message(global::Smart.Messages.WarningExistUserName),null);
                        return false;
                    }
                }
            }
            // Email and mobile are checked only when given. These lookups read the Users table
            // with no UserModel filter, so group rows can clash too.
            if (!string.IsNullOrEmpty(UserInfo.UserEmail))
            {
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    // The N prefix makes the quoted email a Unicode (nvarchar) literal in SQL
                    // Server.
                    using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserEmail=N" + Code.Quote(UserInfo.UserEmail, "'") + ")" + Query.ToString() + "and(Deleted=0)"))
                    {
                        if (!Data.Empty())
                        {
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.User, global::Smart.Messages.WarningExistEmail, RunOption.SaveToJson(User));
                            Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.WarningExistEmail, "",null);
                            return false;
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(UserInfo.UserMobile))
            {
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserMobile=" + Code.Quote(UserInfo.UserMobile, "'") + ")" + Query.ToString() + "and(Deleted=0)"))
                    {
                        if (!Data.Empty())
                        {
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.User, global::Smart.Messages.WarningExistMobile, RunOption.SaveToJson(User));
                            Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.WarningExistMobile, "",null);
                            return false;
                        }
                    }
                }
            }
            // Reached only when no lookup found a clash.
            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Succussed, "",null);
            return true;
        }
        /// <summary>
        /// Looks up the first non-deleted user row with this exact name through the AdvSql builder
        /// and returns its UserId as a scalar. ValidateMobile and ValidateEmail treat a ResultId of
        /// -1 as no match.
        /// </summary>
        public static SqlResult CheckUserName(AdvUser User, RunOption RunOption, string UserName)
        {
            using (var SqlUser = new AdvSql(SqlSource.Platform, "Users"))
            {
                SqlUser.Output = "top 1 UserId";
                SqlUser.Append("UserName", UserName, FieldType.NVarChar, "=");
                // UserModel is compared as the string "1", which keeps the lookup to user rows.
                SqlUser.Append("UserModel", "1", FieldType.VarChar, "=");
                SqlUser.Append("Deleted", false, FieldType.TrueFalse);
                return Application.Query.ExecSQLScaler(User, RunOption, SqlUser.SqlOption, SqlUser.Create(), "UserId");
            }
        }
        /// <summary>
        /// Same lookup as CheckUserName but on UserMobile, returning the first matching UserId.
        /// </summary>
        public static SqlResult CheckUserPhone(AdvUser User, RunOption RunOption, string UserPhone)
        {
            using (var SqlUser = new AdvSql(SqlSource.Platform, "Users"))
            {
                SqlUser.Output = "top 1 UserId";
                SqlUser.Append("UserMobile", UserPhone, FieldType.NVarChar, "=");
                SqlUser.Append("UserModel", "1", FieldType.VarChar, "=");
                SqlUser.Append("Deleted", false, FieldType.TrueFalse);
                return Application.Query.ExecSQLScaler(User, RunOption, SqlUser.SqlOption, SqlUser.Create(), "UserId");
            }
        }
        /// <summary>
        /// Collects the groups of the signed-in user: the primary group from the ParentId column
        /// first, then each extra membership in UserGroupsInfo. Any exception is logged and returns
        /// null, not a partial list.
        /// </summary>
        public static UserGroups GetGroups(AdvUser User, RunOption RunOption)
        {
            try
            {
            UserGroups nGroups = new UserGroups();
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select * from UsersInfo where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                    {
                        if (Data.Read())
                        {
                            // ParentId holds the primary group id; a value that does not parse as
                            // int is skipped with no error.
                            if (int.TryParse(Data["ParentId"].ToString(), out int intParentId))
                            {
                                // The group object comes from the business's cached Groups by id;
                                // what the indexer returns for an unknown id decides what gets
                                // added.
                                nGroups.Add(User.Business(RunOption).Groups[intParentId]);//ADd First Group
                            }
                        }
                    }
                    // Extra memberships, read after the primary group so the primary group stays
                    // first in the list.
                    using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select * from UserGroupsInfo where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                    {
                        while (Data.Read())
                        {
                            if (int.TryParse(Data["GroupId"].ToString(), out int intGroupId))
                            {
                                nGroups.Add(User.Business(RunOption).Groups[intGroupId]);
                            }
                        }
                    }
                }
                return nGroups;
            }
            catch (Exception e)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.NA, Titles.Group, global::Smart.Messages.ErrorConvertData, e.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns up to ten objects the user opened in the current program during the last seven
        /// days, with translated titles and a filled-in URL. Returns null when no business or
        /// program is selected or there is no recent activity.
        /// </summary>
        public static AdvData Offers(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            var Program = User.Program(RunOption);
            var Business = User.Business(RunOption);
            if (Business != null && Program != null)
            {
                System.Text.StringBuilder ObjectIdlist = new System.Text.StringBuilder();
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    // Runs on the business database (Business.Query) rather than
                    // Application.Query. GROUP BY ObjectId makes each object appear once, and top
                    // 10 caps how many are read.
                    using (var ObjectData = Business.Query().ExecSQL(User, RunOption, sql, "Select top 10 ObjectId from logs.ObjectLogs where (UserId=" + User.UserId.ToString() + ")and(ProgramId=" + Program.ProgramId.ToString() + ")and(LogDate>dateadd(day,-7,getdate())) group by ObjectId"))
                    {
                        while (ObjectData.Read())
                        {
                            // Builds a comma list such as "5,9,12": a comma is added before every
                            // id except the first.
                            if (ObjectIdlist.Length > 0)
                                ObjectIdlist.Append(",");
                            ObjectIdlist.Append(ObjectData["ObjectId"].ToString());
                        }
                    }
                    // With no ids, the IN query is skipped and the method ends with null.
                    if (ObjectIdlist.Length > 0)
                    {
                        var munList = Business.Query().ExecSQL(User, RunOption, sql, "Select top 10 ObjectId,ObjectName,ObjectTitle,ObjectUrl,ObjectImg,ObjectThemes from Objects where ObjectId in (" + ObjectIdlist.ToString() + ")");
                        if (munList != null)
                        {
                            while (munList.Read())
                            {
                                // A title that Code.IsLanguageTitle accepts is replaced by its
                                // text in the user's language.
                                if (Code.IsLanguageTitle(munList["ObjectTitle"].ToString()))
                                {
                                    munList["ObjectTitle"] = User.Language.GetString(munList["ObjectTitle"].ToString());
                                }
                                // An empty URL is replaced with DefaultPlatformUrl followed by the
                                // object name; for a base of "/p/" and name "report" the URL
                                // becomes "/p/report".
                                if (munList["ObjectUrl"].ToString() == "")
                                {
                                    munList["ObjectUrl"] = Application.DefaultPlatformUrl + munList["ObjectName"].ToString();
                                }
                            }
                        }
                        // The rows have already been read through to fill in titles and URLs
                        // before the AdvData is returned.
                        return munList;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the LogDate of the user's previous sign-in. The two newest Login entries are
        /// read newest first and the loop keeps the last one read. With rows 50 and 42 it returns
        /// 42's date. With one row it returns that row's date, and with none it returns an empty
        /// string.
        /// </summary>
        public static string GetLastLogin(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            using (var sqlquery = new AdvSql(SqlSource.Platform, "logs.UserLogsInfo"))
            {
                sqlquery.Output = "top 2 * ";
                sqlquery.OrderBy = "UserLogId desc";
                sqlquery.Append("UserId", User.UserId, FieldType.Number, "=");
                sqlquery.Append("LogTypeId", (int)UserLogType.Login, FieldType.Number, "=");
                using (var Data = Application.Query.ExecSQL(User, RunOption, sqlquery.SqlOption, sqlquery.Create()))
                {
                    string LogDate = "";
                    while (Data.Read())
                    {
                        LogDate = Data["LogDate"].ToString();
                    }
                    return LogDate;
                }
            }
        }
        /// <summary>
        /// Lists the current user's non-deleted notes, newest first, paged by SqlPaging. NoteType
        /// NA and an empty category each mean that filter is not applied.
        /// </summary>
        public static AdvData Notes(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, UserNoteType NoteType, string NoteCategory)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserNotes"))
            {
                sql.Output = "*";
                sql.Append("UserId", User.UserId, FieldType.Number, "=");
                if (NoteType != UserNoteType.NA)
                {
                    sql.Append("NoteType", (int)NoteType, FieldType.Number, "=");
                }
                if (!string.IsNullOrEmpty(NoteCategory))
                {
                    sql.Append("NoteCategory", NoteCategory, FieldType.NVarChar, "=");
                }
                sql.Append("deleted", false, FieldType.TrueFalse);
                sql.OrderBy = "UserNoteId desc";
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, SqlPaging, sql.Create());
            }
        }
        /// <summary>
        /// Fetches one of the current user's notes by type and name. Because UserId is part of the
        /// filter, another user's note with the same name is never returned.
        /// </summary>
        public static AdvData Note(AdvUser User, RunOption RunOption, UserNoteType NoteType, string NoteName)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserNotes"))
            {
                sql.Output = "top 1 *";
                sql.Append("UserId", User.UserId, FieldType.Number, "=");
                sql.Append("NoteType", (int)NoteType, FieldType.Number, "=");
                sql.Append("NoteName", NoteName, FieldType.NVarChar, "=");
                sql.Append("deleted", false, FieldType.TrueFalse);
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create());
            }
        }
        /// <summary>
        /// Fetches a note by id, still scoped to the current user, so an id owned by someone else
        /// returns an empty result.
        /// </summary>
        public static AdvData Note(AdvUser User, RunOption RunOption, int UserNoteId)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserNotes"))
            {
                sql.Output = "top 1 *";
                sql.Append("UserId", User.UserId, FieldType.Number, "=");
                sql.Append("UserNoteId", UserNoteId, FieldType.Number, "=");
                sql.Append("deleted", false, FieldType.TrueFalse);
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create());
            }
        }
        /// <summary>
        /// Deletes a note by its id through ProDelete. LogSave is turned off, so this SqlOption
        /// does not save its own log.
        /// </summary>
        public static SqlResult DeleteNote(AdvUser User, RunOption RunOption, string UserNodeId)
        {
            using (JsonList Dic = new JsonArray())
            {
                Dic.Add("UserNoteId", UserNodeId, FieldType.NA);
                using (var SqlModel = new SqlOption(SqlSource.Platform))
                {
                    SqlModel.LogSave = false;
                        return Application.Query.ProDelete(User, RunOption, SqlModel, "UserNotes", Dic, "UserNoteId");
                }
            }
        }
        /// <summary>
        /// Returns the current user's tags with the highest TagOrder first. PagingCount is used
        /// only as a row limit; no page offset is applied.
        /// </summary>
        public static AdvData NoteTags(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "select top(" + SqlPaging.PagingCount.ToString() + ") * from UserNoteTags where (UserId=" + User.UserId.ToString() + ")and(deleted=0) order by TagOrder desc");
            }
        }
        /// <summary>
        /// Inserts a tag for the current user and returns the new UserNoteTagId in the SqlResult.
        /// Query logging is off for this write.
        /// </summary>
        public static SqlResult SaveNoteTag(AdvUser User, RunOption RunOption, string TagName, int TagOrder)
        {
            using (JsonList Dic = new JsonObject())
            {
                Dic.Add("UserId", User.UserId, FieldType.Number);
                Dic.Add("TagName", TagName);
                Dic.Add("TagOrder", TagOrder);
                Dic.Add("Deleted", false, FieldType.TrueFalse);
                using (var SqlModel = new SqlOption(SqlSource.Platform))
                {
                    SqlModel.LogSave = false;
                    return Application.Query.ProInsert(User, RunOption, SqlModel, "UserNoteTags", Dic, "UserNoteTagId");
                }
            }
        }
        /// <summary>
        /// Deletes one tag by id, with query logging off.
        /// </summary>
        public static SqlResult DeleteNoteTag(AdvUser User, RunOption RunOption, int UserNoteTagId)
        {
            using (JsonList Dic = new JsonObject())
            {
                Dic.Add("UserNoteTagId", UserNoteTagId, FieldType.NA);
                using (var SqlModel = new SqlOption(SqlSource.Platform))
                {
                    SqlModel.LogSave = false;
                    return Application.Query.ProDelete(User, RunOption, SqlModel, "UserNoteTags", Dic, "UserNoteTagId");
                }
            }
        }
        /// <summary>
        /// Lists messages the current user received (UserId) or sent (SenderId). The OR is added as
        /// a raw fragment because the builder's Append joins conditions with and.
        /// </summary>
        public static AdvData Messages(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, UserMessageType MessageType)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserMessages"))
            {
                sql.Output = "*";
                sql.AppendQuery("((UserId=" + User.UserId.ToString() + ")or(SenderId=" + User.UserId.ToString() + "))", "and");
                if (MessageType != UserMessageType.NA)
                {
                    sql.Append("MessageType", (int)MessageType, FieldType.Number, "=");
                }
                sql.Append("deleted", false, FieldType.TrueFalse);
                sql.OrderBy = "MessageDate desc";
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, SqlPaging, sql.Create());
            }
        }
        /// <summary>
        /// Fetches one message by id, but only when the current user is its recipient; a message
        /// the user only sent returns an empty result here.
        /// </summary>
        public static AdvData Message(AdvUser User, RunOption RunOption, int UserMessageId)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserMessages"))
            {
                sql.Output = "top 1 *";
                sql.Append("UserId", User.UserId, FieldType.Number, "=");
                sql.Append("UserMessageId", UserMessageId, FieldType.Number, "=");
                sql.Append("deleted", false, FieldType.TrueFalse);
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create());
            }
        }
        /// <summary>
        /// Lists the user's message tags with the highest TagOrder first. No Output is set here, so
        /// the builder's default column list applies.
        /// </summary>
        public static AdvData MessageTags(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "UserMessageTags"))
            {
                sql.Append("UserId", User.UserId, FieldType.Number, "=");
                sql.Append("deleted", false, FieldType.TrueFalse);
                sql.OrderBy = "TagOrder desc";
                return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, SqlPaging, sql.Create());
            }
        }
        /// <summary>
        /// Checks a user name and password against the database through the SpCheckUser procedure.
        /// Returns the user's row on a match, or null with a Message telling bad credentials apart
        /// from a database failure.
        /// </summary>
        public static JsonList LoginDataBase(AdvUser User, RunOption RunOption, string UserName, string Password, out ActionMessage Message)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList UserDic = new JsonObject())
                {
                    UserDic.Add("UserName", UserName);
                    UserDic.Add("UserPass", Password);
                    // The password goes to the procedure exactly as given; any hashing happens
                    // inside SpCheckUser.
                    var Result = Application.Query.ExecProRow(User, RunOption, Sql, "SpCheckUser", UserDic, out SqlResult sqlResult);
                    // Only a failed procedure call yields ErrorDatabase. A successful call with no
                    // row means the name and password did not match.
                    if (sqlResult.ResultType == ResultType.Successful)
                    {
                        if (Result != null && Result.Count > 0)
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return Result;
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserNamePassword, User.Message(global::Smart.Messages.ErrorUserNamePassword),null);
                            return null;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, sqlResult.Note,null);
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Signs in through a directory bind. A local user marked LoginType "2" is checked against
        /// the directory; other local users go to LoginDataBase. An unknown name can be created
        /// from directory data when the business option allows it. Returns the local user row, or
        /// null with Message.
        /// </summary>
        public static JsonList LoginActiveDirectory(AdvUser User, RunOption RunOption, string UserName, string UserPass, out ActionMessage Message)
        {
            // Step records how far the directory work got; the catch blocks add it to the error
            // log.
            string Step = "Start";
            string DomainName = "";
            // The domain path comes from an application event. Without that event it stays empty,
            // and the existing-directory-user path below stops with an error.
            if (Application.CheckEvent(ApplicationEvent.ActiveDirectoryDomain))
            {
                DomainName = Application.GetEvent(ApplicationEvent.ActiveDirectoryDomain);
            }
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                // The local lookup reads Users by name with no UserModel filter; its UserId and
                // LoginType decide the branch.
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserName=N" + Code.Quote(UserName, "'") + ")and(Deleted=0)"))
                {
                    if (Data.Read())
                    {
                        // LoginType "2" marks directory accounts; every other value, including a
                        // missing one, uses the database password check.
                        if (Data["LoginType"] != null && Data["LoginType"].ToString() == "2")
                        {
                            if (string.IsNullOrEmpty(DomainName))
                            {
                                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "Login ActiveDirectory", "Check Domain Option", User.Message(global::Smart.Messages.ErrorFindItem) + "ActiveDirectoryDomain");
                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInInitial, User.Message(global::Smart.Messages.ErrorFindItem),null);
                                return null;
                            }
                            if (RunOption.IsDebugMode())
                            {
                                Application.Savelog(User, RunOption, LogType.Debug, ResultType.NA, "Login", "Check Active Directory ", UserName);
                            }
                            try
                            {
                                // The DirectoryEntry is bound with the user's own credentials, so
                                // the search below succeeds only if the directory accepts them; a
                                // refused bind throws and reaches the catch block.
                                using (DirectoryEntry entry = new DirectoryEntry(DomainName, UserName, UserPass, AuthenticationTypes.Secure))
                                {
                                    DirectorySearcher search = new DirectorySearcher(entry);
                                    // The name is escaped with LdapEscape before it goes into the
                                    // filter, so characters such as '*' or '(' are matched
                                    // literally.
                                    search.Filter = "(sAMAccountName=" + LdapEscape(UserName) + ")";
                                    SearchResult result = search.FindOne();
                                    // A bind that works but finds no account with this
                                    // sAMAccountName is still reported as ErrorInLogin.
                                    if (result == null)
                                    {
                                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInLogin, User.Message(global::Smart.Messages.ErrorInLogin),null);
                                        return null;
                                    }
                                    else
                                    {
                                        if (RunOption.IsDebugMode())
                                        {
                                            Application.Savelog(User, RunOption, LogType.Debug, ResultType.NA, Titles.Login, global::Smart.Messages.SuccessLogin, UserName);
                                        }
                                    }
                                    // After the directory accepts the user, the full row is
                                    // reloaded from UsersInfo by the local UserId found above.
                                    using (var UserData = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from UsersInfo where UserId=" + Data["UserId"].ToString()))
                                    {
                                        if (UserData.SqlResult.ResultType == ResultType.Successful)
                                        {
                                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                                            return UserData.ToDetailByRead();
                                        }
                                        else
                                        {
                                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, UserData.SqlResult.Note,null);
                                            return null;
                                        }
                                    }
                                }
                            }
                            catch (Exception E)
                            {
                                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "Login ActiveDirectory", User.Message(global::Smart.Messages.UserNotLogin) + " ActiveDirectory", "Step:" + Step + E.Message);
                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, User.Message(global::Smart.Messages.UserNotLogin),null);
                                return null;
                            }
                        }
                        else
                        {
                            // Non-directory accounts are checked against the database with the
                            // same name and password.
                            return LoginDataBase(User, RunOption, UserName, UserPass, out Message);
                        }
                    }
                    else
                    {
                        // An unknown user is only created when the business option
                        // ActiveDirectoryCheck is on.
                        if (User.Business(RunOption).Option.ActiveDirectoryCheck)
                        {
                            // ActiveDirectoryGroup -1 means no default group is configured, so
                            // there is no ParentId for a new user and the branch below reports an
                            // error.
                            if (User.Business(RunOption).Option.ActiveDirectoryGroup != -1)
                            {
                                try
                                {
                                    Step = "Check User";
                                    using (DirectoryEntry entry = new DirectoryEntry(DomainName, UserName, UserPass, AuthenticationTypes.Secure))
                                    {
                                        DirectorySearcher search = new DirectorySearcher(entry);
                                        search.Filter = "(sAMAccountName=" + LdapEscape(UserName) + ")";
                                        // Only these attributes are requested from the directory;
                                        // givenName, sn and mail are used below and the rest only
                                        // reach the debug log.
                                        search.PropertiesToLoad.Add("cn");
                                        search.PropertiesToLoad.Add("givenName");
                                        search.PropertiesToLoad.Add("sn");
                                        search.PropertiesToLoad.Add("mail");
                                        search.PropertiesToLoad.Add("displayName");
                                        search.PropertiesToLoad.Add("TelephoneNumber");
                                        search.PropertiesToLoad.Add("memberof");
                                        Step = "get Information";
                                        SearchResult results = search.FindOne();
                                        // No account found means the credentials were accepted for
                                        // a different name or the name is unknown; either way no
                                        // local user is created.
                                        if (results == null)
                                        {
                                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInLogin, User.Message(global::Smart.Messages.ErrorInLogin),null);
                                            return null;
                                        }
                                        {
                                            #region To See All Properties
                                            var mMessage = new ActionResult(ResultType.Successful);
                                            foreach (string Detail in results.Properties.PropertyNames)
                                            {
                                                if (results.Properties[Detail][0] != null)
                                                {
                                                    mMessage.Append(Detail + " = " + results.Properties[Detail][0].ToString());
                                                }
                                                else
                                                {
                                                    mMessage.Append(Detail + " = NULL");
                                                }
                                            }
                                            Application.Savelog(User, RunOption, LogType.Debug, ResultType.NA, "Login ActiveDirectory","Get Information", mMessage.ToString());
                                            #endregion
                                        }
                                        Step = "get FirstName";
                                        // A missing givenName leaves the first name empty.
                                        string UserFristName = "";
                                        if (results.Properties["givenName"] != null)
                                        {
                                            if (results.Properties["givenName"][0] != null)
                                            {
                                                UserFristName = (string)results.Properties["givenName"][0];
                                            }
                                        }
                                        Step = "get LastName";
                                        // The last name falls back to the sign-in name when the
                                        // directory has no sn value.
                                        string UserLastName = UserName;
                                        if (results.Properties["sn"] != null)
                                        {
                                            if (results.Properties["sn"][0] != null)
                                            {
                                                UserLastName = (string)results.Properties["sn"][0];
                                            }
                                        }
                                        Step = "get Email";
                                        // A missing mail attribute leaves the email empty.
                                        string UserEmail = "";
                                        if (results.Properties["mail"] != null)
                                        {
                                            if (results.Properties["mail"][0] != null)
                                            {
                                                UserEmail = (string)results.Properties["mail"][0];
                                            }
                                        }
                                        Step = "Save User";
                                        // Creates the local user in the configured default group,
                                        // active, with a 16-character GUID as SecurityCode.
                                        using (JsonList Detail = new JsonObject())
                                        {
                                            Detail.Add("ParentId", User.Business(RunOption).Option.ActiveDirectoryGroup, FieldType.Number);
                                            Detail.Add("FirstName", UserFristName);
                                            Detail.Add("LastName", UserLastName);
                                            Detail.Add("UserEmail", UserEmail);
                                            Detail.Add("UserName", UserName);
                                            Detail.Add("UserActive", "true", FieldType.TrueFalse);
                                            Detail.Add("UserModel", "1", FieldType.Number);
                                            Detail.Add("SecurityCode", Code.GetGuid(16));
                                            // LoginType "2" makes later sign-ins for this name
                                            // take the directory path above instead of creating
                                            // the user again.
                                            Detail.Add("LoginType", "2");
                                            Detail.Add("Deleted", "false", FieldType.TrueFalse);
                                            SqlResult aResult = Application.Query.ProInsert(User, RunOption, sql, "Users", Detail, "UserId");
                                            if (RunOption.IsDebugMode())
                                            {
                                                Application.Savelog(User, RunOption, LogType.Debug, ResultType.NA, Titles.Register, global::Smart.Messages.SuccessRegister, UserName);
                                            }
                                            if (aResult.ResultType == ResultType.Successful)
                                            {
                                                using (var ReNewData = GetData(User, RunOption, User.UserId))
                                                {
                                                    if (ReNewData.SqlResult.ResultType == ResultType.Successful)
                                                    {
                                                        Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                                                        return ReNewData.ToDetailByRead();
                                                    }
                                                    else
                                                    {
                                                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, ReNewData.SqlResult.Note,null);
                                                        return null;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorSetUser, aResult.Note,null);
                                                return null;
                                            }
                                        }
                                    }
                                }
                                catch (Exception E)
                                {
                                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "Login ActiveDirectory", "Can Message UserNotLogin ActiveDirectory", "Step:" + Step + " New User:" + UserName + E.Message);
                                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInInitial, User.Message(global::Smart.Messages.ErrorFindItem),null);
                                    return null;
                                }
                            }
                            else
                            {
                                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "LoginActiveDirectory", User.Message(global::Smart.Messages.ErrorFindItem) + "Default Group", User.Message(global::Smart.Messages.ErrorFindItem) + "Default Group");
                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInInitial, User.Message(global::Smart.Messages.ErrorFindItem),null);
                                return null;
                            }
                        }
                        else
                        {
                            // With ActiveDirectoryCheck off, an unknown name is simply reported as
                            // ErrorFindUser.
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorFindUser, User.Message(global::Smart.Messages.ErrorFindUser),null);
                            return null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Escapes the characters that are special in an LDAP search filter: each becomes a
        /// backslash and its two-digit hex code. For example "a*b(c)" becomes "a\2ab\28c\29". Null
        /// or empty input is returned unchanged.
        /// </summary>
        private static string LdapEscape(string Value)
        {
            if (string.IsNullOrEmpty(Value))
                return Value;
            StringBuilder Result = new StringBuilder();
            foreach (char C in Value)
            {
                switch (C)
                {
                    case '\\': Result.Append("\\5c"); break;
                    case '*': Result.Append("\\2a"); break;
                    case '(': Result.Append("\\28"); break;
                    case ')': Result.Append("\\29"); break;
                    case '\0': Result.Append("\\00"); break;
                    default: Result.Append(C); break;
                }
            }
            return Result.ToString();
        }
        /// <summary>
        /// Checks the credentials with a remote JSON login service and, if it accepts them, returns
        /// the local user row found by name. The service must answer MessageType "1"; any other
        /// answer returns null, passing along the service's own Message text.
        /// </summary>
        public static JsonList LoginWebService(AdvUser User, RunOption RunOption, string UserName, string UserPass, out ActionMessage Message)
        {
            using (JsonList BaseDetail = new JsonObject())
            {
                // Both values are percent-encoded with Uri.EscapeDataString, and null is sent as
                // an empty value, so characters such as & or = cannot split the parameter string.
                string Parameters = "Username=" + Uri.EscapeDataString(UserName ?? string.Empty) + "&UserPass=" + Uri.EscapeDataString(UserPass ?? string.Empty);
                var aWebService = new WebService(WebServiceType.JSON, Application.AppSourceDomain + "/Services/Login/", "", Parameters);
                // ResultTag picks the "result" element of the JSON reply as the data read by
                // Get("MessageType") and Get("Message").
                aWebService.ResultTag = "result";
                var aResult = aWebService.Run(User, RunOption, BaseDetail);
                if (aResult.ResultType == ResultType.Successful)
                {
                    if (aResult.Result.Get("MessageType") == "1")
                    {
                        // The local row is loaded only after the remote check succeeds, through
                        // GetByName, which has no UserModel filter and needs no business.
                        using (var Data = GetByName(User, RunOption, UserName))
                        {
                            if (Data.SqlResult.ResultType == ResultType.Successful)
                            {
                                Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                                return Data.ToDetailByRead();
                            }
                            else
                            {
                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, Data.SqlResult.Note,null);
                                return null;
                            }
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, aResult.Result.Get("Message"),null);
                        return null;
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, User.Message(global::Smart.Messages.ErrorObjectIsNull),null);
                    return null;
                }
            }
        }
        /// <summary>
        /// Looks up an account by email alone, with no password check: the first non-deleted row
        /// with that email in Users is returned, users and groups alike. Returns null with Message
        /// when none is found or the query fails.
        /// </summary>
        public static JsonList LoginByEmail(AdvUser User, RunOption RunOption, string UserEmail, out ActionMessage Message)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "Users"))
            {
                sql.Append("UserEmail", UserEmail, FieldType.NVarChar, "=");
                sql.Append("Deleted", false, FieldType.TrueFalse);
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create()))
                {
                    if (Data.SqlResult.ResultType == ResultType.Successful)
                    {
                        if (!Data.Empty())
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return Data.ToDetailByRead();
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserNamePassword, User.Message(global::Smart.Messages.ErrorUserNamePassword),null);
                            return null;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, Data.SqlResult.Note,null);
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Same lookup as LoginByEmail, keyed on the mobile number.
        /// </summary>
        internal static JsonList LoginByMobile(AdvUser User, RunOption RunOption, string UserMobile, out ActionMessage Message)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "Users"))
            {
                sql.Append("UserMobile", UserMobile, FieldType.NVarChar, "=");
                sql.Append("Deleted", false, FieldType.TrueFalse);
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create()))
                {
                    if (Data.SqlResult.ResultType == ResultType.Successful)
                    {
                        if (!Data.Empty())
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return Data.ToDetailByRead();
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserNamePassword, User.Message(global::Smart.Messages.ErrorUserNamePassword),null);
                            return null;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, Data.SqlResult.Note,null);
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Unlike GetData(string), this lookup needs no business and has no UserModel filter; it
        /// only skips deleted rows.
        /// </summary>
        private static AdvData GetByName(AdvUser User, RunOption RunOption, string UserName)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, Sql, "Select top 1 * from UsersInfo where (UserName=" + Code.Quote(UserName, "'") + ")and(deleted=0)");
            }
        }
        /// <summary>
        /// Checks the credentials with the support login service. The business code, the name and
        /// the Code.Md5 value of the password are sent as JSON. A MessageType "1" reply loads the
        /// local row by name, and any other reply fails with the service's message.
        /// </summary>
        public static JsonList LoginSupport(AdvUser User, RunOption RunOption, string UserName, string UserPass, out ActionMessage Message)
        {
            using (JsonList BaseDetail = new JsonObject())
            {
                BaseDetail.Add("BusinessGuid", User.Business(RunOption).BusinessCode);
                BaseDetail.Add("Username", UserName);
                BaseDetail.Add("Password", Code.Md5(UserPass));
                // The same BaseDetail is serialized into the request parameters and also passed to
                // Run below.
                using (var aWebService = new WebService(WebServiceType.JSON, PlatformDefault.WebSiteApp + "/Services/Support/Login/", "", DetailCompiler.SaveToJson(BaseDetail, DataType.WebService)))
                {
                    aWebService.ResultTag = "result";
                    using (var aResult = aWebService.Run(User, RunOption, BaseDetail))
                    {
                        if (aResult.ResultType == ResultType.Successful)
                        {
                            if (aResult.Result.Get("MessageType") == "1")
                            {
                                using (var Data = GetByName(User, RunOption, UserName))
                                {
                                    if (Data.SqlResult.ResultType == ResultType.Successful)
                                    {
                                        Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                                        return Data.ToDetailByRead();
                                    }
                                    else
                                    {
                                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorDatabase, Data.SqlResult.Note,null);
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, aResult.Result.Get("Message"),null);
                                return null;
                            }
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, User.Message(global::Smart.Messages.ErrorObjectIsNull),null);
                            return null;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates a session row through SpInsertUserSession and returns its new SessionCode, or an
        /// empty string when the procedure returns no row. SessionBase groups sessions; an empty
        /// string gets a fresh GUID, so each call then starts its own group.
        /// </summary>
        private static string CreateSessionCode(AdvUser User, RunOption RunOption, PlatformType Platform, string Note, string SessionBase)
        {
            using (JsonList Detail = new JsonObject())
            {
                // SessionCode and SessionBase are separate GUIDs, so several codes can share one
                // base.
                string SessionCode = Code.GetGuid();
                // Only the empty string triggers a new base; a null SessionBase is stored as
                // given.
                if (SessionBase == "")
                    SessionBase = Code.GetGuid();
                Detail.Add("UserId", User.UserId, FieldType.Number);
                Detail.Add("SessionBase", SessionBase);
                Detail.Add("SessionCode", SessionCode);
                Detail.Add("SessionPlatform", (int)Platform, FieldType.Number);
                Detail.Add("SessionNote", Note);
                Detail.Add("SessionIp", User.IpAddress(RunOption));
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    using (var Result = Application.Query.ExecPro(User, RunOption, Sql, "SpInsertUserSession", Detail))
                    {
                        if (Result.Read())
                        {
                            return SessionCode;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds the session note and base for the current client and creates the session through
        /// CreateSessionCode, returning its code. Web-service clients all share the base
        /// "WebService" with an empty note. Other clients get a fresh base and a note describing
        /// the browser.
        /// </summary>
        public static string GetSecurityCode(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            if (User.PlatformType == PlatformType.WebService)
            {
                string Description = "WebService";
                return CreateSessionCode(User, RunOption, User.PlatformType, "", Description);
            }
            else
            {
                var Description = new ActionResult(ResultType.Successful);
                // Without a page or browser, the description stays as the empty successful
                // ActionResult.
                if(RunOption.Page != null && RunOption.Page.Browser != null)
                {
                    if (RunOption.Page.Browser.IsMobile())
                        Description.Append("Mobile Browser");
                    else
                        Description.Append("Desktop Browser");
                    // The user agent is cut to its first 25 characters; an 80-character agent
                    // contributes characters 0 to 24.
                    if (RunOption.Page.Browser.UserAgent.Length > 25)
                        Description.Append(RunOption.Page.Browser.UserAgent.Substring(0, 25));//User Agenet
                    else
                        Description.Append(RunOption.Page.Browser.UserAgent);//User Agenet
                    Description.Append("Version" + RunOption.Page.Browser.Version.Trim());
                }
                return CreateSessionCode(User, RunOption, User.PlatformType, Description.ToString(), "");
            }
        }
        /// <summary>
        /// Applies a user row, returned by one of the credential checks, to the AdvUser and starts
        /// the signed-in state. It checks, in order: security key, primary group and class, an
        /// optional group switch, group state, user activity, restrictions, start business, default
        /// program, the start-login action and SetBegin. Web-service clients get bare
        /// ActionResults; other clients get error pages, and success ends in a redirect.
        /// </summary>
        public static ActionResult Login(AdvUser User, RunOption RunOption, JsonList UserData, string RedirectUrl, JsonList BaseDetail)
        {
            long UserId;
            // A UserId that does not parse leaves 0, and that value is passed on to SetUser and
            // GetUserBusinesses.
            long.TryParse(UserData["UserId"].ToString(), out UserId);

            int intLanguage;
            // The user's stored language is applied first, so the error pages below are already in
            // that language.
            if (UserData["UserLanguage"] != null)
            {
                if (int.TryParse(UserData["UserLanguage"].ToString(), out intLanguage))
                {
                    User.SetLanguage(RunOption, intLanguage);
                }
            }

            var SecurityData = Application.CheckSecurity(User, RunOption);
            // A key error and a locked key get the same log entry and the same ErrorSecurityCode
            // reply.
            if (SecurityData.Error == SecurityError.KeyError)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "Enter User", User.Message(global::Smart.Messages.ErrorInProcess), User.Message(global::Smart.Messages.ErrorSecurityCode));
                if (User.PlatformType == PlatformType.WebService)
                {
                    return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorSecurityCode));
                }
                else
                {
                    using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorSecurityCode))
                    {
                        Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                        Message.Page_Type = PageType.Alert;
                        return UltraPage.ShowError(User, RunOption, Message);
                    }
                }
            }
            else if (SecurityData.Error == SecurityError.KeyLock)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "Enter User", User.Message(global::Smart.Messages.ErrorInProcess), User.Message(global::Smart.Messages.ErrorSecurityCode));
                if (User.PlatformType == PlatformType.WebService)
                {
                    return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorSecurityCode));
                }
                else
                {
                    using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorSecurityCode))
                    {
                        Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                        Message.Page_Type = PageType.Alert;
                        return UltraPage.ShowError(User, RunOption, Message);
                    }
                }
            }
            else
            {
                string Directory = User._ThemesName;
                #region Fill Initial

                // ParentId is the user's primary group. Without a parseable value, sign-in stops,
                // and the page shows the ParentName column when present.
                if (UserData["ParentId"] == null || !long.TryParse(UserData["ParentId"].ToString(), out long iGroupId))
                {
                    long LogId0 = Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Application.Title(Titles.Login), Application.Message(global::Smart.Messages.ErrorInGetUserParent), DetailCompiler.SaveToJson(UserData));
                    var ParentName = (UserData["ParentName"] == null) ? "" : UserData["ParentName"].ToString();
                    if (User.PlatformType == PlatformType.WebService)
                    {
                        return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorInGetUserParent));
                    }
                    else
                    {
                        using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInGetUserParent))
                        {
                            Message.Note = User.Message(global::Smart.Messages.ErrorInGetUserParent);
                            Message.Note = User.Title(Titles.Parent) + ":" + ParentName;
                            Message.LogId = LogId0;
                            Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                            Message.Page_Type = PageType.Alert;
                            return UltraPage.ShowError(User, RunOption, Message);
                        }
                    }
                }
                else if (UserData["UserClass"] == null || !int.TryParse(UserData["UserClass"].ToString(), out int iUserClass))
                {
                    long LogId0 = Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Application.Title(Titles.Login), Application.Message(global::Smart.Messages.ErrorInGetUserParent), DetailCompiler.SaveToJson(UserData));
                    if (User.PlatformType == PlatformType.WebService)
                    {
                        return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorInGetUserParent));
                    }
                    else
                    {
                        using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInGetUserParent))
                        {
                            Message.Note = User.Message(global::Smart.Messages.ErrorInGetUserParent);
                            Message.Note = User.Title(Titles.Parent);
                            Message.LogId = LogId0;
                            Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                            return UltraPage.ShowError(User, RunOption, Message);
                        }
                    }
                }
                else
                {
                    User.UserClasses = Application.ApplicationInfo.Classes[iUserClass];
                    #region Select Default Group Before/NA
                    // With group selection on, the request may ask to sign in under another group
                    // than the primary one.
                    if (Application.IsSelectUserGroup)
                    {
                        // GID is applied after GroupId, so it wins when both are present: GroupId
                        // "5" with GID "8" gives "8".
                        string NewDefault = iGroupId.ToString();
                        if (!BaseDetail.IsNullOrEmpty("GroupId"))
                            NewDefault = BaseDetail["GroupId"].ToString();
                        if (!BaseDetail.IsNullOrEmpty("GID"))
                            NewDefault = BaseDetail["GID"].ToString();
                        // Only a value that differs from the primary group triggers the membership
                        // check; asking for the primary group itself changes nothing.
                        if (NewDefault != iGroupId.ToString())
                        {
                            using (var sql = new SqlOption(SqlSource.Platform))
                            {
                                // The group's name is read from Groups for the error message only;
                                // the id goes through ToSqlId, so a non-numeric value becomes -1.
                                string GroupName = Application.Query.ExecSQLScaler(User, RunOption, sql, "Select UserName from Groups where (UserId = " + ToSqlId(BaseDetail["GroupId"]) + ")and(Deleted=0)", "UserName").Result.ToString();
                                // Membership must exist in UserGroups. If the scalar does not
                                // parse as a number, sign-in stops with ErrorInGetUserGroup.
                                NewDefault = Application.Query.ExecSQLScaler(User, RunOption, sql, "Select GroupId from UserGroups where (UserId=" + UserData["UserId"].ToString() + ")and(GroupId=" + ToSqlId(BaseDetail["GroupId"]) + ")and(Deleted=0)", "GroupId").Result.ToString();
                                if (long.TryParse(NewDefault, out long iUserGroupId))
                                {
                                    iGroupId = iUserGroupId;
                                }
                                else
                                {
                                    long LogId0 = Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Application.Title(Titles.Login), Application.Message(global::Smart.Messages.ErrorInGetUserGroup), DetailCompiler.SaveToJson(UserData));
                                    if (User.PlatformType == PlatformType.WebService)
                                    {
                                        return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorInGetUserGroup));
                                    }
                                    else
                                    {
                                        using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInGetUserGroup))
                                        {
                                            string Name = GroupName;
                                            // Shows the group's title when the business knows a
                                            // group by that name, otherwise the raw name.
                                            if (User.Business(RunOption).Groups[GroupName] != null)
                                            {
                                                Name = User.Business(RunOption).Groups[GroupName].GroupTitle;
                                            }
                                            Message.Note = User.Message(global::Smart.Messages.ErrorInGetUserParent);
                                            Message.Note = User.Message(global::Smart.Messages.ErrorInGetUserGroup) + Name;
                                            Message.LogId = LogId0;
                                            Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                                            return UltraPage.ShowError(User, RunOption, Message);
                                        }
                                    }
                                }
                            }
                        }

                    }
                    #endregion
                    // IsAdministrator reads the user name, which SetUser only sets further down.
                    User.UserName = UserData["UserName"]?.ToString();
                    // The group is looked up by id in the business's Groups, after any group
                    // switch above.
                    UserGroup Group = User.Business(RunOption).Groups[(int)iGroupId];
                    // A missing group blocks everyone except an administrator.
                    if (Group == null)
                    {
                        if (!User.IsAdministrator)
                        {
                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorFindGroup));
                        }
                    }
                    else if (!Group.GroupActive && !User.IsAdministrator)
                    {
                        long LogId0 = Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.ErrorGroupInActive, RunOption.SaveToJson(User, UserData));
                        if (User.PlatformType == PlatformType.WebService)
                        {
                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorGroupInActive));
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(User.Business(RunOption).Option.GroupDisableAction))
                            {
                                using (var Dic = new JsonArray())
                                {
                                    Dic.Add("UserId", UserData["UserId"].ToString());
                                    Dic.Add("ParentId", UserData["ParentId"].ToString());
                                    return Application.Execute(User, RunOption, User.Business(RunOption).Option.GroupDisableAction, new Parameters(Dic));
                                }
                            }
                            else
                            {
                                using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorGroupInActive))
                                {
                                    Message.Title = Titles.Login;
                                    Message.Note = User.Message(global::Smart.Messages.ErrorGroupInActive);
                                    Message.LogId = LogId0;
                                    Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                                    return UltraPage.ShowError(User, RunOption, Message);
                                }
                            }
                        }
                    }
                    // An inactive user is let through only when they are an administrator.
                    if (Code.CheckBoolean(UserData["UserActive"].ToString()) || User.IsAdministrator)
                    {
                        // SetUser fixes the identity and group on the AdvUser; everything below
                        // depends on it, and a false return ends sign-in with ErrorInSetUserId.
                        if (User.SetUser(UserId, Group.GroupId, Group.GroupName, true, true, UserData))
                        {
                            // A null list, meaning the user has no business rows, leaves the
                            // user's businesses unchanged.
                            Businesses Businesses = GetUserBusinesses(User, RunOption, UserId, iGroupId);
                            if (Businesses != null)
                                User.SetBusinesses(RunOption, Businesses);

                            #region Check Restrict
                            // Restrictions are checked for program 0 and DeviceType 1.
                            // Administrators and system users are only logged; others are refused.
                            if (Application.ApplicationProgram.HasRestrict)
                            {
                                if (!UserHandler.CheckRestrict(User, RunOption, 0, 1, out ActionMessage RestrictNote))
                                {
                                    long LogId0 = Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.UserNotLogin, RunOption.SaveToJson(User, RestrictNote));
                                    if (!User.IsAdministrator && !User.IsSystemUser)
                                    {
                                        if (User.PlatformType == PlatformType.WebService)
                                        {
                                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorUserRestrict));
                                        }
                                        else
                                        {
                                            // When the application defines UserRestrictAction, its
                                            // result replaces the error page.
                                            if (Application.CheckEvent(ApplicationEvent.UserRestrictAction))
                                            {
                                                using (var Dic = new JsonArray())
                                                {
                                                    Dic.Add("UserId", UserData["UserId"].ToString());
                                                    return Application.Execute(User, RunOption, Application.GetEvent(ApplicationEvent.UserRestrictAction), new Parameters(Dic));
                                                }
                                            }
                                            else
                                            {
                                                // Clears the identity set above before the error
                                                // page, so a refused user does not stay half signed
                                                // in.
                                                User.SetUser(-1, -1, "", true, true, null);
                                                using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserRestrict))
                                                {
                                                    Message.Title = Titles.Login;
                                                    Message.Note = RestrictNote.ToString();
                                                    Message.LogId = LogId0;
                                                    Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                                                    return UltraPage.ShowError(User, RunOption, Message);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                            #region Check Initial Website
                            // Start settings come from the chosen group. Web apps use
                            // StartAppBusiness and other clients use StartBusiness; 0 or less
                            // keeps the current business.
                            BaseStart Start = User.GetStart(RunOption, (int)iGroupId);
                            if (Start != null)
                            {
                                if (User.PlatformType == PlatformType.WebApp)
                                {
                                    if(Start.StartAppBusiness > 0)
                                    {
                                        if (!User.ChangeBusiness(RunOption, Start.StartAppBusiness))
                                        {
                                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorSelectDefaultBusiness));
                                        }
                                    }
                                }
                                else
                                {
                                    if (Start.StartBusiness > 0)
                                    {
                                        if (!User.ChangeBusiness(RunOption, Start.StartBusiness))
                                        {
                                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorSelectDefaultBusiness));
                                        }
                                    }
                                }
                            }
                            #endregion
                            #region User Select Default Program Before
                            // Code.UserProgram is the default that GetDefaultProgram treats as
                            // "not chosen"; a parseable UserProgram column replaces it.
                            int DefaultProgram = Code.UserProgram;
                            if (!UserData.IsNullOrEmpty("UserProgram"))
                            {
                                if (int.TryParse(UserData["UserProgram"].ToString(), out int Value))
                                {
                                    DefaultProgram = Value;
                                }
                            }
                            var DefaultProgramBase = GetDefaultProgram(User, RunOption, Group, DefaultProgram, out ActionMessage ProgramMessage);
                            #endregion
                            if (DefaultProgramBase == null)
                            {
                                if (User.PlatformType == PlatformType.WebService)
                                {
                                    return new ActionResult(ResultType.UnsuccessfulSave, User.Message(ProgramMessage.Message));
                                }
                                else
                                {
                                    using (var Mess = new ActionMessage(ProgramMessage))
                                    {
                                        Mess.Suggestions = new Enum[] { Suggestions.TryAgain };
                                        return UltraPage.ShowError(User, RunOption, Mess);
                                    }
                                }
                            }
                            else if (User.PlatformType != PlatformType.WebService && Start != null && !string.IsNullOrEmpty(Start.StartLogin))
                            {
                                using (var Parameters = new Parameters())
                                {
                                    var aResult = Application.Execute(User, RunOption, Start.StartLogin, Parameters);
                                    if (!aResult.ToString().Contains("ok", StringComparison.OrdinalIgnoreCase) && !User.IsAdministrator && !User.IsSystemUser)
                                    {
                                        Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.ErrorInInitialGroup, RunOption.SaveToJson(User));
                                        Logout(User, RunOption);
                                        using (var Mess = new ActionMessage(ProgramMessage))
                                        {
                                            Mess.Suggestions = new Enum[] { Suggestions.TryAgain };
                                            return UltraPage.ShowError(User, RunOption, Mess);
                                        }
                                    }
                                }
                            }
                            // User.SetBegin prepares the chosen program and group; on failure the
                            // identity is cleared again and the user sees the returned Note.
                            if (!User.SetBegin(RunOption, DefaultProgramBase, Group, out ActionMessage Note))
                            {
                                User.SetUser(-1, -1, "", true, true, null);
                                if (User.PlatformType == PlatformType.WebService)
                                {
                                    return new ActionResult(ResultType.UnsuccessfulSave, User.Message(Note.Message));
                                }
                                else
                                {
                                    using (var Message = new ActionMessage(ResultType.UnsuccessfulSave))
                                    {
                                        Message.Title = Titles.Login;
                                        Message.Note = Note.ToString();
                                        Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                                        return UltraPage.ShowError(User, RunOption, Message);
                                    }
                                }
                            }
                            else
                            {
                                // Drops the Showlogin setting and reapplies language and profile
                                // properties from the row now that sign-in is complete.
                                User.RemoveSettings("Showlogin");
                                User.SetLanguage(RunOption, User.Language);
                                User.SetProperty(RunOption, UserData);
                                User.SetProperty(RunOption, UserData);
                                if (Start != null && Start.StartKeyActive)
                                {
                                    // Creates a new session row and keeps its code on the user.
                                    User.SetSecurityCode(GetSecurityCode(User, RunOption, BaseDetail));
                                }
                                else
                                {
                                    User.SetSecurityCode(GetSecurityCode(User, RunOption, BaseDetail));
                                }
                                #region Save Log
                                // The Login user log is written only after everything above has
                                // succeeded.
                                using (var LogDetail = new JsonObject())
                                {
                                    LogDetail.Add("LogTypeId", ((int)UserLogType.Login).ToString());
                                    UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                                }
                                #endregion
                                #region Check WebService
                                if (User.PlatformType == PlatformType.WebService)
                                {
                                    return new ActionResult(ResultType.Successful);
                                }
                                else
                                {
                                    // StartSecurity 0 in the start settings puts the user in
                                    // Verification status instead of Login.
                                    User.Status = UserStatus.Login;
                                    if (Start != null)
                                    {
                                        if(Start.StartSecurity == 0)
                                        {
                                            User.Status = UserStatus.Verification;
                                        }
                                    }
                                    #region Redirect to Program
                                    var aUrl = new System.Text.StringBuilder(User.CurrentHost(RunOption));
                                    // The redirect target is URL-decoded first. Anything up to and
                                    // including "&path=" is dropped, so "x?a=1&path=/admin/page"
                                    // becomes "/admin/page".
                                    RedirectUrl = HttpUtility.UrlDecode(RedirectUrl);
                                    if (RedirectUrl.Contains("&path="))
                                    {
                                        RedirectUrl = RedirectUrl.Substring(RedirectUrl.IndexOf("&path=") + 6);
                                    }
                                    if (!string.IsNullOrEmpty(RedirectUrl))
                                    {
                                        // A query string that starts with & has its first & turned
                                        // into ?, so "/admin/page&id=5" becomes
                                        // "/admin/page?id=5".
                                        if (RedirectUrl.Contains('&') && !RedirectUrl.Contains('?'))
                                        {
                                            RedirectUrl = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape("&")).Replace(RedirectUrl, "?", 1);
                                        }
                                        // A path starting with '/' is appended to the current host
                                        // as is; any other value is prefixed with
                                        // DefaultPlatformUrl.
                                        if (RedirectUrl.StartsWith('/'))
                                        {
                                            aUrl.Append(RedirectUrl);
                                        }
                                        else if (!string.IsNullOrEmpty(RedirectUrl))
                                        {
                                            aUrl.Append(Application.DefaultPlatformUrl + RedirectUrl);
                                        }
                                    }
                                    else if (Start!=null && !string.IsNullOrEmpty(Start.StartAction) && Start.StartAction.ToLower() != "defaultpage")
                                    {
                                        aUrl.Append(Start.StartAction);
                                    }
                                    else
                                    {
                                        aUrl.Append(Application.DefaultAdminUrl);
                                    }
                                    #endregion
                                    return UltraPage.ShowRedirect(User, RunOption, Titles.Login, global::Smart.Messages.PleaseWait, aUrl.ToString(), new Parameters(BaseDetail));
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorInSetUserId));
                        }
                    }
                    else
                    {
                        // An inactive user gets UserDisableAction when the business sets one;
                        // otherwise an error page that carries the log id.
                        long LogId = Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.ErrorUserInActive, RunOption.SaveToJson(User, UserData));
                        if (User.PlatformType == PlatformType.WebService)
                        {
                            return new ActionResult(ResultType.UnsuccessfulSave, User.Message(global::Smart.Messages.ErrorUserInActive));
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(User.Business(RunOption).Option.UserDisableAction))
                            {
                                using (var Dic = new JsonArray())
                                {
                                    Dic.Add("UserId", UserData["UserId"].ToString());
                                    return Application.Execute(User, RunOption, User.Business(RunOption).Option.UserDisableAction, new Parameters(Dic));
                                }
                            }
                            else
                            {
                                using (var Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserInActive))
                                {
                                    Message.LogId = LogId;
                                    Message.Suggestions = new Enum[] { Suggestions.TryAgain };
                                    return UltraPage.ShowError(User, RunOption, Message);
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Reads the businesses the user may work in through SpSelectUserBusiness. Ids that do not
        /// parse or are unknown to Application.Businesses are skipped. Returns whatever
        /// SetBusinessList returns, or null when the procedure gives no rows.
        /// </summary>
        public static Businesses GetUserBusinesses(AdvUser User, RunOption RunOption, long UserId, long ParentId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Parameters = new JsonObject())
                {
                    Parameters.Add("UserId", UserId);
                    Parameters.Add("ParentId", ParentId);
                    // LogMode.NoSave stops this query from writing its own log entry.
                    sql.LogMode = LogMode.NoSave;
                    using (var Data = Application.Query.ExecPro(User, RunOption, sql, "SpSelectUserBusiness", Parameters))
                    {
                        if (!Data.Empty())
                        {
                            Businesses Businesses = new Businesses();
                            while (Data.Read())
                            {
                                if (int.TryParse(Data["BusinessId"].ToString(), out int BusinessId))
                                {
                                    if (Application.Businesses[BusinessId] != null)
                                        Businesses.Add(Application.Businesses[BusinessId]);
                                }
                            }
                            return User.SetBusinessList(Businesses);
                        }
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Reads the programs assigned to the user in the current business. Each program found is
        /// tagged with ProgramSource.User, and the method returns null when no rows come back. The
        /// current business must be set, since its Query and Programs are used directly.
        /// </summary>
        public static ProgramList GetUserPrograms(AdvUser User, RunOption RunOption, long UserId, long ParentId)
        {
            Business Business = User.Business(RunOption);
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Parameters = new JsonObject())
                {
                    Parameters.Add("UserId", UserId);
                    Parameters.Add("ParentId", ParentId);
                    sql.LogMode = LogMode.NoSave;
                    using (var Data = Business.Query().ExecPro(User, RunOption, sql, "SpSelectUserProgram", Parameters))
                    {
                        if (!Data.Empty())
                        {
                            // IsSelectBusinesses is set only when the procedure returned rows.
                            User.IsSelectBusinesses = true;
                            ProgramList nPrograms = new ProgramList();
                            while (Data.Read())
                            {
                                if (int.TryParse(Data["ProgramId"].ToString(), out int ProgramId))
                                {
                                    if (Business.Programs[ProgramId] != null)
                                        nPrograms.Add(Business.Programs[ProgramId]).ProgramSource = ProgramSource.User;
                                }
                            }
                            return nPrograms;
                        }
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Builds the program list for the user in the current business. Assigned programs come
        /// first; if the business needs them but has none, every business program is used. Admin
        /// groups also get the platform and application programs. A -1 UserId or ParentId gets only
        /// the business's default program. Returns null without a business or program list.
        /// </summary>
        public static ProgramList GetUserProgramList(AdvUser User, RunOption RunOption, long UserId, long ParentId)
        {
            Business Business = User.Business(RunOption);
            if (Business != null && Business.Programs != null)
            {
                ProgramList nPrograms = new ProgramList();
                if (UserId != -1 && ParentId != -1)
                {
                    if (Business.IsNeedUserProgram)
                    {
                        nPrograms = GetUserPrograms(User, RunOption, UserId, ParentId);
                    }
                    // The fallback also runs when the business does not need assigned programs,
                    // since the list is then still empty.
                    if (nPrograms == null || nPrograms.Count == 0)
                    {
                        if (Business.Programs != null && Business.Programs.Count > 0)
                        {
                            foreach (ProgramBase PB in Business.Programs)
                            {
                                var aPb = nPrograms.Add(PB);
                                if (aPb != null)
                                {
                                    aPb.ProgramSource = ProgramSource.Business;
                                }
                            }
                        }
                    }
                    #region Add Platform and Application Program into User Groups
                    // Both inserts go to index 0, so the platform program ends first and the
                    // application program second, ahead of the business programs.
                    if (User.IsAdminGroup && Platform.PlatformProgram != null)
                    {
                        var aApp = nPrograms.Insert(0, Application.ApplicationProgram);
                        if (aApp != null)
                        {
                            aApp.ProgramSource = ProgramSource.Platform;
                        }
                        var aPlatform = nPrograms.Insert(0, Platform.PlatformProgram);
                        if (aPlatform != null)
                        {
                            aPlatform.ProgramSource = ProgramSource.Platform;
                        }
                    }
                    #endregion
                }
                else
                {
                    var aProgram = nPrograms.Add(Business.Program(User, RunOption));
                    if (aProgram != null)
                    {
                        aProgram.ProgramSource = ProgramSource.Business;
                    }
                }
                return nPrograms;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Picks the program to start in. Tried in order: an explicit DefaultProgram, the user's
        /// first UserPrograms row by ProgramOrder, the start settings, then 0 for admin groups or
        /// the business's default program. The choice must be in the user's program list; if it is
        /// not, the list's first entry is used.
        /// </summary>
        public static ProgramBase GetDefaultProgram(AdvUser User, RunOption RunOption, UserGroup Group, int DefaultProgram, out ActionMessage Message)
        {
            Business Business = User.Business(RunOption);
            if (Business == null)
            {
                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorFindBusiness, "");
                return null;
            }
            else
            {
                int iProgram = DefaultProgram;
                // Code.UserProgram means no program was given, so the database is asked next.
                if (iProgram == Code.UserProgram)
                {
                    //try User
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        // The lowest ProgramOrder wins. A ResultId of -1 means no row and leaves
                        // the sentinel in place.
                        var sResult = Business.Query().ExecSQLScaler(User, RunOption, sql, "Select top 1 ProgramId from UserPrograms where (UserId=" + User.UserId.ToString() + ")and(Deleted=0) order by ProgramOrder", "ProgramId");
                        if (sResult.ResultType == ResultType.Successful)
                        {
                            if (sResult.ResultId != -1)
                            {
                                iProgram = (int)sResult.ResultId;
                            }
                        }
                    }
                }
                if (iProgram == Code.UserProgram)
                {
                    //try Page
                    var Start = User.GetStart(RunOption);
                    if (Start != null)
                    {
                        if (User.PlatformType == PlatformType.WebApp)
                        {
                            // Web apps read StartAppProgram and other clients StartProgram; only
                            // values above 0 are used.
                            if (iProgram == Code.UserProgram && Start.StartAppProgram > 0)
                            {
                                iProgram = Start.StartAppProgram;
                            }
                        }
                        else
                        {
                            if (iProgram == Code.UserProgram && Start.StartProgram > 0)
                            {
                                iProgram = Start.StartProgram;
                            }
                        }
                    }
                }

                if (iProgram == Code.UserProgram)
                {
                    //try group
                    if (User.IsAdminGroup)
                    {
                        // Admin groups fall back to program 0, which DefaultPage routes to the
                        // application page.
                        iProgram = 0;
                    }
                    else if (Business.Program(User, RunOption) != null)
                    {
                        iProgram = Business.Program(User, RunOption).ProgramId;
                    }
                }
                ProgramList Programs = GetUserProgramList(User, RunOption, User.UserId, Group.GroupId);
                if (Programs != null)
                {
                    // A chosen id missing from the list is not an error: the first listed program
                    // is returned, and only an empty list fails.
                    var UserProgram = Programs[iProgram];
                    if (UserProgram != null)
                    {
                        Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                        return UserProgram;
                    }
                    else
                    {
                        if (Programs.Count > 0)
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return Programs.GetIndex(0);
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorFindListOfProgram, "");
                            return null;
                        }
                    }
                }
                else
                {
                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorFindProgram, "");
                    return null;
                }
            }
        }
        /// <summary>
        /// Marks the client as a service user (UserId 0, no group) with settings and properties
        /// from UserData, then redirects to an empty target. No credentials or group are checked
        /// here.
        /// </summary>
        public static ActionResult LoginService(AdvUser User, RunOption RunOption, JsonList UserData, string RedirectUrl, JsonList BaseDetail)
        {
            User.SetUser(0, -1, "", true, true, null);
            User.Settings = new UserSettings(UserData);
            User.SetProperty(RunOption, UserData);
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, global::Smart.Messages.PleaseWait, "", new Parameters(BaseDetail));
        }
        /// <summary>
        /// Deletes the session row with this SessionCode through ProDelete.
        /// </summary>
        public static SqlResult RemoveSessionCode(AdvUser User, RunOption RunOption, string SessionCode)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Detail = new JsonObject())
                {
                    Detail.Add("SessionCode", SessionCode);
                    return Application.Query.ProDelete(User, RunOption, Sql, "UserSessions", Detail, "SessionCode");
                }
            }
        }
        /// <summary>
        /// Signs the user out. It logs the logout, deletes the session row, expires the token and
        /// initial cookies, resets the user, clears the HTTP session and restores the application
        /// language, returning the language call's result.
        /// </summary>
        public static bool Logout(AdvUser User, RunOption RunOption, string SecurityCode = "")
        {
            // The Logout log runs before User.Reset, while the user state is still unchanged.
            using (var LogDetail = new JsonObject())
            {
                LogDetail.Add("LogTypeId", ((int)UserLogType.Logout).ToString());
                UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
            }
            // The code held by the user is preferred; the SecurityCode argument is only used when
            // the user holds none.
            if (!string.IsNullOrEmpty(User.GetSecurityCode()))
            {
                RemoveSessionCode(User, RunOption, User.GetSecurityCode());
            }
            else if (!string.IsNullOrEmpty(SecurityCode))
            {
                RemoveSessionCode(User, RunOption, SecurityCode);
            }
            // Cookies are removed when either the user or the request still carries a value;
            // removing the same cookie twice does no harm.
            if (!string.IsNullOrEmpty(User.GetToken()))
            {
                RemoveCookie(User, RunOption, "token", "/");
            }
            if (!string.IsNullOrEmpty(User.GetTokenInitial()))
            {
                RemoveCookie(User, RunOption, "initial", "/");
            }
            if (RunOption.Page.Cookies != null)
            {
                if (!RunOption.Page.Cookies.IsNull("token"))
                {
                    RemoveCookie(User, RunOption, "token", "/");
                }
                if (!RunOption.Page.Cookies.IsNull("initial"))
                {
                    RemoveCookie(User, RunOption, "initial", "/");
                }
            }
            User.Reset(RunOption);
            // In cookie mode, SetSession writes nothing for the logout path, so no new token is
            // issued after the reset.
            SetSession(User, RunOption, UltraUrl.Combine(Application.DefaultUserUrl, "/logout/"));
            if (RunOption.Page.Context != null)
            {
                if (RunOption.Page.Context.Session != null)
                {
                    RunOption.Page.Context.Session.Clear();
                }
            }
            return User.SetLanguage(RunOption, Application.Language);
        }
        /// <summary>
        /// Resolves the page a signed-in user lands on and runs it in a nested RunOption. In order:
        /// the user's own DefaultPage when the admin root was requested; then routing by program
        /// id; then the program's default page, with admin groups going to the application page and
        /// others to an error page. Anonymous users run the plain "DefaultPage" action.
        /// </summary>
        public static ActionResult DefaultPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Action = "DefaultPage";
            if (User.CheckLogin(RunOption))
            {
                // Only applies when the request is exactly the admin root, and the user's page is
                // a different one, compared in any case.
                if (!string.IsNullOrEmpty(User.DefaultPage) && string.Equals(RunOption.Page.Path(RunOption), Application.DefaultAdminUrl, StringComparison.OrdinalIgnoreCase) && !string.Equals(User.DefaultPage, Application.DefaultAdminUrl, StringComparison.OrdinalIgnoreCase))
                {
                    Action = User.DefaultPage;
                }
                else
                {
                    //first find of program
                    var Program = User.Program(RunOption);
                    if (Program != null)
                    {
                        RunOption.ThemesType = ThemesType.AdminThemes;
                        // A missing ParentName is restored from the business group with the user's
                        // ParentId, without touching other user data.
                        if (string.IsNullOrEmpty(User.ParentName))
                        {
                            var G = User.Business(RunOption).Groups[User.ParentId];
                            if (G != null)
                            {
                                User.SetUser(User.UserId, G.GroupId, G.GroupName, false, false, null);
                            }
                        }
                        //check default program before
                        if (Program != null)
                        {
                            // Special ids map to fixed admin pages: Code.UserProgram to /program/,
                            // 0 to /application/ and -1 to /platform/.
                            if (Program.ProgramId == Code.UserProgram)
                            {
                                Action = UltraUrl.Combine(Application.DefaultAdminUrl, "/program/");
                            }
                            else if (Program.ProgramId == 0)
                            {
                                Action = UltraUrl.Combine(Application.DefaultAdminUrl, "/application/");
                            }
                            else if (Program.ProgramId == -1)
                            {
                                Action = UltraUrl.Combine(Application.DefaultAdminUrl, "/platform/");
                            }
                            else
                            {
                                ProgramDefault Default = Program.Default(User, RunOption);
                                // A program default page of "login" in any case is ignored, so the
                                // admin-group or error branch below is used instead.
                                if (Default != null && !string.IsNullOrEmpty(Default.DefaultPage) && !string.Equals(Default.DefaultPage, "login", StringComparison.OrdinalIgnoreCase))
                                {
                                    Action = Default.DefaultPage;
                                }
                                else
                                {
                                    if (User.IsAdminGroup)
                                    {
                                        Action = UltraUrl.Combine(Application.DefaultUserUrl, "/application/");
                                    }
                                    else
                                    {
                                        long lId = Application.Savelog(User, RunOption, LogType.Error, ResultType.NotFound, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                                        return UltraPage.ShowError(User, RunOption, lId, Titles.DefaultPage, global::Smart.Messages.ErrorFindDefaultPage, new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser });
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (User.CheckUser())
                            {
                                string NewAddress = UltraUrl.Combine(Application.DefaultUserUrl,"/verify/");
                                return UltraPage.ShowRedirect(User, RunOption, Titles.Redirect, global::Smart.Messages.PleaseWait, NewAddress, BaseDetail);
                            }

                            RunOption.ThemesType = ThemesType.DefaultThemes;
                            if (Program.Settings.Get(SettingBase.DefaultPage) is not null)
                            {
                                Action = Program.Settings.Get(SettingBase.DefaultPage).ToString();
                            }
                        }
                    }
                    else
                    {
                        long lId = Application.Savelog(User, RunOption, LogType.Error, ResultType.NotFound, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                        return UltraPage.ShowError(User, RunOption, lId, Titles.DefaultPage, global::Smart.Messages.ErrorFindDefaultPage, new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser });
                    }
                }
            }
            // The action runs in a child RunOption. Afterwards its theme is copied back only if it
            // changed, and ShowPage is always copied back so the caller renders what the action
            // chose.
            using (RunOption NewRunOption = new RunOption(RunOption, User.ProgramId, Action, ActType.NA, RunOption.Variable) { })
            {
                var aResult = Application.Run(User, NewRunOption, Action, BaseDetail);
                if (RunOption.Themes != NewRunOption.Themes)
                {
                    RunOption.Themes = NewRunOption.Themes;
                    RunOption.ThemesType = NewRunOption.ThemesType;
                }
                RunOption.ShowPage = NewRunOption.ShowPage;
                return aResult;
            }
        }
        /// <summary>
        /// Runs the program's DefaultAlert action when one is set, otherwise returns success. It
        /// fails only when no program is selected.
        /// </summary>
        public static ActionResult ShowAlert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            ProgramBase Program = User.Program(RunOption);
            if (Program != null)
            {
                ProgramDefault Default = Program.Default(User, RunOption);
                if (Default != null && !string.IsNullOrEmpty(Default.DefaultAlert))
                {
                    return Application.Execute(User, RunOption, Default.DefaultAlert, BaseDetail);
                }
                return new ActionResult(ResultType.Successful);
            }
            else
            {
                return new ActionResult(User.Message(global::Smart.Messages.ErrorSelectProgram));
            }
        }
        /// <summary>
        /// Resolves the web-app landing page. It is the program's DefaultWebApp unless that is
        /// empty or "login", which logs an error and shows an error page. With no program, the
        /// web-app program list page is used.
        /// </summary>
        public static ActionResult DefaultAppPage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string Action = Application.DefaultWebAppUrl + "/user/application/";
            ProgramBase Program = User.Program(RunOption);
            if (Program != null)
            {
                ProgramDefault Default = Program.Default(User, RunOption);
                if (Default != null && !string.IsNullOrEmpty(Default.DefaultWebApp) && !string.Equals(Default.DefaultWebApp, "login", StringComparison.OrdinalIgnoreCase))
                {
                    Action = Default.DefaultWebApp;
                }
                else
                {
                    long lId = Application.Savelog(User, RunOption, LogType.Error, ResultType.NotFound, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                    using (var aMessage = new ActionMessage(ResultType.UnsuccessfulSave))
                    {
                        aMessage.Suggestions = new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser };
                        aMessage.Message = global::Smart.Messages.ErrorFindDefaultPage;
                        aMessage.Note = User.Message(global::Smart.Messages.ErrorFindDefaultPage);
                        aMessage.LogId = lId;
                        return UltraPage.ShowError(User, RunOption, aMessage);
                    }
                }
            }
            else
            {
                Action = Application.DefaultWebAppUrl + "/user/program/";
            }

            using (RunOption NewRunOption = new RunOption(RunOption, User.ProgramId, Action, ActType.NA, RunOption.Variable) { })
            {
                // RunOption.DeepLevel++ passes the current depth to RunApp and then increments the
                // caller's counter.
                var aResult = Application.RunApp(User, NewRunOption, Action, RunOption.DeepLevel++, BaseDetail);
                if (RunOption.Themes != NewRunOption.Themes)
                {
                    RunOption.Themes = NewRunOption.Themes;
                    RunOption.ThemesType = NewRunOption.ThemesType;
                }
                return aResult;
            }
        }
        /// <summary>
        /// Prepares a signed-in user for the given program. It checks program restrictions, runs
        /// the program's initial object once per business and program, sets the user's theme and
        /// sets or clears the Directory setting. Returns false with Note when a step refuses the
        /// user.
        /// </summary>
        public static bool SetBegin(AdvUser User, RunOption RunOption, ProgramBase Program, UserGroup Group, out ActionMessage Note)
        {
            ProgramDefault Default;
            if (Program == null)
            {
                Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorSelectProgram, "ParentId:" + User.ParentId.ToString(),null);
                return false;
            }
            #region Check Restrict
            Business Business = User.Business(RunOption);
            // Restrictions here are checked against this program's id, unlike the program-0 check
            // in Login.
            if (Program.HasRestrict)
            {
                if (!UserHandler.CheckRestrict(User, RunOption, Program.ProgramId, 1, out Note))
                {
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.ErrorUserRestrict, RunOption.SaveToJson(User, Note));
                    if (User.PlatformType == PlatformType.WebService)
                    {
                        Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorUserRestrict, Note.Note.ToString(),null);
                    }
                    else
                    {
                        // With UserRestrictAction defined, its output becomes the note text,
                        // followed by the business and program titles.
                        if (Application.CheckEvent(ApplicationEvent.UserRestrictAction))
                        {
                            using (var Parameters = new Parameters())
                            {
                                Parameters.Add("UserId", User.UserId.ToString());
                                Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInRestrict, Application.Execute(User, RunOption, Application.GetEvent(ApplicationEvent.UserRestrictAction), Parameters).ToString(),null);
                                if (Business != null)
                                {
                                    Note.Note += User.Title(Titles.Business) + ":" + User.Language.GetString(Business.BusinessTitle);
                                }
                                if (Program != null)
                                {
                                    Note.Note += User.Title(Titles.Program) + ":" + User.Language.GetString(Program.ProgramTitle);
                                }
                            }
                        }
                        else
                        {
                            // Without that action, the rendered ShowNote output is used as the
                            // note text.
                            Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInRestrict, UltraPage.ShowNote(User,RunOption,ResultType.UnsuccessfulSave,User.Title(Titles.Login), User.Message(global::Smart.Messages.ErrorUserRestrict) + Note?.ToString(), "", "", "").ToString(), null);
                        }
                    }
                    return false;
                }
            }
            #endregion
            #region CheckInitialGroup BeforeLogin
            Default = Program.Default(User, RunOption);
            // The initial object runs only when the program defines DefaultObject.
            if (Default is not null && !string.IsNullOrEmpty(Default.DefaultObject))
            {
                // User.Initials records which business and program pairs have already run their
                // initial object; without a record, it runs again.
                bool NeedRun = User.Initials == null || !User.Initials.Check(Business.BusinessId, Program.ProgramId);
                if (NeedRun)
                {
                    using (var Parameters = new Parameters())
                    {
                        using (JsonList Local = Application.ExecuteJson(User, RunOption, Default.DefaultObject.Trim(), Parameters))
                        {
                            // The object's JSON must have Result equal to "ok" in any case; a null
                            // reply or missing Result counts as failure.
                            if (Local == null || Local["Result"] == null || !string.Equals(Local["Result"].ToString(), "ok", StringComparison.OrdinalIgnoreCase))
                            {
                                // Administrators and system users pass even when the initial
                                // object fails.
                                if (!User.IsAdministrator && !User.IsSystemUser)
                                {
                                    if (Local is not null && Local["Message"] is not null)
                                    {
                                        Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInInitial, Local["Message"].ToString(),null);
                                    }
                                    else
                                    {
                                        Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInInitial, "ParentId:" + User.ParentId.ToString(),null);
                                    }
                                    if (Business != null)
                                    {
                                        Note.Note += User.Title(Titles.Business) + ":" + User.Language.GetString(Business.BusinessTitle);
                                    }
                                    if (Program != null)
                                    {
                                        Note.Note += User.Title(Titles.Program) + ":" + User.Language.GetString(Program.ProgramTitle);
                                    }
                                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Titles.Login, global::Smart.Messages.ErrorInInitial, RunOption.SaveToJson(User, Note));
                                    // A user with exactly one program and one business has nowhere
                                    // else to go, so they are signed out as well.
                                    if (User.Programs(RunOption).Count == 1 && User.Businesses(RunOption).Count == 1)
                                    {
                                        Logout(User, RunOption);
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region ### CheckProgram Before Check Application
            // The theme comes from the user's DefaultThemes setting for this program, else from
            // the program default. Program 0 without a default is not logged as a warning.
            if (User.PlatformType != PlatformType.WebService)
            {
                UserSettingItem uSetting = UserSettingHandler.GetSetting(User, RunOption, Program.ProgramId, "DefaultThemes");
                if (uSetting is not null)
                {
                    User.UserThemes = uSetting.ToString();
                }
                else
                {
                    ProgramDefault pDefault = Program.Default(User, RunOption);
                    if (pDefault is not null)
                    {
                        User.UserThemes = pDefault.DefaultThemes;
                    }
                    else
                    {
                        if (Program.ProgramId != 0)
                        {
                            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.SetGroup, global::Smart.Messages.ErrorSetThemes, RunOption.SaveToJson(User));
                        }
                    }
                }
            }
            #endregion
            #region Setting default Directory
            // DefaultDirectory is compiled with ShortCodes against the user's settings and stored
            // as the Directory setting; an empty value removes that setting.
            Default = Program.Default(User, RunOption);
            if (Default != null && Default.DefaultDirectory.ToLower() != string.Empty)
            {
                if (User.Settings != null)
                {
                    User.AddReplaceSettings(0, "Directory", ShortCodes.Compile(User, RunOption, Default.DefaultDirectory, null, User.Settings.GetDetail()));
                }
                else
                {
                    User.AddReplaceSettings(0, "Directory", ShortCodes.Compile(User, RunOption, Default.DefaultDirectory, null, null));
                }
            }
            else
            {
                User.RemoveSettings("Directory");
            }
            #endregion
            Note = new ActionMessage(ResultType.Successful, global::Smart.Messages.None, "", null);
            return true;
        }
        /// <summary>
        /// Lists the user's active sessions, most recently updated first; PagingCount is used as
        /// the top limit in the query as well as being passed as SqlPaging.
        /// </summary>
        internal static AdvData Session(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                string Query = "and(UserId=" + User.UserId.ToString() + ")";
                return Application.Query.ExecSQL(User, RunOption, sql, SqlPaging, "select top " + SqlPaging.PagingCount.ToString() + " * from UserSessionsInfo where (Deleted=0)" + Query + " Order by SessionUpdate desc");
            }
        }
        /// <summary>
        /// Lists the user's log entries, newest first.
        /// </summary>
        internal static AdvData Logs(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                string Query = "and(UserId=" + User.UserId.ToString() + ")";
                return Application.Query.ExecSQL(User, RunOption, sql, "select top " + SqlPaging?.ToString() + " * from logs.UserLogsInfo where (Deleted=0)" + Query + " Order by LogDate desc");
            }
        }
        /// <summary>
        /// Writes a user log of the given type. TableName and TableField are only added when
        /// TableName is set, and ObjectName only when it is set. Any exception is downgraded to a
        /// warning in the application log, so callers never see a failure.
        /// </summary>
        public static void SaveLog(AdvUser User, RunOption RunOption, UserLogType UserLogType, string ObjectName, string TableName, string TableField, string LogNote = "")
        {
            try
            {
                using (JsonList nLogDetail = new JsonObject())
                {
                    nLogDetail.Add("LogTypeId", ((int)UserLogType).ToString());
                    if (!string.IsNullOrEmpty(TableName))
                    {
                        nLogDetail.Add("TableName", TableName);
                        nLogDetail.Add("TableField", TableField);
                    }
                    if (!string.IsNullOrEmpty(ObjectName))
                    {
                        nLogDetail.Add("ObjectName", ObjectName);
                    }
                    nLogDetail.Add("LogNote", LogNote);
                    UserLogHandler.SaveUserLog(User, RunOption, nLogDetail);
                }
            }
            catch (Exception E)
            {
                Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, "SaveUserLog", "Error", E.Message);
            }
        }
        #endregion
        #region New Methods
        /// <summary>
        /// Sends a five-digit code by SMS and returns the SMS result with Result set to the code.
        /// This overload does not store the code anywhere.
        /// </summary>
        public static SqlResult SendCode(AdvUser User, RunOption RunOption, string UserMobile)
        {
            // GetInt32's upper bound is exclusive, so the code is between 10000 and 99998 and
            // always has five digits.
            string ConfirmCode = System.Security.Cryptography.RandomNumberGenerator.GetInt32(10000, 99999).ToString();
            ActionResult aResult;
            // When the MessageRecovery object exists it builds the SMS text from ConfirmCode;
            // otherwise the text is the ConfirmCode title, a colon and the code.
            if (Application.CheckObject(User, RunOption, PlatformObject.MessageRecovery))
            {
                using (var JsonData = new JsonObject())
                {
                    JsonData.Add("ConfirmCode", ConfirmCode);
                    aResult = Application.OpenObject(User, RunOption, PlatformObject.MessageRecovery, true, JsonData);
                }
            }
            else
            {
                aResult = new ActionResult(User.Title(Titles.ConfirmCode) + ":" + ConfirmCode);
            }
            using (var BaseDetail = new JsonArray())
            {
                BaseDetail.Add("SmsPhone", UserMobile);
                BaseDetail.Add("SmsText", aResult.ToString());
                var Sms = new AdvSms();
                var aResult2 = Sms.SendSms(User, RunOption, BaseDetail);
                // The caller receives the code in Result and must keep it to check the user's
                // reply.
                aResult2.Result = ConfirmCode;
                return aResult2;
            }
        }
        /// <summary>
        /// Sends a code to the mobile number in the user's UserMobile setting, or returns the
        /// ErrorSetMobile message when that setting is missing.
        /// </summary>
        public static string SendCode(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            if (!User.HasSettings("UserMobile"))
            {
                return (User.Message(global::Smart.Messages.ErrorSetMobile));
            }
            else
            {
                return SendCode(User, RunOption, User.UserId, User.GetSettings("UserMobile"));
            }
        }
        /// <summary>
        /// Stores a new six-digit code in the user's UserMobileCode column, then sends it by SMS.
        /// Returns "SendOk" or "SendError" for the SMS, or the ErrorInSend message when the code
        /// could not be stored.
        /// </summary>
        public static string SendCode(AdvUser User, RunOption RunOption, long UserId, string UserMobile)
        {
            // The exclusive upper bound gives codes between 100000 and 999998, always six digits.
            string ConfirmCode = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 999999).ToString();
            ActionResult aResult;
            if (Application.CheckObject(User, RunOption, PlatformObject.MessageRecovery))
            {
                using (var JsonData = new JsonObject())
                {
                    JsonData.Add("ConfirmCode", ConfirmCode);
                    aResult = Application.OpenObject(User, RunOption, PlatformObject.MessageRecovery, true, JsonData);
                }
            }
            else
            {
                aResult = new ActionResult(User.Title(Titles.ConfirmCode) + ":" + ConfirmCode);
            }
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                // The code is stored before the SMS goes out, so it stays stored even when sending
                // fails.
                var sqlResult = Application.Query.RunSQL(User, RunOption, sql, "update top(1) users set UserMobileCode=" + Code.Quote(ConfirmCode, "'") + "where (UserId=" + UserId.ToString() + ")and(Deleted=0)");
                if (sqlResult.ResultType == ResultType.Successful)
                {
                    using (var BaseDetail = new JsonArray())
                    {
                        BaseDetail.Add("SmsPhone", UserMobile);
                        BaseDetail.Add("SmsText", aResult.ToString());
                        var Sms = new AdvSms();
                        var Result = Sms.SendSms(User, RunOption, BaseDetail);
                        if (Result.ResultType == ResultType.Successful)
                        {
                            return "SendOk";
                        }
                        else
                        {
                            return "SendError";
                        }
                    }
                }
                else
                {
                    return User.Message(global::Smart.Messages.ErrorInSend);
                }
            }
        }
        /// <summary>
        /// Checks a confirmation code. A program set to GoogleAuthenticator uses only the user's
        /// authenticator token. Otherwise SecurityCode.Check is tried, then the stored
        /// UserMobileCode of an active user. A miss is logged and returns false.
        /// </summary>
        public static bool CheckCode(AdvUser User, RunOption RunOption, JsonList BaseDetail, string UserCode)
        {
            var Program = User.Program(RunOption);
            var Default = Program.Default(User, RunOption);
            if (Default != null)
            {
                if(Default.DefaultSecurityThirdParty == SecurityThirdPartyType.GoogleAuthenticator)
                {
                    // With GoogleAuthenticator, the token check is the only check; its answer is
                    // returned even when it is false.
                    var AuthToken = UserTokensHandler.GetUserToken(User, RunOption, BaseDetail);
                    return UserTokensHandler.TwoFactorManager.VerifyCode(AuthToken.TokenValue, UserCode);
                }
            }
            if(SecurityCode.Check(User.UserId, UserCode))
            {
                return true;
            }
            // The stored SMS code is compared only for an active, non-deleted user.
            using (var sql = new SqlOption(SqlSource.Platform))
            using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "select top 1 * from UsersInfo where (UserId=" + User.UserId.ToString() + ")and(UserMobileCode=" + Code.Quote(UserCode, "'") + ")and(UserActive=1)and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return true;
                }
                else
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, "CheckCode", "Can not equal User code", RunOption.SaveToJson(User, BaseDetail));
                    return false;
                }
            }
        }
        /// <summary>
        /// Runs SpCheckUserSecurity for the given code and returns its rows unread.
        /// </summary>
        public static AdvData CheckSecurityCode(AdvUser User, RunOption RunOption, string SecurityCode)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Detail = new JsonObject())
                {
                    Detail.Add("SecurityCode", SecurityCode);
                    return Application.Query.ExecPro(User, RunOption, sql, "SpCheckUserSecurity", Detail);
                }
            }
        }
        /// <summary>
        /// Sets the user's LoginDate to the database's current time. It returns false without a
        /// UserId, and a non-numeric UserId becomes -1 through ToSqlId, which matches no row.
        /// </summary>
        public static bool GetSession(AdvUser User, RunOption RunOption, JsonList UserDetail)
        {
            if (UserDetail["UserId"] != null)
            {
                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    var aResult = Application.Query.RunSQL(User, RunOption, Sql, "Update top(1) Users set LoginDate=getdate() where UserId=" + ToSqlId(UserDetail["UserId"]));
                    return aResult.ResultType == ResultType.Successful;
                }
            }
            return false;
        }
        /// <summary>
        /// Compares the submitted captcha field with the "Captcha" value in the HTTP session,
        /// ignoring case. On a match it removes the user's Captcha setting and returns true. Any
        /// failure, including a missing field or session, is logged as a warning and returns false.
        /// </summary>
        public static bool CheckCaptcha(AdvUser User, RunOption RunOption, string CaptchaName, JsonList BaseDetail, out ActionMessage Message)
        {
            if (BaseDetail[CaptchaName] != null && BaseDetail[CaptchaName].ToString() != null)
            {
                string mCode = BaseDetail[CaptchaName].ToString();
                // The expected value is read from the HTTP session, not from the user's settings.
                if (RunOption.Page.Context != null && RunOption.Page.Context.Session.GetString("Captcha") != null && string.Equals(RunOption.Page.Context.Session.GetString("Captcha"), mCode, StringComparison.OrdinalIgnoreCase))
                {
                    Message = new ActionMessage(ResultType.Successful);
                    User.RemoveSettings("Captcha");
                    return true;
                }
                else
                {
                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorCaptcha, User.Message(global::Smart.Messages.ErrorCaptcha),null);
                    if (User.HasSettings("Captcha"))
                    {
                        User.GetSettings("Captcha");
                    }
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorCaptcha, User.Message(global::Smart.Messages.ErrorFindCaptcha),null);
            }
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnCompleted, Titles.Captcha, global::Smart.Messages.CheckCaptcha, RunOption.SaveToJson(User, BaseDetail));
            return false;
        }
        /// <summary>
        /// Asks SpCheckRestrict whether the user may work in this program from this device and IP
        /// address. Any returned row means restricted, and its RestrictNote goes into Note. No row
        /// means allowed.
        /// </summary>
        public static bool CheckRestrict(AdvUser User, RunOption RunOption, int ProgramId, int DeviceType, out ActionMessage Note)
        {
            try
            {
                using (JsonList Dic = new JsonArray())
                {
                    Dic.Add("UserId", User.UserId.ToString(), FieldType.Number);
                    Dic.Add("ProgramId", ProgramId.ToString(), FieldType.Number);
                    Dic.Add("DeviceType", DeviceType.ToString(), FieldType.Number);
                    Dic.Add("IpAddress", User.IpAddress(RunOption), FieldType.NVarChar);
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        using (var aResult = Application.Query.ExecPro(User, RunOption, sql, "SpCheckRestrict", Dic))
                        {
                            if (aResult.Read())
                            {
                                Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInRestrict, aResult["RestrictNote"].ToString(),null);
                                return false;
                            }
                        }
                    }
                }
                Note = new ActionMessage(ResultType.Successful, global::Smart.Messages.None, "", null);
                return true;
            }
            catch (Exception E)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnCompleted, Titles.CheckRestrict, global::Smart.Messages.ErrorInRestrict, E.Message);
                Note = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInRestrict, E.Message,null);
                // On an exception the answer depends on Application.SecurityType: High refuses the
                // user, and any other setting lets them through with the error in Note.
                return Application.SecurityType != SecurityType.High;
            }
        }
        /// <summary>
        /// Removes a cookie from the request's cookie list and expires it in the response. Returns
        /// false when there is no HTTP context.
        /// </summary>
        public static bool RemoveCookie(AdvUser User, RunOption RunOption, string CookieName, string CookiePath)
        {
            if (RunOption.Page.Cookies != null)
            {
                if (RunOption.Page.Cookies[CookieName] != null)
                {
                    RunOption.Page.Cookies.Remove(CookieName);
                }
            }
            if (RunOption.Page.Context != null)
            {
                // Response cookies carry the "Cookie." prefix, matching what AddCookie writes.
                RunOption.Page.Context.Response.Cookies.Delete("Cookie." + CookieName);
                // Besides Delete, an empty value with an expiry ten days in the past is appended.
                return AddCookie(User, RunOption, CookieName, string.Empty, CookiePath, DateTime.Now.AddDays(-10));
            }
            return false;
        }
        /// <summary>
        /// Records a cookie in RunOption.Page.Cookies and appends it to the response. The in-memory
        /// list is always updated; the response cookie is written, and true returned, only while
        /// the response has no ContentLength set.
        /// </summary>
        public static bool AddCookie(AdvUser User, RunOption RunOption, string CookieName, string CookieValue, string CookiePath, DateTime ExpireDate)
        {
            if (RunOption.Page.Cookies == null)
            {
                RunOption.Page.Cookies = new JsonArray();
            }
            // Updating the in-memory list first lets later code in the same request see the value
            // even if the response cookie cannot be written.
            RunOption.Page.Cookies.AddReplace(CookieName, CookieValue);
            if (RunOption.Page.Context != null && RunOption.Page.Context.Response != null)
            {
                if (RunOption.Page.Context.Response.ContentLength == null)
                {
                    CookieOptions MyCookie = new CookieOptions();
                    MyCookie.Expires = ExpireDate;
                    MyCookie.Path = CookiePath;
                    MyCookie.IsEssential = true;
                    MyCookie.SameSite = Code.GetSameSiteMode(RunOption.Page.Context);
                    // The value is URL-encoded as UTF-8 and the cookie is marked essential, with a
                    // SameSite mode chosen by Code.GetSameSiteMode.
                    RunOption.Page.Context.Response.Cookies.Append("Cookie." + CookieName, HttpUtility.UrlEncode(CookieValue, System.Text.Encoding.UTF8), MyCookie);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Saves the signed-in state for later requests. In SmartClient mode, non-web-service
        /// users' identity and settings go into Application.Session under their UserKey setting.
        /// Otherwise a 30-day token cookie is written, plus an initial cookie when the user has
        /// initials. The logout path writes nothing.
        /// </summary>
        public static bool SetSession(AdvUser User, RunOption RunOption, string Path)
        {
            if (Application.ApplicationRoot == ApplicationRoot.SmartClient && User.PlatformType != PlatformType.WebService)
            {
                if (User.HasSettings("UserKey"))
                {
                    string UK = User.GetSettings("UserKey");
                    // A missing session entry is created; Items is then filled in below.
                    var Browser = Application.Session[UK];
                    if (Browser == null)
                    {
                        Browser = Application.Session.Append(UK, null);
                    }
                    if (Browser != null)
                    {
                        if (Browser.Items == null)
                        {
                            Browser.Items = new JsonArray();
                        }
                        // Identity fields are only written for a signed-in user, where UserId is
                        // not -1. Settings are copied either way.
                        if (User.UserId != -1)
                        {
                            Browser.Items.Add("UserId", User.UserId.ToString());
                            Browser.Items.Add("IsAdminGroup", User.IsAdminGroup.ToString());
                            Browser.Items.Add("IsAdministrator", User.IsAdministrator.ToString());
                            Browser.Items.Add("IsSecure", User.IsSecure.ToString());
                            Browser.Items.Add("ParentName", User.ParentName);
                            Browser.Items.Add("TwoFactorEnabled", User.TwoFactorEnabled.ToString());
                        }
                        if (Browser != null && User.Settings != null)
                        {
                            foreach (UserSettingItem S in User.Settings)
                            {
                                Browser.Items.Add(S.SettingName, S.SettingValue);
                            }
                        }
                    }
                    // Returns true whenever a UserKey exists, even if no session entry could be
                    // created.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    if (RunOption.Page.Context != null)
                    {
                        // The logout path returns false so no new token is written after sign-out.
                        if (Path != UltraUrl.Combine(Application.DefaultUserUrl, "/logout/"))
                        {
                            string token = JWT_Token.CreateToken(User, RunOption, User.PlatformType, User.GetSecurityCode());

                            bool stats = AddCookie(User, RunOption, "token", token, "/", DateTime.Now.AddDays(30));


                            // The initial cookie is only touched when the token cookie was
                            // written. An empty initial token removes any old initial cookie.
                            if (stats)
                            {
                                if (User.Initials != null)
                                {
                                    if (User.Initials.Count > 0)
                                    {
                                        string initial = JWT_Token.CreateInitial(User, RunOption, User.GetSecurityCode());

                                        if (!string.IsNullOrEmpty(initial))
                                        {
                                            stats = AddCookie(User, RunOption, "initial", initial, "/", DateTime.Now.AddDays(30));
                                        }
                                        else
                                        {
                                            stats = RemoveCookie(User, RunOption, "initial", "/");
                                        }
                                    }
                                }
                            }

                            return stats;
                        }
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception E)
                {
                    string ErrorField = Path;
                    if (E.InnerException != null)
                    {
                        ErrorField += E.InnerException.Message;
                    }
                    // Errors are logged only while the application is running, or as debug output
                    // in debug mode; the method returns false either way.
                    if (Application.ApplicationState == ApplicationState.Run)
                    {
                        Application.Savelog(User, RunOption, LogType.NA, ResultType.UnCompleted, User.Title(Titles.SetSession), E.Message, ErrorField);
                    }
                    else if (RunOption.IsDebugMode())
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.NA, Titles.SetSession, global::Smart.Messages.ErrorInParser, E.Message);
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// Checks a session code for a platform type through SpCheckUserSession. Without a business
        /// it returns a failed AdvData with ErrorFindBusiness instead of querying.
        /// </summary>
        public static AdvData CheckSessionCode(AdvUser User, RunOption RunOption, string SecurityCode, PlatformType PlatformType)
        {
            if (User.Business(RunOption) != null)
            {
                using (var sql = new SqlOption(SqlSource.Platform))
                using (JsonList Data = new JsonArray())
                {
                    Data.Add("SecurityCode", SecurityCode);
                    Data.Add("Platform", (int)PlatformType, FieldType.Number);
                    return Application.Query.ExecPro(User, RunOption, sql, "SpCheckUserSession", Data);
                }
            }
            else
            {
                return new AdvData(ResultType.UnsuccessfulSave, -1, User.Message(global::Smart.Messages.ErrorFindBusiness));
            }
        }
        /// <summary>
        /// Restores the signed-in state at the start of a request; it mirrors SetSession.
        /// SmartClient mode reads the Application.Session entry. Cookie mode reads the token
        /// cookie, applies the theme cookie and may switch program by path. Without a token, the
        /// user stays anonymous with the language and theme cookies applied.
        /// </summary>
        public static bool GetSession(AdvUser User, RunOption RunOption, string Path, out ActionMessage Message)
        {
            if (Application.ApplicationRoot == ApplicationRoot.SmartClient && User.PlatformType != PlatformType.WebService)
            {
                if (User.HasSettings("UserKey"))
                {
                    var Session = Application.Session[User.GetSettings("UserKey")];
                    if (Session is not null && Session.Items is not null)
                    {
                        using (var BaseDetail = new JsonArray(Session.Items))
                        {
                            // Identity is restored only when both UserId and ParentId parse;
                            // otherwise only settings are copied.
                            if (BaseDetail["UserId"] != null && long.TryParse(BaseDetail["UserId"].ToString(), out long UserId) && BaseDetail["ParentId"] != null && long.TryParse(BaseDetail["ParentId"].ToString(), out long ParentId))
                            {
                                User.SetUser(UserId, ParentId, "", true, true, BaseDetail);
                                if (BaseDetail["IsSecure"] != null)
                                {
                                    User.IsSecure = string.Equals(BaseDetail["IsSecure"].ToString(), "true", StringComparison.OrdinalIgnoreCase);
                                }
                            }
                            // Every session item, identity fields included, is also added to the
                            // user's settings.
                            foreach (var Detail in BaseDetail)
                            {
                                User.AddSettings(Detail.Name, Detail.ToString());
                            }
                        }
                    }
                    // Returns success whenever a UserKey exists, even with no session entry.
                    Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.None, "", null);
                    return true;
                }
                else
                {
                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.UserNotLogin, "ParentId:" + User.ParentId.ToString(),null);
                    return false;
                }
            }
            else
            {
                try
                {
                    // While the application is in an error state, only base actions may go on.
                    if (Application.ApplicationState == ApplicationState.Error && !Code.IsBaseAction(RunOption.Page.Context))
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInLoadApplication, Application.GetInitialStatus(User, RunOption),null);
                        return false;
                    }
                    if (RunOption.Page.Context != null)
                    {
                        if (RunOption.Page.Context.Request.Cookies != null)
                        {
                            if (!string.IsNullOrEmpty(User.GetToken()))
                            {
                                PlatformType Platform = User.PlatformType;
                                // Paths under DefaultWebAppUrl are checked as WebApp tokens,
                                // whatever the user's platform type.
                                if (Path.StartsWith(Application.DefaultWebAppUrl, StringComparison.OrdinalIgnoreCase))
                                {
                                    Platform = PlatformType.WebApp;
                                }
                                if (!string.IsNullOrEmpty(User.GetTokenInitial()))
                                {
                                    Message = JWT_Token.ReadInitial(User, RunOption, User.GetTokenInitial());
                                }
                                // The returned Message is always the token check's result; the
                                // initial check's result is replaced by it.
                                Message = JWT_Token.ReadToken(User, RunOption, User.GetToken(), Platform);
                                if (Message.ResultType == ResultType.Successful)
                                {
                                    // The token keeps the theme lower-cased; the cookie keeps it as it is written.
                                    if (RunOption.Page.Cookies is not null && RunOption.Page.Cookies["Themes"] != null)
                                        User.SetThemes(RunOption, RunOption.Page.Cookies["Themes"].ToString());
                                    // Theme and file paths skip the program switch.
                                    if (Path.StartsWith(Application.DefaultThemesUrl) || Path.StartsWith(Application.DefaultFilesUrl))
                                        return true;
                                    return SetProgramByPath(User, RunOption, Path, out Message);
                                }
                                else if (Code.IsBaseAction(RunOption.Page.Context))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Without a token the user is anonymous, and only the language and
                                // theme cookies are applied.
                                if (RunOption.Page.Cookies is not null)
                                {
                                    if (RunOption.Page.Cookies["language"] != null)
                                    {
                                        User.SetLanguage(RunOption, RunOption.Page.Cookies["language"].ToString());
                                    }
                                    if (RunOption.Page.Cookies["Themes"] != null)
                                    {
                                        User.SetThemes(RunOption, RunOption.Page.Cookies["Themes"].ToString());
                                    }
                                }
                                Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.None, "", null);
                                return true;
                            }
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorNoValidate, "Page.Context");
                            return false;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorNoValidate, "Page.Context");
                        return false;
                    }
                }
                catch (Exception E)
                {
                    string ErrorField = Path;
                    if (E.InnerException != null)
                    {
                        ErrorField += E.InnerException.Message;
                    }
                    Application.Savelog(User, RunOption, LogType.NA, ResultType.UnCompleted, Titles.GetSession, global::Smart.Messages.ErrorInProcess, E.Message);
                    Message = new ActionMessage(ResultType.UnsuccessfulSave, global::Smart.Messages.ErrorInProcess, ErrorField,null);
                    return false;
                }
            }
        }
        /// <summary>
        /// Switches to the first of the user's programs whose ProgramUrl starts the path, ignoring
        /// case and skipping the current program. Program URL "/sales/" and path "/sales/orders"
        /// give a switch to that program. Returns SetProgram's result, or true when nothing matches
        /// or the user is not signed in.
        /// </summary>
        public static bool SetProgramByPath(AdvUser User, RunOption RunOption, string Path, out ActionMessage Message)
        {
            if (!string.IsNullOrEmpty(Path))
            {
                if (User.CheckLogin(RunOption))
                {
                    if (User.Programs(RunOption) != null)
                    {
                        int UserServerId = User.GetProgramId(RunOption);
                        foreach (ProgramInfo Program in User.Programs(RunOption))
                        {
                            if (Program.ProgramId != UserServerId)
                            {
                                if (!string.IsNullOrEmpty(Program.ProgramUrl))
                                {
                                    if (Path.StartsWith(Program.ProgramUrl, StringComparison.OrdinalIgnoreCase))
                                    {
                                        return RunOption.SetProgram(User, Program.ProgramId, out Message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
            return true;
        }
        /// <summary>
        /// Reads the current user's UserKey column as text.
        /// </summary>
        public static string UserKey(AdvUser User, RunOption RunOption)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                var aResult = Application.Query.ExecSQLScaler(User, RunOption, sql, "Select UserKey from Users where (Deleted=0) and UserId=" + User.UserId.ToString(), "UserKey");
                return aResult.Result.ToString();
            }
        }
        public static AdvData GetObjects(AdvUser User, RunOption RunOption, ObjectPlatform Platform, int ObjectCategoryId)
        {
            if (User.UserRoles != null && User.UserRoles.Count > 0)
            {
                int RunLevelId = User.UserRoles.GetIndex(0).ApplicationRoleId;
            }
            else
            {
                UserGroup Group = User.GetGroup(RunOption);
                if (Group != null && Group.GroupRoles != null && Group.GroupRoles.Count > 0)
                {
                    int RunLevelId = Group.GroupRoles.GetIndex(0).ApplicationRoleId;
                }
            }

            // Reads the objects the user may open for this platform, current program and category
            // through SpSelectUserObject; a program must be selected.
            using (JsonList Parameter = new JsonArray())
            {
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    Parameter.Add("UserId", User.UserId, FieldType.Number);
                    Parameter.Add("Platform", (int)Platform, FieldType.Number);
                    Parameter.Add("ProgramId", User.Program(RunOption).ProgramId, FieldType.Number);
                    Parameter.Add("ObjectCategoryId", ObjectCategoryId, FieldType.Number);
                    return Application.Query.ExecPro(User, RunOption, sql, "SpSelectUserObject", Parameter);
                }
            }
        }
        #endregion

        #region Pages Functions
        /// <summary>
        /// Caches the program list on the user. It is built once by GetUserProgramList and reused
        /// until cleared; a null list is rebuilt on the next call.
        /// </summary>
        public static ProgramList GetPrograms(AdvUser User, RunOption RunOption, long UserId, long ParentId)
        {
            if (User.GetProgramList() == null)
                User.SetProgramList(UserHandler.GetUserProgramList(User, RunOption, UserId, ParentId));
            return User.GetProgramList();
        }
        /// <summary>
        /// Loads by id from the Users table, not UsersInfo, and with no UserModel filter, so group
        /// rows load as well. Returns null when nothing matches.
        /// </summary>
        public static UserInfo Load(AdvUser User, RunOption RunOption, int UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserId=" + UserId.ToString() + ")and(deleted=0)"))
                {
                    if (Data.Read())
                    {
                        return new UserInfo(Data.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Mobile lookup on Users with no UserModel filter; the first non-deleted match is
        /// returned, or null.
        /// </summary>
        internal static UserInfo LoadByPhone(AdvUser User, RunOption RunOption, string UserMobile)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserMobile=" + Code.Quote(UserMobile, "'") + ")and(deleted=0)"))
                {
                    if (Data.Read())
                    {
                        return new UserInfo(Data.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Email lookup on Users with no UserModel filter; the first non-deleted match is returned,
        /// or null.
        /// </summary>
        internal static UserInfo LoadByEmail(AdvUser User, RunOption RunOption, string UserEmail)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserEmail=" + Code.Quote(UserEmail, "'") + ")and(deleted=0)"))
                {
                    if (Data.Read())
                    {
                        return new UserInfo(Data.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Name lookup on Users with no UserModel filter; the first non-deleted match is returned,
        /// or null.
        /// </summary>
        internal static UserInfo LoadByName(AdvUser User, RunOption RunOption, string UserName)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserName=" + Code.Quote(UserName, "'") + ")and(deleted=0)"))
                {
                    if (Data.Read())
                    {
                        return new UserInfo(Data.RowToDetail());
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        /// <summary>
        /// Lists the LastName and UserId of every active user row, where UserModel is 1.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "Select LastName,UserId from Users where (UserModel=1)and(deleted=0)");
            }
        }
        /// <summary>
        /// Loads a group (UserModel=0) by id. Query is appended as raw SQL between the id and the
        /// model filter, so it must be empty or start with a connector such as "and(".
        /// </summary>
        public static UserGroup Load(AdvUser User, RunOption RunOption, System.Text.StringBuilder Query, string GroupId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            using (var Data = Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * from Users where (UserId=" + ToSqlId(GroupId) + ")" + Query + "and(UserModel=0)and(Deleted=0)"))
            {
                if (Data.Read())
                {
                    return new UserGroup(Data.RowToDetail());
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Saves the basic user fields. UserId -1 inserts a new row and any other value updates; a
        /// successful write logs AddUser or EditUser.
        /// </summary>
        public static SqlResult SaveUser(AdvUser User, RunOption RunOption, UserInfo UserInfo)
        {
            using (JsonList Dic = new JsonObject())
            {
                Dic.Add("ParentId", UserInfo.ParentId, FieldType.Number);
                Dic.Add("UserName", UserInfo.UserName, FieldType.NVarChar);
                Dic.Add("UserModel", "1", FieldType.Number);
                Dic.Add("FirstName", UserInfo.FirstName.ToString());
                Dic.Add("LastName", UserInfo.LastName);
                Dic.Add("UserActive", UserInfo.UserActive, FieldType.TrueFalse);
                Dic.Add("Deleted", false, FieldType.TrueFalse);
                SqlResult aResult;
                if (UserInfo.UserId == -1)
                {
                    Dic.Add("UserId", UserInfo.UserId, FieldType.NA);
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        aResult = Application.Query.ProInsert(User, RunOption, sql, "Users", Dic, "UserId");
                        if (aResult.ResultType == ResultType.Successful)
                        {
                            using (var LogDetail = new JsonObject())
                            {
                                LogDetail.Add("UserId", UserInfo.UserId);
                                LogDetail.Add("LogTypeId", Convert.ToInt32(UserLogType.AddUser).ToString());
                                UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                            }
                        }
                    }
                }
                else
                {
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        aResult = Application.Query.ProUpdate(User, RunOption, sql, "Users", Dic, "UserId");
                        if (aResult.ResultType == ResultType.Successful)
                        {
                            using (var LogDetail = new JsonObject())
                            {
                                LogDetail.Add("UserId", UserInfo.UserId);
                                LogDetail.Add("LogTypeId", Convert.ToInt32(UserLogType.EditUser).ToString());
                                UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                            }
                        }
                    }
                }
                return aResult;
            }
        }
        /// <summary>
        /// Saves every user field. An empty UserName is refused with EmptyData. UserId above 0
        /// updates the row; 0 or less inserts one and writes the new id back into UserInfo. A
        /// successful write logs EditUser or AddUser.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, UserInfo UserInfo)
        {
            SqlResult aResult = new SqlResult();
            if (string.IsNullOrEmpty(UserInfo.UserName))
            {
                aResult.ResultType = ResultType.EmptyData;
                aResult.Note = User.Message(global::Smart.Messages.ErrorEmptyAction);
                return aResult;
            }
            using (JsonList Dic = new JsonObject())
            {
                // A BusinessId of -1 is stored as 0.
                if (UserInfo.BusinessId != -1)
                {
                    Dic.Add("BusinessId", UserInfo.BusinessId, FieldType.Number);
                }
                else
                {
                    Dic.Add("BusinessId", 0, FieldType.Number);
                }
                Dic.Add("ParentId", UserInfo.ParentId, FieldType.Number);
                // Optional columns that are null are left out of the list, so they are not part of
                // the write.
                if (UserInfo.UserClass != null)
                    Dic.Add("UserClass", UserInfo.UserClass, FieldType.Number);
                Dic.Add("UserModel", "1", FieldType.Number);
                Dic.Add("UserName", UserInfo.UserName, FieldType.NVarChar);
                Dic.Add("FirstName", UserInfo.FirstName, FieldType.NVarChar);
                Dic.Add("LastName", UserInfo.LastName, FieldType.NVarChar);
                if (UserInfo.UserEmail != null)
                    Dic.Add("UserEmail", UserInfo.UserEmail, FieldType.NVarChar);
                if (UserInfo.UserMobile != null)
                    Dic.Add("UserMobile", UserInfo.UserMobile, FieldType.NVarChar);
                if (UserInfo.UserImage != null)
                    Dic.Add("UserImg", UserInfo.UserImage, FieldType.NVarChar);
                if (UserInfo.UserNote != null)
                    Dic.Add("UserNote", UserInfo.UserNote, FieldType.NVarChar);
                // A LoginMax of 0 is replaced by 1000, the same default RegisterUser uses.
                if (UserInfo.LoginMax != 0)
                {
                    Dic.Add("LoginMax", UserInfo.LoginMax, FieldType.Number);
                }
                else
                {
                    Dic.Add("LoginMax", "1000", FieldType.Number);
                }
                // An empty SecurityCode gets a fresh GUID.
                if (!string.IsNullOrEmpty(UserInfo.SecurityCode))
                {
                    Dic.Add("SecurityCode", UserInfo.SecurityCode, FieldType.NVarChar);
                }
                else
                {
                    Dic.Add("SecurityCode", Code.GetGuid(), FieldType.NVarChar);
                }
                Dic.Add("UserActive", UserInfo.UserActive, FieldType.TrueFalse);
                Dic.Add("UserConfirm", UserInfo.UserConfirm, FieldType.TrueFalse);
                Dic.Add("UserConfirmMobile", UserInfo.UserConfirmMobile, FieldType.TrueFalse);
                Dic.Add("UserConfirmEmail", UserInfo.UserConfirmEmail, FieldType.TrueFalse);
                if (UserInfo.UserZone != null)
                    Dic.Add("UserZone", UserInfo.UserZone, FieldType.Number);
                if (UserInfo.UserCountry != null)
                    Dic.Add("UserCountry", UserInfo.UserCountry, FieldType.Number);
                if (UserInfo.UserCurrency != null)
                    Dic.Add("UserCurrency", UserInfo.UserCurrency, FieldType.Number);
                if (UserInfo.UserCalendar != null)
                    Dic.Add("UserCalendarType", UserInfo.UserCalendar, FieldType.Number);
                if (UserInfo.Language != null)
                    Dic.Add("UserLanguage", UserInfo.Language.LanguageId, FieldType.Number);
                Dic.Add("Deleted", "false", FieldType.TrueFalse);
                if (UserInfo.UserId > 0)
                {
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        Dic.Add("UserId", UserInfo.UserId, FieldType.NA);
                        aResult = Application.Query.ProUpdate(User, RunOption, sql, "Users", Dic, "UserId");
                        if (aResult.ResultType == ResultType.Successful)
                        {
                            using (var LogDetail = new JsonObject())
                            {
                                LogDetail.Add("UserId", UserInfo.UserId);
                                LogDetail.Add("LogTypeId", Convert.ToInt32(UserLogType.EditUser).ToString());
                                UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                            }
                        }
                        return aResult;
                    }
                }
                else
                {
                    using (var sql = new SqlOption(SqlSource.Platform))
                    {
                        aResult = Application.Query.ProInsert(User, RunOption, sql, "Users", Dic, "UserId");
                        if (aResult.ResultType == ResultType.Successful)
                        {
                            // After an insert, the caller's UserInfo receives the new UserId.
                            UserInfo.UserId = aResult.ResultId;
                            using (var LogDetail = new JsonObject())
                            {
                                LogDetail.Add("UserId", aResult.ResultId);
                                LogDetail.Add("LogTypeId", Convert.ToInt32(UserLogType.AddUser).ToString());
                                UserLogHandler.SaveUserLog(User, RunOption, LogDetail);
                            }
                        }
                        return aResult;
                    }
                }
            }
        }
        /// <summary>
        /// Sets a user's password hash by id with no old-password check and no session change,
        /// unlike the ChangePassword overloads.
        /// </summary>
        public static SqlResult UpdatePassword(AdvUser User, RunOption RunOption, string UserId, string UserPass)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
                using(JsonList Dic = new JsonObject())
            {
                var hash = new AdvHashing(HashingType.MD5);
                Dic.Add("UserId", UserId, FieldType.NA);
                Dic.Add("UserPass", "0X" + hash.Encrypt(UserPass), FieldType.ByteArray);
                return Application.Query.ProUpdate(User, RunOption, sql, "Users", Dic, "UserId");
            }
        }
        /// <summary>
        /// Returns the ten most recently signed-in users flagged online.
        /// </summary>
        public static AdvData LoadOnline(AdvUser User, RunOption RunOption)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "Select top 10 * from UsersInfo where (UserOnline=1)and(Deleted=0) order by LoginDate desc");
            }
        }
        /// <summary>
        /// Soft-deletes a user by setting Deleted; the row stays in the table.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, int UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, sql, "Update Users Set Deleted = 1 where UserId=" + UserId.ToString());
            }
        }
        /// <summary>
        /// Soft-deletes one group (UserModel=0). The Query fragment is appended raw before the
        /// model filter.
        /// </summary>
        public static SqlResult Delete(AdvUser User, RunOption RunOption, System.Text.StringBuilder Query, string GroupId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, sql, "Update top(1) Users Set Deleted = 1 where (UserId=" + ToSqlId(GroupId) + ")" + Query?.ToString() + "and(UserModel=0)");
            }
        }
        /// <summary>
        /// Stores the user's default business; a non-numeric UserId becomes -1 and matches no row.
        /// </summary>
        public static SqlResult DefaultBusiness(AdvUser User, RunOption RunOption, string UserId, int BusinessId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, sql, "Update top(1) Users set UserBusiness=" + BusinessId.ToString() + " where UserId=" + ToSqlId(UserId));
            }
        }
        /// <summary>
        /// Stores the user's default program in UserProgram, which Login reads as its program
        /// choice.
        /// </summary>
        public static SqlResult DefaultProgram(AdvUser User, RunOption RunOption, int UserId, int ProgramId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.RunSQL(User, RunOption, sql, "Update top(1) Users set UserProgram=" + ProgramId.ToString() + " where UserId=" + UserId.ToString());
            }
        }
        /// <summary>
        /// Lists the non-deleted rows whose ParentId is the given id, which are the members of that
        /// group.
        /// </summary>
        public static AdvData LoadByParent(AdvUser User, RunOption RunOption, string UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "Select * from Users where (ParentId=" + ToSqlId(UserId) + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Updates a user's image and, on success, also sets UserImage on the AdvUser passed in.
        /// </summary>
        public static SqlResult ChangeImage(AdvUser User, RunOption RunOption, int UserId, string UserImage)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
                using(JsonList Dic = new JsonObject())
            {
                Dic.Add("UserId", UserId, FieldType.NA);
                Dic.Add("UserImg", UserImage, FieldType.NVarChar);
                var aResult = Application.Query.ProUpdate(User, RunOption, sql, "Users", Dic, "UserId");
                if (aResult.ResultType == ResultType.Successful)
                {
                    User.UserImage = UserImage;
                }
                return aResult;
            }
        }

        /// <summary>
        /// Stores the two-factor flag for a user; the bool is sent with FieldType.NVarChar.
        /// </summary>
        public static SqlResult SetUserTwoFactor(AdvUser User, RunOption RunOption,int UserId, bool status)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
                using(JsonList Dic = new JsonObject())
                {
                    Dic.Add("UserId", UserId, FieldType.NA);
                    Dic.Add("TwoFactorEnabled", status, FieldType.NVarChar);
                    return Application.Query.ProUpdate(User, RunOption, sql, "Users", Dic, "UserId");
                }

        }

        /// <summary>
        /// Reads the two-factor flag for the UserId in BaseDetail. A missing row gives false, and a
        /// non-numeric id becomes -1.
        /// </summary>
        public static bool UserTwoFactorStatus(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            string UserId = ToSqlId(BaseDetail["UserId"]);
            using (SqlOption Sql = new SqlOption(SqlSource.Platform))
            {
                using (var Data = Application.Query.ExecSQL(User, RunOption, Sql, "select TwoFactorEnabled  from Users where (UserId=" + UserId + ")and(Deleted=0)"))
                {
                    if (Data.Read())
                    {                        
                        return Code.CheckBoolean(Data["TwoFactorEnabled"].ToString());
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Counts the non-deleted rows in a group on the business database. The query fragment is
        /// appended raw.
        /// </summary>
        public static SqlResult GetUserCountFromUsers(AdvUser user, RunOption runOption,string groupId, System.Text.StringBuilder query)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return user.Business(runOption).Query().ExecSQLScaler(user, runOption, Sql, "Select Count(*) as ACount from Users where (ParentId="+ToSqlId(groupId)+")" + query?.ToString() + "and(Deleted=0)", "ACount");
            }
        }


        #region HiddenFunctions
        /// <summary>
        /// Returns the rows whose lowercased UserName equals DefaultSystemUser. The configured name
        /// is compared as given, so it must be lowercase to match.
        /// </summary>
        public static AdvData LoadsUsersByUsername(AdvUser User, RunOption RunOption)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select * from Users where (lower(UserName)=" + Code.Quote(Application.DefaultSystemUser, "'") + ")and(Deleted=0)");
            }
        }
        /// <summary>
        /// Returns the id of the row named DefaultAdminGroup, compared against the lowercased
        /// UserName.
        /// </summary>
        public static SqlResult GetUserId(AdvUser User, RunOption RunOption)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Sql, "Select UserId from Users where (lower(UserName)=" + Code.Quote(Application.DefaultAdminGroup, "'") + ")and(Deleted=0)", "UserId");
            }
        }
        /// <summary>
        /// Runs SpSelectUsers with paging on the business database.
        /// </summary>
        public static AdvData GetSelectedUsersBySp(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, JsonList Param)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecPro(User, RunOption, Sql, SqlPaging, "SpSelectUsers", Param);
            }
        }
        /// <summary>
        /// Loads one active user row by the UserId in BaseDetail, through the business database.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select top 1 * from Users where (UserId=" + ToSqlId(BaseDetail["UserId"]) + ")and(Deleted = 0)and(UserModel=1)");
            }
        }
        /// <summary>
        /// Loads a row by id with no Deleted or UserModel filter.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, string UserId)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select top 1 * from Users where UserId="+ ToSqlId(UserId));
            }
        }
        /// <summary>
        /// Updates Users from SaveList, keyed on UserId, through the business database.
        /// </summary>
        public static SqlResult UpdateUser(AdvUser User, RunOption RunOption, JsonList SaveList)
        {
            using (var Sql = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProUpdate(User, RunOption, Sql, "Users", SaveList, "UserId");
            }
        }
        #endregion

        #region NewFunctions

        /// <summary>
        /// Turns a value into a numeric id for SQL text. Anything null or not parseable as long
        /// becomes "-1". For example "42" gives "42" and "abc" gives "-1".
        /// </summary>
        private static string ToSqlId(object Value)
        {
            if (Value != null && long.TryParse(Value.ToString(), out long Id))
            {
                return Id.ToString();
            }
            return "-1";
        }
        /// <summary>
        /// Returns true when a non-deleted row has this email. A failed query also returns false,
        /// the same as no match.
        /// </summary>
        internal static bool CheckEmail(AdvUser User, RunOption RunOption, string UserEmail)
        {
            using (var sql = new AdvSql(SqlSource.Platform, "Users"))
            {
                sql.Append("UserEmail", UserEmail, FieldType.NVarChar, "=");
                sql.Append("Deleted", false, FieldType.TrueFalse);
                using (var sqlResult = Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create()))
                {
                    if (sqlResult.SqlResult.ResultType == ResultType.Successful)
                    {
                        return !sqlResult.Empty();
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Checks a mobile number's format, then looks it up through CheckUserName, which searches
        /// the UserName column. Returns false with Message when the format is bad, the lookup fails
        /// or a row is found.
        /// </summary>
        internal static bool ValidateMobile(AdvUser User, RunOption RunOption, string Mobile, out ActionMessage Message)
        {
            if (!ValidationCompiler.IsValidMobile(User, RunOption, Mobile))
            {
                Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorValidateMobile, "Phone Number is not Valid",null);
                return false;
            }
            else
            {
                using (var sql = new SqlOption(SqlSource.Program))
                {
                    SqlResult ExistPhone = CheckUserName(User, RunOption, Mobile);
                    if (ExistPhone.ResultType != ResultType.Successful && ExistPhone.ResultType != ResultType.EmptyData)
                    {
                        Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorInParser, "Internal Server Error",null);
                        return false;
                    }
                    else
                    {
                        // A ResultId of -1 means no row, so the mobile number is free.
                        if (ExistPhone.ResultId != -1)
                        {
                            Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorExistEmail, "Phone Number  is Exist",null);
                            return false;
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Checks an email's format, then looks it up through CheckUserName, which searches the
        /// UserName column. Returns false when the format is bad, the lookup fails or a row is
        /// found.
        /// </summary>
        internal static bool ValidateEmail(AdvUser User, RunOption RunOption, string Email, out ActionMessage Message)
        {
            if (!ValidationCompiler.IsValidEmail(Email))
            {
                Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorValidateEmail, "Email is not validation",null);
                return false;
            }
            else
            {
                using (var sql = new SqlOption(SqlSource.Program))
                {
                    SqlResult ExistEmail = CheckUserName(User, RunOption, Email);
                    if (ExistEmail.ResultType != ResultType.Successful && ExistEmail.ResultType != ResultType.EmptyData)
                    {
                        Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorInParser, "Internal Server Error",null);
                        return false;
                    }
                    else
                    {
                        if (ExistEmail.ResultId != -1)
                        {
                            Message = new ActionMessage(ResultType.EmptyData, global::Smart.Messages.ErrorExistEmail, "Email is Exist",null);
                            return false;
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Successful, global::Smart.Messages.Success);
                            return true;
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Counts non-deleted rows in Users, users and groups alike. A failed query or exception
        /// returns -1.
        /// </summary>
        public static int CountOfOUsers(AdvUser User, RunOption RunOption)
        {
            try
            {
                using (var sql = new SqlOption(SqlSource.Platform))
                {
                    SqlResult aResult = Application.Query.ExecSQLScaler(User, RunOption, sql, "SELECT COUNT(*)  FROM Users where Deleted = 0", "");
                    if (aResult.ResultType == ResultType.Successful)
                    {
                        return (int)aResult.ResultId;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Loads one non-deleted user from UsersInfo by id and returns it unread.
        /// </summary>
        internal static AdvData LoadById(AdvUser User, RunOption RunOption, long UserId)
        {
            using (var sql = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, sql, "Select top 1 * From UsersInfo where (UserId=" + UserId.ToString() + ")and(deleted=0)");
            }
        }
        #endregion
    }
}
