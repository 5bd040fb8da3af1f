/// <summary>
/// Defines database objects as model classes that a shared base class holds: tables, stored
/// procedures, views and scalar functions. Each constructor first sets the object kind, schema and
/// name on inherited properties. Table models then declare their columns with Add (and indexes with
/// AddIndex); the other models store their full T-SQL CREATE script in ModelScript. Most tables
/// keep a Deleted flag, and the procedures and several functions skip rows where it is set rather
/// than treating them as removed. The file procedures pair up: SpInsertFile adds a row, and
/// SpConfirmFile later rewrites the row that has the same FileCode.
/// </summary>
internal class BusinessStatusModel : PlatformModel
{
    /// <summary>
    /// Places this table in the "logs" schema, while every other model here uses "dbo".
    /// </summary>
    public BusinessStatusModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "BusinessStatus";

        // The key column is the only one passed false for the last flag, and the returned field is
        // marked IdentityType.TableId; each table model below follows the same pattern.
        Add("BusinessStatusId", FieldType.ftInteger, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.ftInteger, true);
        // String fields take an extra size argument between the type and the flag, here 64.
        Add("BusinessGuid", FieldType.ftString, 64, true);
        Add("BusinessStatusType", FieldType.ftInteger, true);
        Add("BusinessResultId", FieldType.ftInteger, true);


