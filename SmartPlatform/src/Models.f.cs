/*
 * Describes the platform's database objects as PlatformModel subclasses. Each constructor sets
 * ModelType, ModelSchema and ModelName, then either adds columns and indexes through Add and
 * AddIndex or stores a T-SQL CREATE script in ModelScript. The constructors only fill these
 * members; they run no SQL. The objects depend on each other by name: the views join tables
 * declared here, such as Programs, ProgramAccess, ProgramLogs and ProgramLogTypes.
 * SpSelectProgramPolicy reads the ProgramPoliciesInfo view, and the log table, lookup and view sit
 * in the logs schema that LogsModel declares. SQL Server resolves a view's tables when the view is
 * created, so each table has to exist before any view that selects from it.
 */
using System;
using System.Text;


//----------------------------------------------------------------
//SpSelectProgram
internal class SpSelectProgramModel : PlatformModel
{
    /// <summary>
    /// Builds the script for a procedure that lists rows of Programs, the table ProgramTableModel
    /// declares. It filters on that table's Deleted column and sorts by its ProgramOrder, so
    /// renaming either column there breaks this script when it runs.
    /// </summary>
    public SpSelectProgramModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        // ModelSchema and ModelName repeat the [dbo].[SpSelectProgram] written into the CREATE
        // line below, so changing one means changing the other to match.
        ModelName = "SpSelectProgram";

        // ************************************
        // Program Programming Code
        //.format
        var mySource = new StringBuilder();
        // The leading -- lines are T-SQL comments and become part of the stored procedure text.
        // They have no effect on how it runs.
        mySource.AppendLine("-- =============================================");
        mySource.AppendLine("-- Author:		Sam Carter");
        mySource.AppendLine("-- Create date: 2022/08/15");
        mySource.AppendLine("-- Description:	Select All Program");
        mySource.AppendLine("-- =============================================");
        mySource.AppendLine("CREATE PROCEDURE [dbo].[SpSelectProgram]");
        // @ProgramName defaults to the empty string, so a call that omits the argument takes the
        // list-everything branch below.
        mySource.AppendLine(" @ProgramName nvarchar(100) = ''");
        mySource.AppendLine("AS");
        mySource.AppendLine("BEGIN");
        // SET NOCOUNT ON suppresses the row-count messages, so the caller receives only the result
        // set of whichever SELECT runs.
        mySource.AppendLine("	SET NOCOUNT ON;");
        mySource.AppendLine("");
        // An empty string returns every undeleted program. Any other value keeps only rows whose
        // ProgramName equals it; for example, 'Sales' returns just the programs named 'Sales',
        // still ordered by ProgramOrder. A NULL argument makes this test unknown under the default
        // ANSI_NULLS setting, so it falls to the else branch. There ProgramName = NULL matches no
        // row, and the result is empty rather than the full list.
        mySource.AppendLine("	if(@ProgramName = '')");
        mySource.AppendLine("	  Select * from Programs where Deleted = 0 order by ProgramOrder");
        mySource.AppendLine("    else");
        mySource.AppendLine("	  Select * from Programs where Deleted = 0 and ProgramName = @ProgramName order by ProgramOrder");
        mySource.AppendLine("END");
        // ModelScript receives the whole text in the order it was appended, with a line break
        // after every line, including the empty ones.
        ModelScript = mySource.ToString();
        // ************************************
    }
}
//-----------------------------------------------------------------
//SpSelectProgramPolicy
internal class SpSelectProgramPolicyModel : PlatformModel
{
    /// <summary>
    /// Builds a procedure that returns, for one application role and one object, the permissions
    /// that role may view. It reads the ProgramPoliciesInfo view built by ProgramPoliciesInfoModel.
    /// Every column it names there (ObjectId, ApplicationRoleId, CanView, CanUse, Deleted,
    /// PermissionName, PermissionTitle and the Can flags) must stay in that view's select list, or
    /// the procedure fails when it runs.
    /// </summary>
    public SpSelectProgramPolicyModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectProgramPolicy";
        // ************************************
        // Program Programming Code
        var mySource = new StringBuilder();
        mySource.AppendLine(" -- =============================================");
        mySource.AppendLine("--Author:		Sam Carter");
        mySource.AppendLine( "-- Create date: 2023 / 07 / 22");
        mySource.AppendLine( "-- Description:");
        mySource.AppendLine( "-- =============================================");
        mySource.AppendLine( "CREATE   PROCEDURE[dbo].[SpSelectProgramPolicy]");
        // Neither parameter has a default, so a call that leaves out either one fails with an
        // error before the body runs.
        mySource.AppendLine( "    @ApplicationRoleId int,");
        mySource.AppendLine( "    @ObjectId int");
        mySource.AppendLine( "AS");
        mySource.AppendLine( "BEGIN");
        mySource.AppendLine("	SET NOCOUNT ON;");
        mySource.AppendLine("     ");
        // The table variable fixes the shape of the result. Callers always get these ten columns
        // in this order, whatever else the view returns.
        mySource.AppendLine("	declare @Permissions Table(UserPolicyId int,UserId int, ProgramPermissionId int,PermissionName nvarchar(150),PermissionTitle nvarchar(150),");
        mySource.AppendLine("	                           CanView bit, CanInsert bit, CanEdit bit, CanDelete bit,CanUse bit)");
        mySource.AppendLine("");
        mySource.AppendLine("   	--Check Program Access");
        mySource.AppendLine("	insert into @Permissions(ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse)");
        mySource.AppendLine("    Select  ProgramPermissionId,PermissionName,PermissionTitle,CanView,CanInsert,CanEdit,CanDelete,CanUse From ProgramPoliciesInfo");
        // The view left-joins ProgramPermissionItems, so a policy whose permission has no item row
        // comes back with NULL ObjectId and CanView. The ObjectId = @ObjectId and CanView = 1
        // tests drop those rows. Deleted here is the policy row's flag from ProgramPolicies. A
        // permission with two item rows for the same object inserts two rows.
        mySource.AppendLine("	where (ObjectId=@ObjectId)and ApplicationRoleId = @ApplicationRoleId and CanView = 1 and Deleted = 0");
        mySource.AppendLine("	order by CanUse desc");
        mySource.AppendLine("");
        // This ORDER BY sets the order the caller sees: rows with CanUse = 1 come before rows with
        // 0. Only CanView = 1 rows were inserted, so the second key never separates rows, and rows
        // with equal CanUse keep no guaranteed order.
        mySource.AppendLine("    select * from @Permissions");
        mySource.AppendLine("	order by CanUse desc,CanView desc");
        mySource.AppendLine("END");
        ModelScript = mySource.ToString();
    }
}


