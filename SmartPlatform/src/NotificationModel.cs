/*
 * Describes the Notifications table: an identity key, then program, user, type, title, text,
 * image, date, force, Deleted and business columns. Text columns are capped at 100, 1000 and 250
 * characters.
 */
using System;
using System.Data.SqlClient;

internal class NotificationModel : DataModel
{
    public NotificationModel()
    {
        ModelName = "Notifications";
        // Only this key is non-nullable, and it is marked with the TableId identity type.
        DataModelItem T = Add("NotificationId", FieldType.Integer, false); T.ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("NotificationType", FieldType.Integer, true);
        Add("NotificationTitle", FieldType.nvarchar, 100, true);
        Add("NotificationText", FieldType.nvarchar, 1000, true);
        Add("NotificationImage", FieldType.nvarchar, 250, true);
        Add("NotificationDate", FieldType.DateTime, true);
        Add("NotificationForce", FieldType.Boolean, true);
        Add("Deleted", FieldType.Boolean, true);
        Add("BusinessId", FieldType.Integer, true);
    }
}