        // All eleven columns from BusinessCount down to WebLogs are integers, one per counted
        // category, so a single row holds a full set of counts for one business and status.
        Add("BusinessCount", FieldType.ftInteger, true);
        Add("BusinessFiles", FieldType.ftInteger, true);
        Add("ObjectCount", FieldType.ftInteger, true);
        Add("UserCount", FieldType.ftInteger, true);
        Add("ProgramLog", FieldType.ftInteger, true);
        Add("ServiceLog", FieldType.ftInteger, true);
        Add("TaskLog", FieldType.ftInteger, true);
        Add("UserLog", FieldType.ftInteger, true);
        Add("ObjectLog", FieldType.ftInteger, true);
        Add("UserSession", FieldType.ftInteger, true);
        Add("WebLogs", FieldType.ftInteger, true);
        // StatusDate and SaveDate are separate date columns, so a row can carry both the time its
        // counts refer to and the time it was written.
        Add("StatusDate", FieldType.ftDateTime, true);
        Add("SaveDate", FieldType.ftDateTime, true);
        // Every table model ends with Version (a row-version column) followed by Deleted, in that
        // order.
        Add("Version", FieldType.ftRowVersion, true);
        Add("Deleted", FieldType.ftBool, true);
    }
}
internal class BusinessTaskModel : PlatformModel
{
    /// <summary>
    /// Describes the "dbo.BusinessTasks" table; unlike the file tables, it identifies a task by a
    /// GUID column rather than by a string code.
    /// </summary>
    public BusinessTaskModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "BusinessTasks";
        Add("BusinessTaskId", FieldType.ftInteger, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.ftInteger, true);
        // TaskCode is the only GUID-typed column in the file.
        Add("TaskCode", FieldType.ftGuid, true);
        Add("TaskName", FieldType.ftString, 50, true);
        Add("TaskAction", FieldType.ftString, 50, true);
        Add("TaskType", FieldType.ftInteger, true);
        // OccurDay is a 15-character string and OccurTime a time-only value, so the day and the
        // time of day are stored apart; StartDate, EndDate and LastDate are full date-times.
        Add("OccurDay", FieldType.ftString, 15, true);
        Add("OccurTime", FieldType.ftTime, true);
        Add("StartDate", FieldType.ftDateTime, true);
        Add("EndDate", FieldType.ftDateTime, true);
        Add("LastDate", FieldType.ftDateTime, true);
        Add("Version", FieldType.ftRowVersion, true);
        Add("Deleted", FieldType.ftBool, true);
    }
}
internal class BusinessObjectModel : PlatformModel
{
    /// <summary>
    /// Sets the name before the type, unlike the first two models; the order of these assignments
    /// does not matter because each one just sets a property.
    /// </summary>
    public BusinessObjectModel()
    {
        ModelName = "BusinessObjects";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // Rows here point back to a business through BusinessId; BusinessObjectItems refers to
        // this table's key through its own BusinessObjectId column.
        Add("BusinessObjectId", FieldType.ftInteger, false).ItemIdentity = (int)IdentityType.TableId;
        Add("BusinessId", FieldType.ftInteger, true);
        Add("ObjectCode", FieldType.ftString, 100, true);
        Add("ObjectName", FieldType.ftString, 200, true);
        Add("ObjectDescription", FieldType.ftString, 500, true);
        Add("ObjectActive", FieldType.ftBool, true);
        Add("ObjectCreated", FieldType.ftDateTime, true);
        Add("ObjectModified", FieldType.ftDateTime, true);
        Add("Version", FieldType.ftRowVersion, true);
        Add("Deleted", FieldType.ftBool, true);

        // Both indexes are named explicitly through the IndexName property of the object AddIndex
        // returns; the names follow the IX_Table_Column pattern.
        AddIndex("BusinessId", FieldType.ftString, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_BusinessObjects_BusinessId";
        AddIndex("ObjectCode", FieldType.ftString, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_BusinessObjects_ObjectCode";
    }
}
internal class BusinessObjectItemModel : PlatformModel
{
    /// <summary>
    /// Describes "dbo.BusinessObjectItems", the child table whose BusinessObjectId column refers to
    /// BusinessObjects.
    /// </summary>
    public BusinessObjectItemModel()
    {
        ModelName = "BusinessObjectItems";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;
        // The blank line below separates the identity key from the foreign-key and data columns.
        Add("BusinessObjectItemId", FieldType.ftInteger, false).ItemIdentity = (int)IdentityType.TableId;

        Add("BusinessObjectId", FieldType.ftInteger, true);
        Add("ItemCode", FieldType.ftString, 100, true);
        Add("ItemName", FieldType.ftString, 200, true);
        Add("ItemValue", FieldType.ftString, 500, true);
        Add("ItemActive", FieldType.ftBool, true);
        Add("ItemCreated", FieldType.ftDateTime, true);
        Add("ItemModified", FieldType.ftDateTime, true);
        // ItemLeft, ItemTop, ItemWidth and ItemHeight are the only double-typed columns in the
        // file.
        Add("ItemLeft", FieldType.ftDouble, true);
        Add("ItemTop", FieldType.ftDouble, true);
        Add("ItemWidth", FieldType.ftDouble, true);
        Add("ItemHeight", FieldType.ftDouble, true);
        Add("Version", FieldType.ftRowVersion, true);
        Add("Deleted", FieldType.ftBool, true);

        // Indexes the BusinessObjectId column so that all items of one object can be looked up
        // through it.
        AddIndex("BusinessObjectId", FieldType.ftInteger, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_BusinessObjectItems_BusinessObjectId";
    }
}
internal class SpConfirmFileModel : PlatformModel
{
    /// <summary>
    /// Builds the CREATE PROCEDURE text line by line; once the script is built, the model holds it
    /// as ModelScript.
    /// </summary>
    public SpConfirmFileModel()
    {
        // StoreProcedure models declare no columns; their whole definition is the script text.
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpConfirmFile";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2022/11/19");
        sb.AppendLine("-- Description:\t");
        sb.AppendLine("-- =============================================");
        // Takes the same seventeen parameters as SpInsertFile, in the same order, so a caller can
        // pass one parameter set to either procedure.
        sb.AppendLine("CREATE   PROCEDURE [dbo].[SpConfirmFile] ");
        sb.AppendLine("   @FileCode nvarchar(64),");
        sb.AppendLine("   @FileName nvarchar(150),");
        sb.AppendLine("   @FileAddress\tnvarchar(250),");
        sb.AppendLine("   @FileType nvarchar(50),");
        sb.AppendLine("   @FileSize int,");
        sb.AppendLine("   @FileCreation datetime,");
        sb.AppendLine("   @FileLastWrite datetime,");
        sb.AppendLine("   @FileLastAccess datetime,");
        sb.AppendLine("   @FileIsDirectory bit,");
        sb.AppendLine("   @FileIsOffline bit,");
        sb.AppendLine("   @FileIsHidden bit,");
        sb.AppendLine("   @FileIsReadonly bit,");
        sb.AppendLine("   @FileIsArchive bit,");
        sb.AppendLine("   @FileIsSystem bit,");
        sb.AppendLine("   @FileIsTemporary bit,");
        sb.AppendLine("   @UserId int,");
        sb.AppendLine("   @WebLogId int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("    declare @FileId int");
        // Finds the undeleted file with this FileCode; when none exists, @FileId stays null.
        sb.AppendLine("\tSelect @FileId = BusinessFileId from BusinessFiles");
        sb.AppendLine("\twhere FileCode = @FileCode and Deleted = 0");
        sb.AppendLine("");
        // When no row matches, the procedure does nothing at all: it never inserts, so a file must
        // first be created with SpInsertFile.
        sb.AppendLine("\tif(@FileId is not null)");
        sb.AppendLine("\tbegin");
        // FileCode, SaveDate and Deleted are not in the SET list, so a confirmed row keeps its
        // original code, save time and deleted flag.
        sb.AppendLine("\t   update top(1) BusinessFiles set");
        sb.AppendLine("\t      [FileName]=@FileName,");
        sb.AppendLine("          FileAddress=@FileAddress,");
        sb.AppendLine("          FileType=@FileType,");
        sb.AppendLine("          FileSize=@FileSize,");
        sb.AppendLine("          FileCreation=@FileCreation,");
        sb.AppendLine("          FileLastWrite=@FileLastWrite,");
        sb.AppendLine("          FileLastAccess=@FileLastAccess,");
        sb.AppendLine("          FileIsDirectory=@FileIsDirectory,");
        sb.AppendLine("          FileIsOffline=@FileIsOffline,");
        sb.AppendLine("          FileIsHidden=@FileIsHidden,");
        sb.AppendLine("          FileIsReadonly=@FileIsReadonly,");
        sb.AppendLine("          FileIsArchive=@FileIsArchive,");
        sb.AppendLine("          FileIsSystem=@FileIsSystem,");
        sb.AppendLine("          FileIsTemporary=@FileIsTemporary,");
        sb.AppendLine("          UserId=@UserId,");
        sb.AppendLine("          WebLogId=@WebLogId");
        // The where clause already names a single key, and top(1) keeps the update to at most one
        // row.
        sb.AppendLine("       where  BusinessFileId = @FileId");
        sb.AppendLine("    end");
        sb.AppendLine("END");
        sb.AppendLine("");
        sb.AppendLine("");
        // Saves the finished text; the blank lines added before and after the body only add
        // whitespace to the script.
        ModelScript = sb.ToString();
    }
}
internal class SpInsertFileModel : PlatformModel
{
    /// <summary>
    /// Builds the insert procedure that creates the BusinessFiles rows that SpConfirmFile later
    /// updates.
    /// </summary>
    public SpInsertFileModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelName = "SpInsertFile";
        ModelSchema = "dbo";
        // A fixed hash value is stored next to the script; in this file only this model and
        // FnGetDetailLogModel set ModelHash.
        ModelHash = "26DF372755F8009BDF3AF857616D4E23";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2022/11/19");
        sb.AppendLine("-- Description:\tInsert File");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("CREATE   PROCEDURE [dbo].[SpInsertFile]");
        sb.AppendLine("   @FileCode nvarchar(64),");
        sb.AppendLine("   @FileName nvarchar(150),");
        sb.AppendLine("   @FileAddress\tnvarchar(250),");
        sb.AppendLine("   @FileType nvarchar(50),");
        sb.AppendLine("   @FileSize int,");
        sb.AppendLine("   @FileCreation datetime,");
        sb.AppendLine("   @FileLastWrite datetime,");
        sb.AppendLine("   @FileLastAccess datetime,");
        sb.AppendLine("   @FileIsDirectory bit,");
        sb.AppendLine("   @FileIsOffline bit,");
        sb.AppendLine("   @FileIsHidden bit,");
        sb.AppendLine("   @FileIsReadonly bit,");
        sb.AppendLine("   @FileIsArchive bit,");
        sb.AppendLine("   @FileIsSystem bit,");
        sb.AppendLine("   @FileIsTemporary bit,");
        sb.AppendLine("   @UserId int,");
        sb.AppendLine("   @WebLogId int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        // Does not check whether FileCode already exists, so calling it twice with the same code
        // adds two rows.
        sb.AppendLine("\tinsert into BusinessFiles (FileCode,[FileName],FileAddress,FileType,FileSize,FileCreation,FileLastWrite,FileLastAccess, ");
        sb.AppendLine("\t          FileIsDirectory,FileIsOffline,FileIsHidden,FileIsReadonly,FileIsArchive,FileIsSystem,FileIsTemporary,");
        sb.AppendLine("\t\t\t  SaveDate,UserId,WebLogId,Deleted)");
        sb.AppendLine("    values (@FileCode,@FileName,@FileAddress,@FileType,@FileSize,@FileCreation,@FileLastWrite,@FileLastAccess,");
        sb.AppendLine("\t        @FileIsDirectory,@FileIsOffline,@FileIsHidden,@FileIsReadonly,@FileIsArchive,@FileIsSystem,@FileIsTemporary,");
        // SaveDate comes from the server clock through getdate(), not from a parameter, and
        // Deleted starts at 0, so SpConfirmFile's Deleted = 0 lookup can find the new row.
        sb.AppendLine("\t\t\tgetdate(),@UserId,@WebLogId,0)");
        sb.AppendLine("END");
        sb.AppendLine("");
        sb.AppendLine("");
        sb.AppendLine("");
        ModelScript = sb.ToString();
    }
}
internal class SpSelectBusinessesModel : PlatformModel
{
    /// <summary>
    /// Builds a procedure with three query paths, chosen by which of its two optional parameters
    /// the caller sets.
    /// </summary>
    public SpSelectBusinessesModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectBusinesses";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2022/09/19");
        sb.AppendLine("-- Modify date: 2024/01/27");
        sb.AppendLine("-- Description:\tSelect All Business");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("CREATE PROCEDURE [dbo].[SpSelectBusinesses]");
        // Both parameters have defaults, so EXEC with no arguments is valid and takes the first
        // branch.
        sb.AppendLine(" @BusinessName nvarchar(100) = '',");
        sb.AppendLine(" @ParentId int=-1");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        // SET NOCOUNT ON suppresses the row-count messages, so the caller receives only the result
        // set.
        sb.AppendLine("\tSET NOCOUNT ON;");
        // ParentId -1 returns every undeleted business, unordered, and ignores @BusinessName
        // entirely, even when a name list is passed.
        sb.AppendLine("\tif(@ParentId = -1)");
        sb.AppendLine("\t  Select * from Businesses where Deleted = 0 ");
        // With a real parent and no names, returns that parent's direct children, sorted by
        // BusinessOrder.
        sb.AppendLine("    else if(@BusinessName = '')");
        sb.AppendLine("\t  Select * from Businesses ");
        sb.AppendLine("\t  where Deleted = 0 and ParentId = @ParentId ");
        sb.AppendLine("\t  order by BusinessOrder");
        sb.AppendLine("    else");
        sb.AppendLine("\t  Select * from Businesses");
        // Matches a comma-separated name list without regard to case: for example, 'Alpha,beta'
        // with ParentId 3 returns children of 3 named alpha or beta in any case. STRING_SPLIT does
        // not trim, so 'Alpha, beta' searches for ' beta' with its leading space.
        sb.AppendLine("\t  where Deleted = 0  and ParentId = @ParentId and lower(BusinessName) in (select lower(value) from STRING_SPLIT(@BusinessName, ','))");
        sb.AppendLine("\t  order by BusinessOrder");
        sb.AppendLine("END");
        ModelScript = sb.ToString();
    }
}
internal class BusinessBackupsInfoModel : PlatformModel
{
    /// <summary>
    /// Builds a view over BusinessBackups that adds the uploader's names and the backup type name.
    /// </summary>
    public BusinessBackupsInfoModel()
    {
        // View models, like the routines, carry only a script and declare no columns.
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "BusinessBackupsInfo";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("CREATE VIEW [dbo].[BusinessBackupsInfo]");
        sb.AppendLine("AS");
        sb.AppendLine("SELECT        dbo.BusinessBackups.BusinessBackupId, dbo.BusinessBackups.UserId, dbo.BusinessBackups.BusinessId, dbo.BusinessBackups.ProgramId, dbo.BusinessBackups.BackupType, dbo.BusinessBackups.BackupName, ");
        sb.AppendLine("                         dbo.BusinessBackups.BackupAddress, dbo.BusinessBackups.BackupDate, dbo.BusinessBackups.BackupStatus, dbo.BusinessBackups.BackupSize, dbo.BusinessBackups.Deleted, dbo.Users.FirstName, dbo.Users.LastName,");
        sb.AppendLine("                          dbo.BusinessBackupTypes.TypeName");
        // Both joins are LEFT OUTER, so a backup with no matching type or user still appears, with
        // TypeName, FirstName and LastName set to null.
        sb.AppendLine("FROM            dbo.BusinessBackups LEFT OUTER JOIN");
        sb.AppendLine("                         dbo.BusinessBackupTypes ON dbo.BusinessBackups.BackupType = dbo.BusinessBackupTypes.BackupTypeId LEFT OUTER JOIN");
        sb.AppendLine("                         dbo.Users ON dbo.BusinessBackups.UserId = dbo.Users.UserId");
        ModelScript = sb.ToString();
    }
}
internal class BusinessRulesInfoModel : PlatformModel
{
    /// <summary>
    /// Builds a view that pairs each business rule with the details of the object rule it refers
    /// to.
    /// </summary>
    public BusinessRulesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "BusinessRulesInfo";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("Create VIEW [dbo].[BusinessRulesInfo]");
        sb.AppendLine("AS");
        sb.AppendLine("SELECT dbo.BusinessRules.BusinessRuleId, dbo.BusinessRules.BusinessId, dbo.BusinessRules.ObjectRuleId, dbo.BusinessRules.CanUse,");
        // The view exposes BusinessRules.Deleted but does not filter on it, so readers must
        // exclude deleted rows themselves.
        sb.AppendLine(" dbo.BusinessRules.Deleted, dbo.BusinessRules.RuleCode, dbo.ObjectRules.RuleName, ");
        sb.AppendLine("  dbo.ObjectRules.RuleTitle, dbo.ObjectRules.RuleNote, dbo.ObjectRules.RuleValue, dbo.ObjectRules.RuleDefault, dbo.ObjectRules.ProgramId");
        // INNER JOIN drops any BusinessRules row whose ObjectRuleId has no match in ObjectRules.
        sb.AppendLine("FROM dbo.BusinessRules INNER JOIN");
        sb.AppendLine("  dbo.ObjectRules ON dbo.BusinessRules.ObjectRuleId = dbo.ObjectRules.ObjectRuleId");
        ModelScript = sb.ToString();
    }
}

