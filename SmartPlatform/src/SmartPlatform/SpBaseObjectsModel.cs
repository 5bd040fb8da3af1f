/*
 * Defines the stored procedure dbo.SpBaseObjects, which takes no parameters and lists the base
 * objects; ModelType is StoreProcedure and ModelScript holds the whole CREATE PROCEDURE text.
 */
using System.Text;

namespace SmartPlatform
{
    public class SpBaseObjectsModel : PlatformModel
    {
        public SpBaseObjectsModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpBaseObjects";
       StringBuilder mBody = new StringBuilder(); 
       mBody.AppendLine("-- =============================================");
       mBody.AppendLine("-- Author:\t\tSam Rivera");
       mBody.AppendLine("-- Create date: 2023/01/18");
       mBody.AppendLine("-- Description:\t");
       mBody.AppendLine("-- =============================================");
       mBody.AppendLine("Create PROCEDURE [dbo].[SpBaseObjects]");
       mBody.AppendLine("AS");
       mBody.AppendLine("BEGIN");
       mBody.AppendLine("\tSET NOCOUNT ON;");
       mBody.AppendLine("");
       // ObjectTypeName is a column of ObjectTypeModel, not ObjectModel, so it has to come from
       // the ObjectsInfo source along with the Objects columns listed here.
       mBody.AppendLine("   Select ObjectId,ProgramId,ObjectName,ObjectTitle,ObjectUrl,ObjectTypeName,ObjectThemes,ObjectPlatform,");
       mBody.AppendLine("          ObjectNormal,ObjectSystem,ObjectBase,ObjectDevelop,ObjectAdmin,ObjectHidden,ObjectTools,");
       mBody.AppendLine("\t\t  ObjectObject,ObjectNotification,ObjectSearch,ObjectSiteMap,ObjectWidget,ObjectOption,ObjectSpecial,ObjectSecurity,ObjectCache,");
       mBody.AppendLine("\t\t  ObjectHelpType,ObjectHelp,ObjectBoardingType,ObjectBoarding,ObjectDebug,ObjectCode,ObjectStructure,ObjectCategory,ObjectGlobal");
       // Only rows with ObjectBase equal to 1 and Deleted equal to 0 are returned, sorted by
       // ObjectOrder ascending; a row with a null ObjectBase or Deleted fails the test and is left
       // out.
       mBody.AppendLine("   from ObjectsInfo where (objectbase = 1)and(Deleted=0) order by ObjectOrder");
       mBody.AppendLine("END");
       mBody.AppendLine("");
            ModelScript = mBody.ToString();

        }

    }

}
