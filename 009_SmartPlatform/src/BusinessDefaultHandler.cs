public static class BusinessDefaultHandler
{
	/// <summary>
	/// The argument is not used, and a new empty default is always returned.
	/// </summary>
	public static BusinessDefault Get(AdvUser user, RunOption runOption, string v)
	{
		return new BusinessDefault();
	}
	
	public static BusinessDefault Load(

			AdvUser User,
			RunOption RunOption,
			int BusinessDefaultId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			using (AdvData query = Application.Query.ExecSQL(User, RunOption, container, @"Select * From BusinessDefaults where (Deleted=0)and(BusinessDefaultId=" + BusinessDefaultId + ")"))
			{
				if (query.Read())
					return new BusinessDefault(query.RowToDetail());
				else
					return null;
			};
		}
	}

	public static Json SaveToJson(

			AdvUser user,
			RunOption runOption,
			BusinessDefault businessDefault,
			out ActionMessage message)
	{
		Json result = businessDefault.ToJson();
		result.Type = DataType.ClassCode;
		message = new ActionMessage(ResultType.Success, Messages.Success);
		return result;
	}

	public static AdvData Loads(

			AdvUser user,
			RunOption runOption)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessDefaults where (Deleted=0)";
			return Application.Query.ExecSQL(user, runOption, container, sql);
		}
	}

	/// <summary>
	/// businessId is not used, so defaults for every business are returned.
	/// </summary>
	public static AdvData Loads(

			AdvUser user,
			RunOption runOption,
			int businessId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessDefaults where (Deleted=0)";
			return Application.Query.ExecSQL(user, runOption, container, sql);
		}
	}

	/// <summary>
	/// Always returns DataFail with Id -1 and writes nothing.
	/// </summary>
	public static SqlResult Save(AdvUser user, RunOption runOption, BusinessDefault @default)
	{
		return new SqlResult(ResultType.DataFail, -1, "");
	}

	internal static BusinessDefault LoadFromJson(

			AdvUser User,
			RunOption RunOption,
			JsonList Json,
			out ActionMessage Message)
	{
		if (Json != null)
		{
			BusinessDefault result = new BusinessDefault(Json);
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			return result;
		}
		else
		{
			Message = new ActionMessage(ResultType.DataFail, Messages.ErrorEmptyData, "input is null");
			return null;
		}
	}

	/// <summary>
	/// Always returns DataFail with Id -1 and deletes nothing.
	/// </summary>
	public static SqlResult Delete(AdvUser user, RunOption runOption, int businessDefaultId)
	{
		return new SqlResult(ResultType.DataFail, -1, "");
	}
}
