/*
 * Builds the T-SQL text of a procedure that returns the top-level menu entries a user sees for one
 * program, platform and menu type, and stores it in ModelScript. It tries three sources in turn:
 * the user's own menus, then the parent's, then the program's defaults kept under UserId 0. It
 * stops at the first source that yields any rows. Each row carries a tag naming the level it came
 * from, and all levels share the same filters, so only the owning UserId differs between them.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserMenuModel : PlatformModel
    {
        public SpSelectUserMenuModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserMenu";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2020/08/14");
            builder.AppendLine("-- Description:	");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("CREATE PROCEDURE [dbo].[SpSelectUserMenu]");
            builder.AppendLine("    @UserId int,");
            builder.AppendLine("	@ParentId int,");
            builder.AppendLine("	@ProgramId int,");
            builder.AppendLine("	@MenuPlatform int,");
            builder.AppendLine("	@MenuType int	");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            // The table variable gathers rows from whichever level is used, so the final select
            // can sort them in one place.
            builder.AppendLine("  declare @Result table (UserMenuId int,MenuTitle nvarchar(50),MenuValue nvarchar(150),");
            builder.AppendLine("                      MenuImg nvarchar(250),MenuOption nvarchar(500),MenuIcon nvarchar(500),MenuVisible nvarchar(500),MenuSource nvarchar(10),MenuOrder int)");
            builder.AppendLine("        ");
            builder.AppendLine("");
            builder.AppendLine("    insert into @Result(UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,MenuSource,MenuOrder)");
            builder.AppendLine("    Select UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,'user' as MenuSourse,MenuOrder  From UserMenus ");
            // ParentId=0 restricts results to root entries, so child menu items are not returned
            // by this procedure.
            builder.AppendLine("    Where (UserId=@UserId)and(ProgramId=@ProgramId)and(MenuType=@MenuType)and(ParentId=0)and(MenuPlatform=@MenuPlatform)and(Deleted=0)");
            builder.AppendLine("    Order by MenuOrder");
            builder.AppendLine("");
            builder.AppendLine("	declare @Count int");
            builder.AppendLine("	select @Count = Count(*) from @Result");
            builder.AppendLine("");
            builder.AppendLine("	if(@Count=0)");
            builder.AppendLine("	begin");
            builder.AppendLine("	 insert into @Result(UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,MenuSource,MenuOrder)");
            builder.AppendLine("     Select UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,'Group' as MenuSourse,MenuOrder  From UserMenus ");
            builder.AppendLine("     Where (UserId=@ParentId)and(ProgramId=@ProgramId)and(MenuType=@MenuType)and(ParentId=0)and(MenuPlatform=@MenuPlatform)and(Deleted=0)");
            builder.AppendLine("     Order by MenuOrder");
            builder.AppendLine("	end");
            builder.AppendLine("");
            // Counting again after the parent step makes the program defaults a last resort,
            // loaded only when both the user and parent levels were empty.
            builder.AppendLine("	select @Count = Count(*) from @Result");
            builder.AppendLine("");
            // Example: no user rows and three parent rows give a count of 3 here, so the defaults
            // are skipped and three 'Group' rows are returned.
            builder.AppendLine("	if(@Count=0)");
            builder.AppendLine("	begin");
            builder.AppendLine("	 insert into @Result(UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,MenuSource,MenuOrder)");
            builder.AppendLine("     Select UserMenuId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,'Program' as MenuSourse,MenuOrder  From UserMenus ");
            builder.AppendLine("     Where (UserId=0)and(ProgramId=@ProgramId)and(MenuType=@MenuType)and(ParentId=0)and(MenuPlatform=@MenuPlatform)and(Deleted=0)");
            builder.AppendLine("     Order by MenuOrder");
            builder.AppendLine("	end");
            builder.AppendLine("");
            builder.AppendLine("");
            // This sort sets the returned order; the Order by on each insert does not decide it.
            builder.AppendLine("	select * from @Result ");
            builder.AppendLine("	Order by MenuOrder");
            builder.AppendLine("END");
            builder.AppendLine("");

            ModelScript = builder.ToString();
        }
    }
}
