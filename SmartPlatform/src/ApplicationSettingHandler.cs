/// <summary>
/// Reads and writes rows of the ApplicationSettings table in the platform database, and every read
/// filters to rows whose Deleted flag is false. Save(setting) and SaveSetting trim the value and
/// then call the six-argument Save. That method finds the row by name with LoadByName, updates it
/// if found and inserts it otherwise. After a successful write it mirrors the value into the
/// in-memory Application.Settings collection. SaveSettingFromServer instead chooses insert or
/// update by the setting's id and leaves the in-memory collection alone. ToData goes the other way,
/// turning an ApplicationSettings collection into an AdvData table.
/// </summary>
public static class ApplicationSettingHandler
{
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption)
	{
		using (var query = new AdvSql(SqlSource.Platform, "ApplicationSettings"))
		{
			query.SqlOption.MaxCount = -1;
			query.Append("Deleted", false, FieldType.Bit);
			query.OrderBy = "SettingName";
			return Application.Query.ExecSQL(User, RunOption, query.SqlOption, query.Create());
		}
	}
	
	public static ApplicationSetting LoadBySettingCode(

			AdvUser User,
			RunOption RunOption,
			string SettingCode)
	{
		// Single quotes in the code are doubled before it is spliced into the SQL literal, so a'b
		// becomes 'a''b'. A null code is searched as the empty string.
		string sql = @"Select top 1 * from ApplicationSettings where SettingCode='" + (SettingCode ?? "").Replace("'", "''") + "' And Deleted=0";
		using (var container = new SqlOption(SqlSource.Platform))
		{
			var query = Application.Query.ExecSQL(User, RunOption, container, sql);
			// Only the first row is read. The result is null when no live row has this code.
			if (query.Read())
				return new ApplicationSetting(query.RowToDetail());
			return null;
		}
	}
	
	public static AdvData Search(

			AdvUser User,
			RunOption RunOption,
			JsonList BaseDetail)
	{
		// This AdvSql is built from BaseDetail and also supplies the SqlPaging that is passed on
		// to the business query.
		using (var query = new AdvSql(User, RunOption, SqlSource.Platform, "ApplicationSettings", BaseDetail))
		{
			query.Output = "*";
			// Quotes in the text are doubled, and the filter is ANDed in as one bracketed group.
			// For example, abc gives ( (SettingName like '%abc%') or (SettingValue like '%abc%')
			// ).
			if (!BaseDetail.IsNullOrEmpty("Text"))
			{
				string text = BaseDetail["Text"].ToString().Replace("'", "''");
				query.AppendQuery("(", "and");
				query.AppendQuery("(SettingName like '%" + text + "%')", "");
				query.AppendQuery("(SettingValue like '%" + text + "%')", "or");
				query.AppendQuery(")", "");
			}
			query.Append("Deleted", false, FieldType.Bit);
			query.OrderBy = "SettingName";
			// Unlike the other reads here, this one runs through the user's business query object
			// for this RunOption, and it passes the paging along.
			var business = User.Business(RunOption);
			return business.Query().ExecSQL(User, RunOption, query.SqlOption, query.SqlPaging, query.Create());
		}
	}

	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			ApplicationSetting Setting)
	{
		// Null, empty and a single space are left as they are; any other value is trimmed, so "  x
		// " is stored as "x" and "  " becomes "".
		if (!string.IsNullOrEmpty(Setting.SettingValue) && Setting.SettingValue != " ")
			Setting.SettingValue = Setting.SettingValue.Trim();
		// Only name and value are passed on, so the SettingType column is not written.
		return SaveSetting(User, RunOption, Setting.SettingName, Setting.SettingValue, RestartSetting: true);
	}
	
	public static SqlResult SaveSetting(

			AdvUser User,
			RunOption RunOption,
			string SettingName,
			string SettingValue,
			bool RestartSetting)
	{
		// This is the same trim rule as Save(setting). When the value comes from there it is
		// already trimmed, and this step changes nothing.
		if (!string.IsNullOrEmpty(SettingValue) && SettingValue != " ")
			SettingValue = SettingValue.Trim();
	
		// A SettingType of 0 tells the six-argument Save to leave the SettingType column out.
		return ApplicationSettingHandler.Save(User, RunOption, SettingName, SettingValue, 0, RestartSetting);
	}
	
	public static SqlResult SaveSettingFromServer(
			AdvUser User,
			RunOption RunOption,
			ApplicationSetting Setting)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		using (var parser = new JsonArray())
		{
			parser.Add("SettingCode", Setting.SettingCode);
			parser.Add("SettingName", Setting.SettingName);
			parser.Add("SettingValue", Setting.SettingValue);
			parser.Add("Deleted", false);
			// An id above 0 updates that row, and anything else inserts. The caller's SettingCode
			// is written as given, and Application.Settings is not touched.
			if (Setting.ApplicationSettingId > 0)
			{
				parser.Add("ApplicationSettingId", Setting.ApplicationSettingId, FieldType.Identity);
				return Application.Query.ProUpdate(User, RunOption, container, "ApplicationSettings", parser, "ApplicationSettingId");
			}
			else
				return Application.Query.ProInsert(User, RunOption, container, "ApplicationSettings", parser, "ApplicationSettingId");
		}
	}
	
	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			string SettingName,
			string SettingValue,
			int SettingType,
			bool RestartSetting)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		using (var parser = new JsonArray())
		{
			// SettingType is sent only when it is non-zero, so an update with type 0 keeps the
			// stored type.
			if (SettingType != 0)
				parser.Add("SettingType", SettingType.ToString(), FieldType.Int);
			parser.Add("SettingValue", SettingValue);
			// A new code from Code.GetGuid(0) is added on both paths, so an update also writes a
			// new SettingCode to the row.
			parser.Add("SettingCode", Code.GetGuid(0));
			string ApplicationSettingId = "";
			// The first live row with this name decides the path: its id means update, and no row
			// means insert.
			AdvData query = LoadByName(User, RunOption, SettingName);
			if (query.Read()) ApplicationSettingId = query["ApplicationSettingId"].ToString();
			SqlResult result;
			int SaveSettingId;
			if (!string.IsNullOrEmpty(ApplicationSettingId))
			{
				// SaveSettingId comes from the looked-up id. If the text does not parse, it stays
				// 0.
				int.TryParse(ApplicationSettingId, out SaveSettingId);
				parser.Add("ApplicationSettingId", ApplicationSettingId, FieldType.Identity);
				result = Application.Query.ProUpdate(User, RunOption, container, "ApplicationSettings", parser, "ApplicationSettingId");
			}
			else
			{
				// SettingName and Deleted are only sent on insert. An update keeps the name the
				// row was found by.
				parser.Add("SettingName", SettingName);
				parser.Add("Deleted", "false", FieldType.Bit);
				result = Application.Query.ProInsert(User, RunOption, container, "ApplicationSettings", parser, "ApplicationSettingId");
				// On a successful insert, the new identity comes back in ResultId and becomes the
				// id for the cached entry.
				if (result.ResultType == ResultType.Success) SaveSettingId = System.Convert.ToInt32(result.ResultId);
				else SaveSettingId = 0;
			}
			if (result.ResultType == ResultType.Success)
			{
				// The cache changes only after a successful save. A new name is added with its id,
				// and an existing entry gets only the new value.
				if (Application.Settings[SettingName] == null)
					Application.Settings.Add(SaveSettingId, SettingName, SettingValue);
				else
					Application.Settings[SettingName].SettingValue = SettingValue;
			}
			return result;
		}
	}
	
	public static bool DeleteSetting(
			AdvUser User,
			RunOption RunOption,
			string SettingName,
			bool RestartSetting)
	{
		return false;
	}
	
	public static SqlResult DeleteSetting(

			AdvUser User,
			RunOption RunOption,
			string ApplicationSettingId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		using (var parser = new JsonArray())
		{
			parser.Add("ApplicationSettingId", ApplicationSettingId, FieldType.Identity);
			return Application.Query.ProDelete(User, RunOption, container, "ApplicationSettings", parser, "ApplicationSettingId");
		}
	}
	
	public static AdvData Load(

			AdvUser User,
			RunOption RunOption,
			string ApplicationSettingId)
	{
		// Text that is not an integer parses to 0, so the query looks for id 0. Only the parsed
		// integer reaches the SQL.
		int.TryParse(ApplicationSettingId, out int settingId);
		using (var container = new SqlOption(SqlSource.Platform))
			return Application.Query.ExecSQL(User, RunOption, container, "Select top 1 * from ApplicationSettings where (ApplicationSettingId=" + settingId + ")and(Deleted=0)");
	}
	
	
	public static ApplicationSetting LoadById(

			AdvUser User,
			RunOption RunOption,
			string ApplicationSettingId)
	{
		// Parsing works as in Load. The method returns null when no live row has the id.
		int.TryParse(ApplicationSettingId, out int settingId);
		using (var container = new SqlOption(SqlSource.Platform))
		{
			var query = Application.Query.ExecSQL(User, RunOption, container, "Select top 1 * from ApplicationSettings where (ApplicationSettingId=" + settingId + ")and(Deleted=0)");
			if (query.Read())
				return new ApplicationSetting(query.RowToDetail());
			return null;
		}
	}

	public static AdvData LoadByName(

			AdvUser User,
			RunOption RunOption,
			string SettingName)
	{
		// The name goes through Code.Quote with a single quote before it is spliced in. Save
		// relies on Read() to tell whether a row exists.
		using (var container = new SqlOption(SqlSource.Platform))
			return Application.Query.ExecSQL(User, RunOption, container, "Select top 1 * from ApplicationSettings where (SettingName=" + Code.Quote(SettingName, "'") + ")and(Deleted=0) ");
	}
	
	/// <summary>
	/// The live ApplicationSettings row with this code, or null.
	/// </summary>
	internal static ApplicationSetting GetByCode(
			AdvUser User,
			RunOption RunOption,
			string SettingCode)
	{
		using (var container = new AdvSql(SqlSource.Platform, "ApplicationSettings"))
		{
			container.Append("SettingCode", SettingCode, FieldType.NVarChar, "=");
			container.Append("Deleted", false, FieldType.Bit);
			using AdvData query = Application.Query.ExecSQL(User, RunOption, container.SqlOption, container.Create());
			// The row is copied into an ApplicationSetting before the using declaration disposes
			// the query at method exit.
			if (query.Read())
				return new ApplicationSetting(query.RowToDetail());
			return null;
		}
	}
	
	public static AdvData ToData(
			AdvUser User,
			RunOption RunOption,
			ApplicationSettings settings)
	{
		AdvData result = new AdvData();
		try
		{
			// ri is the row index passed to each item's ToData, counting 0, 1, 2 in enumeration
			// order.
			int ri = 0;
			foreach (var item in settings)
			{
				var dr = item.ToData(ri);
				result.Table.Add(dr);
				ri++;
			}
			result.SqlResult.ResultType = ResultType.Success;
		}
		catch (System.Exception e)
		{
			// On an exception the error is logged and SqlResult becomes DataFail with id -1 and
			// the message. Any rows added before the failure stay in Table.
			Application.Savelog(User, RunOption, LogType.System, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), e.Message);
			result.SqlResult = new SqlResult(ResultType.DataFail, -1, e.Message);
		}
		return result;
	}
}
