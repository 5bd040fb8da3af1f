/*
 * Defines the dbo.SpSelectObject stored-procedure model, whose ModelScript is built line by line
 * in a StringBuilder. The procedure takes no parameters and returns the listed columns of
 * ObjectsInfo.
 */
using EnumsNET;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectObjectModel : PlatformModel
    {
        public SpSelectObjectModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectObject";
            // AppendLine ends each piece with a line break, which the script needs: a -- comment
            // runs to the end of its line, so text joined without breaks would be commented out.
            var sb = new StringBuilder();
            sb.AppendLine("-- =============================================");
            sb.AppendLine("-- Author:		Sample Author");
            sb.AppendLine("-- Create date: 2019/03/05-2020/06/21-2020/12/03-2021/10/04-2024/06/16");
            sb.AppendLine("-- Description:	");
            sb.AppendLine("-- =============================================");
            // CREATE OR ALTER makes the script replace the procedure when it already exists.
            sb.AppendLine("CREATE OR ALTER PROCEDURE [dbo].[SpSelectObject]");
            sb.AppendLine("AS");
            sb.AppendLine("BEGIN");
            sb.AppendLine("	SET NOCOUNT ON;");
            sb.AppendLine("");
            sb.AppendLine("   Select ObjectId,ProgramId,ObjectName,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectThemes,ObjectTheme,ObjectPlatform,");
            sb.AppendLine("          ObjectNormal,ObjectSystem,ObjectBase,ObjectDevelop,ObjectAdmin,ObjectHidden,ObjectTools,");
            sb.AppendLine("		  ObjectObject,ObjectNotification,ObjectSearch,ObjectSiteMap,ObjectWidget,ObjectOption,ObjectSpecial,ObjectSecurity,ObjectCache,");
            sb.AppendLine("		  ObjectHelpType,ObjectHelp,ObjectBoardingType,ObjectBoarding,ObjectDebug,ObjectCode,ObjectStructure,ObjectCategory,ObjectGlobal");
            // Rows with ObjectType of 0 or below, or with Deleted not 0, are dropped. The rest are
            // sorted by ObjectOrder, a column that is not itself returned.
            sb.AppendLine("   from ObjectsInfo where (ObjectType>0)and(Deleted=0) order by ObjectOrder");
            sb.AppendLine("END");
            sb.AppendLine("");
            ModelScript=sb.ToString();
        }
    }
}
