/*
 * Saves AdvNotification objects to UserNotifications and reads a user's latest entries. Save
 * chooses between update and insert based on UserNotificationId. After an insert it writes the new
 * id back onto the passed Notification, so the same object can later be updated or deleted. Delete
 * needs that id and removes the row through ProDelete instead of setting Deleted.
 */
using System;
using Smart;

namespace SmartPlatform
{
    /// <summary>
    ///  این کلاس به عنوان لایه Handler وظیفه مدیریت تمامی عملیات‌های مرتبط با جدول UserNotifications را برعهده دارد.
    /// تمرکز این کلاس بر انجام عملیات CRUD (Create, Read, Update, Delete) روی جدول UserNotifications است.
    /// </summary>
    public static class UserNotificationHandler
    {
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId)
        {
            using (AdvSql Sql = new AdvSql(SqlSource.Platform, "UserNotifications"))
            {
                // Only undeleted rows for the given UserId are returned, at most 20.
                Sql.Output = "top 20 *";
                Sql.Append("UserId", UserId, FieldType.Number, "=");
                Sql.Append("Deleted", false, FieldType.Boolean);
                return Application.Query.ExecSQL(User, RunOption, Sql.SqlOption, Sql.Create());
            }
        }

        public static SqlResult Save(AdvUser User, RunOption RunOption, AdvNotification Notification)
        {
            // Every column is written on both insert and update. An update therefore overwrites
            // all fields with the object's current values and sets Deleted back to false.
            using (JsonList ADetail = new JsonArray())
            {
                ADetail.Add("ProgramId", Notification.ProgramId, FieldType.Number);
                ADetail.Add("BusinessId", Notification.BusinessId, FieldType.Number);
                ADetail.Add("UserId", Notification.UserId, FieldType.Number);
                ADetail.Add("NotificationType", (int)Notification.NotificationType, FieldType.Number);
                ADetail.Add("NotificationTitle", Notification.NotificationTitle, FieldType.Text);
                ADetail.Add("NotificationText", Notification.NotificationText, FieldType.Text);
                ADetail.Add("NotificationImage", Notification.NotificationImage, FieldType.Text);
                ADetail.Add("NotificationUrl", Notification.NotificationUrl, FieldType.Text);
                ADetail.Add("NotificationDate", Notification.NotificationDate, FieldType.Date);
                ADetail.Add("NotificationForce", Notification.NotificationForce, FieldType.Boolean);
                ADetail.Add("Deleted", false, FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    if (Notification.UserNotificationId > 0)
                    {
                        // The id is added only for updates, as a Placeholder, and named as the key
                        // column. An insert omits it and takes the id from the result.
                        ADetail.Add("UserNotificationId", Notification.UserNotificationId, FieldType.Placeholder);
                        SqlOption.LogSave = false;
                        return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "UserNotifications", ADetail, "UserNotificationId");
                    }
                    SqlOption.LogSave = false;
                    SqlResult AResult = User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "UserNotifications", ADetail, "UserNotificationId");
                    // ResultId is cast to int and stored on Notification whatever ResultType the
                    // insert returned.
                    Notification.UserNotificationId = (int)AResult.ResultId;
                    return AResult;
                }

            }
        }

        public static SqlResult Delete(AdvUser User, RunOption RunOption, AdvNotification Notification)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // A notification without a positive id has no row to remove, so DeleteFault naming
                // UserNotificationId is returned without touching the database.
                if (Notification.UserNotificationId > 0)
                {
                    using (JsonList ADetail = new JsonArray())
                    {
                        ADetail.Add("UserNotificationId", Notification.UserNotificationId, FieldType.Placeholder);
                        SqlOption.LogSave = false;
                        return User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "UserNotifications", ADetail, "UserNotificationId");
                    }
                }
                else return new SqlResult(ResultType.DeleteFault, "UserNotificationId");
            }
        }

        public static bool HasAlarm(AdvUser User, RunOption RunOption)
        {
            return true;
        }

        public static bool HasNotification(AdvUser User, RunOption RunOption)
        {
            return true;
        }
    }
}
