/*
 * Defines dbo.UserSettings, which holds named setting values for each program, user, object and
 * platform. SettingValue is the column passed -1 instead of a text length, and SettingCode gives
 * each row a uniqueidentifier.
 */
using System;

class UserSettingModel : PlatformModel
{
    public UserSettingModel() 
    { 
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "UserSettings";

        Add("UserSettingId", FieldType.Integer, false).ItemIdentity = (int)IdentityType.TableId;
        Add("ProgramId", FieldType.Integer, true);
        Add("UserId", FieldType.Integer, true);
        Add("ObjectId", FieldType.Integer, true);
        Add("SettingPlatform", FieldType.Integer, true);
        Add("SettingName", FieldType.String, 50, true);
        Add("SettingValue", FieldType.String, -1, true);
        Add("SettingCode", FieldType.UniqueIdentifier, true);
        Add("SaveDate", FieldType.DateTime, -1,true);
        Add("Deleted", FieldType.Bool, true);
    }
}
