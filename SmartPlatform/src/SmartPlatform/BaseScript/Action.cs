/*
 * Declares three enums that tag actions by cache mode, category and type. They hold no behavior,
 * and their numbers follow member order.
 */
namespace SmartPlatform.BaseScript
{
	public enum ActionCache
	{
		/// <summary>
		/// None is 0, so an unset ActionCache or ActionCategory reads as None.
		/// </summary>
		None, 
		Full_Memory, Hour_Memory, 
		Full_DataBase, Week_DataBase, Day_DataBase, Hour_DataBase, Day_Url_DataBase, 
		Full_Cache, Hour_Cache,
		Auto, Cache, Copy, Critical, Default, DiskFile, Enable, File, Full, Full_File,
		Ignore, Master, Memory, No, NoCache, NonCache, NoneCache, Partial_File, Partial_Memory, ProgramFile,
		Server, Site, Use
	}

	public enum ActionCategory
	{
		None, Account, Security, Environment, Control, Seo, User,
		Active, Admin, AdminPanel, Advance, Advanced, All, Application, Extentions, LogManager, Platform,
		Setting, System, Template, Theme, USER
	}

	public enum ActionType
	{
		/// <summary>
		/// Normal is 1 and later members count up from it, so NoParameter is 49. A default
		/// ActionType of 0 matches no member, and inserting a member renumbers every one after it.
		/// </summary>
		Normal = 1, Systemic, Internal, Base, Develop, Platform, Protected, Object, ObjectView, Hidden, Tools, Notification, Search, SiteMap, Setting, Widget, CheckerFile, Assistant, Report, Secured, Trusted, Application,
		AccessSetting, App, Dashboard, Delete, Detail, DragObject, Edit, Import, Init, Notifications,
		OpenInBrowser, Output, Program, Result, Rule, Save, SaveQuick, Show, System, View,
		Button, Default, Menu, Help,
		WebForm, MenuForm,
		NoParameter,
	}
}
