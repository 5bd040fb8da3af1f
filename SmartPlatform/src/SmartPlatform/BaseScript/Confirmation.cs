/*
 * Declares confirmation input kinds numbered 1 to 10, with no 0, and connection states that start
 * at Unknown.
 */
namespace SmartPlatform.BaseScript
{
	public enum ConfirmType
	{
		Text = 1, Number = 2, Mobile = 3, Email = 4, Url = 5, Captcha = 6,
		Basic = 7, EmailOptional = 8, SmartMobileOptional = 9, mobile = 10
	}

	public enum ConnectionType
	{
		Unknown,
		Error,
		Connect,
		Disconnect,
		Business,
		Connected,
		Ok,
		Success
	}
}
