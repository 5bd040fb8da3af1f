/*
 * Declares the dbo.UserDefaults table for the platform model layer. The constructor sets the model
 * type, schema and name, then registers each column in order with its field type, an optional
 * length and a trailing flag. That flag is false only for the identity key. Columns run from the
 * identity and owner ids through the default settings to save date, version and Deleted.
 */
using System;

/// <summary>
/// Table of per-user, per-business default settings. Each default is a string of up to 150
/// characters.
/// </summary>
class UserDefaultModel : PlatformModel
{
    public UserDefaultModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserDefaults";

        // UserDefaultId is marked as the table's own identity through ItemIdentity.
        Add("UserDefaultId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("UserId", FieldType.Integer, true);
        Add("BusinessId", FieldType.Integer, true);
        Add("DefaultCode", FieldType.String, 150, true);
        Add("DefaultStart", FieldType.String, 150, true);
        Add("DefaultLogin", FieldType.String, 150, true);
        // DefaultKeyActive and DefaultKeyTime are the only non-string settings in this table.
        Add("DefaultKeyActive", FieldType.Bool, true);
        Add("DefaultKeyTime", FieldType.Integer, true);
        Add("DefaultProgram", FieldType.String, 150, true);
        Add("DefaultBusiness", FieldType.String, 150, true);
        Add("DefaultAppProgram", FieldType.String, 150, true);
        Add("DefaultAppBusiness", FieldType.String, 150, true);
        Add("DefaultQuickMenu", FieldType.String, 150, true);
        Add("DefaultMainMenu", FieldType.String, 150, true);
        Add("DefaultProfileMenu", FieldType.String, 150, true);
        Add("DefaultApplicationMenu", FieldType.String, 150, true);
        Add("DefaultProgramPage", FieldType.String, 150, true);
        Add("DefaultBusinessPage", FieldType.String, 150, true);
        Add("DefaultAppProgramPage", FieldType.String, 150, true);
        Add("DefaultAppBusinessPage", FieldType.String, 150, true);
        Add("DefaultService", FieldType.String, 150, true);
        Add("DefaultBegin", FieldType.String, 150, true);
        Add("DefaultSecurity", FieldType.String, 150, true);
        Add("DefaultNotification", FieldType.String, 150, true);
        // SaveDate, the Timestamp-typed Version and Deleted close the column list.
        Add("SaveDate", FieldType.DateTime, true);
        Add("Version", FieldType.Timestamp, true);
        Add("Deleted", FieldType.Bool, true);
    }
}