/// <summary>
/// Unlike the other models, this one is public and sets no ModelType, ModelSchema or ModelName, so
/// those keep whatever values the base class gives them.
/// </summary>
public class CalculateModel : PlatformModel
{
    public CalculateModel()
    {

        // CalculatesId is passed false like the other keys, but it gets no IdentityType.TableId
        // marker.
        Add("CalculatesId", FieldType.ftInteger, false);
        // The columns come in three groups: plain Calculates date parts, the Ja-prefixed set,
        // which repeats day, month, year, quarter, week and year-month with names, and a single
        // Hi-prefixed date string.
        Add("CalculatesDate", FieldType.ftDate, true);
        Add("CalculatesDay", FieldType.ftInteger, true);
        Add("CalculatesDayName", FieldType.ftString, 20, true);
        Add("CalculatesMonth", FieldType.ftInteger, true);
        Add("CalculatesMonthName", FieldType.ftString, 30, true);
        Add("CalculatesYear", FieldType.ftInteger, true);
        Add("CalculatesQuarter", FieldType.ftInteger, true);
        Add("CalculatesQuarterName", FieldType.ftString, 50, true);
        Add("CalculatesWeek", FieldType.ftInteger, true);
        Add("CalculatesYearMonth", FieldType.ftInteger, true);
        // The Ja and Hi dates are stored as 10-character strings, not as date values, so they
        // cannot be compared as dates in SQL.
        Add("CalculatesJaDate", FieldType.ftString, 10, true);
        Add("CalculatesJaDay", FieldType.ftInteger, true);
        Add("CalculatesJaDayName", FieldType.ftString, 20, true);
        Add("CalculatesJaMonth", FieldType.ftInteger, true);
        Add("CalculatesJaMonthName", FieldType.ftString, 30, true);
        Add("CalculatesJaYear", FieldType.ftInteger, true);
        Add("CalculatesJaQuarter", FieldType.ftInteger, true);
        Add("CalculatesJaQuarterName", FieldType.ftString, 50, true);
        Add("CalculatesJaWeek", FieldType.ftInteger, true);
        Add("CalculatesJaYearMonth", FieldType.ftInteger, true);
        Add("CalculatesHiDate", FieldType.ftString, 10, true);
        Add("Version", FieldType.ftRowVersion, true);
        Add("Deleted", FieldType.ftBool, true);
    }



}

