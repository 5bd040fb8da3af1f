/*
 * Holds the CREATE script for dbo.SpSelectUsers, a paged list of users read from UsersInfo. The
 * procedure picks one of three filters: a text search when @Text is not empty, otherwise the
 * children of @ParentId when it is given, otherwise every user. All three keep only rows with
 * UserModel 1, Deleted 0 and BusinessId equal to @BusinessId or 0.
 */
using System;

class SpSelectUsersModel : PlatformModel
{
    public SpSelectUsersModel() 
    { 
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectUsers"; 
        System.Text.StringBuilder SqlText = new System.Text.StringBuilder();
        SqlText.AppendLine("-- =============================================");
        SqlText.AppendLine("-- Author:		Ixravia Melberio");
        SqlText.AppendLine("-- Create date: <Create Date,,>");
        SqlText.AppendLine("-- Description:	<Description,,>");
        SqlText.AppendLine("-- =============================================");
        SqlText.AppendLine("CREATE PROCEDURE [dbo].[SpSelectUsers]");
        SqlText.AppendLine("    @BusinessId int,");
        SqlText.AppendLine("	@ParentId int = null,");
        SqlText.AppendLine("	@Text nvarchar(150),");
        SqlText.AppendLine("	@OrderBy nvarchar(50) = '',");
        SqlText.AppendLine("	@PageIndex int,");
        SqlText.AppendLine("	@PagingCount int");
        SqlText.AppendLine("AS");
        SqlText.AppendLine("BEGIN");
        SqlText.AppendLine("	SET NOCOUNT ON;");
        // A page index of 0 or below is read as the first page, so the offset never goes negative.
        SqlText.AppendLine("	if(@PageIndex <= 0)");
        SqlText.AppendLine("	  Set @PageIndex = 1;");
        SqlText.AppendLine("");
        SqlText.AppendLine("	declare @Index int = 1");
        // A null @Text makes this test unknown rather than true, so it falls through to the
        // @ParentId or unfiltered branch, just as an empty string does.
        SqlText.AppendLine("	if(@Text != '')");
        SqlText.AppendLine("	 begin ");
        // _DataCount is computed over all matching rows before OFFSET/FETCH applies, so each
        // returned row carries the full total for the pager; FullName is null when either name
        // part is null.
        SqlText.AppendLine("      select *,FirstName +' '+ LastName as FullName,_DataCount = count(1) over() from UsersInfo");
        SqlText.AppendLine("	  where  (BusinessId = @BusinessId or BusinessId = 0) and Deleted = 0 and(UserModel=1)and");
        SqlText.AppendLine("	       (UserName like '%'+@Text+'%' or FirstName like '%'+@Text+'%' or LastName like '%'+@Text+'%' or");
        SqlText.AppendLine("		    UserEmail like '%'+@Text+'%' or UserMobile like '%'+@Text+'%')");
        SqlText.AppendLine("      order by UserId desc");
        // Rows run from the highest UserId down; with @PageIndex 3 and @PagingCount 20, the first
        // 40 rows are skipped and rows 41 to 60 are returned.
        SqlText.AppendLine("	  offset (@PageIndex - 1) * @PagingCount ROWS FETCH NEXT @PagingCount  ROWS ONLY");
        SqlText.AppendLine("     end");
        SqlText.AppendLine("	else if(@ParentId is not null)");
        SqlText.AppendLine("	 begin");
        SqlText.AppendLine("	  select *,FirstName +' '+ LastName as FullName,_DataCount = count(1) over() from UsersInfo");
        SqlText.AppendLine("	  where (BusinessId = @BusinessId or BusinessId = 0) and ParentId = @ParentId and UserModel=1 and Deleted = 0 ");
        SqlText.AppendLine("	  order by UserId desc");
        SqlText.AppendLine("	  offset (@PageIndex - 1) * @PagingCount ROWS FETCH NEXT @PagingCount  ROWS ONLY");
        SqlText.AppendLine("	 end");
        SqlText.AppendLine("    else");
        SqlText.AppendLine("	 begin");
        SqlText.AppendLine("	  select *,FirstName +' '+ LastName as FullName,_DataCount = count(1) over() from UsersInfo");
        SqlText.AppendLine("	  where (BusinessId = @BusinessId or BusinessId = 0) and UserModel=1 and Deleted = 0 ");
        SqlText.AppendLine("	  order by UserId desc");
        SqlText.AppendLine("	   offset (@PageIndex - 1) * @PagingCount ROWS FETCH NEXT @PagingCount  ROWS ONLY");
        SqlText.AppendLine("	 end");
        SqlText.AppendLine("END");
        SqlText.AppendLine("");
        SqlText.AppendLine("");
        ModelScript = SqlText.ToString();
 
    }
}
