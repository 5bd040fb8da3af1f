/*
 * Defines dbo.UserRestricts, which holds restrictions for a user in a business and program. Each
 * row bounds access by a start and end IP address, a start and end date, a start and end hour of
 * day and a device number, with RestrictActive and RestrictStatus as on/off flags.
 */
using System;
class UserRestrictModel : PlatformModel
{
    public UserRestrictModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserRestricts";

        Add("UserRestrictId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.Integer, true);
        Add("ProgramId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("RestrictCode", FieldType.UniqueIdentifier, true);
        Add("RestrictName", FieldType.String, 50, true);
        Add("RestrictActive", FieldType.Bool, true);
        Add("RestrictStatus", FieldType.Bool, true);
        Add("RestrictDevice", FieldType.Integer, true);
        // Each IP bound is text of at most 15 characters, enough for a dotted IPv4 address such as
        // 255.255.255.255.
        Add("RestrictStartIp", FieldType.String, 15, true);
        Add("RestrictEndIp", FieldType.String, 15, true);
        Add("RestrictStartDate", FieldType.DateTime, true);
        Add("RestrictEndDate", FieldType.DateTime, true);
        Add("RestrictStartHour", FieldType.Time, true);
        Add("RestrictEndHour", FieldType.Time, true);
        Add("RestrictNote", FieldType.String, 500, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
