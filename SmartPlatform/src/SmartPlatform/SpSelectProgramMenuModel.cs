/*
 * Defines the dbo.SpSelectProgramMenu stored-procedure model. The constructor builds the script in
 * a StringBuilder, one AppendLine per script line, and stores the result in ModelScript.
 */
using EnumsNET;
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectProgramMenuModel : PlatformModel
    {
        public SpSelectProgramMenuModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectProgramMenu";
            // Line breaks matter here: each -- comment in the header ends only at a line break,
            // and AppendLine supplies it.
            var sb = new StringBuilder();
            sb.AppendLine("-- =============================================");
            sb.AppendLine("-- Author:		Sample Author");
            sb.AppendLine("-- Create date: 2020/08/14");
            sb.AppendLine("-- Description:	");
            sb.AppendLine("-- =============================================");
            sb.AppendLine("Create   PROCEDURE [dbo].[SpSelectProgramMenu]");
            sb.AppendLine("	@ParentId int,");
            sb.AppendLine("	@ProgramId int,");
            sb.AppendLine("	@MenuPlatform int,");
            sb.AppendLine("	@MenuType int	");
            sb.AppendLine("AS");
            sb.AppendLine("BEGIN");
            // @Result holds the nine returned columns, and its MenuSource column is filled from a
            // literal rather than from ProgramMenus.
            sb.AppendLine("  declare @Result table (ProgramMenuId int,MenuTitle nvarchar(50),MenuValue nvarchar(150),");
            sb.AppendLine("                      MenuImg nvarchar(250),MenuOption nvarchar(500),MenuIcon nvarchar(2000),MenuVisible nvarchar(500),MenuSource nvarchar(10),MenuOrder int)");
            sb.AppendLine("        ");
            sb.AppendLine("");
            sb.AppendLine("    insert into @Result(ProgramMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,MenuSource,MenuOrder)");
            // Each row is tagged with MenuSource 'user'. The insert pairs columns by position, so
            // the alias on that literal does not decide where the value lands.
            sb.AppendLine("    Select ProgramMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,'user' as MenuSourse,MenuOrder  From ProgramMenus ");
            sb.AppendLine("    Where (ProgramId=@ProgramId)and(MenuType=@MenuType)and(ParentId=0)and(MenuPlatform=@MenuPlatform)and(Deleted=0)");
            sb.AppendLine("    Order by MenuOrder");
            sb.AppendLine("");
            // Only this final ORDER BY fixes the returned order; the one on the insert does not
            // order the table variable.
            sb.AppendLine("    select * from @Result ");
            sb.AppendLine("	Order by MenuOrder");
            sb.AppendLine("END");
            ModelScript = sb.ToString();
        }
    }
}
