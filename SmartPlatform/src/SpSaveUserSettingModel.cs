/*
 * Defines the model for dbo.SpSaveUserSetting, an insert-or-update procedure for one user setting.
 */
using System.Linq;

internal class SpSaveUserSettingModel : PlatformModel {
    public SpSaveUserSettingModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSaveUserSetting";
        ModelHash = "0B1539B207DB5156B3B801A96F5D339D";
        // A setting is identified by the five values ProgramId, UserId, ObjectId, SettingPlatform
        // and SettingName. When no row matches, a new one is inserted with Deleted 0; otherwise
        // only the SettingValue of the found row changes. Saving the same key twice, starting from
        // no row, therefore leaves one row holding the second value.
        ModelScript = "-- =============================================\r\n-- Author:\t\tSam Porter\t\r\n-- update date: 2016/09/21\r\n-- Description:\tSave And Update WeblogStatus\r\n-- =============================================\r\nCREATE PROCEDURE  [dbo].[SpSaveUserSetting]\r\n    @UserId int,\r\n\t@ProgramId int,\r\n\t@ObjectId int,\r\n\t@SettingPlatform int,\r\n\t@SettingName nvarchar(50),\r\n\t@SettingValue nvarchar(max)\r\nAS\r\nBEGIN\r\n\t-- ************************ WebLogBrowerId\r\n    declare @UserSettingId int\r\n\t\r\n\tSelect @UserSettingId = UserSettingId from UserSettings\r\n\twhere (ProgramId=@ProgramId)and(UserId=@UserId)and(ObjectId=@ObjectId)and\r\n\t      (SettingPlatform=@SettingPlatform) and(SettingName =@SettingName)\r\n\r\n\tif(@UserSettingId is null)\r\n\t  begin\r\n\t    insert into UserSettings(ProgramId,UserId,ObjectId,SettingPlatform,SettingName,SettingValue,Deleted) \r\n\t\t                  values(@ProgramId,@UserId,@ObjectId,@SettingPlatform,@SettingName,@SettingValue,0)\r\n\t  end\r\n    else\r\n\t  begin\r\n\t       update top(1) UserSettings set SettingValue=@SettingValue\r\n\t\t   where  UserSettingId = @UserSettingId\r\n\t   end\r\nEND";
    }
}
