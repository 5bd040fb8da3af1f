/// <summary>
/// Reads rows of BusinessBackups from the platform database, skipping those flagged Deleted. Each
/// overload opens a SqlOption, runs its query through Application.Query.ExecSQL and returns the
/// result; the first binds BusinessId through the container's AddParameter.
/// </summary>
public static class BusinessBackupHandler
{
	/// <summary>
	/// The live backups of BusinessId.
	/// </summary>
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessBackups where (Deleted=0)and(BusinessId=" + container.AddParameter(BusinessId) + ")";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}

	/// <summary>
	/// With no BusinessId, this returns the undeleted backups of every business.
	/// </summary>
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessBackups where (Deleted=0)";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}
}
