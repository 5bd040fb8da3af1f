/*
 * Defines the dbo.SpSelectObjects stored procedure, kept in ModelScript as a CREATE PROCEDURE
 * script built with a StringBuilder. The procedure takes no parameters and returns one result set
 * read from the ObjectsInfo view that ObjectsInfoModel defines, so that view has to exist before
 * the procedure runs.
 */
using System.Text;

internal class SpSelectObjectsModel : PlatformModel
{
    public SpSelectObjectsModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectObjects";

        StringBuilder builder = new();
        builder.AppendLine("-- =============================================");
        builder.AppendLine("-- Author:		Jane Doe");
        builder.AppendLine("-- Create date: 2019/03/05-2020/06/21-2020/12/03-2021/10/04-2024/06/16");
        builder.AppendLine("-- Description:	");
        builder.AppendLine("-- =============================================");
        builder.AppendLine("CREATE PROCEDURE [dbo].[SpSelectObjects]");
        builder.AppendLine("AS");
        builder.AppendLine("BEGIN");
        // SET NOCOUNT ON stops SQL Server from sending row-count messages ahead of the result set.
        builder.AppendLine("	SET NOCOUNT ON;");
        builder.AppendLine("");
        builder.AppendLine("   Select ObjectId,ProgramId,ObjectName,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectThemes,ObjectTheme,ObjectPlatform,");
        builder.AppendLine("          ObjectNormal,ObjectSystem,ObjectBase,ObjectDevelop,ObjectAdmin,ObjectHidden,ObjectTools,");
        builder.AppendLine("		  ObjectObject,ObjectNotification,ObjectSearch,ObjectSiteMap,ObjectWidget,ObjectOption,ObjectSpecial,ObjectSecurity,ObjectCache,");
        builder.AppendLine("		  ObjectHelpType,ObjectHelp,ObjectBoardingType,ObjectBoarding,ObjectDebug,ObjectCode,ObjectStructure,ObjectCategory,ObjectGlobal");
        // Rows with ObjectType 0, negative or NULL, or with Deleted 1 or NULL, fail the WHERE
        // clause and are left out. The remaining rows are returned ordered by ObjectOrder.
        builder.AppendLine("   from ObjectsInfo where (ObjectType>0)and(Deleted=0) order by ObjectOrder");
        builder.AppendLine("END");

        ModelScript = builder.ToString();
    }
}