//-----------------------------------------------------------------
//ProgramAccess
internal class ProgramAccessModel : PlatformModel
{
    /// <summary>
    /// Declares the ProgramAccess table, whose rows link an ApplicationRoleId, ProgramId and
    /// ObjectId with CanView, CanInsert, CanEdit, CanDelete and CanPrint flags and an AccessCode.
    /// ProgramAccessInfoModel's view joins this table to Objects on ObjectId and selects all of its
    /// columns.
    /// </summary>
    public ProgramAccessModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramAccess";

        // -------------------------------------------
        Add("ProgramAccessId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ApplicationRoleId", FieldType.Int, true);
        Add("ProgramId", FieldType.Int, true);
        // ObjectId passes false as the last Add argument, the same value the identity column gets,
        // while its neighbours pass true. The ProgramAccessInfo view inner-joins on this column,
        // so a row whose ObjectId has no Objects row is missing from that view.
        Add("ObjectId", FieldType.Int, false);
        Add("AccessCode", FieldType.VarChar, true);
        Add("CanView", FieldType.Bit, true);
        Add("CanInsert", FieldType.Bit, true);
        Add("CanEdit", FieldType.Bit, true);
        Add("CanDelete", FieldType.Bit, true);
        Add("CanPrint", FieldType.Bit, true);
        Add("SaveDate", FieldType.DateTime, true);
        // The versioned tables in this file pair a FieldType.Counter Version column with a Bit
        // Deleted column. The procedures here filter with Deleted = 0, so a row whose Deleted is 1
        // drops out of their results.
        Add("Version", FieldType.Counter, true);
        Add("Deleted", FieldType.Bit, true);

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("ProgramId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ProgramAccess_ProgramId";
        // The AccessCode index passes true as the last AddIndex argument, while the ProgramId
        // index passes false. That split, true for the code columns and false for ProgramId,
        // repeats in the tables below.
        AddIndex("AccessCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramAccess_AccessCode";
    }
}
//----------------------------------------------------------------
//ProgramBoard
public class ProgramBoardModel : PlatformModel
{
    /// <summary>
    /// Declares the ProgramBoards table. Each row points to an application class and a program and
    /// carries a code, a title, type and model numbers, a theme, and flags for BoardDefault and
    /// BoardShowPage. ProgramBoardItems rows refer to a board through their ProgramBoardId column.
    /// </summary>
    public ProgramBoardModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramBoards";

        // -------------------------------------------
        Add("ProgramBoardId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ApplicationClassId", FieldType.Int, true); //Foreignkey
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("BoardCode", FieldType.VarChar, true);
        // NVarChar columns pass an explicit size, 50 for BoardTitle and 15 for BoardThemes, while
        // VarChar code columns such as BoardCode pass none.
        Add("BoardTitle", FieldType.NVarChar, 50, true);
        Add("BoardType", FieldType.Int, true);
        Add("BoardModel", FieldType.Int, true);
        Add("BoardDefault", FieldType.Bit, true);
        Add("BoardThemes", FieldType.NVarChar, 15, true);
        Add("BoardShowPage", FieldType.Bit, true);
        Add("CreatedBy", FieldType.Int, true);
        Add("CreatedDate", FieldType.DateTime, true);
        Add("ModifiedBy", FieldType.Int, true);
        Add("ModifiedDate", FieldType.DateTime, true);
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("ProgramId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ProgramBoards_ProgramId";
        // Index names in this file use IX_, UX_ and UQ_ prefixes for AddIndex calls with the same
        // true flag. Code that looks indexes up by name cannot rely on the prefix.
        AddIndex("BoardCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UQ_ProgramBoards_BoardCode";
    }
}


//-----------------------------------------------------------------
//ProgramBoardItem
public class ProgramBoardItemModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramBoardItems, the entries of a board. ProgramBoardId ties each item to a
    /// ProgramBoards row, ParentId is a second marked foreign key, and ItemCode carries the table's
    /// only index.
    /// </summary>
    public ProgramBoardItemModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramBoardItems";

