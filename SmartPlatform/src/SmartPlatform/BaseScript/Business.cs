/*
 * Declares business enums. BusinessConnectionType has one member, DataBase, which is also its
 * default.
 */
namespace SmartPlatform.BaseScript
{
	public enum BusinessConnectionType
	{
		DataBase
	}

	public enum BusinessRewritingType
	{
		URLRewriting, HeaderRewriting, Redirecting
	}
	public enum BusinessStatusType
	{
		Running, SendStatus, Error, Ok
	}
}
