/*
 * Defines the model for dbo.SpSelectAccess, which returns a user's permission row for one object
 * in one program. The lookups run in a fixed order and stop at the first hit: a direct user grant,
 * then a grant to one of the user's roles in that program, then a platform-wide role grant.
 */
using System;
using System.Linq;

internal class SpSelectAccessModel : PlatformModel {
    public SpSelectAccessModel() {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectAccess";
        ModelHash = "FB7E5DCF3BAC02EC1EA4ECA2D30BE988";
        // Each later step runs only while @ProgramAccessId is still NULL, and every step accepts
        // only rows with CanView 1. Roles come from non-deleted UserRoles of the user, the user's
        // ParentId, or any group the user belongs to. The platform step applies only when the
        // object itself belongs to program 0 or -1, and it marks the result with SourcePlatform 1.
        // SourceId then holds the role, while a direct grant puts the user's id there. When no
        // grant is found, no result set is returned.
        ModelScript = "-- =============================================\r\n-- Author:\t\tSam Porter\r\n-- Create date: 2019/09/02\r\n-- Description:\tupate 2022/10/02\r\n-- =============================================\r\nCreate PROCEDURE [dbo].[SpSelectAccess] \r\n\t@UserId int,\r\n\t@ProgramId int,\r\n\t@ObjectId int\r\nAS\r\nBEGIN\r\n\tSET NOCOUNT ON;\r\n\r\n\tdeclare @CanView bit,@CanInsert bit,@CanEdit bit,@CanDelete bit\r\n\tdeclare @SourceId int,@SourcePlatform bit,@ProgramAccessId int\r\n\r\n\tdeclare @ObjProId int\r\n\tselect @ObjProId = ProgramId from Objects\r\n\twhere ObjectId=@ObjectId and (ProgramId in (0,-1,@ProgramId)) and Deleted = 0\r\n\r\n    --select @ObjectId,@ObjProId,@UserId\r\n\t--Check User Access\r\n    Select top 1 @CanView=CanView,@CanInsert=CanInsert,@CanEdit=CanEdit,@CanDelete=CanDelete,@SourceId=UserId,@SourcePlatform=0,@ProgramAccessId=UserAccessId\r\n\tFrom UserAccesses\r\n\twhere (ObjectId=@ObjectId)and(ProgramId=@ProgramId)and(UserId = @UserId) and (CanView = 1)\r\n\r\n\tif(@ProgramAccessId is null)\r\n\tbegin\r\n\t  declare @ApplicationRoles table(ApplicationRoleId int)\r\n\r\n\t  insert into @ApplicationRoles\r\n\t  select ApplicationRoleId from UserRoles\r\n\t  where ((UserId = @UserId) or (UserId = (Select ParentId from Users where UserId = @UserId)) or\r\n\t      (UserId in (Select GroupId from UserGroups where userId = @UserId))) and deleted = 0\r\n\r\n      --Check Program Access\r\n\t  Select top 1 @CanView=CanView,@CanInsert=CanInsert,@CanEdit=CanEdit,@CanDelete=CanDelete,@SourceId=ApplicationRoleId,@SourcePlatform=0,@ProgramAccessId=ProgramAccessId\r\n\t  From ProgramAccess\r\n\t  where (ObjectId=@ObjectId)and(ProgramId=@ProgramId)and(ApplicationRoleId in (Select ApplicationRoleId from @ApplicationRoles)) and (CanView = 1)\r\n\t\r\n      --Check User Access Program Platfrom Where Object is base\r\n\t  if((@ProgramAccessId is null)and(@ObjProId in (0,-1)))\r\n         Select top 1 @CanView=CanView,@CanInsert=CanInsert,@CanEdit=CanEdit,@CanDelete=CanDelete,@SourceId=ApplicationRoleId,\r\n\t                @SourcePlatform=1,@ProgramAccessId=ProgramAccessId\r\n\t    From ProgramAccess \r\n\t    where (ObjectId=@ObjectId)and(ProgramId in (0,-1))and(ApplicationRoleId in (Select ApplicationRoleId from @ApplicationRoles)) and (CanView = 1)\r\n\tend\r\n\r\n    if(@ProgramAccessId is not null)\r\n       Select @ProgramAccessId as ProgramAccessId, @CanView as CanView,@CanInsert as CanInsert,@CanEdit as CanEdit,@CanDelete as CanDelete,\r\n\t           @SourceId as SourceId,@SourcePlatform as SourcePlatform\r\nEND\r\n\r\n";
    }
}
