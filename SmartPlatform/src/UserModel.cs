/*
 * Defines dbo.Users, the account table that also holds groups, since the Groups view returns its
 * rows with ParentId 0. Besides the identity column, it declares profile, login, confirmation and
 * preference columns, and it ends by registering a rename migration for the calendar column.
 */
using System;

public class UserModel : PlatformModel
{
    public UserModel() 
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "Users";
        Add("UserId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        // SpSelectUserRules adds the rules of the user whose id is in ParentId, SpSelectUsers
        // lists users by ParentId, and the value 0 marks a group row.
        Add("ParentId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("UserModel", FieldType.Integer, true);
        Add("UserName", FieldType.String, 50, true);
        Add("UserActive", FieldType.Bool, true);
        // The password is held as 16 raw bytes rather than as text.
        Add("UserPass", FieldType.Binary, 16, true);
        Add("FirstName", FieldType.String, 50, true);
        Add("LastName", FieldType.String, 50, true);
        Add("UserEmail", FieldType.String, 100, true);
        Add("UserMobile", FieldType.String, 50, true);
        Add("UserNote", FieldType.String, 50, true);
        Add("UserImg", FieldType.String, 150, true);
        Add("SecurityCode", FieldType.String, 64, true);
        Add("UpdatePass", FieldType.DateTime, true);
        Add("UserConfirm", FieldType.Bool, true);
        Add("UserConfirmMobile", FieldType.Bool, true);
        Add("UserConfirmEmail", FieldType.Bool, true);
        Add("LoginCount", FieldType.Integer, true);
        Add("LoginDate", FieldType.DateTime, true);
        // Fifteen characters is the length of the longest dotted IPv4 address, 255.255.255.255.
        Add("LoginAddress", FieldType.String, 15, true);
        Add("LoginStatus", FieldType.Integer, true);
        Add("LoginMax", FieldType.Integer, true);
        Add("LoginType", FieldType.Integer, true);
        Add("UserOnline", FieldType.DateTime, true);
        Add("UserZone", FieldType.Integer, true);
        Add("UserCalendarType", FieldType.Integer, true);
        Add("UserCountry", FieldType.String, 2, true);
        Add("UserCurrency", FieldType.String, 3, true);
        Add("UserSessionTime", FieldType.Integer, true);
        Add("UserKeyActive", FieldType.Bool, true);
        Add("UserKey", FieldType.String, 128, true);
        Add("UserLanguage", FieldType.String, 10, true);
        Add("UserProgram", FieldType.Integer, true);
        Add("UserMobileCode", FieldType.String, 10, true);
        Add("ProgramDefault", FieldType.Integer, true);
        Add("UserClass", FieldType.Integer, true);
        // LoginType, TwoFactorEnabled and Version are not among the columns that the Groups view
        // selects.
        Add("TwoFactorEnabled", FieldType.Bool, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
        // The migration pairs UserDateType with UserCalendarType, and its sp_rename script renames
        // that dbo.Users column to UserCalendarType.
        AddMigration("UserDateType", "UserCalendarType").Script = "exec sp_rename 'dbo.Users.UserDateType','UserCalendarType'";
    }
}
