/*
 * Declares enums for application events, mode, root, source, state, structure and type, plus
 * backup and barcode kinds. They hold no logic.
 */
namespace SmartPlatform.BaseScript
{
	// رویدادهایی که در برنامه اتفاق می افتد
	public enum ApplicationEvent
	{
		UserRestrictAction, ActiveDirectoryDomain
	}

	/// <summary>
	/// Install is 0, so an unset ApplicationMode reads as Install.
	/// </summary>
	public enum ApplicationMode
	{
		Install, Develop, Run, Upgrade, Verification, Suspend,
		Checking, DEV, Debug, Development, None, Normal, Production, Setup, SmartPortal, Systemic,
		Test, Update
	}

	public enum ApplicationRoot
	{
		SmartPortal, SmartService, SmartClient, SmartWorker,
		Net, Platform, Standard
	}

	public enum ApplicationSource
	{
		DataBase, Webservice,
		Local, Server, SmartPlatform, WebForm
	}

	public enum ApplicationState
	{
		Start, Warning, Error, Run
	}

	public enum ApplicationStatusType
	{
		Running, SendStatus
	}

	public enum ApplicationStructure
	{
		Website, Software, Static, Service,
		IndexHome
	}

	public enum ApplicationType
	{
		Personal, Enterprise, Holding, Unlimited,
		SmartPortal
	}

	public enum BackupStatus
	{
		/// <summary>
		/// Starts at 1, so a default BackupStatus of 0 matches neither member.
		/// </summary>
		Success = 1, Failure = 2
	}

	public enum BarcodeType
	{
		Code39, Code128, QR_Code,
		Matrix
	}
}
