/*
 * Declares boarding styles. None is 0 and so is the default.
 */
namespace SmartPlatform.BaseScript
{
	public enum BoardingType
	{
		None, Tour, Tooltips, Modal,
		NoBoarding
	}
}
