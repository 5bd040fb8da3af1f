namespace SmartPlatform.BaseScript
{
	/// <summary>
	/// None is zero, so an unset cache option means no caching; inserting a member shifts every
	/// later stored value.
	/// </summary>
	public enum ActionCache
	{
		None, 
		Full_Memory, Hour_Memory, 
		Full_DataBase, Week_DataBase, Day_DataBase, Hour_DataBase, Day_Url_DataBase, 
		Full_Cache, Hour_Cache
	}

	public enum ActionCategory
	{
		None, Account, Security, Environment, Control, Seo, User
	}

	public enum ActionType
	{
		/// <summary>
		/// Numbering starts at one, so a default zero value matches no named action type.
		/// </summary>
		Normal = 1, Systemic, Internal, Base, Develop, Platform, Protected, Object, ObjectView, Hidden, Tools, Notification, Search, SiteMap, Setting, Widget, CheckerFile, Assistant, Report, Secured, Trusted, Application
	}
}
