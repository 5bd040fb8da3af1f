namespace SmartPlatform.BaseScript
{
	// رویدادهایی که در برنامه اتفاق می افتد
	public enum ApplicationEvent
	{
		UserRestrictAction, ActiveDirectoryDomain
	}

	/// <summary>
	/// Implicit values start at zero, so Install is the default mode; reordering changes stored or
	/// compared numbers.
	/// </summary>
	public enum ApplicationMode
	{
		Install, Develop, Run, Upgrade, Verification, Suspend
	}

	public enum ApplicationRoot
	{
		SmartPortal, SmartService, SmartClient, SmartWorker
	}

	public enum ApplicationSource
	{
		DataBase, Webservice
	}

	public enum ApplicationState
	{
		/// <summary>
		/// Start is zero and is the default for an unassigned state.
		/// </summary>
		Start, Warning, Error, Run
	}

	public enum ApplicationStatusType
	{
		Running, SendStatus
	}

	public enum ApplicationStructure
	{
		Website, Software, Static, Service
	}

	public enum ApplicationType
	{
		Personal, Enterprise, Holding, Unlimited
	}

	public enum BackupStatus
	{
		/// <summary>
		/// No zero member exists, so a default value is neither success nor failure.
		/// </summary>
		Success = 1, Failure = 2
	}

	public enum BarcodeType
	{
		Code39, Code128, QR_Code
	}
}
