/// <summary>
/// Column and request field names of the admin pages (program access, group roles, restrictions
/// and starts); each name is its own value.
/// </summary>
internal static class AdvColumnNames
{
    public const string ApplicationRoleId = nameof(ApplicationRoleId);
    public const string CanDelete = nameof(CanDelete);
    public const string CanEdit = nameof(CanEdit);
    public const string CanInsert = nameof(CanInsert);
    public const string CanView = nameof(CanView);
    public const string GroupId = nameof(GroupId);
    public const string ObjectCount = nameof(ObjectCount);
    public const string ObjectId = nameof(ObjectId);
    public const string ProgramAccessId = nameof(ProgramAccessId);
    public const string RestrictName = nameof(RestrictName);
    public const string RestrictNote = nameof(RestrictNote);
    public const string RestrictTitle = nameof(RestrictTitle);
    public const string RoleName = nameof(RoleName);
    public const string RoleNote = nameof(RoleNote);
    public const string RoleTitle = nameof(RoleTitle);
    public const string UserRestrictId = nameof(UserRestrictId);
    public const string UserRoleId = nameof(UserRoleId);
    public const string UserStartId = nameof(UserStartId);
}
