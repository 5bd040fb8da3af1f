namespace SmartPlatform.Security
{
	/// <summary>
	/// Members take implicit values from zero, so None is the default of an unassigned field.
	/// </summary>
	public enum AccessLevel
	{
		None, Policy, Access
	}
	public enum AccessRole
	{
		CanVisible, CanInsert, CanEdit, CanDelete
	}
	public enum AccessSource
	{
		None, User, Group, Permission
	}
	public enum AccessType
	{
		Access, Permission, AccessPermission, PermissionAccess
	}
}
