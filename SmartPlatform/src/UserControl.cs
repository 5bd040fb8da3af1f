/*
 * Provides the user-account side of the platform: it looks up user rows, registers users and
 * checks that their name, email and mobile are not already taken, and changes passwords. It also
 * keeps notes, tags and messages, and runs the whole login, session and logout sequence. A login
 * starts from a user row returned by LoginDataBase, LoginActiveDirectory, LoginWebService or
 * LoginSupport. Login then validates the security key, group and user state, picks businesses and
 * a program through GetUserBusinesses, CheckRestrict and GetDefaultProgram, issues a session code
 * and redirects. Most queries go through User.Business(RunOption).Query(), so a business must
 * already be resolved for the user. Session state lives either in Application.Session under the
 * UserKey setting or in a "token" cookie; SetSession writes it and GetSession reads it back.
 */
using System;
using System.Text;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Http;
using System.Data.SqlClient;
using System.Web;
using System.Data.Odbc;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.NetworkInformation;
using Google.Authenticator;
using QRCoder;
using System.Net.Mail;
using System.IO;
using System.Net.Sockets;

public static class UserControl
{
    /// <summary>
    /// Returns the user's full name, built in SQL as FirstName, a space, then LastName, from the
    /// UsersInfo row with this id. Only rows with UserModel 1 that are not deleted are considered.
    /// Any result type other than Success yields an empty string, never null.
    /// </summary>
    public static String GetName(AdvUser User, RunOption RunOption, Int64 UserId)
    {
        using(var Option = new SqlOption()){
            var R = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption , Option , "Select FirstName+' '+LastName as FullName from UsersInfo where (UserId=" + UserId.ToString() + ")and(UserModel=1)and(Deleted=0)", "FullName");
            if (R.ResultType == ResultType.Success)
            {
                return R.Result.ToString();
            }
            else
            {
                return ("");
            }
        }
    }

    /// <summary>
    /// Returns at most one UsersInfo row for the id, as AdvData that the caller must dispose;
    /// LoginActiveDirectory wraps it in a using block. The SqlOption is disposed when the method
    /// returns, but the returned data is not.
    /// </summary>
    public static AdvData GetData(AdvUser User, RunOption RunOption, Int64 UserId)
    {
        using (var Option = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * from UsersInfo where (UserId=" + UserId.ToString() + ")and(UserModel=1)and(Deleted=0)");
        }
    }

    /// <summary>
    /// Looks up a user by exact user name. It returns a new, empty AdvData instead of null when the
    /// user has no business, so callers can read the result without a null check.
    /// </summary>
    public static AdvData GetData(AdvUser User, RunOption RunOption, String UserName)
    {
        if (User.Business(RunOption) != null)
        {
            using (var Option = new SqlOption())
            {
                // The name goes through Code.Quote with a single quote before it is joined into
                // the SQL text, matching how every other string value in these hand-built queries
                // is embedded.
                return User.Business(RunOption).Query().ExecSQL(User, RunOption , Option ,"Select top 1 * from UsersInfo where (UserName=" + Code.Quote(UserName, "'") + ")and(UserModel=1)and(Deleted=0)");
            }
        }
        else
        {
            return new AdvData();
        }
    }

    /// <summary>
    /// Returns the UserId of a user with the given mobile number as text, or an empty string when
    /// the query is not successful. Unlike GetName and GetData, it does not filter on UserModel, so
    /// any non-deleted row can match.
    /// </summary>
    internal static String GetByPhone(AdvUser User, RunOption RunOption, String UserMobile)
    {
        using (var Option = new SqlOption())
        {
            var R = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption , Option , "Select UserId From UsersInfo Where (UserMobile=" + Code.Quote(UserMobile,"'")+ ")and(Deleted=0)", "UserId");
            if (R.ResultType == ResultType.Success)
            {
                return R.Result.ToString();
            }
            else
            {
                return ("");
            }
        }
    }

    /// <summary>
    /// Sets a new password for any user id without checking the old one. UserId is added as the
    /// AutoInc key and UserPass as a binary field, then ProUpdate on the Users table writes the row
    /// keyed by UserId.
    /// </summary>
    public static SqlResult ChangePassword(AdvUser User, RunOption RunOption, Int32 UserId, String NewPass)
    {
        using (var Option = new SqlOption())
        {
            using (var BaseDetail = new DetailList())
            {
                var Hashing = new AdvHashing(HashingType.MD5);
                BaseDetail.Add("UserId", UserId.ToString(), FieldType.AutoInc);
                // The digest text from AdvHashing (MD5) is prefixed with 0X and typed binary. The
                // self-service overload compares stored passwords with hashbytes('md5', ...) in
                // SQL, so both methods must keep writing this same hashed form.
                BaseDetail.Add("UserPass", "0X"+Hashing.Encrypt(NewPass), FieldType.binary);
                return User.Business(RunOption).Query().ProUpdate(User, RunOption , Option , "Users", BaseDetail, "UserId");
            }
        }
    }

    /// <summary>
    /// Self-service password change for the logged-in user. It proves the old password by a query,
    /// writes a log entry, then updates Users. It returns a success or error ActionResult, and
    /// every failure is also logged through Application.Savelog.
    /// </summary>
    public static ActionResult ChangePassword(AdvUser User, RunOption RunOption, String OldPass, String NewPass)
    {
        using (var Option = new SqlOption())
        {
            // The old password is hashed inside SQL with hashbytes('md5', ...) and compared with
            // the stored UserPass. The ParentId<>0 condition means accounts without a parent group
            // never match, so they always get the wrong-password answer.
            using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * From UsersInfo where (ParentId<>0)and(UserId=" + User.UserId.ToString() + ")And(UserPass=hashbytes('md5'," + Code.Quote(OldPass, "'") + "))and(deleted=0)"))
            {
                if (R.Read())
                {
                    using (var BaseDetail = new DetailList())
                    {
                        // Log type 7 is written before the update runs. A failed update therefore
                        // still leaves this log entry behind.
                        BaseDetail.Add("UserId", User.UserId.ToString());
                        BaseDetail.Add("LogTypeId", 7.ToString());
                        new ClientLog().SaveUserLog(User, RunOption , BaseDetail);
                    }
                    var Hashing = new AdvHashing(HashingType.MD5);
                    // Success is judged only by ResultId being positive. Zero or a negative value
                    // falls into the error branch, which logs the serialised RunOption.
                    if (User.Business(RunOption).Query().RunSQL(User, RunOption , Option , "Update top(1) Users Set UserPass=0x" + Hashing.Encrypt(NewPass) + " where (UserId=" + User.UserId.ToString() + ")").ResultId > 0)
                    {
                        return new ActionResult(User.Message(global::Smart.Messages.SuccessUpdate));
                    }
                    else
                    {
                        Application.Savelog(User, RunOption , LogType.Error, ResultType.Error, Titles.Password, global::Smart.Messages.ErrorInSave, RunOption.SaveToJson(User));
                        return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorInSave));
                    }
                }
                else
                {
                    // A wrong old password is logged as a warning with ResultType.NotValid, but
                    // the caller receives ResultType.Error together with the ErrorPassword
                    // message.
                    Application.Savelog(User, RunOption , LogType.Warning, ResultType.NotValid, Titles.Password, global::Smart.Messages.ErrorPassword, RunOption.SaveToJson(User));
                    return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorPassword));
                }
            }
        }
    }

    /// <summary>
    /// Creates a user and returns its new UserId, or -1 on any failure. The Message out value is
    /// set on every path: the uniqueness verdict from CheckUser, SuccessSave, or ErrorInRegister.
    /// Callers must read Message to learn why -1 came back.
    /// </summary>
    public static Int64 RegisterUser(AdvUser User, RunOption RunOption, Int32 ParentId, String UserName, String Password, String FirstName, String LastName, String UserEmail, String UserMobile, bool UserActive, out ActionMessage Message)
    {

        using (var BaseDetail = new DetailList())
        {

            BaseDetail.Add("UserName", UserName, FieldType.nvarchar);
            BaseDetail.Add("ParentId", ParentId.ToString(), FieldType.Integer);
            BaseDetail.Add("FirstName", FirstName, FieldType.nvarchar);
            BaseDetail.Add("LastName", LastName, FieldType.nvarchar);
            BaseDetail.Add("UserEmail", UserEmail, FieldType.nvarchar);
            BaseDetail.Add("UserMobile", UserMobile);
            BaseDetail.Add("UserActive", UserActive.ToString(), FieldType.Boolean);
            // New accounts get the default profile image path resolved through User.GetIcon, a
            // LoginMax of 1000 and a fresh SecurityCode from Code.GetGuid(16, "").
            BaseDetail.Add("UserImg", User.GetIcon(RunOption , "/profile/unknown.png"), FieldType.nvarchar);
            BaseDetail.Add("LoginMax", "1000", FieldType.Integer);
            BaseDetail.Add("SecurityCode", Code.GetGuid(16, ""));

            // UserModel 1 and Deleted 0 are the same values that GetName, GetData and CheckUser
            // filter on, so the new row is visible to those lookups at once.
            BaseDetail.Add("UserModel", "1",FieldType.Integer);
            BaseDetail.Add("Deleted", "0", FieldType.Boolean);

            // BaseDetail holds no UserId here, so CheckUser does not exclude any row. The name,
            // email and mobile are compared against every existing user in scope.
            if (!CheckUser(User, RunOption , BaseDetail, out Message))
            {
                return -1;
            }
            else
            {
                //Save User
                using (var Option = new SqlOption())
                {
                    // The insert returns the generated id in R.ResultId. Both follow-up steps
                    // below depend on that id.
                    var R = User.Business(RunOption).Query().ProInsert(User, RunOption , Option , "Users", BaseDetail, "UserId");
                    if (R.ResultType == ResultType.Success)
                    {
                        using (var BaseDetail1 = new DetailList())
                        {
                            BaseDetail1.Add("UserId", R.ResultId, FieldType.AutoInc);
                            // The password is written in a second update keyed by the new id. It
                            // uses the same "0X" plus MD5-digest binary form as ChangePassword, so
                            // later hashbytes comparisons match it.
                            BaseDetail1.Add("UserPass", "0X" + new AdvHashing(HashingType.MD5).Encrypt(Password), FieldType.binary);
                            User.Business(RunOption).Query().ProUpdate(User, RunOption , Option , "Users", BaseDetail1, "UserId");
                        }
                        using (var BaseDetail2 = new DetailList())
                        {
                            BaseDetail2.Add("UserId", R.ResultId, FieldType.Decimal);
                            // Log type 1 records the registration against the new user's id, not
                            // the id of the acting user.
                            BaseDetail2.Add("LogTypeId", 1.ToString());
                            new ClientLog().SaveUserLog(User, RunOption , BaseDetail2);
                        }
                        Message = new ActionMessage(ResultType.Success, global::Smart.Messages.SuccessSave,"");
                        return R.ResultId;
                    }
                    else
                    {
                        Message = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInRegister, "Error in Register");
                        Application.Savelog(User, RunOption , LogType.Error, ResultType.Error, Titles.Register, global::Smart.Messages.ErrorInRegister, R.ResultMessage);
                        return -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks that a user's name, email and mobile are not already in use, in that order, and stops
    /// at the first clash. It logs a warning and returns false with a NotValid message on a clash,
    /// and returns true with Succussed otherwise. Name clashes are looked up in UsersInfo with
    /// UserModel 1; email and mobile clashes are looked up in Users.
    /// </summary>
    public static bool CheckUser(AdvUser User, RunOption RunOption, DetailList BaseDetail, out ActionMessage Message)
    {
        StringBuilder MyFilter;
        MyFilter = new StringBuilder();
        // When business checking is on, only rows of the current business or of business 0 count
        // as clashes. Example: with BusinessId 5, a user in business 7 with the same name is
        // allowed.
        if (Application.IsCheckBusiness)
        {
            MyFilter.Append("and(BusinessId=" + User.BusinessId.ToString() + " or BusinessId = 0)");
        }

        // When editing an existing user, that user's own row is excluded so it cannot clash with
        // itself. Example: UserId "42" adds and(UserId<>'42'); a missing UserId or "-1", as in a
        // new registration, adds nothing.
        if (!BaseDetail.IsNullOrEmpty("UserId") && BaseDetail["UserId"].ToString() != "-1")
        {
            MyFilter.Append("and(UserId<>" + Code.Quote(BaseDetail["UserId"].ToString(), "'") + ")");
        }
        using (var Option = new SqlOption())
        {
            // BaseDetail must contain UserName; this check always runs. The shared filter text is
            // appended after the name condition, which is why every filter part starts with
            // "and(".
            using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option ,"Select top 1 * from UsersInfo where (UserName=" + Code.Quote(BaseDetail["UserName"].ToString(), "'") + ")" + MyFilter + "and(Deleted=0)and(UserModel=1)"))
            {
                if (!R.Empty())
                {
                    Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.User, global::Smart.Messages.WarningExistUserName, RunOption.SaveToJson( User, BaseDetail));
                    Message = new ActionMessage(ResultType.NotValid,global::Smart.Messages.WarningExistUserName);
                    return false;
                }
            }
        }
        // The email check runs only when an email is supplied. The N prefix makes the quoted value
        // a Unicode string literal in SQL.
        if (!BaseDetail.IsNullOrEmpty("UserEmail"))
        {
            using (var Option = new SqlOption())
            {
                using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * from Users where (UserEmail=N" + Code.Quote(BaseDetail["UserEmail"].ToString(), "'") + ")" + MyFilter + "and(Deleted=0)"))
                {
                    if (!R.Empty())
                    {
                        Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.User, global::Smart.Messages.WarningExistEmail, RunOption.SaveToJson( User, BaseDetail));
                        Message = new ActionMessage(ResultType.NotValid, global::Smart.Messages.WarningExistEmail);
                        return false;
                    }
                }
            }
        }
        // The mobile check is skipped for an empty mobile, so many users may have no mobile number
        // at all.
        if (!BaseDetail.IsNullOrEmpty("UserMobile"))
        {
            using (var Option = new SqlOption())
            {
                using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * from Users where (UserMobile=" + Code.Quote(BaseDetail["UserMobile"].ToString(), "'") + ")" + MyFilter + "and(Deleted=0)"))
                {
                    if (!R.Empty())
                    {
                        Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.User, global::Smart.Messages.WarningExistMobile, RunOption.SaveToJson( User, BaseDetail));
                        Message = new ActionMessage(ResultType.NotValid, global::Smart.Messages.WarningExistMobile);
                        return false;
                    }
                }
            }
        }
       
        Message = new ActionMessage(ResultType.Success, global::Smart.Messages.Succussed);
        return true;
    }

    /// <summary>
    /// Looks up the UserId of a non-deleted row with this exact name and model, using AdvSql to
    /// build the equality query. It returns the scalar's text, or an empty string when the user has
    /// no business.
    /// </summary>
    public static String  CheckUserName(AdvUser User, RunOption RunOption, String UserName, Int32 UserModel = 1)
    {
        if (User.Business(RunOption) != null)
        {
            using (AdvSql Sql = new AdvSql("Users"))
            {
                Sql.Output = "UserId";
                Sql.Append("UserName", UserName, FieldType.nvarchar);
                Sql.Append("UserModel", UserModel.ToString(), FieldType.varchar);
                Sql.Append("Deleted", false, FieldType.Boolean);

                return User.Business(RunOption).Query().ExecSQLScaler(User,  RunOption , Sql.SqlOption, Sql.Create(), "UserId").Result.ToString();
            }
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Collects every group the current user belongs to: first the primary group from ParentId in
    /// UsersInfo, then each extra group listed in UserGroupsInfo. Each one is resolved in the
    /// business's group table. Any exception is logged and yields null, not an empty list.
    /// </summary>
    public static AdvGroups GetGroups(AdvUser User, RunOption RunOption)
    {

        var Groups = new AdvGroups(User.Business(RunOption));

        try
        {
            using (var Option = new SqlOption())
            {
                using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option ,"Select * from UsersInfo where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                {
                    if (R.Read())
                    {
                        // A ParentId that is not an integer silently skips the primary group; the
                        // extra groups are still read.
                        if (Int32.TryParse(R["ParentId"].ToString(), out int GroupId))
                        {
                            // Groups[GroupId] may have no entry. ToAdvGroup turns that case into
                            // null, which is what reaches Groups.Add.
                            Groups.Add(User.Business(RunOption), ToAdvGroup(User.Business(RunOption), User.Business(RunOption).Groups[GroupId]));
                        }
                    }
                }

                // The same SqlOption serves both queries. The first reader is disposed before this
                // one opens.
                using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select * from UserGroupsInfo where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                {
                    while (R.Read())
                    {
                        if (Int32.TryParse(R["GroupId"].ToString(), out int GroupId))
                        {
                            Groups.Add(User.Business(RunOption), ToAdvGroup(User.Business(RunOption), User.Business(RunOption).Groups[GroupId]));
                        }
                    }
                }
            }
            return Groups;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption , LogType.Error, ResultType.None, Titles.Group, global::Smart.Messages.ErrorConvertData, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// The business keeps its groups as UserGroup; the group list hands them on as AdvGroup.
    /// </summary>
    private static AdvGroup ToAdvGroup(Business Business, UserGroup Group)
    {
        // Returns null when the business has no such group; otherwise it copies id, parent id,
        // name and title into an AdvGroup bound to the same business.
        return Group == null ? null : new AdvGroup(Business, Group.GroupId, (int)Group.ParentId, Group.GroupName, Group.GroupTitle);
    }

    /// <summary>
    /// Builds a short list of objects the user worked with in the current program over the last
    /// seven days. Titles that are language keys are translated, and an empty URL is filled in from
    /// the object name. It returns null when the business or program is missing, or when there are
    /// no recent objects.
    /// </summary>
    public static AdvData Offers(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var Program = User.Program(RunOption);
        var Bus = User.Business(RunOption);
        if (Bus != null && Program != null)
        {
            var MyObject = new StringBuilder();
            using (var Option = new SqlOption())
            {
                // group by ObjectId makes the ids distinct. top 10 has no order by, so which ten
                // are kept when there are more is left to the database.
                using (var R = Bus.Query().ExecSQL(User, RunOption , Option , "Select top 10 ObjectId from ObjectLogs where (UserId=" + User.UserId.ToString() + ")and(ProgramId=" + Program.ProgramId.ToString() + ")and(LogDate>dateadd(day,-7,getdate())) group by ObjectId"))
                {
                    while (R.Read())
                    {
                        // A comma goes only between ids. Example: rows 5 and 9 produce "5,9",
                        // which the next query uses as in (5,9).
                        if (MyObject.Length != 0)
                        {
                            MyObject.Append(",");
                        }
                        MyObject.Append(R["ObjectId"].ToString());
                    }
                }
                if (MyObject.Length != 0)
                {
                    var List = Bus.Query().ExecSQL(User, RunOption , Option ,"Select top 10 ObjectId,ObjectName,ObjectTitle,ObjectUrl,ObjectImg,ObjectThemes from Objects where ObjectId in (" + MyObject + ")");
                    if (List != null)
                    {
                        while (List.Read())
                        {
                            // Fields are overwritten in place on the returned data through the
                            // indexer, so the caller sees translated titles and filled URLs.
                            if (Code.IsLanguageTitle(List["ObjectTitle"].ToString()))
                            {
                                List["ObjectTitle"] = User.Language.GetString(List["ObjectTitle"].ToString());
                            }
                            if (List["ObjectUrl"].ToString() == "")
                            {
                                // Example: an empty ObjectUrl with ObjectName "orders" becomes
                                // DefaultPlatformUrl followed by "orders".
                                List["ObjectUrl"] = Application.DefaultPlatformUrl + List["ObjectName"].ToString();
                            }
                        }
                    }
                    return List;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Calls SpSelectUserLog for the current user with LogTypeId 2, the type Login writes, and
    /// Count 2. The loop keeps overwriting Result, so the LogDate of the last row returned wins;
    /// which login that is depends on the procedure's ordering. No rows yields an empty string.
    /// </summary>
    public static string GetLastLogin(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using(var Option = new SqlOption() )
        {
            using (var Detail = new DetailList())
            {
                Detail.Add("UserId", User.UserId, FieldType.Decimal);
                Detail.Add("LogTypeId", 2, FieldType.Integer);
                Detail.Add("Count", 2, FieldType.Integer);
                using (var R = User.Business(RunOption).Query().ExecPro(User, RunOption , Option , "SpSelectUserLog", Detail))
                {
                    var Result = "";
                    while (R.Read())
                    {
                        Result = R["LogDate"].ToString();
                    }
                    return Result;
                }
            }
        }
    }

    /// <summary>
    /// Pages through the user's notes, newest id first. UserNoteType.None lists every type, and a
    /// null or empty category lists every category. The user filter always applies, so only the
    /// caller's own notes are returned.
    /// </summary>
    public static AdvData Notes(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, UserNoteType NoteType, String NoteCategory)
    {
        using (AdvSql Sql = new AdvSql("UserNotes"))
        {
            Sql.Output = "*";
            Sql.Append("UserId", User.UserId, FieldType.Integer, "=");
            if (NoteType != UserNoteType.None)
            {
                Sql.Append("NoteType", (int)NoteType, FieldType.Integer, "=");
            }
            if (!string.IsNullOrEmpty(NoteCategory))
            {
                Sql.Append("NoteCategory", NoteCategory, FieldType.nvarchar);
            }
            Sql.Append("deleted", false, FieldType.Boolean);
            Sql.OrderBy = "UserNoteId desc";

            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, SqlPaging, Sql.Create());
        }
    }

    /// <summary>
    /// Finds one note by type and exact name for the current user.
    /// </summary>
    public static AdvData Note(AdvUser User, RunOption RunOption, UserNoteType NoteType, String NoteName)
    {
        using (AdvSql Sql = new AdvSql("UserNotes"))
        {
            Sql.Output = "top 1 *";
            Sql.Append("UserId", User.UserId, FieldType.Integer, "=");
            Sql.Append("NoteType", (int)NoteType, FieldType.Integer, "=");
            Sql.Append("NoteName", NoteName, FieldType.nvarchar);
            Sql.Append("deleted", false, FieldType.Boolean);

            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, Sql.Create());
        }
    }

    /// <summary>
    /// The lookup includes the current UserId, so the id of another user's note yields no row
    /// rather than that note.
    /// </summary>
    public static AdvData Note(AdvUser User, RunOption RunOption, Int32 UserNoteId)
    {
        using (AdvSql Sql = new AdvSql("UserNotes"))
        {
            Sql.Output = "top 1 *";
            Sql.Append("UserId", User.UserId, FieldType.Integer, "=");
            Sql.Append("UserNoteId", UserNoteId, FieldType.Integer, "=");
            Sql.Append("deleted", false, FieldType.Boolean);

            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, Sql.Create());
        }
    }

    /// <summary>
    /// Always inserts a new row through ProInsert. Saving a name that already exists adds a second
    /// note instead of updating the first, and Note by name then returns whichever row the database
    /// gives first.
    /// </summary>
    public static SqlResult SaveNote(AdvUser User, RunOption RunOption , UserNoteType NoteType, String NoteCategory, String NoteName, String NoteText, String NoteTag)
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("UserId", User.UserId, FieldType.Integer);
            BaseDetail.Add("NoteType", ((int)NoteType).ToString());
            BaseDetail.Add("NoteCategory", NoteCategory);
            BaseDetail.Add("NoteName", NoteName);
            BaseDetail.Add("NoteText", NoteText);
            BaseDetail.Add("NoteTag", NoteTag);
            BaseDetail.Add("Deleted", false, FieldType.Boolean);

            using (var Option = new SqlOption())
            {

                // LogSave is turned off on the option, and the same is done for every note and tag
                // write below.
                Option.LogSave = false;
                return User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserNotes", BaseDetail, "UserNoteId");
            }
        }
    }

    /// <summary>
    /// Deletes by UserNoteId alone through ProDelete. The id is typed AutoInc so ProDelete treats
    /// it as the key field.
    /// </summary>
    public static SqlResult DeleteNote(AdvUser User, RunOption RunOption, String UserNodeId)
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("UserNoteId", UserNodeId, FieldType.AutoInc);
            using (var Option = new SqlOption())
            {
                Option.LogSave = false;
                return User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "UserNotes", BaseDetail, "UserNoteId");
            }
        }
    }

    /// <summary>
    /// Only PagingCount from SqlPaging is used, as a top(n) limit; SqlPaging must not be null. Tags
    /// come back ordered by TagOrder, highest first.
    /// </summary>
    public static AdvData NoteTags(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (var Option = new SqlOption())
        {
            return User.Business(RunOption).Query().ExecSQL(User,RunOption, Option ,"select top(" + SqlPaging.PagingCount.ToString() + ") * from UserNoteTags where (UserId=" + User.UserId.ToString() + ")and(deleted=0) order by TagOrder desc");
        }
    }

    /// <summary>
    /// Inserts a new tag row for the current user. TagOrder sets its position in NoteTags, where
    /// higher values come first.
    /// </summary>
    public static SqlResult SaveNoteTag(AdvUser User, RunOption RunOption, String TagName, Int32 TagOrder)
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("UserId", User.UserId, FieldType.Integer);
            BaseDetail.Add("TagName", TagName);
            BaseDetail.Add("TagOrder", TagOrder, FieldType.Integer);
            BaseDetail.Add("Deleted", false, FieldType.Boolean);
            using (var Option = new SqlOption())
            {
                Option.LogSave = false;
                return User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserNoteTags", BaseDetail, "UserNoteTagId");
            }
        }
    }

    /// <summary>
    /// Deletes a tag by its id only, with logging of the write turned off like the note methods.
    /// </summary>
    public static SqlResult DeleteNoteTag(AdvUser User, RunOption RunOption, Int32 UserNoteTagId)
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("UserNoteTagId", UserNoteTagId, FieldType.AutoInc);
            using (var Option = new SqlOption())
            {
                Option.LogSave = false;
                return User.Business(RunOption).Query().ProDelete(User, RunOption, Option, "UserNoteTags", BaseDetail, "UserNoteTagId");
            }
        }
    }

    /// <summary>
    /// Lists messages the user received (UserId) or sent (SenderId), newest first and paged. The
    /// raw or-condition is added through AppendQuery with "and" so it sits beside the other
    /// filters.
    /// </summary>
    public static AdvData Messages(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, UserMessageType MessageType)
    {
        using (AdvSql Sql = new AdvSql("UserMessages"))
        {
            Sql.Output = "*";
            Sql.AppendQuery("((UserId=" + User.UserId.ToString() + ")or(SenderId=" + User.UserId.ToString() + "))", "and");
            if (MessageType != UserMessageType.None)
            {
                Sql.Append("MessageType", (int)MessageType, FieldType.Integer, "=");
            }
            Sql.Append("deleted", false, FieldType.Boolean);
            Sql.OrderBy = "MessageDate desc";

            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, SqlPaging, Sql.Create());
        }
    }

    /// <summary>
    /// Matches the message id only against the recipient column. A message the user sent is listed
    /// by Messages but not found here unless they also received it.
    /// </summary>
    public static AdvData Message(AdvUser User, RunOption RunOption, Int32 UserMessageId)
    {
        using (AdvSql Sql = new AdvSql("UserMessages"))
        {
            Sql.Output = "top 1 *";
            Sql.Append("UserId", User.UserId, FieldType.Integer, "=");
            Sql.Append("UserMessageId", UserMessageId, FieldType.Integer, "=");
            Sql.Append("deleted", false, FieldType.Boolean);

            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, Sql.Create());
        }
    }

    /// <summary>
    /// Pages through the user's message tags, highest TagOrder first.
    /// </summary>
    public static AdvData MessageTags(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (AdvSql Sql = new AdvSql("UserMessageTags"))
        {
            Sql.Append("UserId", User.UserId, FieldType.Integer, "=");
            Sql.Append("deleted", false, FieldType.Boolean);
            Sql.OrderBy = "TagOrder desc";
            return User.Business(RunOption).Query().ExecSQL(User, RunOption , Sql.SqlOption, SqlPaging, Sql.Create());
        }
    }

    /// <summary>
    /// Hands name and plain password to the SpCheckUser procedure, which decides whether they
    /// match. It returns the first row as a DetailList, whose content depends on the procedure, or
    /// null when the user has no business.
    /// </summary>
    public static DetailList LoginDataBase(AdvUser User, RunOption RunOption, String UserName, String Password)
    {
        if (User.Business(RunOption) != null)
        {
            using (var Option = new SqlOption())
            {
                using (var BaseDetail = new DetailList())
                {
                    BaseDetail.Add("UserName", UserName);
                    BaseDetail.Add("UserPass", Password);

                    using (var R = User.Business(RunOption).Query().ExecPro(User, RunOption , Option , "SpCheckUser", BaseDetail))
                    {
                        return R.ToRowDetail();
                    }
                }
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Directory login. A known user with LoginType "2" is authenticated by binding to the
    /// configured domain with the given credentials. Any other known user falls back to
    /// LoginDataBase. An unknown user is authenticated against the directory and, when the business
    /// option allows it, created under a default group. Every failure returns null.
    /// </summary>
    public static DetailList LoginActiveDirectory(AdvUser User, RunOption RunOption, String UserName, String UserPass)
    {

        // CurentStep names the stage reached; the catch handlers add it to the log so a failing
        // step can be told apart.
        String CurentStep = "Start";
        string DefaultDomain = "";

        // The domain path comes from the ActiveDirectoryDomain application event and stays empty
        // when that event is not set.
        if (Application.CheckEvent(ApplicationEvent.ActiveDirectoryDomain))
        {
            DefaultDomain = Application.GetEvent(ApplicationEvent.ActiveDirectoryDomain);
        }
        using (var Option = new SqlOption())
        {
            using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * from Users where (UserName=N" + Code.Quote(UserName, "'") + ")and(Deleted=0)"))
            {
                if (R.Read() )
                {
                    // LoginType "2" marks a directory-backed account; auto-created users below get
                    // the same value so later logins take this branch.
                    if (R["LoginType"] != null && R["LoginType"].ToString() == "2")
                    {
                        if (string.IsNullOrEmpty(DefaultDomain))
                        {
                            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "Login ActiveDirectory", "Check Domain Option", User.Message(global::Smart.Messages.ErrorFindItem) + "ActiveDirectoryDomain");
                            return null;
                        }
                        else
                        {
                            if (Application.IsDebug)
                            {
                                Application.Savelog(User, RunOption , LogType.Information, ResultType.None, "Login", "Check Active Directory ", UserName);
                            }
                            try
                            {
                                // DirectoryEntry binds with the supplied user name and password. A
                                // bad password usually surfaces as an exception when the search
                                // runs, which the catch turns into a logged null.
                                using (DirectoryEntry entry = new DirectoryEntry(DefaultDomain, UserName, UserPass, System.DirectoryServices.AuthenticationTypes.Secure))
                                {
                                    DirectorySearcher S = new DirectorySearcher(entry);
                                    // The name is escaped before it goes into the sAMAccountName
                                    // filter, so characters such as * or ( cannot change the
                                    // filter's meaning.
                                    S.Filter = "(sAMAccountName=" + EscapeLdapFilterValue(UserName) + ")";
                                    var Result = S.FindOne();
                                    if (Result == null)
                                    {
                                        return null;
                                    }
                                    else
                                    {
                                        if (Application.IsDebug)
                                        {
                                            Application.Savelog(User, RunOption , LogType.Information, ResultType.None, Titles.Login, global::Smart.Messages.SuccessLogin, UserName);
                                        }
                                    }
                                    // On success, the full UsersInfo row is loaded by the UserId
                                    // read from the Users row above and returned as a DetailList.
                                    using (var User1 = User.Business(RunOption).Query().ExecSQL(User,  RunOption , Option ,"Select top 1 * from UsersInfo where UserId=" + R["UserId"].ToString()))
                                    {
                                        return User1.ToRowDetail();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "Login ActiveDirectory", User.Message(global::Smart.Messages.UserNotLogin) + " ActiveDirectory", "Step:" + CurentStep + ex.Message);
                                return null;
                            }
                        }
                    }
                    // Known users who are not directory accounts are checked by SpCheckUser with
                    // the same password.
                    return LoginDataBase(User, RunOption, UserName, UserPass);
                }
                // Reached only when no Users row matched the name. Auto-creation needs
                // ActiveDirectoryCheck on and a default group other than -1.
                if (User.Business(RunOption).Option.ActiveDirectoryCheck)
                {
                    if (User.Business(RunOption).Option.ActiveDirectoryGroup != -1)
                    {
                        try
                        {
                            CurentStep = "Check User";
                            using (DirectoryEntry entry = new DirectoryEntry(DefaultDomain, UserName, UserPass, System.DirectoryServices.AuthenticationTypes.Secure))
                            {
                                DirectorySearcher Search = new DirectorySearcher(entry);
                                Search.Filter = "(sAMAccountName=" + EscapeLdapFilterValue(UserName) + ")";
                                // Only these attributes are requested. All returned ones are
                                // written into an information log, and givenName, sn and mail feed
                                // the new user row.
                                Search.PropertiesToLoad.Add("cn");
                                Search.PropertiesToLoad.Add("givenName");
                                Search.PropertiesToLoad.Add("sn");
                                Search.PropertiesToLoad.Add("mail");
                                Search.PropertiesToLoad.Add("displayName");
                                Search.PropertiesToLoad.Add("TelephoneNumber");
                                Search.PropertiesToLoad.Add("memberof");

                                CurentStep = "get Information";
                                var Result = Search.FindOne();
                                if (Result == null)
                                {
                                    return null;
                                }
                                else
                                {
                                    var Users = new ActionResult(ResultType.Success);
                                    // Each property's first value is appended as "name = value",
                                    // or "name = NULL" when absent, to build the log text below.
                                    foreach (string PropName in Result.Properties.PropertyNames)
                                    {
                                        if (  Result.Properties[PropName][0] != null)
                                        {
                                            Users.Append(PropName + " = " + Result.Properties[PropName][0].ToString());
                                        }
                                        else
                                        {
                                            Users.Append(PropName + " = NULL");
                                        }
                                    }
                                    Application.Savelog(User, RunOption , LogType.Information, ResultType.None, "Login ActiveDirectory", "Get Information", Users.ToString());

                                    CurentStep = "get FirstName";
                                    string FirstName =string.Empty;
                                    if (Result.Properties["givenName"] != null && Result.Properties["givenName"][0] != null)
                                    {
                                        FirstName = (string)Result.Properties["givenName"][0];
                                    }

                                    CurentStep = "get LastName";
                                    // LastName falls back to the login name when the directory has
                                    // no sn, so the new row always has a last name; FirstName and
                                    // Email stay empty when missing.
                                    string LastName = UserName;
                                    if (Result.Properties["sn"] != null && Result.Properties["sn"][0] != null)
                                    {
                                        LastName = (string)Result.Properties["sn"][0];
                                    }

                                    CurentStep = "get Email";
                                    string Email = string.Empty;
                                    if (Result.Properties["mail"] != null && Result.Properties["mail"][0] != null)
                                    {
                                        Email = (string)Result.Properties["mail"][0];
                                    }

                                    CurentStep = "Save User";
                                    using (var BaseDetail = new DetailList())
                                    {
                                        // The new account goes under the configured
                                        // ActiveDirectoryGroup with LoginType "2" and no password,
                                        // so its later logins go through the directory branch
                                        // above.
                                        BaseDetail.Add("ParentId", User.Business(RunOption).Option.ActiveDirectoryGroup, FieldType.Integer);
                                        BaseDetail.Add("FirstName", FirstName);
                                        BaseDetail.Add("LastName", LastName);
                                        BaseDetail.Add("UserEmail", Email);
                                        BaseDetail.Add("UserName", UserName);
                                        BaseDetail.Add("UserActive", "true", FieldType.Boolean);
                                        BaseDetail.Add("UserModel", "1",FieldType.Integer);
                                        BaseDetail.Add("SecurityCode", Code.GetGuid(16, ""));
                                        BaseDetail.Add("LoginType", "2");
                                        BaseDetail.Add("Deleted", "false", FieldType.Boolean);

                                        var R1 = User.Business(RunOption).Query().ProInsert(User, RunOption , Option , "Users", BaseDetail, "UserId");
                                        if (Application.IsDebug)
                                        {
                                            Application.Savelog(User, RunOption , LogType.Information, ResultType.None, Titles.Register, global::Smart.Messages.SuccessRegister, UserName);
                                        }
                                        // Only a successful insert returns a row, reloaded through
                                        // GetData so the caller gets UsersInfo columns. A failed
                                        // insert falls through to the final null.
                                        if (R1.ResultType == ResultType.Success)
                                        {
                                            using (var User1 = GetData(User, RunOption , R1.ResultId))
                                            {
                                                return User1.ToRowDetail();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any directory or insert exception is logged with the step, the new
                            // user name and the message, and the method then returns null.
                            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "Login ActiveDirectory", "Can Message UserNotLogin ActiveDirectory", "Step:" + CurentStep + " New User:" + UserName + ex.Message);
                        }
                    }
                    else
                    {
                        Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "LoginActiveDirectory", User.Message(global::Smart.Messages.ErrorFindItem) + "Default Group", User.Message(global::Smart.Messages.ErrorFindItem) + "Default Group");
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Escapes a value for use inside an LDAP search filter. The backslash, asterisk, both
    /// parentheses and the NUL character are each replaced by a backslash and that character's
    /// two-digit hex code; all other characters are copied. Example: a*b(c) becomes a\2ab\28c\29.
    /// Null or empty input gives an empty string.
    /// </summary>
    private static String EscapeLdapFilterValue(String Value)
    {
        if (string.IsNullOrEmpty(Value))
        {
            return string.Empty;
        }
        var Sb = new StringBuilder(Value.Length);
        foreach (char C in Value)
        {
            switch (C)
            {
                case '\\': Sb.Append("\\5c"); break;
                case '*': Sb.Append("\\2a"); break;
                case '(': Sb.Append("\\28"); break;
                case ')': Sb.Append("\\29"); break;
                case '\0': Sb.Append("\\00"); break;
                default: Sb.Append(C); break;
            }
        }
        return Sb.ToString();
    }

    /// <summary>
    /// Asks the service at AppSourceDomain + "/Services/Login/" to authenticate. It returns the
    /// service's Result as a DetailList on success and null otherwise.
    /// </summary>
    public static DetailList LoginWebService(AdvUser User, RunOption RunOption, String UserName, String UserPass)
    {
        using (var BaseDetail = new DetailList())
        {
            String UrlParm;
            // Both values are percent-encoded and null becomes empty. Example: user "a b" with
            // password "p&q" gives Username=a%20b&UserPass=p%26q, so an & inside the password
            // cannot split the form.
            UrlParm = "Username=" + Uri.EscapeDataString(UserName ?? string.Empty) + "&UserPass=" + Uri.EscapeDataString(UserPass ?? string.Empty);
            string MyLink = Application.AppSourceDomain + "/Services/Login/";
            var W = new WebService(WebServiceType.JSON, MyLink,"", UrlParm);
            var R = W.Run(User, RunOption, BaseDetail);
            if (R.ResultType == ResultType.Success)
            {
                return new DetailList(R.Result);
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Authenticates against the support login service at PlatformDefault.WebSite. It sends the
    /// business code, the name and Code.Md5 of the password as a JSON object, and returns the
    /// Result as a DetailList or null.
    /// </summary>
    public static DetailList LoginSupport(AdvUser User, RunOption RunOption, String UserName, String UserPass)
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("BusinessGuid", User.Business(RunOption).BusinessCode);
            BaseDetail.Add("Username", UserName);
            BaseDetail.Add("Password", Code.Md5(UserPass));

            var W = new WebService(WebServiceType.JSON, PlatformDefault.WebSite + "/Services/Support/Login/", "", DetailCompiler.SaveToJson(BaseDetail, DetailType.Object, '"'));
            var R = W.Run(User, RunOption, BaseDetail);
            if (R.ResultType == ResultType.Success)
            {
                return new DetailList(R.Result);
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Stores a new session row through SpInsertUserSession and returns its fresh SessionCode. It
    /// returns an empty string when the procedure returns no row. SessionCode is always new.
    /// SessionBase is new only when passed as exactly "", so a caller-given base, such as
    /// "WebService", is shared by all such sessions.
    /// </summary>
    private static String CreateSessionCode(AdvUser User, RunOption RunOption, PlatformType Platform, String Note, String SessionBase)
    {
        using (var BaseDetail = new DetailList())
        {
            var SessionCode = Code.GetGuid(0, "");
            if (SessionBase == "")
            {
                SessionBase = Code.GetGuid(0, "");
            }
            BaseDetail.Add("UserId", User.UserId, FieldType.Integer);
            BaseDetail.Add("SessionBase", SessionBase);
            BaseDetail.Add("SessionCode", SessionCode);
            BaseDetail.Add("SessionPlatform", (int)Platform, FieldType.Integer);
            BaseDetail.Add("SessionNote", Note);
            // The client IP is saved with the session alongside the platform type and the note
            // text.
            BaseDetail.Add("SessionIp", User.IpAddress(RunOption));

            using (var Option = new SqlOption())
            {
                using (var R = User.Business(RunOption).Query().ExecPro(User, RunOption, Option, "SpInsertUserSession", BaseDetail))
                {
                    if (R.Read())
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
    /// Issues the session code stored on the user at login. Web-service clients use the fixed base
    /// "WebService". Other clients get a fresh base and a note describing the browser, which
    /// CreateSessionCode saves with the session.
    /// </summary>
    public static String GetSecurityCode(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string SessionBase;
        if (User.PlatformType == PlatformType.WebService)
        {
            SessionBase = "WebService";
            return CreateSessionCode(User, RunOption , User.PlatformType, "", SessionBase);
        }
        else
        {
            var sr = new ActionResult(ResultType.Success);
            if (RunOption.Page != null && RunOption.Page.Browser != null)
            {
                // The note records the browser kind, then at most the first 25 characters of the
                // user agent, then "Version" with the trimmed version. Example: a 60-character
                // agent contributes only its first 25 characters.
                if (RunOption.Page.Browser.IsMobile())
                {
                    sr.Append("Mobile Browser");
                }
                else
                {
                    sr.Append("Desktop Browser");
                }

                if (RunOption.Page.Browser.UserAgent.Length > 25)
                {
                    sr.Append(RunOption.Page.Browser.UserAgent.Substring(0, 25));
                }
                else
                {
                    sr.Append(RunOption.Page.Browser.UserAgent);
                }

                sr.Append("Version" + RunOption.Page.Browser.Version.Trim());
            }

            return CreateSessionCode(User, RunOption , User.PlatformType, sr.ToString(), "");
        }
    }

    /// <summary>
    /// Turns a user row from one of the login methods into a logged-in session, in the numbered
    /// steps marked by the regions below. Every rejection returns early: web-service clients get a
    /// plain error ActionResult, while page clients get a note page or a configured action. After a
    /// failure past step 3 the user is reset with SetUser(-1, ...) so no half-set login remains.
    /// </summary>
    public static ActionResult Login(AdvUser User, RunOption RunOption, DetailList UserData, String RedirectUrl, DetailList BaseDetail)
    {
        // A missing or non-numeric UserId leaves Id at 0. Id is passed to SetUser and
        // GetUserBusinesses later.
        Int64.TryParse(UserData["UserId"].ToString(), out Int64 Id);
        //Key Check
        var Key = Application.CheckSecurity(User, RunOption);
        // Both KeyError and KeyLock stop the login with the key's own message; any other key state
        // lets it continue.
        if (Key.Error == SecurityError.KeyError)
        {
            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "Enter User", User.Message(global::Smart.Messages.ErrorInProcess), User.Message(global::Smart.Messages.ErrorSecurityCode));
            return new ActionResult(ResultType.Error, Key.Message( User , RunOption));
        }
        else if (Key.Error == SecurityError.KeyLock)
        {
            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "Enter User", User.Message(global::Smart.Messages.ErrorInProcess), User.Message(global::Smart.Messages.ErrorSecurityCode));
            return new ActionResult(ResultType.Error, Key.Message(User , RunOption));
        }
        String MyDefaultTheme = User._ThemesName;
        #region  1:CheckGroup =============================================
        // ParentId is the user's primary group and must parse as an integer. Otherwise the login
        // ends and the page client is shown the parent's name when the row has one.
        if (UserData["ParentId"] == null || !Int64.TryParse(UserData["ParentId"].ToString(FieldType.Integer), out Int64 ParentId))
        {
            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Application.Title(Titles.Login), Application.Message(global::Smart.Messages.ErrorInGetUserParent, null), DetailCompiler.SaveToJson(UserData, DetailType.Object, '"'));
            string ParentName;
            if (UserData["ParentName"] == null)
            {
                ParentName = "";
            }
            else
            {
                ParentName = UserData["ParentName"].ToString();
            }
            if (User.PlatformType == PlatformType.WebService)
            {
                return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorInGetUserParent));
            }
            else
            {
                return UltraPage.ShowNote(User , RunOption , ResultType.Error,User.Message(global::Smart.Messages.ErrorInGetUserParent), User.Title(Titles.Parent) + ":" + ParentName, "", "", "");
            }
        }

        // When group selection is enabled, the request may ask for another group through GroupId
        // or GID; GID wins when both are present. Example: ParentId 3 and GID "7" with a
        // UserGroups row for this user and group 7 make ParentId 7. Without that row the parse
        // below fails and login stops.
        if (Application.IsSelectUserGroup)
        {
            string GroupId = ParentId.ToString();
            if (!BaseDetail.IsNullOrEmpty("GroupId"))
            {
                GroupId = BaseDetail["GroupId"].ToString();
            }
            if (!BaseDetail.IsNullOrEmpty("GID"))
            {
                GroupId = BaseDetail["GID"].ToString();
            }

            if (GroupId != ParentId.ToString())
            {
                using (var Option = new SqlOption())
                {
                    // ParentName is looked up only to title the error page when the chosen group
                    // is not one of the user's groups.
                    string ParentName = Application.Query.ExecSQLScaler(User, RunOption , Option, "Select UserName from Groups where (UserId = " + Code.Quote(GroupId, "'") + ")and(Deleted=0)", "UserName").Result.ToString();
                    GroupId = Application.Query.ExecSQLScaler(User, RunOption , Option , "Select GroupId from UserGroups where (UserId=" + UserData["UserId"].ToString() + ")and(GroupId=" + Code.Quote(GroupId, "'") + ")and(Deleted=0)", "GroupId").Result.ToString();

                    if (Int64.TryParse(GroupId, out Int64 SelectedGroupId))
                    {
                        ParentId = SelectedGroupId;
                    }
                    else
                    {
                        Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Application.Title(Titles.Login), Application.Message(global::Smart.Messages.ErrorInGetUserGroup, null), DetailCompiler.SaveToJson(UserData, DetailType.Object, '"'));
                        if (User.PlatformType == PlatformType.WebService)
                        {
                            return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorInGetUserGroup));
                        }
                        else
                        {
                            string GroupTitle = ParentName;
                            if (User.Business(RunOption).Groups[ParentName] != null)
                            {
                                GroupTitle = User.Business(RunOption).Groups[ParentName].GroupTitle;
                            }
                            return UltraPage.ShowNote(User , RunOption , ResultType.Error,User.Title(Titles.Login), User.Message(global::Smart.Messages.ErrorInGetUserGroup) + GroupTitle, "", "", "");
                        }
                    }
                }
            }
        }

        // The group is resolved in the current business's table with the final ParentId, after any
        // switch made above.
        var Group = User.Business(RunOption).Groups[ParentId];

        #endregion
        if (Group != null)
        {
            // An inactive group blocks everyone except administrators. Page clients run
            // GroupDisableAction when one is set, passing UserId and ParentId to it; otherwise
            // they see a note page.
            if (!Group.GroupActive && !User.IsAdministrator)
            {
                Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Titles.Login, global::Smart.Messages.ErrorGroupInActive, RunOption.SaveToJson( User, UserData));
                if (User.PlatformType == PlatformType.WebService)
                {
                    return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorGroupInActive));
                }
                else
                {
                    if (!string.IsNullOrEmpty(User.Business(RunOption).Option.GroupDisableAction))
                    {
                        using (var BaseDetail1 = new DetailList())
                        {
                            BaseDetail1.Add("UserId", UserData["UserId"].ToString());
                            BaseDetail1.Add("ParentId", UserData["ParentId"].ToString());
                            return Application.Execute(User, RunOption,User.Business(RunOption).Option.GroupDisableAction, BaseDetail1);
                        }
                    }
                    return UltraPage.ShowNote(User , RunOption , ResultType.Error, Titles.Login, global::Smart.Messages.ErrorGroupInActive, new Enum[] { Suggestions.TryAgain }, "", "");
                }
            }
        }
        else
        {
            return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorFindGroup));
        }

        #region 2: CheckUser ==============================================
        // An inactive user is handled the same way, with UserDisableAction in place of the group
        // action. Administrators again pass.
        if (!Code.CheckBoolean(UserData["UserActive"].ToString()) && !User.IsAdministrator)
        {
            Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.Login, global::Smart.Messages.ErrorUserInActive, RunOption.SaveToJson(User, UserData));
            if (User.PlatformType == PlatformType.WebService)
            {
                return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorUserInActive));
            }
            else
            {
                if (!string.IsNullOrEmpty(User.Business(RunOption).Option.UserDisableAction))
                {
                    using (var BaseDetail1 = new DetailList())
                    {
                        BaseDetail1.Add("UserId", UserData["UserId"].ToString());
                        return Application.Execute(User, RunOption ,User.Business(RunOption).Option.UserDisableAction, BaseDetail1);
                    }
                }
                else
                {
                    return UltraPage.ShowNote(User , RunOption , ResultType.Error, Titles.Login, global::Smart.Messages.ErrorUserInActive, new Enum[] { Suggestions.TryAgain }, "", "");
                }
            }
        }

        #endregion

        #region 3: Set User & Default =====================================

        // SetUser must come before the later steps: GetUserBusinesses, CheckRestrict and the
        // session code all read the identity it sets.
        if (!User.SetUser(Id, Group.GroupId, Group.GroupName, true, true, UserData))
        {
            return new ActionResult(ResultType.Error,  User.Message(global::Smart.Messages.ErrorInSetUserId));
        }

        #endregion

        #region 4: SetBusiness & Platform=================================

        // When the user has explicit businesses, they replace the defaults and IsSelectBusinesses
        // marks that choice. A null result leaves the current business list alone.
        Businesses Bs = GetUserBusinesses(User, RunOption , Id, ParentId);
        if (Bs != null)
        {
            User.IsSelectBusinesses = true;
            User.SetBusinesses(RunOption, Bs);
        }
        // Application.Groups holds application-level group defaults, separate from the business
        // group table used above. WebApp clients switch to DefaultAppBusiness, others to
        // DefaultBusiness; a value of 0 or less keeps the current business.
        var G = Application.Groups[ParentId];
        if (G != null)
        {
            if (G.Default != null)
            {
                if (User.PlatformType == PlatformType.WebApp)
                {
                    if (G.Default.DefaultAppBusiness > 0)
                    {
                        if (!User.ChangeBusiness(RunOption , G.Default.DefaultAppBusiness))
                        {
                            return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorInitialBusiness));
                        }
                    }
                }
                else
                {
                    if (G.Default.DefaultBusiness > 0)
                    {
                        if (!User.ChangeBusiness(RunOption, G.Default.DefaultBusiness))
                        {
                            return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorInitialBusiness));
                        }
                    }
                }
            }
        }
        else
        {
            return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorFindGroup));
        }

        #endregion 

        #region 4: CheckRestrict =============================
        // Program 0 with device type 1 is checked here. A restriction is always logged, but only
        // ordinary users are refused; administrators and system users continue.
        if (!CheckRestrict(User, RunOption , 0, 1, out ActionMessage Note))
        {
            Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.Login, global::Smart.Messages.UserNotLogin, RunOption.SaveToJson(User, Note));
            if (!User.IsAdministrator && !User.IsSystemUser)
            {
                if (User.PlatformType == PlatformType.WebService)
                {
                    return new ActionResult(ResultType.Error, User.Message(global::Smart.Messages.ErrorUserRestrict));
                }
                else
                {
                    if (Application.CheckEvent(ApplicationEvent.UserRestrictAction))
                    {
                        using (var BaseDetail1 = new DetailList())
                        {
                            BaseDetail1.Add("UserId", UserData["UserId"].ToString());
                            return Application.Execute(User, RunOption , Application.GetEvent(ApplicationEvent.UserRestrictAction), BaseDetail1);
                        }
                    }
                    else
                    {
                        // Without a restrict action the user is reset to id -1 before the note
                        // page is shown, so the refused login leaves no identity behind.
                        User.SetUser(-1, -1, "", true, true, null);
                        return UltraPage.ShowNote(User , RunOption , ResultType.Error, User.Title(Titles.Login), User.Message(global::Smart.Messages.ErrorUserRestrict) + Note?.ToString(), "", "", "");
                    }
                }
            }
        }
        #endregion

        #region 5: Get Default Page

        // Code.UserProgram is the marker for "no program chosen yet". A numeric UserProgram column
        // on the user row replaces it before GetDefaultProgram resolves the final program.
        int DefaultProgramId = Code.UserProgram;
        if (!UserData.IsNullOrEmpty("UserProgram") && Int32.TryParse(UserData["UserProgram"].ToString(), out int UserProgram))
        {
            DefaultProgramId = UserProgram;
        }

        var Program = GetDefaultProgram(User, RunOption , Group, DefaultProgramId, out ActionMessage Note1);
        if (Program == null)
        {
            if (User.PlatformType == PlatformType.WebService)
            {
                return new ActionResult(ResultType.Error, User.Message(Note1.Message));
            }
            else
            {
                return UltraPage.ShowNote(User , RunOption , ResultType.Error,Titles.Login, Note1, new Enum[] { Suggestions.TryAgain }, "", "");
            }
        }

        #endregion

        #region 6: Set Others ==============================================
        // This calls the user object's own SetBegin. On failure the user is reset to id -1 and the
        // returned note explains why.
        if (!User.SetBegin(RunOption , Program, Group, out ActionMessage Note2))
        {
            User.SetUser(-1, -1, "", true, true, null);

            if (User.PlatformType == PlatformType.WebService)
            {
                return new ActionResult(ResultType.Error, User.Message(Note2.Message));
            }
            else
            {
                return UltraPage.ShowNote(User , RunOption , ResultType.Error, Titles.Login, Note2, new Enum[] { Suggestions.TryAgain }, "", "");
            }
        }

        // The settings below come from the user row. They run in order, so UserLanguage, applied
        // last, overrides the language set just before.
        User.RemoveSettings("Showlogin");
        User.SetLanguage(RunOption, User.Language);
        if (!UserData.IsNullOrEmpty("UserZone"))
        {
            User.Zone = Application.GetZone(UserData["UserZone"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCountry"))
        {
            User.Country = Application.GetCountry(UserData["UserCountry"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCurrency"))
        {
            User.Currency = Application.GetCurrency(UserData["UserCurrency"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCalendarType"))
        {
            User.SetCalendar(Application.GetCalendarType(UserData["UserCalendarType"].ToString()));
        }
        if (!UserData.IsNullOrEmpty("UserLanguage"))
        {
            User.SetLanguage(RunOption, UserData["UserLanguage"].ToString());
        }
        // A new session row is created here through GetSecurityCode, and its code is stored on the
        // user for later token and logout handling.
        if (Group.GroupStart != null && Group.GroupStart.StartKeyActive)
        {
            User.SetSecurityCode(GetSecurityCode(User, RunOption , BaseDetail));
        }
        else
        {
            User.SetSecurityCode(GetSecurityCode(User, RunOption , BaseDetail));
        }
        #endregion

        #region 7: SaveLog ===============================================
        using (var BaseDetail1 = new DetailList())
        {
            // Log type 2 marks a login; GetLastLogin reads these entries back.
            BaseDetail1.Add("LogTypeId", "2");
            new ClientLog().SaveUserLog(User, RunOption , BaseDetail1);
        }

        #endregion

        if (User.PlatformType == PlatformType.WebService)
        {
            return new ActionResult(ResultType.Success);
        }
        else
        {

            // The redirect target always starts with the current host. A RedirectUrl that begins
            // with "/" is appended as is, and any other non-empty RedirectUrl is prefixed with
            // DefaultPlatformUrl.
            var R = new System.Text.StringBuilder(Application.CurrentHost(User, RunOption ));
            RedirectUrl = System.Web.HttpUtility.UrlDecode(RedirectUrl);
            // Only the text after "&path=" is kept. When the rest has & but no ?, its first &
            // becomes ?. Example: x&path=/admin/page&id=5 turns into /admin/page&id=5, then
            // /admin/page?id=5.
            if (RedirectUrl.Contains("&path="))
            {
                RedirectUrl = RedirectUrl.Substring(RedirectUrl.IndexOf("&path=") + 6);
            }
            if (!string.IsNullOrEmpty(RedirectUrl))
            {
                if (RedirectUrl.Contains('&') && !RedirectUrl.Contains('?'))
                {
                    // The regex is used for its count argument of 1, which replaces only the first
                    // & and leaves any later ones.
                    RedirectUrl = new Regex(Regex.Escape("&")).Replace(RedirectUrl, "?", 1);
                }
                if (RedirectUrl.StartsWith("/"))
                {
                    R.Append(RedirectUrl);
                }
                else if (!string.IsNullOrEmpty(RedirectUrl))
                {
                    R.Append(Application.DefaultPlatformUrl + RedirectUrl);
                }
            }
            else if (Group.GroupStart != null && !(string.IsNullOrEmpty(Group.GroupStart.StartAction)) && Group.GroupStart.StartAction.ToLower() != "defaultpage")
            {
                R.Append(Group.GroupStart.StartAction);
            }
            else
            {
                R.Append(Application.DefaultAdminUrl);
            }
            return UltraPage.ShowRedirect(User , RunOption ,Titles.Login, global::Smart.Messages.PleaseWait, R.ToString(), BaseDetail);
        }
    }

    /// <summary>
    /// Returns the businesses assigned to a user through SpSelectUserBusiness, passed through
    /// User.SetBusinessList. It returns null when the procedure returns no rows, so Login keeps the
    /// default business.
    /// </summary>
    public static Businesses GetUserBusinesses(AdvUser User, RunOption RunOption, Int64 UserId, Int64 ParentId)
    {
        using (var Option = new SqlOption())
        {
            using (var BaseDetail = new DetailList())
            {
                BaseDetail.Add("UserId", UserId, FieldType.Decimal);
                BaseDetail.Add("ParentId", ParentId, FieldType.Decimal);
                // Runs on Application.Query rather than a business query and with LogMode.NoSave,
                // so this lookup is not written to the query log.
                Option.LogMode = LogMode.NoSave;

                using (var R = Application.Query.ExecPro(User, RunOption , Option , "SpSelectUserBusiness", BaseDetail))
                {
                    if (!(R.Empty()))
                    {
                        Businesses Bs = new Businesses();
                        while (R.Read())
                        {
                            // Ids that are not numbers, or that are unknown to
                            // Application.Businesses, are skipped silently. The list may therefore
                            // be empty even though rows came back.
                            if (Int32.TryParse(R["BusinessId"].ToString(), out int BusinessId))
                            {
                                if (Application.Businesses[BusinessId] != null)
                                {
                                    Bs.Add(Application.Businesses[BusinessId]);
                                }
                            }
                        }
                        return User.SetBusinessList(Bs);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the programs assigned to a user in the current business through SpSelectUserProgram,
    /// each marked as a User-sourced program. It returns null for no rows. Any row at all sets
    /// IsSelectBusinesses, even when none of its ids resolve to a program.
    /// </summary>
    public static ProgramList GetUserPrograms(AdvUser User, RunOption RunOption, Int64 UserId, Int64 ParentId)
    {
        var bus = User.Business(RunOption);
        using (var Option = new SqlOption())
        {
            using (var BaseDetail = new DetailList())
            {
                BaseDetail.Add("UserId", UserId, FieldType.Decimal);
                BaseDetail.Add("ParentId", ParentId, FieldType.Decimal);
                Option.LogMode = LogMode.NoSave;
                using (var R = bus.Query().ExecPro(User, RunOption , Option, "SpSelectUserProgram", BaseDetail))
                {
                    if (!(R.Empty()))
                    {
                        User.IsSelectBusinesses = true;
                        var Ps = new ProgramList();
                        while (R.Read())
                        {
                            if (Int32.TryParse(R["ProgramId"].ToString(), out int ProgramId))
                            {
                                if (bus.Programs[ProgramId] != null)
                                {
                                    var p = Ps.Add(bus.Programs[ProgramId]);
                                    p.ProgramSource = ProgramSource.User;
                                }
                            }
                        }
                        return Ps;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the program list a user can enter. It returns null when the business or its program
    /// table is missing.
    /// </summary>
    public static ProgramList GetUserProgramList(AdvUser User, RunOption RunOption, Int64 UserId, Int64 ParentId)
    {
        var bus = User.Business(RunOption);
        if (bus != null && bus.Programs != null)
        {
            var lProgram = new ProgramList();
            // UserId or ParentId of -1 means nobody is logged in. That case gets only the
            // business's current program and skips the user and admin logic.
            if (UserId != -1 && ParentId != -1)
            {
                if (bus.IsNeedUserProgram)
                {
                    // The ?? keeps lProgram non-null, so the fallback below works when no user
                    // programs exist.
                    lProgram = GetUserPrograms(User, RunOption, UserId, ParentId) ?? new ProgramList();
                }
                // With no user-specific programs, every business program is offered, marked as
                // Business-sourced.
                if (lProgram == null || lProgram.Count == 0)
                {
                    if (bus.Programs != null && bus.Programs.Count > 0)
                    {
                        foreach (ProgramBase P in bus.Programs)
                        {
                            var P1 = lProgram.Add(P);
                            P1.ProgramSource = ProgramSource.Business;
                        }
                    }
                }
                // Admin groups also get the application and platform programs at the front.
                // Platform is inserted last at index 0, so the final order is Platform,
                // Application, then the rest. Neither is added when PlatformProgram is null.
                if (User.IsAdminGroup)
                {
                    if (Platform.PlatformProgram != null)
                    {
                        var p = lProgram.Insert(0, Application.ApplicationProgram);
                        p.ProgramSource = ProgramSource.Platform;

                        var p1 = lProgram.Insert(0, Platform.PlatformProgram);
                        p1.ProgramSource = ProgramSource.Platform;
                    }
                }
            }
            else
            {
                var p = lProgram.Add(bus.Program(User, RunOption));
                p.ProgramSource = ProgramSource.Business;
            }
            return lProgram;
        }
        return null;
    }

    /// <summary>
    /// Picks the program a login starts in, trying each source while the id still equals
    /// Code.UserProgram. The sources are the given id, the group's first entry in UserPrograms, the
    /// group's start program for this platform, and finally 0 for admin groups or the business's
    /// current program. Example: no UserPrograms row and a WebApp StartAppProgram of 12 gives 12.
    /// If 12 is not in the user's list [4, 9], program 4 is returned.
    /// </summary>
    public static ProgramBase GetDefaultProgram(AdvUser User, RunOption RunOption, UserGroup Group, Int32 DefaultProgram, out ActionMessage Message)
    {
        var bus = User.Business(RunOption);
        // Without a business nothing can be resolved, and ErrorFindBusiness is returned in
        // Message.
        if (bus == null)
        {
            Message = new ActionMessage(ResultType.Error,global::Smart.Messages.ErrorFindBusiness,"");
            return null;
        }
        int ProgramId = DefaultProgram;
        if (ProgramId == Code.UserProgram)
        {
            using (var Option = new SqlOption())
            {
                // The group's id is matched against the UserId column, and the lowest ProgramOrder
                // wins.
                var R = bus.Query().ExecSQLScaler(User, RunOption , Option , "Select top 1 ProgramId from UserPrograms where (UserId=" + Group.GroupId.ToString() + ")and(Deleted=0) order by ProgramOrder", "ProgramId");
                // A ResultId of -1 is treated as "no program found", and the id stays
                // Code.UserProgram.
                if (R.ResultType == ResultType.Success && R.ResultId != -1)
                {
                    ProgramId = (int)R.ResultId;
                }
            }
        }
        if (ProgramId == Code.UserProgram && Group.GroupStart != null)
        {
            if (User.PlatformType == PlatformType.WebApp)
            {
                if (ProgramId == Code.UserProgram && Group.GroupStart.StartAppProgram > 0)
                {
                    ProgramId = Group.GroupStart.StartAppProgram;
                }
            }
            else
            {
                if (ProgramId == Code.UserProgram && Group.GroupStart.StartProgram > 0)
                {
                    ProgramId = Group.GroupStart.StartProgram;
                }
            }
        }
        if (ProgramId == Code.UserProgram)
        {
            if (User.IsAdminGroup)
            {
                // 0 is the id that DefaultPage maps to the application admin path.
                ProgramId = 0;
            }
            else
            {
                if (bus.Program(User, RunOption) != null)
                {
                    ProgramId = bus.Program(User, RunOption).ProgramId;
                }
            }
        }
        var lProgram = GetUserProgramList(User, RunOption, User.UserId, Group.GroupId);
        if (lProgram != null)
        {
            // If the chosen id is not in the user's list, the first listed program is used. An
            // empty list gives ErrorFindListOfProgram, and a null list gives ErrorFindProgram.
            if (lProgram[ProgramId] != null)
            {
                Message = new ActionMessage(ResultType.Success);
                return lProgram[ProgramId];
            }
            else
            {
                if (lProgram.Count > 0)
                {
                    Message = new ActionMessage(ResultType.Success);
                    return lProgram.GetIndex(0);
                }
                else
                {
                    Message = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorFindListOfProgram, "");
                    return null;
                }
            }
        }
        else
        {
            Message = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorFindProgram, "");
            return null;
        }
    }

    /// <summary>
    /// Sets up an anonymous service session with user id 0 and group -1. Settings come straight
    /// from UserData, followed by the optional themes, zone, country, currency, calendar and
    /// language. No security, group or restriction checks run here, and the redirect target is
    /// empty.
    /// </summary>
    public static ActionResult LoginService(AdvUser User, RunOption RunOption, DetailList UserData, String RedirectUrl, DetailList BaseDetail)
    {
        User.SetUser(0, -1, "", true, true, null);
        User.Settings = new UserSettings(UserData);
        if (!UserData.IsNullOrEmpty("DefaultThemes"))
        {
            User.AddReplaceSettings(0, "Themes", UserData["DefaultThemes"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserZone"))
        {
            User.Zone = Application.GetZone(UserData["UserZone"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCountry"))
        {
            User.Country = Application.GetCountry(UserData["UserCountry"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCurrency"))
        {
            User.Currency = Application.GetCurrency(UserData["UserCurrency"].ToString());
        }
        if (!UserData.IsNullOrEmpty("UserCalendarType"))
        {
            User.SetCalendar(Application.GetCalendarType(UserData["UserCalendarType"].ToString()));
        }
        if (!UserData.IsNullOrEmpty("UserLanguage"))
        {
            User.SetLanguage(RunOption, Application.Languages[UserData["UserLanguage"].ToString()]);
        }
        return UltraPage.ShowRedirect(User , RunOption ,Titles.Redirect, global::Smart.Messages.PleaseWait, "", BaseDetail);
    }

    /// <summary>
    /// Deletes the session row with this code through SpRemoveUserSession and returns true only on
    /// a Success result.
    /// </summary>
    public static Boolean RemoveSessionCode(AdvUser User, RunOption RunOption, String SessionCode)
    {
        using (var Option = new SqlOption())
        {
            using (var BaseDetail = new DetailList())
            {
                BaseDetail.Add("SessionCode", SessionCode);
                return User.Business(RunOption).Query().RunPro(User, RunOption , Option , "SpRemoveUserSession", BaseDetail).ResultType == ResultType.Success;
            }
        }
    }

    /// <summary>
    /// Logs the user out in a fixed order. The log entry is written first, while the user is still
    /// identified. Next come the session row, the token cookie, the user reset and the session
    /// store, then the HTTP session is cleared. It returns the result of switching back to the
    /// application's default language.
    /// </summary>
    public static Boolean Logout(AdvUser User, RunOption RunOption, String SecurityCode = "")
    {
        using (var BaseDetail = new DetailList())
        {
            BaseDetail.Add("LogTypeId", 3.ToString());
            new ClientLog().SaveUserLog(User, RunOption , BaseDetail);
        }

        // The session code held by the user is preferred; the passed code is used only when the
        // user has none.
        if (!string.IsNullOrEmpty(User.GetSecurityCode()))
        {
            RemoveSessionCode(User, RunOption , User.GetSecurityCode());
        }
        else if (!string.IsNullOrEmpty(SecurityCode))
        {
            RemoveSessionCode(User, RunOption , SecurityCode);
        }
        RemoveCookie(User, RunOption , "token", "/");
        User.Reset(RunOption);
        // The logout path makes SetSession skip writing a new token cookie; in SmartClient mode it
        // stores the reset user's values instead.
        SetSession(User, RunOption , UltraUrl.Combine(Application.DefaultUserUrl, "/logout/"));
        if (RunOption.Page.Context != null)
        {
            if(RunOption.Page.Context.Session != null)
            {
                RunOption.Page.Context.Session.Clear();
            }
        }

        return User.SetLanguage(RunOption, Application.Language);
    }

    /// <summary>
    /// Chooses the start page for the current user and runs it in a child RunOption built from the
    /// current one. A user who is not logged in gets the literal path "DefaultPage". After the run,
    /// changed themes and the ShowPage flag are copied back so the caller renders with them.
    /// </summary>
    public static ActionResult DefaultPage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string MyPath = "DefaultPage";

        if (User.CheckLogin(RunOption) )
        {
            var P = User.Program(RunOption);
            if (P != null)
            {
                // Logged-in users always get the admin theme type before the page runs.
                RunOption.ThemesType = ThemesType.AdminThemes;


                // When ParentName is empty, it is restored from the business group without
                // re-saving the session; both false flags are passed to SetUser.
                if (string.IsNullOrEmpty(User.ParentName))
                {
                    var group = User.Business(RunOption).Groups[User.ParentId];
                    if (group != null)
                    {
                        User.SetUser(User.UserId, group.GroupId, group.GroupName, false, false, null);
                    }
                }

                if (P != null)
                {
                    // Marker ids map to fixed admin paths: Code.UserProgram goes to program/, 0 to
                    // /application/ and -1 to /platform/. Other programs use their own
                    // DefaultPage.
                    if (P.ProgramId == Code.UserProgram)
                    {
                        MyPath = Application.DefaultAdminUrl + "program/";
                    }
                    else if (P.ProgramId == 0)
                    {
                        MyPath = UltraUrl.Combine(Application.DefaultAdminUrl, "/application/");
                    }
                    else if (P.ProgramId == -1)
                    {
                        MyPath = UltraUrl.Combine(Application.DefaultAdminUrl, "/platform/");
                    }
                    else
                    {
                        var dp = P.Default(User, RunOption);
                        // An empty DefaultPage, or one equal to "login", counts as missing. Admin
                        // groups then fall back to the user application path; everyone else gets a
                        // logged error page.
                        if (dp != null && !string.IsNullOrEmpty((dp).DefaultPage) && (dp).DefaultPage != "login")
                        {
                            MyPath = dp.DefaultPage;
                        }
                        else
                        {
                            if (User.IsAdminGroup)
                            {
                                MyPath = UltraUrl.Combine(Application.DefaultUserUrl, "/application/");
                            }
                            else
                            {

                                var Mynote = Application.Savelog(User, RunOption , LogType.Error, ResultType.NotFindPage, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                                return UltraPage.ShowError(User, RunOption , Mynote, Titles.DefaultPage, global::Smart.Messages.ErrorFindDefaultPage, new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser });
                            }
                        }
                    }
                }
            }
            else
            {
                var Mynote = Application.Savelog(User, RunOption , LogType.Error, ResultType.NotFindPage, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                return UltraPage.ShowError(User, RunOption , Mynote, Titles.DefaultPage, global::Smart.Messages.ErrorFindDefaultPage, new Enum[] { Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser });
            }
        }
        // Show Page
        using (var newRunOption = new RunOption(RunOption , User.ProgramId, MyPath , ActType.none, RunOption.Variable))
        {
            // The page runs under the child RunOption. Only themes, theme type and ShowPage are
            // carried back, and themes are copied only when they changed.
            ActionResult Note = Application.Run(User, newRunOption , MyPath, BaseDetail);
            if (RunOption.Themes != newRunOption.Themes)
            {
                RunOption.Themes = newRunOption.Themes;
                RunOption.ThemesType = newRunOption.ThemesType;
            }
            RunOption.ShowPage = newRunOption.ShowPage;
            return Note;
        }
    }

    /// <summary>
    /// Runs the current program's DefaultAlert action when one is set, and otherwise returns plain
    /// success. Without a program, the result carries the ErrorSelectProgram message.
    /// </summary>
    public static ActionResult ShowAlert(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var P = User.Program(RunOption);
        if (P != null)
        {
            var dp = P.Default(User, RunOption);

            if (dp != null)
            {
                if (!string.IsNullOrEmpty((dp).DefaultAlert))
                {
                  return  Application.Execute(User, RunOption,   (dp).DefaultAlert, BaseDetail);
                }
            }
            return new ActionResult(ResultType.Success);
        }
        return new ActionResult(User.Message(global::Smart.Messages.ErrorSelectProgram));
    }

    /// <summary>
    /// Web-app counterpart of DefaultPage. It runs the program's DefaultWebApp through
    /// Application.RunApp, or /user/program/ when no program is selected. A program whose
    /// DefaultWebApp is empty or "login" gets a logged error page. Changed themes are copied back
    /// to the caller's RunOption.
    /// </summary>
    public static ActionResult DefaultAppPage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var MyPath = Application.DefaultWebAppUrl + "/user/application/" ;

        var P = User.Program(RunOption);
        if (P != null)
        {
            var dp = P.Default(User, RunOption);

            if (dp != null && !string.IsNullOrEmpty((dp).DefaultWebApp) && (dp).DefaultWebApp != "login")
            {
                MyPath = dp.DefaultWebApp;
            }
            else
            {
                var Mynote = Application.Savelog(User, RunOption , LogType.Error, ResultType.NotFindPage, Titles.Login, global::Smart.Messages.ErrorFindDefaultPage, RunOption.SaveToJson(User));
                return UltraPage.ShowError(User, RunOption , Mynote, Titles.DefaultPage, global::Smart.Messages.ErrorFindDefaultPage, Suggestions.CallWithSupport, Suggestions.GoToHomePage, Suggestions.LogoutUser);
            }
        }
        else
        {
            MyPath = Application.DefaultWebAppUrl + "/user/program/" ;
        }

        using (var newRunOption = new RunOption(RunOption, User.ProgramId, MyPath, ActType.none, RunOption.Variable))
        {
            ActionResult Note = Application.RunApp(User, newRunOption , MyPath, BaseDetail);
            if (RunOption.Themes != newRunOption.Themes)
            {
                RunOption.Themes = newRunOption.Themes;
                RunOption.ThemesType = newRunOption.ThemesType;
            }
            return Note;
        }
    }

    /// <summary>
    /// Prepares a chosen program for the user. It checks restrictions, runs the group's StartLogin
    /// action, runs the program's DefaultObject, then sets the Themes and Directory settings. It
    /// returns false with Note explaining the first failure. Administrators and system users pass
    /// both action checks even when the actions fail.
    /// </summary>
    public static Boolean SetBegin(AdvUser User, RunOption RunOption , ProgramBase Program, UserGroup Group, out ActionMessage Note)
    {
        if (Program == null)
        {
            Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorSelectProgram, "ParentId:" + User.ParentId.ToString());
            return false;
        }
        if (Program.HasRestrict)
        {
            // Only programs flagged HasRestrict are checked, with device type 1 as in Login.
            if (!CheckRestrict(User, RunOption , Program.ProgramId, 1, out Note))
            {
                Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.Login, global::Smart.Messages.ErrorUserRestrict, RunOption.SaveToJson( User, Note));
                if (User.PlatformType == PlatformType.WebService)
                {
                    // Web-service clients get the restriction text in the note. Page clients get
                    // the output of the restrict action, or of a rendered note page, as the note
                    // text.
                    Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorUserRestrict, Note.Note.ToString());
                }
                else
                {
                    if (Application.CheckEvent(ApplicationEvent.UserRestrictAction))
                    {
                        using (var BaseDetail = new DetailList())
                        {
                            BaseDetail.Add("UserId", User.UserId.ToString());
                            Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInRestrict, Application.Execute(User, RunOption , Application.GetEvent(ApplicationEvent.UserRestrictAction), BaseDetail).ToString());
                        }
                    }
                    else
                    {
                        Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInRestrict, UltraPage.ShowNote(User , RunOption , ResultType.Error, User.Title(Titles.Login), User.Message(global::Smart.Messages.ErrorUserRestrict) + Note?.ToString(), "", "", "").ToString());
                    }
                }
                return false;
            }
        }
        if (User.PlatformType != PlatformType.WebService)
        {
            if (Group.GroupStart != null && !string.IsNullOrEmpty(Group.GroupStart.StartLogin))
            {
                using (var BaseDetail = new DetailList())
                {
                    var GM = Application.Execute(User, RunOption , Group.GroupStart.StartLogin, BaseDetail).ToString();
                    // The StartLogin output passes when it contains "ok" in any letter case
                    // anywhere in the text. Example: both "OK" and "done: ok" pass.
                    if (!GM.Contains("ok", StringComparison.OrdinalIgnoreCase))
                    {
                        if ((!User.IsAdministrator) && (!User.IsSystemUser))
                        {
                            Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInDefault, GM);
                            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Titles.Login, global::Smart.Messages.ErrorInInitialGroup, RunOption.SaveToJson( User, Note));

                            // When the user has exactly one program and one business, a failed
                            // start also logs them out.
                            if (User.Programs(RunOption).Count == 1 && User.Businesses(RunOption).Count == 1)
                            {
                                Logout(User, RunOption , "");
                            }
                            return false;
                        }
                    }
                }
            }
        }
        var DefaultProgram = Program.Default(User, RunOption);
        if (DefaultProgram != null && !string.IsNullOrEmpty(DefaultProgram.DefaultObject))
        {
            using (var BaseDetail = new DetailList())
            {
                using (var R = Application.ExecuteJson(User, RunOption , (DefaultProgram).DefaultObject.Trim(), BaseDetail))
                {
                    // The DefaultObject passes only when it returns JSON whose Result field is
                    // "ok" in any letter case. A null result or a missing field fails. The Message
                    // field, when present, becomes the note text.
                    if (R == null || R["Result"] == null || R["Result"].ToString().ToLower() != "ok")
                    {
                        if (!User.IsAdministrator && !User.IsSystemUser)
                        {
                            if (R != null && R["Message"] != null)
                            {
                                Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInInitial, R["Message"].ToString());
                            }
                            else
                            {
                                Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInInitial, "ParentId:" + User.ParentId.ToString());
                            }
                            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Titles.Login, global::Smart.Messages.ErrorInInitial, RunOption.SaveToJson( User, Note));

                            if (User.Programs(RunOption).Count == 1 && User.Businesses(RunOption).Count == 1)
                            {
                                Logout(User, RunOption , "");
                            }
                            return false;
                        }
                    }
                }
            }
        }
        if (User.PlatformType != PlatformType.WebService)
        {

            // The Themes setting comes from the user's saved DefaultThemes for this program, else
            // from the program default. When neither exists, a warning is logged, except for
            // program 0.
            var De = GetSetting(User, RunOption , Program.ProgramId, "DefaultThemes");
            if (De != null)
            {
                User.AddReplaceSettings(0, "Themes", De.ToString());

            }
            else
            {
                if (DefaultProgram != null)
                {
                    User.AddReplaceSettings(0, "Themes", DefaultProgram.DefaultThemes);
                }
                else
                {
                    if (Program.ProgramId != 0)
                    {
                        Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.SetGroup, global::Smart.Messages.ErrorSetThemes, RunOption.SaveToJson( User));
                    }
                }
            }
        }
        // DefaultDirectory is expanded through ShortCodes with the user's settings as values when
        // the user has settings. An empty DefaultDirectory removes any Directory setting left from
        // a previous program.
        if (DefaultProgram != null && DefaultProgram.DefaultDirectory.ToLower() != string.Empty)
        {
            if (User.Settings != null)
            {
                User.AddReplaceSettings(0, "Directory", ShortCodes.Compile(User, RunOption , DefaultProgram.DefaultDirectory, null,  User.Settings.GetDetail()));
            }
            else
            {
                User.AddReplaceSettings(0, "Directory", ShortCodes.Compile(User, RunOption ,DefaultProgram.DefaultDirectory, null, null));
            }
        }
        else
        {
            User.RemoveSettings("Directory");
        }
        Note = new ActionMessage(ResultType.Success, global::Smart.Messages.None, string.Empty);
        return true;
    }
  
    /// <summary>
    /// Lists the user's non-deleted sessions, most recently updated first. It takes top PagingCount
    /// rows and also passes SqlPaging to the query, so SqlPaging must not be null.
    /// </summary>
    internal static AdvData Session(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (var Op = new SqlOption())
        {
            string xF = "and(UserId=" + User.UserId.ToString() + ")";
            return User.Business(RunOption).Query().ExecSQL(User,  RunOption , Op , SqlPaging, "select top " + SqlPaging.PagingCount.ToString() + " * from UserSessionsInfo where (Deleted=0)" + xF + " Order by SessionUpdate desc");
        }
    }

    /// <summary>
    /// SqlPaging is optional here: null returns every log row for the user, newest first, and
    /// otherwise the top PagingCount rows.
    /// </summary>
    internal static AdvData Logs(AdvUser User, RunOption RunOption, SqlPaging SqlPaging)
    {
        using (var Op = new SqlOption())
        {
            string xF = "and(UserId=" + User.UserId.ToString() + ")";
            return User.Business(RunOption).Query().ExecSQL(User,  RunOption , Op ,"select " + (SqlPaging != null ? "top " + SqlPaging.PagingCount.ToString() + " " : "") + "* from UserLogsInfo where (Deleted=0)" + xF + " Order by LogDate desc");
        }
    }

    /// <summary>
    /// Writes a user log entry without ever throwing. TableField is stored only when TableName is
    /// set. Any exception becomes a warning in the application log, so callers never see a failure.
    /// </summary>
    public static void SaveLog(AdvUser User, RunOption RunOption, UserLogType UserLogType, string ObjectName, String TableName, String TableField, String LogNote = "")
    {
        try
        {
            using (var BaseDetail = new DetailList())
            {
                BaseDetail.Add("LogTypeId", ((int)UserLogType).ToString());
                if (!String.IsNullOrEmpty(TableName))
                {
                    BaseDetail.Add("TableName", TableName);
                    BaseDetail.Add("TableField", TableField);
                }
                if (!String.IsNullOrEmpty(ObjectName))
                {
                    BaseDetail.Add("ObjectName", ObjectName);
                }
                BaseDetail.Add("LogNote", LogNote);
                new ClientLog().SaveUserLog(User, RunOption , BaseDetail);
            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, "SaveUserLog", "Error", ex.Message);
        }
    }

    /// <summary>
    /// Sends the code to the mobile number stored in the user's settings. Without a UserMobile
    /// setting it returns the ErrorSetMobile message instead of a status.
    /// </summary>
    public static String SendCode(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        if (!User.HasSettings("UserMobile"))
        {
            return User.Message(global::Smart.Messages.ErrorSetMobile);
        }
        return SendCode(User, RunOption , BaseDetail, User.UserId, User.GetSettings("UserMobile"));
    }

    /// <summary>
    /// Generates a six-digit code, stores it as UserMobileCode for the user, and sends it by SMS.
    /// It returns "SendOk" or "SendError" depending on the SMS, or the ErrorInSend message when
    /// storing the code failed. The code is stored before sending, so a failed SMS still leaves the
    /// new code in place.
    /// </summary>
    public static String SendCode(AdvUser User, RunOption RunOption, DetailList BaseDetail, Int64 UserId, string UserMobile)
    {

        // GetInt32 takes a random value from a cryptographic generator with an exclusive upper
        // bound, so codes range from 100000 to 999998 and always have six digits.
        string Nm = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 999999).ToString();

        ActionResult Text;
        // When the MessageRecovery object exists, the SMS text is rendered from it with
        // ConfirmCode as input; otherwise the text is the localized ConfirmCode title, a colon and
        // the code.
        if (Application.CheckObject(User, RunOption ,PlatformObject.MessageRecovery))
        {
            using (var BaseDetail1 = new DetailList())
            {
                BaseDetail1.Add("ConfirmCode", Nm);
                Text = Application.OpenObject(User, RunOption , PlatformObject.MessageRecovery, true, BaseDetail1);
            }
        }
        else
        {
            Text = new ActionResult(User.Title(Titles.ConfirmCode) + ":" + Nm);
        }

        using (var Option = new SqlOption())
        {
            var Q = User.Business(RunOption).Query().RunSQL(User, RunOption , Option , "update top(1) users set UserMobileCode=" + Code.Quote(Nm, "'") + "where (UserId=" + UserId.ToString() + ")and(Deleted=0)");
            if (Q.ResultType == ResultType.Success)
            {
                using (var BaseDetail2 = new DetailList())
                {
                    BaseDetail2.Add("SmsPhone", UserMobile);
                    BaseDetail2.Add("SmsText", Text.ToString());

                    var R1 = new AdvSms();
                    SqlResult R2 = R1.SendSms(User, RunOption , BaseDetail2);
                    if (R2.ResultType == ResultType.Success)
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
    /// Accepts a code when SecurityCode.Check approves it for the user. Otherwise the code must
    /// equal the stored UserMobileCode of the current active, non-deleted user. A mismatch is
    /// logged and returns false.
    /// </summary>
    public static bool CheckCode(AdvUser User, RunOption RunOption, DetailList BaseDetail, String UserCode)
    {
        if (SecurityCode.Check(User.UserId, UserCode))
        {
            return true;
        }
        using (var Option = new SqlOption())
        {
            using (var BaseDetail1 = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option ,"select top 1 * from UsersInfo where (UserId=" + User.UserId.ToString() + ")and(UserMobileCode=" + Code.Quote(UserCode, "'") + ")and(UserActive=1)and(Deleted=0)").ToRowDetail() )
            {
                if (BaseDetail1 != null && BaseDetail1.Count > 0)
                {
                    return true;
                }
                else
                {
                    Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, "CheckCode", "Can not equal User code", RunOption.SaveToJson( User, BaseDetail));
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// Stamps LoginDate with the database's current time on the Users row whose id is in the
    /// detail. It returns false without a query when UserId is absent.
    /// </summary>
    public static Boolean GetSession(AdvUser User, RunOption RunOption, DetailList UserDetail)
    {
        if (UserDetail["UserId"] != null)
        {
            using (var Option = new SqlOption())
            {
                return User.Business(RunOption).Query().RunSQL(User, RunOption , Option , "Update top(1) Users set LoginDate=getdate() where UserId=" + Code.Quote(UserDetail["UserId"]?.ToString(), "'")).ResultType == ResultType.Success;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Compares the posted value under CaptchaName with the "Captcha" string in the HTTP session,
    /// ignoring case. Example: session "aB3x" and posted "AB3X" pass. A match clears the user
    /// setting and the session entry so the captcha works only once. Every failure is logged and
    /// sets Note.
    /// </summary>
    public static Boolean CheckCaptcha(AdvUser User, RunOption RunOption , String CaptchaName, DetailList BaseDetail, out String Note)
    {
        string MyText = "";
        string MyCaptcha = "";
        if ((BaseDetail[CaptchaName] != null) && (BaseDetail[CaptchaName].ToString() != null))
        {
            MyText = BaseDetail[CaptchaName].ToString();
            // A missing HTTP context or no stored captcha counts as a mismatch and gives the
            // ErrorCaptcha note.
            if ((RunOption.Page.Context != null) && RunOption.Page.Context.Session.GetString("Captcha") != null && string.Equals(RunOption.Page.Context.Session.GetString("Captcha"), MyText, StringComparison.OrdinalIgnoreCase))
            {
                Note = "";
                User.RemoveSettings("Captcha");
                RunOption.Page.Context.Session.Remove("Captcha");
                return true;
            }
            Note = User.Message(global::Smart.Messages.ErrorCaptcha);
            if (User.HasSettings("Captcha"))
            {
                MyCaptcha = User.GetSettings("Captcha");
            }
        }
        else
        {
            Note = User.Message(global::Smart.Messages.ErrorFindCaptcha);
        }
        Application.Savelog(User, RunOption , LogType.Warning, ResultType.UnKnown, Titles.Captcha, global::Smart.Messages.CheckCaptcha, RunOption.SaveToJson( User, BaseDetail));
        return false;
    }

    /// <summary>
    /// Asks SpCheckRestrict whether this user, program, device type and IP are blocked. Any
    /// returned row means blocked, and its RestrictNote becomes the note text; no row means
    /// allowed.
    /// </summary>
    public static Boolean CheckRestrict(AdvUser User, RunOption RunOption , Int32 ProgramId, Int32 DeviceType, out ActionMessage Note)
    {
        try
        {
            using (var BaseDetail = new DetailList())
            {
                BaseDetail.Add("UserId", User.UserId.ToString(), FieldType.Integer);
                BaseDetail.Add("ProgramId", ProgramId.ToString(), FieldType.Integer);
                BaseDetail.Add("DeviceType", DeviceType.ToString(), FieldType.Integer);
                BaseDetail.Add("IpAddress", User.IpAddress(RunOption), FieldType.nvarchar);

                using (var Option = new SqlOption())
                {
                    using (var R = User.Business(RunOption).Query().ExecPro(User, RunOption , Option , "SpCheckRestrict", BaseDetail))
                    {
                        if (R.Read())
                        {
                            Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInRestrict, R["RestrictNote"].ToString());
                            return false;
                        }
                    }
                }
            }
            Note = new ActionMessage(ResultType.Success, global::Smart.Messages.None, string.Empty);
            return true;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption , LogType.Error, ResultType.UnKnown, Titles.CheckRestrict, global::Smart.Messages.ErrorInRestrict, ex.Message);
            Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorInRestrict, ex.Message);
            // When the check itself throws, SecurityType.High refuses the user; every other
            // setting lets them through, with the error kept in the note.
            if (Application.SecurityType == SecurityType.High)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public static Boolean RemoveCookie(AdvUser User, RunOption RunOption, String CookieName, String CookiePath = "/")
    {
        //Remove Cookie
        if ((RunOption.Page.Cookies != null) && RunOption.Page.Cookies[CookieName] != null)
        {
            // The in-request copy is removed first, so later reads in this request no longer see
            // the cookie.
            RunOption.Page.Cookies.Remove(CookieName);
        }

        if(RunOption.Page.Context != null)
        {
            //Set Old
            var MyOptions = new CookieOptions();
            // The response cookie name carries the "Cookie." prefix used by AddCookie. An empty
            // value with an expiry ten days back is appended, then Delete is also called. Returns
            // true only when an HTTP context exists.
            MyOptions.Expires = DateTime.Now.AddDays(-10);
            MyOptions.Path = CookiePath;
            RunOption.Page.Context.Response.Cookies.Append("Cookie." + CookieName, String.Empty, MyOptions);
            RunOption.Page.Context.Response.Cookies.Delete("Cookie." + CookieName);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the value in the in-request cookie list, creating the list when needed, and writes it
    /// to the response as "Cookie." plus the name. It returns true only when the response cookie
    /// was written.
    /// </summary>
    public static Boolean AddCookie(AdvUser User, RunOption RunOption, String CookieName, string CookieValue, string CookiePath, DateTime ExpireDate, SameSiteMode SameSite)
    {

        if (RunOption.Page.Cookies == null)
        {
            RunOption.Page.Cookies = new DetailList();
        }

        RunOption.Page.Cookies.AddReplace(CookieName, CookieValue);

        if (RunOption.Page.Context != null && RunOption.Page.Context.Response != null )
        {
            // The response cookie is skipped once a content length is set. The value is
            // URL-encoded as UTF-8, and IsEssential marks the cookie essential so the cookie
            // consent check does not drop it.
            if (!RunOption.Page.Context.Response.ContentLength.HasValue)
            {
                var MyOptions = new CookieOptions();
                MyOptions.Expires = ExpireDate;
                MyOptions.Path = CookiePath;
                MyOptions.IsEssential = true;
                MyOptions.SameSite = SameSite;
                RunOption.Page.Context.Response.Cookies.Append("Cookie." + CookieName, HttpUtility.UrlEncode(CookieValue, System.Text.Encoding.UTF8), MyOptions);

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Saves the logged-in state for later requests. In SmartClient mode, for non-service clients,
    /// it goes into Application.Session under the user's UserKey setting; otherwise it goes into a
    /// 30-day "token" cookie from JWT_Token. It returns false when there is no UserKey or when
    /// writing the token throws.
    /// </summary>
    public static Boolean SetSession(AdvUser User, RunOption RunOption , String Path)
    {
        if (Application.ApplicationRoot == ApplicationRoot.SmartClient && User.PlatformType != PlatformType.WebService)
        {
            if (User.HasSettings("UserKey"))
            {
                var MyUserKey = User.GetSettings("UserKey");
                var U = Application.Session[MyUserKey];
                if (U == null)
                {
                    // A missing entry is created with an empty value, and its item store is
                    // created on first use.
                    U = Application.Session.Append(MyUserKey, "");
                }
                if (U != null && U.Items == null)
                {
                    U.Items = new JsonObject();
                }
                // Identity fields are written only for a logged-in user. After logout the user id
                // is -1, so only the settings below are refreshed.
                if (User.UserId != -1)
                {
                    U.Items.AddReplace("UserId", User.UserId.ToString());
                    U.Items.AddReplace("IsAdminGroup", User.IsAdminGroup.ToString());
                    U.Items.AddReplace("IsAdministrator", User.IsAdministrator.ToString());
                    U.Items.AddReplace("IsSecure", User.IsSecure.ToString());
                    U.Items.AddReplace("ParentName", User.ParentName);
                }
                if (U != null && User.Settings != null)
                {
                    foreach (UserSettingItem Item in User.Settings)
                    {
                        U.Items.AddReplace(Item.SettingName, Item.SettingValue);
                    }
                }
                return true;
            }
            return false;
        }
        else
        {
            try
            {
                // No token is written for the logout path, which keeps Logout from issuing a new
                // cookie. Without an HTTP context the call still counts as success.
                if (RunOption.Page.Context != null && Path != UltraUrl.Combine(Application.DefaultUserUrl, "/logout/"))
                {
                    AddCookie(User, RunOption , "token", JWT_Token.CreateToken(User, RunOption , User.PlatformType, User.GetSecurityCode()), "/", DateTime.Now.AddDays(30), SameSiteMode.Unspecified);
                }
                return true;
            }
            catch (Exception ex)
            {
                var MyPath = Path;
                if (ex.InnerException != null)
                {
                    MyPath += ex.InnerException.Message;
                }
                // Failures are logged as critical while the application runs normally, and
                // otherwise only in debug mode.
                if (Application.ApplicationStatus == ApplicationState.Run)
                {
                    Application.Savelog(User, RunOption , LogType.CriticalError, ResultType.UnKnown, User.Title(Titles.SetSession), ex.Message, MyPath);
                }
                else if (Application.IsDebug)
                {
                    Application.Savelog(User, RunOption , LogType.Error, ResultType.None, Titles.SetSession, global::Smart.Messages.ErrorInParser, ex.Message);
                }

                return false;
            }
        }
    }

    /// <summary>
    /// Checks a session code for the user's platform type through SpCheckUserSession and returns
    /// the procedure's rows. Without a business it returns an error AdvData instead of null.
    /// </summary>
    public static AdvData CheckSessionCode(AdvUser User, RunOption RunOption, String SecurityCode)
    {
        if (User.Business(RunOption) != null)
        {
            using (var Option = new SqlOption())
            {
                using (var BaseDetail = new DetailList())
                {
                    BaseDetail.Add("SecurityCode", SecurityCode);
                    BaseDetail.Add("Platform", (int)User.PlatformType, FieldType.Integer);
                    return User.Business(RunOption).Query().ExecPro(User, RunOption , Option , "SpCheckUserSession", BaseDetail);
                }
            }
        }
        return new AdvData(ResultType.Error, -1, User.Message(global::Smart.Messages.ErrorFindBusiness));
    }

    /// <summary>
    /// Restores the logged-in state at the start of a request, mirroring SetSession. SmartClient
    /// mode reads Application.Session under UserKey. Other modes read the token, switch the program
    /// to match the path, or fall back to anonymous handling. Note is set on every path, and any
    /// exception is logged as critical and returns false.
    /// </summary>
    public static Boolean GetSession(AdvUser User, RunOption RunOption , String Path, out ActionMessage Note)
    {
        if (Application.ApplicationRoot == ApplicationRoot.SmartClient && User.PlatformType != PlatformType.WebService)
        {
            if (User.HasSettings("UserKey"))
            {
                var s = Application.Session[User.GetSettings("UserKey")];
                if (s != null && s.Items != null)
                {
                    using (var Detail = new DetailList(s.Items))
                    {
                        // SetUser runs only when the stored UserId and ParentId both parse as
                        // numbers. Every stored item is then copied into the user's settings, so
                        // stored settings come back even without identity.
                        if ((Detail["UserId"] != null) && long.TryParse(Detail["UserId"].ToString(), out long UserId) && Detail["ParentId"] != null && long.TryParse(Detail["ParentId"].ToString(), out long ParentId))
                        {
                            User.SetUser(UserId, ParentId, "", true, true, Detail);
                            if (Detail["IsSecure"] != null)
                            {
                                User.IsSecure = string.Equals(Detail["IsSecure"].ToString(), "true", StringComparison.OrdinalIgnoreCase);
                            }
                        }
                        foreach (DetailItem item in Detail)
                        {
                            User.AddSettings(item.DetailName, item.ToString());
                        }
                    }
                }
                Note = new ActionMessage(ResultType.Success, global::Smart.Messages.None, string.Empty);
                // Returns true whenever the user has a UserKey, even when nothing is stored under
                // it.
                return true;
            }
            Note = new ActionMessage(ResultType.Error,global::Smart.Messages.UserNotLogin, "ParentId:" + User.ParentId.ToString());
            return false;
        }
        else
        {
            try
            {
                // While the application is in the error state, only base actions are served.
                if (Application.ApplicationStatus == ApplicationState.Error && !Code.IsBaseAction(RunOption.Page.Context))
                {
                    Note = new ActionMessage(ResultType.Error,global::Smart.Messages.ErrorNoValidate, "Application Error");
                    return false;
                }
                if ((RunOption.Page.Context == null) || RunOption.Page.Context.Request.Cookies == null)
                {
                    Note = new ActionMessage(ResultType.Error, global::Smart.Messages.ErrorNoValidate, "Page.Context");
                    return false;
                }
                else if (!String.IsNullOrEmpty(User.GetToken()))
                {
                    // A valid token lets theme and file URLs through directly; any other path may
                    // switch the current program to the one owning it.
                    Note = JWT_Token.ReadToken(User, RunOption , User.GetToken(), User.PlatformType);
                    if (Note.ResultType == ResultType.Success)
                    {
                        if (Path.StartsWith(Application.DefaultThemesUrl) || Path.StartsWith(Application.DefaultFilesUrl))
                        {
                            return true;
                        }
                        return SetProgramByPath(User, RunOption , Path, out Note);
                    }
                    else
                    {
                        // With an invalid token only base actions pass; Note then holds the token
                        // error from ReadToken.
                        if (Code.IsBaseAction(RunOption.Page.Context))
                        {
                            return true;
                        }
                        return false;
                    }
                }
                else
                {
                    // Anonymous requests take their language from the cookie. The Themes cookie is
                    // applied only when no language cookie exists.
                    if (RunOption.Page.Cookies != null)
                    {
                        if (RunOption.Page.Cookies["language"] != null)
                        {
                            User.SetLanguage(RunOption, RunOption.Page.Cookies["language"].ToString());
                        }
                        else if (RunOption.Page.Cookies["Themes"] != null)
                        {
                            User.SetThemes(RunOption, RunOption.Page.Cookies["Themes"].ToString());
                        }
                    }
                }
                Note = new ActionMessage(ResultType.Success, global::Smart.Messages.None, string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                var MPath = Path;
                if (ex.InnerException != null)
                {
                    MPath += ex.InnerException.Message;
                }
                Application.Savelog(User, RunOption , LogType.CriticalError, ResultType.UnKnown, Titles.GetSession, global::Smart.Messages.ErrorInProcess, ex.Message);
                Note = new ActionMessage(ResultType.Error,global::Smart.Messages.ErrorInProcess,MPath);
                return false;
            }
        }
    }

    /// <summary>
    /// Switches the current program when the path starts with another user program's URL, ignoring
    /// case. The first match in list order wins. Example: current program 3, program 8 with URL
    /// "/crm/", and path "/crm/list" lead to SetProgram(8). No match, or a user who is not logged
    /// in, returns success unchanged.
    /// </summary>
    public static Boolean SetProgramByPath(AdvUser User, RunOption RunOption , String Path, out ActionMessage Note)
    {
        if (!String.IsNullOrEmpty(Path) && User.CheckLogin(RunOption) && User.Programs(RunOption) != null)
        {
            var NowProgramId = User.GetProgramId(RunOption);
            foreach (ProgramBase P in User.Programs(RunOption))
            {
                if (P.ProgramId != NowProgramId && !String.IsNullOrEmpty(P.ProgramUrl) && Path.StartsWith(P.ProgramUrl, StringComparison.OrdinalIgnoreCase))
                {
                    return RunOption.SetProgram(User, P.ProgramId, out Note);
                }
            }
        }
        Note = new ActionMessage(ResultType.Success);
        return true;
    }

    /// <summary>
    /// Reads the user's UserKey column from Users through Application.Query; SetSession and
    /// GetSession use the UserKey setting as the session key.
    /// </summary>
    public static String UserKey(AdvUser User, RunOption RunOption)
    {
        using (var Option = new SqlOption())
        {
            return Application.Query.ExecSQLScaler(User, RunOption , Option , "Select UserKey from Users where (Deleted=0) and UserId=" + User.UserId.ToString(), "UserKey").Result.ToString();
        }
    }

    /// <summary>
    /// Fetches the user's objects through SpSelectUserObject for the platform, the current program,
    /// the group and the user. The user must have a current program, because its id is read
    /// directly.
    /// </summary>
    public static AdvData GetObjects(AdvUser User, RunOption RunOption, Int32 Platform, Int32 GroupId)
    {
        using (var BaseDetail = new DetailList())
        {
            using (var Option = new SqlOption())
            {
                BaseDetail.Add("Platform", Platform, FieldType.Integer);
                BaseDetail.Add("ProgramId", User.Program(RunOption).ProgramId, FieldType.Integer);
                BaseDetail.Add("GroupId", GroupId, FieldType.Integer);
                BaseDetail.Add("UserId", (decimal)User.UserId, FieldType.Integer);

                return User.Business(RunOption).Query().ExecPro(User, RunOption , Option , "SpSelectUserObject", BaseDetail);
            }
        }
    }

    /// <summary>
    /// Caches the program list on the user: GetUserProgramList runs only while no list is stored,
    /// so later calls ignore UserId and ParentId.
    /// </summary>
    public static ProgramList GetPrograms(AdvUser User, RunOption RunOption, Int64 UserId, Int64 ParentId)
    {
        if (User.GetProgramList() == null)
        {
            User.SetProgramList(GetUserProgramList(User, RunOption , UserId, ParentId));
        }
        return User.GetProgramList();
    }

    /// <summary>
    /// Looks up a per-program user setting. The in-memory settings are checked first. A logged-in
    /// user whose program and account both allow user settings then reads UserSettings from the
    /// platform source and caches the value with AddSettings. Returns null otherwise.
    /// </summary>
    public static UserSettingItem GetSetting(AdvUser User, RunOption RunOption, int ProgramId, string SettingName)
    {
        if (User.Settings != null && User.Settings[ProgramId, SettingName] != null)
        {
            return User.Settings[ProgramId, SettingName];
        }
        if (User.CheckLogin(RunOption) && User.Business(RunOption) != null)
        {
            var P = User.Program(RunOption, ProgramId);
            if (P.HasUserSetting && User.HasUserSetting)
            {
                using (var Option = new SqlOption(SqlSource.Platform))
                {
                    using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select top 1 * from UserSettings where (ProgramId=" + ProgramId.ToString() + ")and(UserId=" + User.UserId.ToString() + ")and(SettingName=" + Code.Quote(SettingName, "'") + ")and(Deleted=0)"))
                    {
                        if (R.Read())
                        {
                            return User.AddSettings(ProgramId, SettingName, R["SettingValue"].ToString());
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Loads all of the user's non-deleted tasks, returning null when there are none.
    /// </summary>
    internal  static UserTasks GetTasks(AdvUser User, RunOption RunOption)
    {
        using (var Option = new SqlOption())
        {
            using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select * from UserTasks where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
            {
                if (R.Empty())
                {
                    return null;
                }
                else
                {
                    var T = new UserTasks();
                    while (R.Read())
                    {
                        T.Add(new UserTask(User, RunOption , R.RowToDetail()));
                    }
                    return T;
                }
            }
        }
    }

    /// <summary>
    /// Loads the user's tasks of one type; unlike GetTasks it returns an empty collection, not
    /// null, when none match.
    /// </summary>
    internal static UserTasks GetTask(AdvUser User, RunOption RunOption, TaskType TaskType)
    {
        using (var Option = new SqlOption())
        {
            using (var R = User.Business(RunOption).Query().ExecSQL(User, RunOption , Option , "Select * from UserTasks where (UserId=" + User.UserId.ToString() + ")and(TaskType=" + ((int)TaskType).ToString() + ")and(Deleted=0)"))
            {
                var T = new UserTasks();
                while (R.Read())
                {
                    T.Add(new UserTask(User, RunOption , R.RowToDetail()));
                }
                return T;
            }
        }
    }
}