        // -------------------------------------------
        Add("ProgramBoardItemId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramBoardId", FieldType.Int, true); //Foreignkey
        Add("ParentId", FieldType.Int, true); //Foreignkey
        Add("ItemCode", FieldType.VarChar, true);
        Add("ItemType", FieldType.Int, true);
        Add("ItemActive", FieldType.Bit, true);
        Add("ItemTitle", FieldType.NVarChar, 150, true);
        Add("ItemImg", FieldType.NVarChar, 250, true);
        Add("ItemName", FieldType.NVarChar, 50, true);
        // ItemWidth and ItemHeight are stored as 5-character text, not numbers. A value like
        // '100px' (5 characters) fits, but '1000px' (6) does not.
        Add("ItemWidth", FieldType.NVarChar, 5, true);
        Add("ItemHeight", FieldType.NVarChar, 5, true);
        Add("ItemStyle", FieldType.NVarChar, 250, true);
        // ItemValue is sized -1, the same size this file gives its other long text columns, such
        // as LogText, DocumentNote and ParameterValue, rather than a fixed length.
        Add("ItemValue", FieldType.NVarChar, -1, true);
        Add("ItemClass", FieldType.NVarChar, 100, true);
        Add("ItemFooter", FieldType.NVarChar, 150, true);
        Add("ItemLoading", FieldType.Int, true);
        Add("ItemEvent", FieldType.Int, true);
        Add("ItemOrder", FieldType.Int, true);
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("ItemCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramBoardItems_ItemCode";
    }
}
//---------------------------------------------------------------
//ProgramContent
public class ProgramContentModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramContents, the named, coded and dated content entries attached to a program
    /// through ProgramId. It indexes ProgramId with the false flag and ContentCode with true,
    /// following ProgramAccess.
    /// </summary>
    public ProgramContentModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramContents";

        // -------------------------------------------
        Add("ProgramContentId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("ContentType", FieldType.Int, true);
        Add("ContentName", FieldType.NVarChar, 150, true);
        Add("ContentText", FieldType.NVarChar, -1, true); //Normal Text
        Add("ContentCode", FieldType.VarChar, true);
        Add("ContentDate", FieldType.DateTime, true); //DateTime
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("ProgramId", FieldType.Int, DataModelIndex.NonClusteredIndex, false).IndexName = "IX_ProgramContents_ProgramId";
        AddIndex("ContentCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramContents_ContentCode";
    }
}
//-----------------------------------------------------------------
//ProgramDefault
internal class ProgramDefaultModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramDefaults, one wide row per program and application class. Each default is
    /// its own NVarChar column rather than a name/value pair, so supporting a new default means
    /// adding a column here and in whatever reads the table.
    /// </summary>
    public ProgramDefaultModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramDefaults";

