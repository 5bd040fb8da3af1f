/*
 * Defines the dbo.SpSelectProgramMenuClass stored-procedure model. Its script is a single verbatim
 * string, so line breaks and tabs reach ModelScript exactly as written.
 */
using EnumsNET;
using System.Linq;

namespace SmartPlatform
{
    class SpSelectProgramMenuClassModel : PlatformModel
    {
        public SpSelectProgramMenuClassModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            // The script copies matching ProgramMenuClasses rows into @Result and tags each one
            // with MenuSource 'class'. All five parameters must match, and rows with Deleted not 0
            // are left out. The insert pairs columns by position, so the alias on the literal does
            // not decide which column receives it.
            ModelName = "SpSelectProgramMenuClass";
            // The temp table declares MenuTitle as nvarchar(150) to match the column.
            // Only the final select's ORDER BY fixes the row order.
            ModelScript = @"-- =============================================
-- Author:		Sample Author
-- Create date: 2025/08/25
-- Description:	SelectProgramMenuClass
-- =============================================
Create PROCEDURE dbo.SpSelectProgramMenuClass
	@ProgramId int,
	@MenuPlatform int,
	@MenuType int,
	@ApplicationClassId int,
	@ParentId int
AS
BEGIN
	SET NOCOUNT ON;

    declare @Result table (ProgramMenuClassId int,ApplicationClassId int,MenuTitle nvarchar(150),MenuValue nvarchar(150),
                      MenuImg nvarchar(250),MenuOption nvarchar(500),MenuIcon nvarchar(2000),MenuVisible nvarchar(500),MenuSource nvarchar(10),MenuOrder int)
        

    insert into @Result(ProgramMenuClassId,ApplicationClassId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,MenuSource,MenuOrder)
    Select ProgramMenuClassId,ApplicationClassId,MenuTitle,MenuValue,MenuImg,MenuOption,MenuIcon,MenuVisible,'class' as MenuSourse,MenuOrder  From ProgramMenuClasses 
    Where (ProgramId=@ProgramId)and(MenuType=@MenuType)and(ParentId=@ParentId)and(MenuPlatform=@MenuPlatform)and(ApplicationClassId=@ApplicationClassId)and(Deleted=0)
    Order by MenuOrder

    select * from @Result 
	Order by MenuOrder
END";
        }
    }
}
