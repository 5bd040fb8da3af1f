/*
 * Defines dbo.UserStarts, one user's start-up configuration. It holds the action and login
 * targets, the quick, main, profile and application menus, start pages and ids for a program and a
 * business, and service, begin, security and notification strings.
 */
using System;
class UserStartModel : PlatformModel
{
    public UserStartModel() 
    { 
        ModelName = "UserStarts";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        Add("UserStartId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("StartAction", FieldType.String, 150, true);
        Add("StartLogin", FieldType.String, 150, true);
        // StartKeyActive pairs an on/off flag with the integer StartKeyTime, alongside the
        // UserKeyActive flag kept in Users.
        Add("StartKeyActive", FieldType.Bool, true);
        Add("StartKeyTime", FieldType.Integer, true);
        Add("StartQuickMenu", FieldType.String, 150, true);
        Add("StartMainMenu", FieldType.String, 150, true);
        Add("StartProfileMenu", FieldType.String, 150, true);
        Add("StartApplicationMenu", FieldType.String, 150, true);
        // Each program or business entry appears twice, once plain and once with App in its name:
        // a 150-character page and an integer id.
        Add("StartProgramPage", FieldType.String, 150, true);
        Add("StartBusinessPage", FieldType.String, 150, true);
        Add("StartAppProgramPage", FieldType.String, 150, true);
        Add("StartAppBusinessPage", FieldType.String, 150, true);
        Add("StartProgram", FieldType.Integer, true);
        Add("StartAppProgram", FieldType.Integer, true);
        Add("StartBusiness", FieldType.Integer, true);
        Add("StartAppBusiness", FieldType.Integer, true);
        Add("StartService", FieldType.String, 50, true);
        Add("StartBegin", FieldType.String, 50, true);
        Add("StartSecurity", FieldType.String, 50, true);
        Add("StartNotification", FieldType.String, 50, true);
        Add("StartCode", FieldType.UniqueIdentifier, true);
        Add("SaveDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
