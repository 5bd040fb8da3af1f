/*
 * Declares four access-control enums with no behaviour attached. Each member takes an implicit
 * value counting from zero in declaration order, so inserting or reordering members shifts the
 * numbers of all later ones.
 */
namespace SmartPlatform.Security
{
	/// <summary>
	/// Members take implicit values from zero, so None is the default of an unassigned field.
	/// </summary>
	public enum AccessLevel
	{
		None, Policy, Access,
		Nothing
	}
	public enum AccessRole
	{
		/// <summary>
		/// Case variants such as ADMIN and Admin, or delete and Delete, are separate members with
		/// separate values.
		/// </summary>
		CanVisible, CanInsert, CanEdit, CanDelete,
		ADMIN, Access, Add, AddEdit, Admin, Administer, Administrator, Clear, Create, Delete,
		DeleteObject, Deleted, Deleter, Design, Developer, Develops, Edit, Editor, Element, Full,
		HardDelete, Insert, Manage, ManageSystem, Manager, Modification, Modify, New, Operator, Owner,
		Provider, READ, Remove, Replace, Report, Sales, Save, SaveObject, Select, SuperAdmin,
		SuperUser, Supervisor, Update, View, WRITE, Write, Writer, create, delete, edit
	}
	public enum AccessSource
	{
		None, User, Group, Permission
	}
	public enum AccessType
	{
		Access, Permission, AccessPermission, PermissionAccess,
		AccessLevel, Admin, All, Both, None, Portal
	}
}
