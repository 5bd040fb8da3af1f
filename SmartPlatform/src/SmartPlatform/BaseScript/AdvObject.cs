/*
 * Declares enums for object action, help, menu and rule kinds, each with explicit values. None
 * defines 0, so a default value of any of them matches no member.
 */
namespace SmartPlatform.BaseScript
{
	public enum AdvObjectActionType
	{
		Query = 10, Script = 11,
		Run = 12, Template = 13
	}
	public enum AdvObjectHelpType
	{
		Help = 1, Link = 2, Video = 3, Boarding = 11,
		Action = 12, Component = 13, Html = 14, Standard = 15, Text = 16
	}
	public enum AdvObjectMenuKind
	{
		Button = 1, Custom = 5
	}
	public enum AdvObjectMenuType
	{
		TopButton = 1, TopDialog = 2, MainButton = 3, MainDialog = 4
	}

	public enum AdvObjectRuleType
	{
		Access = 1, Condition = 2,
		Int = 3
	}
}
