/*
 * Creates and checks one-time login requests kept in the UserRequests table. Genarate builds a
 * request from a phone number and a numeric code, gives it a fresh GUID as its RequestValue, and
 * stores it through Save, which maps the fields to an insert keyed by UserRequestId. The first
 * Check finds a request for a phone made within the last two minutes. The second Check matches
 * phone plus RequestValue, then compares the stored RequestCode with the code the user typed.
 * Results come back as UserRequest objects or null, with the outcome in an ActionMessage.
 */
using System;
using System.Linq;

namespace ZalteLinlication
{
    public static class UserRequestHandler
    {
        /// <summary>
        /// Returns the saved request, or null when the insert fails; in that case Message carries
        /// the SQL result type, its text and the SQL note. RequestValue is the token that is later
        /// posted back and matched by the second Check.
        /// </summary>
        public static UserRequest Genarate(AdvUser User, RunOption RunOption, string UserMobile, long UserCode, out ActionMessage Message)
        {
            using(var Detail = new JsonArray())
            {
                UserRequest Result = new UserRequest();
                Result.RequestPhone = UserMobile;
                // The numeric code is stored as text, so the later match in Check is a string
                // comparison.
                Result.RequestCode = UserCode.ToString();
                Result.RequestValue = Code.GetGuid();
                Result.RequestProvider = "";
                SqlResult Sql = UserRequestHandler.Save(User, RunOption, Result);
                if (Sql.ResultType == ResultType.Successful)
                {
                    Message = new ActionMessage(ResultType.Successful, Messages.Success);
                    return Result;
                }
                Message = new ActionMessage(Sql.ResultType, Code.Message(Sql.ResultType), Sql.Note);
                return null;
            }
        }
        /// <summary>
        /// Insert only: there is no update path, Deleted is always written as false, and the result
        /// is keyed on UserRequestId.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, UserRequest Request)
        {
            using (var Detail = new JsonArray())
            {
                Detail.Add("UserId", Request.UserId.ToString(), FieldType.Integer);
                Detail.Add("RequestPhone", Request.RequestPhone, FieldType.NVarChar);
                Detail.Add("RequestCode", Request.RequestCode, FieldType.NVarChar);
                Detail.Add("RequestValue", Request.RequestValue, FieldType.NVarChar);
                Detail.Add("RequestProvider", Request.RequestProvider, FieldType.NVarChar);
                Detail.Add("RequestDate", Request.RequestDate, FieldType.NVarChar);
                Detail.Add("Deleted", "false", FieldType.Boolean);


                using (var Sql = new SqlOption(SqlSource.Platform))
                {
                    return Application.Query.ProInsert(User, RunOption, Sql, "UserRequests", Detail, "UserRequestId");
                }
            }
        }
        /// <summary>
        /// Returns the first recent request for the phone, or null when none falls inside the
        /// window.
        /// </summary>
        public static UserRequest Check(AdvUser User, RunOption RunOption, string PhoneNumber)
        {
            using (AdvSql SQL = new AdvSql(SqlSource.Platform, "UserRequests"))
            {
                SQL.Output = "top 1 *";
                SQL.Append("RequestPhone", PhoneNumber, FieldType.NVarChar , "=");
                // Only requests dated at or after two minutes before now count; for example, at
                // 10:05 a request from 10:03 is found and one from 10:02 is not.
                SQL.Append("RequestDate", DateTime.Now.AddMinutes(-2).ToString(), FieldType.DateTime, ">=");
                using (var Result = Application.Query.ExecSQL(User, RunOption, SQL.SqlOption, SQL.Create()))
                {
                    if (Result.Read())
                    {
                        return new UserRequest(Result.RowToDetail());
                    }
                    return null;
                }
            }
        }
        public static UserRequest Check(AdvUser User, RunOption RunOption, string PhoneNumber, string SecurityCode, string UserCode, out ActionMessage Message)
        {
            using (AdvSql SQL = new AdvSql(SqlSource.Platform, "UserRequests"))
            {
                SQL.Output = "top 1 *";
                SQL.Append("RequestPhone", PhoneNumber, FieldType.NVarChar, "=");
                SQL.Append("RequestValue", SecurityCode, FieldType.NVarChar, "=");
                using (var Result = Application.Query.ExecSQL(User, RunOption, SQL.SqlOption, SQL.Create()))
                {
                    if (Result.Read())
                    {
                        // A row found by phone and token still fails unless its RequestCode equals
                        // UserCode, ignoring case; a null RequestCode always fails.
                        if (Result["RequestCode"] != null && Result["RequestCode"].ToString().Equals(UserCode, StringComparison.OrdinalIgnoreCase))
                        {
                            Message = new ActionMessage(ResultType.Successful, Messages.Success);
                            return new UserRequest(Result.RowToDetail());
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Failed, Messages.ErrorNotEqualKey, User.Message(Messages.NoDataFound));
                            return null;
                        }
                    }
                    else
                    {
                        // No request exists for that phone and token pair.
                        Message = new ActionMessage(ResultType.Failed, Messages.ErrorNotFindData, User.Message(Messages.NoDataFound));
                        return null;
                    }
                }
            }
        }
    }
}
