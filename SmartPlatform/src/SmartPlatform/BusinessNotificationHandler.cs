/*
 * Reads and writes user-business notification rows and records when notifications were last
 * synced, using two fixed table names. Loads reads through Application.Query, while the save and
 * update methods go through the current user's business Query(). The sync methods stamp
 * DateTime.Now, which is local server time. They insert a new sync row or update an existing one
 * by SyncId, and they do not return the result.
 */
using System;

namespace SmartPlatform
{
    public class BusinessNotificationHandler
    {
        const string BusinessNotifications = "dbo.UserBusinessNotifications";
        const string BusinessNotificationSyncDate = "Logs.BusinessNotificationSyncDate";
        /// <summary>
        /// Returns at most 20 undeleted rows, because the output clause adds "top 20" before the
        /// column list.
        /// </summary>
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId)
        {
            using var sql = new AdvSql(SqlSource.Platform, BusinessNotifications);
            sql.Output = "top 20 *";
            sql.Append("Deleted", false, FieldType.Bit);
            return Application.Query.ExecSQL(User, RunOption, sql.SqlOption, sql.Create());
        }
        /// <summary>
        /// The JsonList is passed to ProInsert unchanged, so its keys must match the table's
        /// columns. BusinessNotificationUserId is the column that is returned.
        /// </summary>
        public static SqlResult Save(AdvUser User, RunOption RunOption, JsonList Notification)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, BusinessNotifications, Notification, "BusinessNotificationUserId");
        }

        public static SqlResult Update(AdvUser user, RunOption runOption, JsonList notification)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            return user.Business(runOption).Query().ProUpdate(user, runOption, SqlOption, BusinessNotifications, notification, "BusinessNotificationUserId");
        }

        /// <summary>
        /// Adds a new sync row on each call instead of changing an existing one, and the SqlResult
        /// from ProInsert is discarded.
        /// </summary>
        public static void SaveSyncDate(AdvUser user, RunOption runOption)
        {
            using var SqlOption = new SqlOption(SqlSource.Platform);
            using var json = new JsonArray();
            json.Add("LastSyncDate", DateTime.Now, FieldType.DateTime);
            user.Business(runOption).Query().ProInsert(user, runOption, SqlOption, BusinessNotificationSyncDate, json, "SyncId");
        }
        /// <summary>
        /// An id of 0 or below does nothing. Otherwise the row with this SyncId gets the current
        /// local time.
        /// </summary>
        public static void UpdateSyncDate(AdvUser user, RunOption runOption, int id)
        {
            if (id > 0)
            {
                using var SqlOption = new SqlOption(SqlSource.Platform);
                using var json = new JsonArray();
                json.Add("SyncId", id, FieldType.Int);
                json.Add("LastSyncDate", DateTime.Now, FieldType.DateTime);
                user.Business(runOption).Query().ProUpdate(user, runOption, SqlOption, BusinessNotificationSyncDate, json, "SyncId");
            }
        }
    }
}
