/*
 * Builds the T-SQL text of a parameterless procedure that lists every non-deleted row of Groups,
 * renaming its user-style columns to group names, and stores it in ModelScript. Among these
 * models, this is the only one that also sets ModelHash.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectGroupModel : PlatformModel
    {
        public SpSelectGroupModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectGroup";
            // A fixed value assigned as is; the constructor does not compute it from the script
            // text.
            ModelHash = "A9DDD633973F7E2C9FE527CFB1AD8ADC";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("--Author:		Sample Developer");
            builder.AppendLine("--Create date: 2022 / 08 / 15");
            builder.AppendLine("-- Description: Select All Group");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("Create   PROCEDURE[dbo].[SpSelectGroup]");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            builder.AppendLine("");
            builder.AppendLine("SET NOCOUNT ON;");
            builder.AppendLine("");
            // Under SQL Server's default null concatenation, a null first or last name makes
            // GroupTitle null.
            builder.AppendLine("Select UserId as GroupId,ParentId,UserName as GroupName,FirstName + ' ' + LastName as GroupTitle,");
            builder.AppendLine("UserActive as GroupActive,UserImg as GroupImage,UserClass as GroupClass from Groups");
            builder.AppendLine("where Deleted = 0");
            builder.AppendLine("");
            // Rows come back by ascending UserId, which is exposed as GroupId.
            builder.AppendLine("Order by UserId");
            builder.AppendLine("END");
            ModelScript = builder.ToString();
        }
    }
}
