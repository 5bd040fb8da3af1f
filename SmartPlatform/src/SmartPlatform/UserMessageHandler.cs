/*
 * Reads and writes rows of the UserMessages table that back a user's message list. Messages are
 * never physically removed. Delete sets Deleted=1, and Update marks a message as shown by setting
 * MessageShow=1. LoadsByQuery and Count see only rows that are active, not yet shown and not
 * deleted. Loads and SaveMessage go through Application.Query, the rest through the user's
 * business query object.
 */
using System;
using Smart;

namespace SmartPlatform
{
    public static class UserMessageHandler
    {
        public static AdvData Loads(AdvUser User, RunOption RunOption, string Query)
        {
            // Query goes right after '(Deleted=0)', so it must be empty or begin with 'and'. At
            // most the 20 highest UserMessageId rows come back, highest first.
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform)) return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select top 20 * from UserMessages where (Deleted=0)" + Query + " Order by UserMessageId desc");
        }

        public static SqlResult SaveMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // The row is built from the calling user plus BaseDetail. MessageTitle and MessageText
            // are read without a null check, so both keys must be present. New messages start
            // active, unshown and not deleted.
            using (JsonList Detail = new JsonArray())
            {
                Detail.Add("UserId", User.UserId.ToString());
                Detail.Add("MessageType", "0", FieldType.Number);
                Detail.Add("MessageTitle", BaseDetail["MessageTitle"].ToString());
                Detail.Add("MessageText", BaseDetail["MessageText"].ToString());
                Detail.Add("MessageActive", "true", FieldType.Boolean);
                Detail.Add("MessageShow", "false", FieldType.Boolean);//default false
                Detail.Add("Deleted", "false", FieldType.Boolean);
                // MessageDate is a Gregorian date in the user's zone. MessageTime is the server's
                // DateTime.Now formatted in the user's calendar type.
                Detail.Add("MessageDate", AdvDate.ToString(User.Zone, CalendarType.Gregorian), FieldType.Date);
                Detail.Add("MessageTime", AdvDate.TimeToString(User.CalendarType(RunOption), DateTime.Now, "HH:mm:ss"));//SysDate
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                return Application.Query.ProInsert(User, RunOption, SqlOption, "UserMessages", Detail, "");
            }
        }

        public static SqlResult Update(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            long AUserMessageId;
            // A UserMessageId that does not parse becomes 0, so the update then targets
            // UserMessageId=0.
            long.TryParse(BaseDetail["UserMessageId"].ToString(), out AUserMessageId);
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Update UserMessages set MessageShow = 1 where UserMessageId=" + AUserMessageId.ToString());
        }

        public static AdvData LoadsByQuery(AdvUser User, RunOption RunOption, string Query)
        {
            SqlOption SqlOption = new SqlOption(SqlSource.Platform);
            // Query follows a trailing 'and' with no space, so it must be a complete non-empty
            // condition such as '(UserId=5)'.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserMessages where (MessageActive=1)and(MessageShow=0)and(Deleted=0)and" + Query + " Order by UserMessageId desc");
        }

        /// <summary>
        /// Both Load overloads return at most one row for the parsed id, and they do not filter on
        /// Deleted. This one reads the id from BaseDetail, and the overload below takes it as a
        /// string.
        /// </summary>
        public static AdvData Load(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            long AUserMessageId;
            long.TryParse(BaseDetail["UserMessageId"].ToString(), out AUserMessageId);
            SqlOption SqlOption = new SqlOption(SqlSource.Platform);
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from UserMessages  where UserMessageId=" +  AUserMessageId.ToString() );
        }
        public static AdvData Load(AdvUser User, RunOption RunOption, string  UserMessageId)
        {
            long AUserMessageId;
            long.TryParse(UserMessageId, out AUserMessageId);
            SqlOption SqlOption = new SqlOption(SqlSource.Platform);
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select top 1 * from UserMessages where UserMessageId=" + AUserMessageId.ToString());
        }

        public static SqlResult Count(AdvUser User, RunOption RunOption, string Query)
        {
            SqlOption SqlOption = new SqlOption(SqlSource.Platform);
            // Uses the same filter and the same Query rule as LoadsByQuery. The count is returned
            // inside the SqlResult, read from the Acount column.
            return User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "Select count(*) as Acount from UserMessages  where (MessageActive=1)and(MessageShow=0)and(Deleted=0)and" + Query, "Acount");
        }

        public static SqlResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            long AUserMessageId;
            long.TryParse(BaseDetail["UserMessageId"].ToString(), out AUserMessageId);
            SqlOption SqlOption = new SqlOption(SqlSource.Platform);
            // This is a soft delete. The row stays and only Deleted changes, which hides it from
            // Loads, LoadsByQuery and Count but not from Load.
            return User.Business(RunOption).Query().RunSQL(User, RunOption, SqlOption, "Update UserMessages Set Deleted = 1 where UserMessageId=" + AUserMessageId.ToString());
        }
    }
}