        // -------------------------------------------
        Add("ProgramDefaultId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("ApplicationClassId", FieldType.Int, true); //Foreignkey
        Add("DefaultCode", FieldType.NVarChar, 100, true);
        Add("DefaultThemes", FieldType.NVarChar, 100, true);
        Add("DefaultDirectory", FieldType.NVarChar, 100, true);
        Add("DefaultPage", FieldType.NVarChar, 100, true);
        Add("DefaultObject", FieldType.NVarChar, 100, true);
        Add("DefaultBrowse", FieldType.NVarChar, 100, true);
        Add("DefaultAlert", FieldType.NVarChar, 100, true);
        Add("DefaultLogin", FieldType.NVarChar, 100, true);
        Add("DefaultService", FieldType.NVarChar, 100, true);
        Add("DefaultBegin", FieldType.NVarChar, 100, true);
        Add("DefaultNotification", FieldType.NVarChar, 100, true);
        Add("DefaultSecurity", FieldType.NVarChar, 100, true);
        // The three menu columns allow 150 characters; every other default column allows 100.
        Add("DefaultQuickMenu", FieldType.NVarChar, 150, true);
        Add("DefaultMainMenu", FieldType.NVarChar, 150, true);
        Add("DefaultProfileMenu", FieldType.NVarChar, 150, true);
        Add("DefaultComplete", FieldType.NVarChar, 100, true);
        Add("DefaultApplicationMenu", FieldType.NVarChar, 100, true);
        Add("DefaultWebApp", FieldType.NVarChar, 100, true);
        Add("DefaultAppThemes", FieldType.NVarChar, 100, true);
        Add("DefaultKeyActive", FieldType.NVarChar, 100, true);
        Add("DefaultKeyTime", FieldType.NVarChar, 100, true);
        Add("DefaultSelectProgram", FieldType.NVarChar, 100, true);
        Add("DefaultSelectBusiness", FieldType.NVarChar, 100, true);
        Add("DefaultSecurityThirdParty", FieldType.NVarChar, 100, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("DefaultCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramDefaults_DefaultCode";
    }
}
//-----------------------------------------------------------------
//ProgramDocument
internal class ProgramDocumentModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramDocuments. Each row links a document to a program, an object, a table and a
    /// user by id, and holds a code, a date, a 250-character title and file reference, and an
    /// unbounded note.
    /// </summary>
    public ProgramDocumentModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramDocuments";

        // -------------------------------------------
        Add("ProgramDocumentId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("DocumentType", FieldType.Int, true);
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("ObjectId", FieldType.Int, true); //Foreignkey
        Add("TableId", FieldType.Int, true); //Foreignkey
        Add("UserId", FieldType.Int, true); //Foreignkey
        Add("DocumentCode", FieldType.VarChar, true);
        Add("DocumentDate", FieldType.DateTime, true);
        Add("DocumentTitle", FieldType.NVarChar, 250, true);
        Add("DocumentNote", FieldType.NVarChar, -1, true);
        Add("DocumentFile", FieldType.NVarChar, 250, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("DocumentCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramDocuments_DocumentCode";
    }
}
//-----------------------------------------------------
//ProgramInitial
internal class ProgramInitialModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramInitials: per-program title and action pairs of up to 150 characters each.
    /// The InitialCode column carries the table's only index.
    /// </summary>
    public ProgramInitialModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramInitials";

        // -------------------------------------------
        Add("ProgramInitialId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //foreignKey
        Add("InitialTitle", FieldType.NVarChar, 150, true);
        Add("InitialAction", FieldType.NVarChar, 150, true);
        Add("InitialCode", FieldType.VarChar, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        //.format
        AddIndex("InitialCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramInitial_InitialCode";
    }
}
//--------------------------------------------------------------
//ProgramLog
internal class ProgramLogModel : PlatformModel
{
    /// <summary>
    /// Declares logs.ProgramLogs. It is placed in the logs schema that LogsModel declares, and SQL
    /// Server needs that schema before the table can be created. ProgramLogsInfoModel's view lists
    /// all fourteen columns of this table by name, so a column added here stays out of that view
    /// until its script names it.
    /// </summary>
    public ProgramLogModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "ProgramLogs";

        // -------------------------------------------
        Add("ProgramLogId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("UserId", FieldType.Int, true); //Foreignkey
        Add("ObjectId", FieldType.Int, true); //Foreignkey
        Add("WebLogId", FieldType.Int, true); // Web Session Log id
        Add("BusinessId", FieldType.Int, true); // Business
        Add("ProgramId", FieldType.Int, true); // Program info
        // ProgramVersion holds at most 7 characters: '1.20.30' fits exactly, while '10.20.30' does
        // not.
        Add("ProgramVersion", FieldType.NVarChar, 7, true); // Object version
        Add("ObjectAction", FieldType.NVarChar, 50, true); // Action Code
        // The ProgramLogsInfo view joins LogType to ProgramLogTypes.LogTypeId, so these numbers
        // only get a LogTypeName there when matching rows exist in ProgramLogTypes.
        Add("LogType", FieldType.Int, true); // ( 1= Info , 2= wraning , 3 = Error, 4 = Fatal)
        Add("LogTitle", FieldType.NVarChar, 50, true);
        Add("LogText", FieldType.NVarChar, -1, true);
        Add("LogDate", FieldType.DateTime, true); // Header ( Operation Date) 
        Add("LogNote", FieldType.NVarChar, -1, true); // System Technical Note
        // This table ends with Deleted alone and has no Version column, unlike most tables in this
        // file.
        Add("Deleted", FieldType.Bit, true);
    }
}
//-----------------------------------------------------------------
//ProgramLogType
internal class ProgramLogTypeModel : PlatformModel
{
    /// <summary>
    /// Declares logs.ProgramLogTypes, the lookup that ProgramLogs.LogType values are joined against
    /// in the ProgramLogsInfo view, which shows LogTypeName next to each log row.
    /// </summary>
    public ProgramLogTypeModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "logs";
        ModelName = "ProgramLogTypes";

        // -------------------------------------------
        Add("LogTypeId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("LogTypeName", FieldType.NVarChar, 50, true);
        Add("Deleted", FieldType.Bit, true);
    }
}
//---------------------------------------------------------
//ProgramParameter
internal class ProgramParameterModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramParameters: named, titled and typed values per program, each with a
    /// ParameterCode that carries the table's index.
    /// </summary>
    public ProgramParameterModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramParameters";

        // -------------------------------------------
        Add("ProgramParameterId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("ParameterCode", FieldType.VarChar, true);
        Add("ParameterType", FieldType.Int, true);
        Add("ParameterName", FieldType.NVarChar, 50, true);
        Add("ParameterTitle", FieldType.NVarChar, 100, true);
        // Values are kept as text whatever ParameterType holds, so any typed use converts them on
        // read.
        Add("ParameterValue", FieldType.NVarChar, -1, true); //TextBox
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        AddIndex("ParameterCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramParameters_ParameterCode";
    }
}
//----------------------------------------------------------------
//ProgramSettingPageItem
internal class ProgramSettingPageItemModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramSettingPageItems, the entries of a settings page, each with a type, code,
    /// name, title, data text and default value.
    /// </summary>
    public ProgramSettingPageItemModel()
    {
        //Model Properties
        ModelName = "ProgramSettingPageItems";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // -------------------------------------------
        Add("ProgramSettingPageItemId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        // ProgramSettingPageId refers to the ProgramSettingPages table that
        // ProgramSettingPageModel, next in this file, declares.
        Add("ProgramSettingPageId", FieldType.Int, true); //Foreignkey
        Add("ItemTypeId", FieldType.Int, true);
        Add("ItemCode", FieldType.VarChar, true);
        Add("ItemName", FieldType.NVarChar, 50, true);
        Add("ItemTitle", FieldType.NVarChar, 50, true);
        Add("ItemData", FieldType.NVarChar, -1, true);
        Add("ItemDefault", FieldType.NVarChar, 50, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        AddIndex("ItemCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramSettingPageItems_ItemCode";
    }
}


//----------------------------------------------------------------
//ProgramSettingPage
internal class ProgramSettingPageModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramSettingPages: one row per settings page of a program, with type and category
    /// numbers, name, section, title, URL and a code. Items in ProgramSettingPageItems point back
    /// to it by ProgramSettingPageId.
    /// </summary>
    public ProgramSettingPageModel()
    {
        //Model Properties
        ModelName = "ProgramSettingPages";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // -------------------------------------------
        Add("ProgramSettingPageId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("SettingType", FieldType.Int, true);
        Add("SettingCategory", FieldType.Int, true);
        Add("SettingName", FieldType.NVarChar, 50, true);
        Add("SettingSection", FieldType.NVarChar, 50, true);
        Add("SettingTitle", FieldType.NVarChar, 50, true);
        // SettingUrl allows 250 characters, while the name, section and title columns allow 50
        // each.
        Add("SettingUrl", FieldType.NVarChar, 250, true);
        Add("SettingCode", FieldType.VarChar, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        AddIndex("SettingCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramSettingPages_SettingCode";
    }
}
//--------------------------------------------------------------
//ProgramSetting
public class ProgramSettingsModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramSettings: flat name/value settings per program with a type number and an
    /// indexed SettingCode.
    /// </summary>
    public ProgramSettingsModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "ProgramSettings";

        // -------------------------------------------
        Add("ProgramSettingId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("SettingName", FieldType.NVarChar, 50, true);
        // Setting values are capped at 500 characters, unlike ProgramParameters.ParameterValue,
        // which is unbounded.
        Add("SettingValue", FieldType.NVarChar, 500, true);
        Add("SettingType", FieldType.Int, true);
        Add("SettingCode", FieldType.VarChar, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        AddIndex("SettingCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "IX_ProgramSettings_SettingCode";
    }
}
//--------------------------------------------------------------
//ProgramState
public class ProgramStateModel : PlatformModel
{
    /// <summary>
    /// Declares ProgramStates. Its AddIndex call on StateCode sets no IndexName, unlike the index
    /// declarations in the other tables, so the index gets whatever name PlatformModel assigns.
    /// </summary>
    public ProgramStateModel()
    {
        //Model Properties
        ModelName = "ProgramStates";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // -------------------------------------------
        Add("ProgramStateId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("StateCode", FieldType.VarChar, false);
        // StateCode, StateName, StateIsActive and StateCreated pass false as the last Add
        // argument, the same value as the identity column. StateValue and StateModified pass true,
        // as most columns in this file do.
        Add("StateName", FieldType.NVarChar, 100, false);
        Add("StateValue", FieldType.NVarChar, 500, true);
        Add("StateIsActive", FieldType.Bit, false);
        Add("StateCreated", FieldType.DateTime, false);
        Add("StateModified", FieldType.DateTime, true);
        // Audit Fields
        Add("Version", FieldType.Counter, true);  // Record Version
        Add("Deleted", FieldType.Bit, true);  // Record Deleted if yes not show on datatable
        // *********************************************
        // Index SECTION
        AddIndex("StateCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true);
    }
}

//--------------------------------------------------------------
//ProgramTable
public class ProgramTableModel : PlatformModel
{
    /// <summary>
    /// Declares Programs, the table SpSelectProgram reads. That procedure filters on ProgramName
    /// and Deleted and sorts by ProgramOrder, and the ProgramLogsInfo view takes ProgramName from
    /// it by joining on ProgramId. The ProgramId columns in the other tables use this key's name.
    /// </summary>
    public ProgramTableModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "Programs";

        // -------------------------------------------
        Add("ProgramId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // หมายเลขรายการ
        Add("ParentId", FieldType.Int, true); // ระบบไหนซัพพอร์ต
        Add("ProgramName", FieldType.NVarChar, 50, true); // ชื่อภาษาอังกฤษ
        Add("ProgramTitle", FieldType.NVarChar, 50, true); // ชื่อภาษาไทย
        Add("ProgramIcon", FieldType.NVarChar, 150, true); // Image
        Add("ConnectionString", FieldType.NVarChar, 250, true);
        Add("ProgramNote", FieldType.NVarChar, 500, true);
        Add("ProgramDataType", FieldType.NVarChar, 10, true); // ( Sql Server , My Sql , Oracle ) 
        Add("ProgramActive", FieldType.Bit, true); // เปิดใช้งานอยู่หรือไม่
        Add("ProgramVisible", FieldType.Bit, true);
        Add("ProgramOrder", FieldType.Int, true); // เรียงลำดับการแสดง
        Add("ProgramCode", FieldType.VarChar, true); // Primary Key use for any Relation Connections 
        Add("ProgramFile", FieldType.NVarChar, 15, true);
        Add("ProgramDataVersion", FieldType.NVarChar, 15, true);
        Add("ProgramEdition", FieldType.NVarChar, 64, true);
        Add("ProgramVersion", FieldType.NVarChar, 64, true);
        Add("ProgramUrl", FieldType.NVarChar, 64, true);
        // No AddIndex call is made for this table, so the ProgramName filter in SpSelectProgram
        // has no index from this model.
        Add("ProgramSchema", FieldType.NVarChar, 64, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable
    }
}
//-----------------------------------------------------------
//ProgramTask
internal class ProgramTaskModel : PlatformModel
{
    /// <summary>
    /// Declares the Tasks table of scheduled actions per program: a name, an action and a type,
    /// OccurDay and OccurTime, the StartDate, EndDate and LastDate columns, and an indexed
    /// TaskCode.
    /// </summary>
    public ProgramTaskModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        // The tasks' pages, their handler and SpSelectTask read and write it as Tasks by TaskId.
        ModelName = "Tasks";

        // -------------------------------------------
        Add("TaskId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true); //Foreignkey
        Add("TaskName", FieldType.NVarChar, 50, true);
        Add("TaskAction", FieldType.NVarChar, 50, true);
        Add("TaskType", FieldType.Int, true);
        Add("OccurDay", FieldType.NVarChar, 15, true);
        // OccurTime is the only FieldType.Time column in this file; the other date columns use
        // DateTime.
        Add("OccurTime", FieldType.Time, true);
        Add("StartDate", FieldType.DateTime, true);
        Add("EndDate", FieldType.DateTime, true);
        Add("LastDate", FieldType.DateTime, true);
        Add("TaskCode", FieldType.VarChar, true);
        //Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable

        // *********************************************
        // Index SECTION
        AddIndex("TaskCode", FieldType.VarChar, DataModelIndex.NonClusteredIndex, true).IndexName = "UX_ProgramTasks_TaskCode";
    }
}
//-------------------------------------------------------------------
//ProgramAccessInfo
public class ProgramAccessInfoModel : PlatformModel
{
    /// <summary>
    /// Builds a view that adds the object's name and title to each ProgramAccess row.
    /// </summary>
    public ProgramAccessInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ProgramAccessInfo";

        var mySource = new StringBuilder();
        mySource.AppendLine("CREATE   VIEW [dbo].[ProgramAccessInfo]");
        mySource.AppendLine("AS");
        // Because the view selects dbo.ProgramAccess.*, SQL Server fixes its column list when the
        // view is created. Columns added to ProgramAccessModel later reach the view only after it
        // is recreated or refreshed.
        mySource.AppendLine("SELECT        dbo.ProgramAccess.*, dbo.Objects.ObjectName, dbo.Objects.ObjectTitle");
        // INNER JOIN keeps only the access rows whose ObjectId exists in Objects; the others never
        // appear in this view.
        mySource.AppendLine("FROM            dbo.Objects INNER JOIN");
        mySource.AppendLine("                         dbo.ProgramAccess ON dbo.Objects.ObjectId = dbo.ProgramAccess.ObjectId");
        mySource.AppendLine("");
        ModelScript = mySource.ToString();
    }
}

//----------------------------------------------------------------
//ProgramLogsInfo
//.format
public class ProgramLogsInfoModel : PlatformModel
{
    /// <summary>
    /// Builds the logs view that flattens each ProgramLogs row together with the business, user,
    /// object, program and log-type names it refers to.
    /// </summary>
    public ProgramLogsInfoModel()
    {
        ModelType = DataModelType.View;
        // The view sits in the logs schema next to the table it reads, while the tables it joins
        // for names, apart from ProgramLogTypes, are in dbo.
        ModelSchema = "logs";
        ModelName = "ProgramLogsInfo";

        // *********************************************
        // View Script
        var mySource = new StringBuilder();
        mySource.AppendLine("Create   VIEW [logs].[ProgramlogsInfo]");
        mySource.AppendLine("AS");
        mySource.AppendLine("SELECT        [logs].ProgramLogs.ProgramLogId, [logs].ProgramLogs.BusinessId, [logs].ProgramLogs.WebLogId, [logs].ProgramLogs.ProgramId, [logs].ProgramLogs.ProgramVersion, [logs].ProgramLogs.ObjectId, [logs].ProgramLogs.ObjectAction, ");
        mySource.AppendLine("                         [logs].ProgramLogs.LogType, [logs].ProgramLogs.LogTitle, [logs].ProgramLogs.LogText, [logs].ProgramLogs.LogDate, [logs].ProgramLogs.UserId, [logs].ProgramLogs.Deleted, [logs].ProgramLogTypes.LogTypeName, ");
        mySource.AppendLine("                         [logs].ProgramLogs.LogNote, Programs.ProgramName, dbo.Objects.ObjectName, dbo.Objects.ObjectTitle, dbo.Users.UserName, dbo.Users.FirstName, dbo.Users.LastName, dbo.Businesses.BusinessName, ");
        mySource.AppendLine("                         dbo.Businesses.BusinessTitle");
        // Every join is LEFT OUTER, so each log row still appears when a referenced row is
        // missing. For example, a log whose UserId has no Users row shows with UserName, FirstName
        // and LastName as NULL. Each row appears exactly once as long as each joined key is unique
        // in its table.
        mySource.AppendLine("FROM            [logs].ProgramLogs LEFT OUTER JOIN");
        mySource.AppendLine("                         dbo.Businesses ON [logs].ProgramLogs.BusinessId = dbo.Businesses.BusinessId LEFT OUTER JOIN");
        mySource.AppendLine("                         dbo.Users ON [logs].ProgramLogs.UserId = dbo.Users.UserId LEFT OUTER JOIN");
        mySource.AppendLine("                         dbo.Objects ON [logs].ProgramLogs.ObjectId = dbo.Objects.ObjectId LEFT OUTER JOIN");
        mySource.AppendLine("                         dbo.Programs ON [logs].ProgramLogs.ProgramId = dbo.Programs.ProgramId LEFT OUTER JOIN");
        // A LogType of 3 shows the LogTypeName stored under LogTypeId 3; a LogType with no
        // matching row shows NULL.
        mySource.AppendLine("                         [logs].ProgramLogTypes ON [logs].ProgramLogs.LogType = [logs].ProgramLogTypes.LogTypeId");
        ModelScript = mySource.ToString();
    }
}


//------------------------------------------------------------------
//ProgramPermissionsInfo
internal class ProgramPermissionsInfoModel : PlatformModel
{
    /// <summary>
    /// Builds a view of program permissions with the name and title of the permission set each one
    /// belongs to. The view lists its columns by name rather than with *.
    /// </summary>
    public ProgramPermissionsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ProgramPermissionsInfo";

        var mySource = new StringBuilder();
        mySource.AppendLine("CREATE   VIEW [dbo].[ProgramPermissionsInfo]");
        mySource.AppendLine("AS");
        mySource.AppendLine("SELECT        dbo.ProgramPermissions.ProgramPermissionId, dbo.ProgramPermissions.ProgramId, dbo.ProgramPermissions.PermissionSetId, dbo.ProgramPermissions.PermissionCode, dbo.ProgramPermissions.PermissionActive, ");
        mySource.AppendLine("                         dbo.ProgramPermissions.PermissionName, dbo.ProgramPermissions.PermissionTitle, dbo.ProgramPermissions.PermissionOrder, dbo.ProgramPermissions.PermissionNote, dbo.ProgramPermissions.StartDate, ");
        mySource.AppendLine("                         dbo.ProgramPermissions.EndDate, dbo.ProgramPermissions.SaveDate, dbo.ProgramPermissions.Deleted, dbo.ProgramPermissionSets.SetName, dbo.ProgramPermissionSets.SetTitle");
        // The INNER JOIN on PermissionSetId = ProgramPermissionSetId drops any permission whose
        // set row is missing, so such a permission never appears in this view.
        mySource.AppendLine("FROM            dbo.ProgramPermissions INNER JOIN");
        mySource.AppendLine("                         dbo.ProgramPermissionSets ON dbo.ProgramPermissions.PermissionSetId = dbo.ProgramPermissionSets.ProgramPermissionSetId");
        ModelScript = mySource.ToString();
    }
}


//---------------------------------------------------------------
//ProgramPoliciesInfo
internal class ProgramPoliciesInfoModel : PlatformModel
{
    /// <summary>
    /// Builds the view that SpSelectProgramPolicy reads. Each ProgramPolicies row is inner-joined
    /// to its permission and its role, then left-joined to that permission's items. A policy whose
    /// permission or role row is missing vanishes. A permission with no items still yields one row
    /// with NULL item columns, and a permission with three items yields three rows for the same
    /// policy.
    /// </summary>
    public ProgramPoliciesInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ProgramPoliciesInfo";

        // *********************************************
        // View Script
        var mySource = new StringBuilder();
        mySource.AppendLine("");
        mySource.AppendLine("CREATE   VIEW [dbo].[ProgramPoliciesInfo]");
        mySource.AppendLine("AS");
        // CanUse and Deleted come from ProgramPolicies, while ObjectId and the CanView, CanInsert,
        // CanEdit and CanDelete flags come from ProgramPermissionItems. SpSelectProgramPolicy's
        // filter mixes both sources, so moving a column to the other table changes which rows it
        // returns.
        mySource.AppendLine("SELECT        dbo.ProgramPolicies.ProgramPolicyId, dbo.ProgramPolicies.ProgramPermissionId, dbo.ProgramPolicies.ApplicationRoleId, dbo.ProgramPolicies.CanUse, dbo.ProgramPolicies.Deleted, dbo.ProgramPermissionItems.ObjectId, ");
        mySource.AppendLine("                         dbo.ProgramPermissionItems.CanView, dbo.ProgramPermissionItems.CanInsert, dbo.ProgramPermissionItems.CanEdit, dbo.ProgramPermissionItems.CanDelete, dbo.ApplicationRoles.RoleName, ");
        mySource.AppendLine("                         dbo.ApplicationRoles.RoleTitle, dbo.ProgramPermissions.PermissionName, dbo.ProgramPermissions.PermissionTitle");
        mySource.AppendLine("FROM            dbo.ProgramPolicies INNER JOIN");
        mySource.AppendLine("                         dbo.ProgramPermissions ON dbo.ProgramPolicies.ProgramPermissionId = dbo.ProgramPermissions.ProgramPermissionId INNER JOIN");
        mySource.AppendLine("                         dbo.ApplicationRoles ON dbo.ProgramPolicies.ApplicationRoleId = dbo.ApplicationRoles.ApplicationRoleId LEFT OUTER JOIN");
        mySource.AppendLine("                         dbo.ProgramPermissionItems ON dbo.ProgramPermissions.ProgramPermissionId = dbo.ProgramPermissionItems.ProgramPermissionId");
        mySource.AppendLine("");
        ModelScript = mySource.ToString();
    }
}
//----------------------------------------------------------------
//LogsModel
internal class LogsModel : PlatformModel
{
    /// <summary>
    /// Declares the logs schema itself, with no columns and no script; ModelSchema and ModelName
    /// are both 'logs'. ProgramLogs, ProgramLogTypes and the ProgramLogsInfo view are all placed in
    /// it, and SQL Server refuses to create an object in a schema that does not exist yet.
    /// </summary>
    public LogsModel()
    {
        ModelType = DataModelType.Schema;
        ModelSchema = "logs";
        ModelName = "logs";
    }
}

//---------------------------------------------------------------
//DataHistory
internal class DataHistoryModel : PlatformModel
{
    /// <summary>
    /// Declares DataHistories. Each row carries ProgramId, DataId, UserId, WeblogId and
    /// HistoryDataId ids, a HistoryType number, a HistoryDate, and a HistoryName with an unbounded
    /// HistoryValue, plus the usual Version and Deleted columns.
    /// </summary>
    public DataHistoryModel()
    {
        ModelType = DataModelType.Table;
        ModelSchema = "dbo";
        ModelName = "DataHistories";

        // -------------------------------------------
        Add("DataHistoryId", FieldType.Int, false);
        Add("ProgramId", FieldType.Int, true);
        Add("DataId", FieldType.Int, true);
        Add("UserId", FieldType.Int, true);
        Add("WeblogId", FieldType.Int, true);
        Add("HistoryType", FieldType.Int, true);
        Add("HistoryDataId", FieldType.Int, true);
        Add("HistoryDate", FieldType.DateTime, true);
        Add("HistoryName", FieldType.NVarChar, 50, true);
        Add("HistoryValue", FieldType.NVarChar, -1, true);
        // Audit Fields
        Add("Version", FieldType.Counter, true); // Record Version
        Add("Deleted", FieldType.Bit, true); // Record Deleted if yes not show on show datatable
    }
}
//---------------------------------------------------
//DataModelKind
internal class DataModelKindsModel : PlatformModel
{
    public DataModelKindsModel()
    {
        // Only ModelName is set here; ModelType and ModelSchema keep whatever values PlatformModel
        // gives them by default.
        ModelName = "DataModelKinds";

        // *********************************************
        // Table SECTION
        Add("DataModelKindId", FieldType.Int, false);
        Add("KindName", FieldType.NVarChar, 50, true);
        Add("Version", FieldType.Counter, true);
        Add("Deleted", FieldType.Bit, true);
    }
}

//--------------------------------------------------------------
//UserNotification
internal class UserNotificationModel : PlatformModel
{
    /// <summary>
    /// Declares UserNotifications: a message tied to a program, user and business, with a type,
    /// title, text, image, URL, date and a NotificationForce flag. UserNotificationLogs rows refer
    /// back to it by UserNotificationId.
    /// </summary>
    public UserNotificationModel()
    {
        ModelName = "UserNotifications";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // -------------------------------------------
        Add("UserNotificationId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("ProgramId", FieldType.Int, true);
        Add("UserId", FieldType.Int, true); // Validation
        Add("BusinessId", FieldType.Int, true);
        Add("NotificationType", FieldType.Int, true);
        Add("NotificationTitle", FieldType.NVarChar, 100, true);
        // NotificationText allows 1000 characters, ten times the 100 allowed for
        // NotificationTitle.
        Add("NotificationText", FieldType.NVarChar, 1000, true);
        Add("NotificationImage", FieldType.NVarChar, 250, true);
        Add("NotificationUrl", FieldType.NVarChar, 250, true);
        Add("NotificationDate", FieldType.DateTime, true);
        Add("NotificationForce", FieldType.Bit, true);
        // Audit Fields
        Add("Version", FieldType.Counter, true);  // Record Version
        Add("Deleted", FieldType.Bit, true);  // Record Deleted if yes not show on datatable
    }
}
//--------------------------------------------------------------
//UserNotificationLog
internal class NotificationLogModel : PlatformModel
{
    /// <summary>
    /// Declares UserNotificationLogs. Each row pairs a UserNotificationId with a UserId and a
    /// LogDate, and there is no Version column. The class name drops the User prefix the table name
    /// keeps, so search by ModelName to find it.
    /// </summary>
    public NotificationLogModel()
    {
        //Model Properties
        ModelName = "UserNotificationLogs";
        ModelSchema = "dbo";
        ModelType = DataModelType.Table;

        // -------------------------------------------
        Add("UserNotificationLogId", FieldType.Int, false).ItemIdentity = (int)IdentityType.TableId; // First Field
        Add("UserNotificationId", FieldType.Int, true);
        Add("UserId", FieldType.Int, true);
        Add("LogDate", FieldType.DateTime, true);
        Add("Deleted", FieldType.Bit, true);
    }
}

//----------------------------------------------------------------
//SpCheckUser
internal class SpCheckUserModel : PlatformModel
{
    public SpCheckUserModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpCheckUser";

        // ************************************
        // Program Programming Code
        //.format
        var mySource = new StringBuilder();
        mySource.AppendLine("CREATE PROCEDURE [dbo].[SpCheckUser]");
        mySource.AppendLine("    @UserName nvarchar(50),");
        // @UserPass is varchar, so HASHBYTES digests its single-byte form. Stored UserPass values
        // must come from hashing the same varchar text, because hashing the nvarchar form of the
        // same password gives a different digest.
        mySource.AppendLine("	@UserPass varchar(max)");
        mySource.AppendLine("AS");
        mySource.AppendLine("BEGIN");
        mySource.AppendLine("	SET NOCOUNT ON;");
        mySource.AppendLine("");
        // ISNUMERIC picks the first branch. For example, '0812345678' goes here and is compared
        // with both UserMobile and UserName. ISNUMERIC also returns 1 for some non-digit strings,
        // such as '1e5' or '$'; those still match by UserName because this branch checks it too.
        mySource.AppendLine("   if(isnumeric(@UserName)=1)");
        mySource.AppendLine("    begin");
        // TOP 1 without ORDER BY: if several rows match, which one comes back is not defined.
        mySource.AppendLine("      Select top 1 * From UsersInfo ");
        mySource.AppendLine("      Where (ParentId<>0)and((UserMobile = @UserName)or(UserName = @UserName))And(UserPass=hashbytes('md5',@UserPass))and(deleted=0)");
        mySource.AppendLine("    end");
        // This branch is reached only by names that are not numeric. Any value containing '@' is
        // compared with UserEmail only, never with UserName.
        mySource.AppendLine("   else if(CHARINDEX('@',@UserName)<>0)");
        mySource.AppendLine("    begin");
        mySource.AppendLine("      Select top 1 * From UsersInfo ");
        mySource.AppendLine("      Where (ParentId<>0)and(UserEmail = @UserName)And(UserPass=hashbytes('md5',@UserPass))and(deleted=0)");
        mySource.AppendLine("	end");
        // Everything else, such as a plain login name, is compared with UserName only.
        mySource.AppendLine("   else");
        mySource.AppendLine("    begin");
        mySource.AppendLine("      Select top 1 * From UsersInfo ");
        mySource.AppendLine("      Where (ParentId<>0)and(UserName = @UserName)And(UserPass=hashbytes('md5',@UserPass))and(deleted=0)");
        mySource.AppendLine("	end");
        mySource.AppendLine("END");
        mySource.AppendLine("");
        ModelScript = mySource.ToString();
        // ************************************
    }
}