internal class FnGetCountryNameModel : PlatformModel
{
    /// <summary>
    /// Builds a scalar function that turns a dotted IPv4 string into a number and looks up the
    /// country whose range contains it.
    /// </summary>
    public FnGetCountryNameModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetCountryName";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\t<Author,,Name>");
        sb.AppendLine("-- Create date: <Create Date, ,>");
        sb.AppendLine("-- Description:\t<Description, ,>");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("CREATE FUNCTION [dbo].[GetCountryName]");
        sb.AppendLine("(");
        // The input is limited to 15 characters, the length of the longest dotted IPv4 address,
        // such as 255.255.255.255.
        sb.AppendLine("   @Ip nvarchar(15)");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS nvarchar(50)");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("");
        // @Name starts as an empty string, so the function returns '' rather than null when
        // parsing fails or no range matches.
        sb.AppendLine("  declare @IpInt bigint ");
        sb.AppendLine("  declare @Name nvarchar(50) = ''");
        sb.AppendLine("  declare @Part1 nvarchar(3) = PARSENAME(@Ip,1)");
        sb.AppendLine("  declare @Part2 nvarchar(3) = PARSENAME(@Ip,2)");
        sb.AppendLine("  declare @Part3 nvarchar(3) = PARSENAME(@Ip,3)");
        sb.AppendLine("  declare @Part4 nvarchar(3) = PARSENAME(@Ip,4)");
        // The address is converted only when all four parts exist; '::1' or '1.2.3.4.5' gives a
        // null part, so the result stays ''.
        sb.AppendLine("  if ((@Part1 is not null)and(@Part2 is not null)and(@Part3 is not null)and(@Part4 is not null))");
        sb.AppendLine("   begin");
        sb.AppendLine("     select  @IpInt = CONVERT(bigint, @Part1) + CONVERT(bigint, @Part2) * 256 +");
        sb.AppendLine("       CONVERT(bigint, @Part3) * 65536 + CONVERT(bigint, @Part4) * 16777216");
        sb.AppendLine("\t   -- Insert statements for procedure here");
        // The result joins CountryName and CountryTag with a comma; if the range subquery finds
        // nothing, no row is selected and @Name keeps ''.
        sb.AppendLine("      SELECT @Name = CountryName+','+CountryTag from WebCountry ");
        sb.AppendLine("\t   where WebCountryId = (select countryid from WebRanges where StartRange < @IpInt and EndRange > @IpInt)");
        sb.AppendLine("    end ");
        sb.AppendLine("");
        sb.AppendLine("\treturn @Name;");
        sb.AppendLine(" END");
        // This trailing line is an SQL comment that stays inside the script but never runs; per
        // the check above, '::1' would return ''.
        sb.AppendLine("--Select dbo.GetCountryName('::1') as UserHostName from WebLogsInfo");
        sb.AppendLine("");

        ModelScript = sb.ToString();
    }
}
internal class FnGetDetailCountModel : PlatformModel
{
    /// <summary>
    /// Builds a function that counts the undeleted ObjectDetails rows whose ParentId is the given
    /// id.
    /// </summary>
    public FnGetDetailCountModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetDetailCount";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2020/05/26");
        sb.AppendLine("-- Description:\t");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("CREATE FUNCTION [dbo].[GetDetailCount](");
        sb.AppendLine("    @ObjectDetailId int");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("   Declare @ResultVar int");
        sb.AppendLine("");
        // Counts only direct children, not grandchildren; Count(*) returns 0 rather than null when
        // nothing matches.
        sb.AppendLine("   Select @ResultVar = Count(*) from ObjectDetails");
        sb.AppendLine("   where ParentId = @ObjectDetailId and Deleted = 0");
        sb.AppendLine("");
        sb.AppendLine("   return @ResultVar");
        sb.AppendLine("END");
        sb.AppendLine("");
        sb.AppendLine("");
        ModelScript = sb.ToString();
    }
}
internal class FnGetDetailLogModel : PlatformModel
{
    /// <summary>
    /// Builds a function that counts Cms_ObjectLogs rows for one object detail; unlike
    /// GetDetailCount, it does not filter on a Deleted column.
    /// </summary>
    public FnGetDetailLogModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetDetailLog";
        ModelHash = "359AEA91149D8E3385F16A0CABC174BC";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: <Create Date, ,>");
        sb.AppendLine("-- Description:\t<Description, ,>");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("Create FUNCTION [dbo].[GetDetailLog]");
        sb.AppendLine("(");
        sb.AppendLine("\t@ObjectDetailId int");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("\t-- Declare the return variable here");
        sb.AppendLine("\tDECLARE @Result int");
        sb.AppendLine("");
        sb.AppendLine("\t-- Add the T-SQL statements to compute the return value here");
        // An aggregate with no GROUP BY yields exactly one row, so top 1 does not change the
        // count; an id with no logs returns 0.
        sb.AppendLine("\tSELECT top 1 @Result = count(*)  from Cms_ObjectLogs");
        sb.AppendLine("\twhere ObjectDetailId= @ObjectDetailId");
        sb.AppendLine("");
        sb.AppendLine("    RETURN @Result");
        sb.AppendLine("");
        sb.AppendLine("END");
        sb.AppendLine("");
        sb.AppendLine("");
        ModelScript = sb.ToString();
    }
}
internal class FnGetDetailNoteModel : PlatformModel
{
    /// <summary>
    /// Builds a function that returns one note value for an object detail and a config name, read
    /// from the Cms_ObjectDetailNotesInfo view or table.
    /// </summary>
    public FnGetDetailNoteModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetDetailNote";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\t<Author,,Name>");
        sb.AppendLine("-- Create date: <Create Date, ,>");
        sb.AppendLine("-- Description:\t<Description, ,>");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("CREATE FUNCTION [dbo].[GetDetailNote]");
        sb.AppendLine("(");
        sb.AppendLine("\t@ObjectDetailId int,");
        sb.AppendLine("\t@ConfigName nvarchar(20)");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS nvarchar(max)");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("\t-- Declare the return variable here");
        sb.AppendLine("\tDECLARE @Result nvarchar(max)");
        sb.AppendLine("");
        sb.AppendLine("\t-- Add the T-SQL statements to compute the return value here");
        // Both the id and ConfigName must match for a row to be read.
        sb.AppendLine("\tSELECT top 1 @Result = DetailNoteValue  from Cms_ObjectDetailNotesInfo");
        sb.AppendLine("\twhere ObjectDetailId= @ObjectDetailId and ConfigName = @ConfigName");
        sb.AppendLine("");
        sb.AppendLine("\t-- Return the result of the function");
        // Turns a missing note into '', so callers that concatenate the result never get null.
        sb.AppendLine("\tif(@Result is null)");
        sb.AppendLine("\t  RETURN ''");
        sb.AppendLine("");
        sb.AppendLine("    RETURN @Result");
        sb.AppendLine("");
        sb.AppendLine("END");
        sb.AppendLine("");
        sb.AppendLine("");

        ModelScript = sb.ToString();
    }
}
internal class FnGetDetailUserModel : PlatformModel
{
    /// <summary>
    /// Builds a function that returns the publisher's full name for an object detail, or '' when
    /// there is none.
    /// </summary>
    public FnGetDetailUserModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetDetailUser";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\t<Author,,Name>");
        sb.AppendLine("-- Create date: <Create Date, ,>");
        sb.AppendLine("-- Description:\t<Description, ,>");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("Create FUNCTION [dbo].[GetDetailUser]");
        sb.AppendLine("(");
        sb.AppendLine("\t@ObjectDetailId int");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS nvarchar(max)");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("\t-- Declare the return variable here");
        sb.AppendLine("\tDECLARE @Result nvarchar(max)");
        sb.AppendLine("");
        sb.AppendLine("\t-- Add the T-SQL statements to compute the return value here");
        // Joins the names with one space; under SQL Server's default null concatenation, a null
        // FirstName or LastName makes the whole value null.
        sb.AppendLine("\tSELECT top 1 @Result = FirstName +' '+LastName  from Cms_ObjectPublishInfo");
        sb.AppendLine("\twhere ObjectDetailId= @ObjectDetailId");
        sb.AppendLine("");
        sb.AppendLine("\t-- Return the result of the function");
        // Covers both the no-row case and the null-name case: a row with FirstName 'Ann' and a
        // null LastName still yields ''.
        sb.AppendLine("\tif(@Result is null)");
        sb.AppendLine("\t  RETURN ''");
        sb.AppendLine("");
        sb.AppendLine("    RETURN @Result");
        sb.AppendLine("");
        sb.AppendLine("END");
        ModelScript = sb.ToString();
    }
}
internal class FnGetElementCountModel : PlatformModel
{
    /// <summary>
    /// Same pattern as GetDetailCount, applied to ObjectElementItems: counts undeleted direct
    /// children of the given element and returns 0 when there are none.
    /// </summary>
    public FnGetElementCountModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetElementCount";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2023/06/13");
        sb.AppendLine("-- Description:\t");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("Create FUNCTION [dbo].[GetElementCount](");
        sb.AppendLine("    @ObjectElementId int");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("   Declare @ResultVar int");
        sb.AppendLine("");
        // ParentId links items within the same table, so the count covers one level of the
        // hierarchy only.
        sb.AppendLine("   Select @ResultVar = Count(*) from ObjectElementItems");
        sb.AppendLine("   where ParentId = @ObjectElementId and Deleted = 0");
        sb.AppendLine("");
        sb.AppendLine("   return @ResultVar");
        sb.AppendLine("END");
        sb.AppendLine("");
        ModelScript = sb.ToString();
    }
}
internal class FnGetItemCountModel : PlatformModel
{
    /// <summary>
    /// Same pattern again for ObjectOptionItems, keyed by the option item's id.
    /// </summary>
    public FnGetItemCountModel()
    {
        ModelType = DataModelType.Function;
        ModelSchema = "dbo";
        ModelName = "GetItemCount";
        var sb = new System.Text.StringBuilder();
        sb.AppendLine("-- =============================================");
        sb.AppendLine("-- Author:\t\tSam Taylor");
        sb.AppendLine("-- Create date: 2023/06/13");
        sb.AppendLine("-- Description:\t");
        sb.AppendLine("-- =============================================");
        sb.AppendLine("Create FUNCTION [dbo].[GetItemCount](");
        sb.AppendLine("    @ObjectOptionItemId int");
        sb.AppendLine(")");
        sb.AppendLine("RETURNS int");
        sb.AppendLine("AS");
        sb.AppendLine("BEGIN");
        sb.AppendLine("   Declare @ResultVar int");
        sb.AppendLine("");
        // Filters Deleted = 0 like the other count functions, so soft-deleted children are left
        // out of the total.
        sb.AppendLine("   Select @ResultVar = Count(*) from ObjectOptionItems");
        sb.AppendLine("   where ParentId = @ObjectOptionItemId and Deleted = 0");
        sb.AppendLine("");
        sb.AppendLine("   return @ResultVar");
        sb.AppendLine("END");
        sb.AppendLine("");
        ModelScript = sb.ToString();
    }
}
