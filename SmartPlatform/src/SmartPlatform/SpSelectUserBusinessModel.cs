/*
 * Builds the T-SQL text of a procedure that lists the business ids available to a user and where
 * each came from, and stores it in ModelScript. Rows assigned to the user directly are tagged
 * 'User'. Only when there are none are the rows of the parent and of the user's non-deleted group
 * memberships added, tagged 'Group'. The two sources are never mixed in one result.
 */
using System.Linq;
using System.Text;

namespace SmartPlatform
{
    class SpSelectUserBusinessModel : PlatformModel
    {
        public SpSelectUserBusinessModel()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpSelectUserBusiness";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("-- Author:		Sample Developer");
            builder.AppendLine("-- Create date: 2019/09/02");
            builder.AppendLine("-- Description: ");
            builder.AppendLine("-- =============================================");
            builder.AppendLine("Create PROCEDURE [dbo].[SpSelectUserBusiness] ");
            builder.AppendLine("	@UserId int,");
            builder.AppendLine("	@ParentId int");
            builder.AppendLine("AS");
            builder.AppendLine("BEGIN");
            // BusinessSource holds up to ten characters, enough for the 'User' and 'Group' tags.
            builder.AppendLine("    declare @Result table (BusinessId int,BusinessSource nvarchar(10))");
            builder.AppendLine("");
            builder.AppendLine("    insert into @Result(BusinessId,BusinessSource)");
            builder.AppendLine("    Select BusinessId,'User' as ProgramSource from UserBusinesses ");
            builder.AppendLine("	where (UserId=@UserId)and(Deleted=0) order by BusinessOrder");
            builder.AppendLine("");
            builder.AppendLine("	declare @Count int");
            builder.AppendLine("	select @Count = Count(*) from @Result");
            builder.AppendLine("");
            // Example: take a user with no own rows whose parent and one group each hold business
            // 4. The user gets two rows for business 4, both tagged 'Group'.
            builder.AppendLine("	if(@Count=0)");
            builder.AppendLine("	begin");
            builder.AppendLine("	 insert into @Result(BusinessId,BusinessSource)");
            builder.AppendLine("     Select BusinessId,'Group' as BusinessSource from UserBusinesses ");
            builder.AppendLine("	 where ((UserId=@ParentId)or(UserId in(Select GroupId from UserGroups where UserId=@UserId and Deleted=0)))and(Deleted=0) order by BusinessOrder");
            builder.AppendLine("	end");
            builder.AppendLine("");
            builder.AppendLine("	select * from @Result");
            builder.AppendLine("END");
            builder.AppendLine("");

            ModelScript = builder.ToString();
        }
    }
}
