/*
 * Defines the model for dbo.SpInsertWebLogs and stores its whole CREATE text as one string literal
 * with explicit \r\n line breaks. The procedure finds or adds browser and language lookup rows,
 * inserts one WebLogs row, passes the new id on to SpSaveWebLogs for the hourly counters and
 * returns it as WebLogId.
 */
using System.Linq;

internal class SpInsertWebLogsModel : PlatformModel {
    public SpInsertWebLogsModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpInsertWebLogs";
        ModelHash = "877E58461E5C7FE582DB78C2B59ECF99";
        // @WebLogId is read from @@IDENTITY right after the WebLogs insert and before exec
        // SpSaveWebLogs, because that call can insert a WeblogStatus row and change @@IDENTITY.
        // The call passes @UrlHost as the URL and 1 as WebLogStart, so each new web log adds one
        // to that hour's UserCount, and the SpSaveWebLogs procedure has to exist when this one
        // runs.
        ModelScript = "-- =============================================\r\n-- Author:\t\tSam Porter\t\r\n-- update date: 2016/09/21\r\n-- Description:\tInsert Into Program log\r\n-- =============================================\r\nCreate PROCEDURE [dbo].[SpInsertWebLogs]\r\n    @WebLogTypeId int,\r\n\t@BrowserName nvarchar(25) = Null,\r\n\t@BrowserPlatform nvarchar(25) = Null,\r\n\t@BrowserVersion nvarchar(25) = Null,\r\n\t@IsMobileDevice bit= Null,\r\n\t@IsCrawler bit= Null,\r\n\t@UrlHost nvarchar(25)= Null,\r\n\t@UrlReferrer nvarchar(100)= Null,\r\n\t@UserHostAddress nvarchar(25)= Null,\r\n\t@UserLanguages nvarchar(25)= Null\r\nAS\r\nBEGIN\r\n\tset NOCOUNT ON;\r\n    declare @WebLogBrowserId int\r\n\tif((@BrowserName!=null)and(@BrowserVersion!=null))\r\n\t begin\r\n\t   select @WebLogBrowserId = WebLogBrowserId from WebLogBrowsers \r\n\t      where BrowserName = @BrowserName and  BrowserVersion = @BrowserVersion\r\n \t  if (@WebLogBrowserId is Null) \r\n        begin\r\n\t\t  insert into WebLogBrowsers (BrowserName,BrowserVersion) \r\n             values (@BrowserName,@BrowserVersion)\r\n          set @WebLogBrowserId = @@IDENTITY\r\n        end\r\n    end  \r\n    declare @WebLogLanguageId int = 0\r\n\tif(@UserLanguages is not null)\r\n\t begin\r\n\t   select @WebLogLanguageId = WebLogLanguageId from WebLogLanguages where LanguageName = @UserLanguages\r\n \t   if (@WebLogLanguageId is Null) \r\n       begin\r\n         insert into WebLogLanguages (LanguageName) values (@UserLanguages)\r\n         set @WebLogLanguageId = @@IDENTITY\r\n       end  \r\n\t end;\r\n   \r\n    INSERT INTO WebLogs\r\n           (WebLogTypeId,WebLogBrowerId,WebLogLanguageId,UrlHost,UrlReferrer,UserHostAddress,IsMobileDevice,IsCrawler,LogDate)\r\n     VALUES\r\n           (@WebLogTypeId,@WebLogBrowserId,@WebLogLanguageId,@UrlHost,@UrlReferrer,@UserHostAddress,@IsMobileDevice,@IsCrawler,getdate())\r\n\r\n    declare @WebLogId int\r\n    Select @WebLogId = @@IDENTITY\r\n\texec SpSaveWebLogs @WebLogId,@UrlHost,@UrlReferrer,1\r\n\t\r\n    Select @WebLogId as WebLogId\r\nEND\r\n";
    }
}
