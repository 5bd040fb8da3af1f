/*
 * Reads, lists, saves and soft-deletes per-business default settings held in the BusinessDefaults
 * table, always skipping rows marked deleted when reading. Load turns the first matching row into
 * a BusinessDefault and attaches its application class from Application.ApplicationInfo.Classes.
 * Save first looks up the live row for the same business and class, then updates that row or
 * inserts a new one. LoadFromJson and SaveToJson only convert between the object and Json and
 * never touch the database. Get ignores its inputs and returns an empty default.
 */
using System;

public static class BusinessDefaultHandler
{
	/// <summary>
	/// The argument is not used, and a new empty default is always returned.
	/// </summary>
	public static BusinessDefault Get(AdvUser user, RunOption runOption, string v)
	{
		return new BusinessDefault();
	}
	
	/// <summary>
	/// Returns null when no live row has this id; otherwise it builds the default from the first
	/// row read.
	/// </summary>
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
				{
					// The class is not filled from the row by BusinessDefault itself: it is set here.
					BusinessDefault result = new BusinessDefault(query.RowToDetail());
					// When the column is null or not an integer, the parse fails and
					// ApplicationClass stays as the constructor left it.
					if (int.TryParse(query["ApplicationClassId"]?.ToString(), out int applicationClassId))
						result.ApplicationClass = Application.ApplicationInfo.Classes[applicationClassId];
					return result;
				}
				else
					return null;
			};
		}
	}

	/// <summary>
	/// Nothing is stored here. The default is serialized, tagged as DataType.ClassCode, and
	/// reported as a success whatever its content.
	/// </summary>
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

	/// <summary>
	/// Lists the live defaults of every business, in no set order.
	/// </summary>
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
	/// The live defaults of one business.
	/// </summary>
	public static AdvData Loads(

			AdvUser user,
			RunOption runOption,
			int businessId)
	{
		// Each Append adds a filter, so rows must match both the business id and Deleted=false.
		// Sorting by ApplicationClassId puts each class's default in a stable place.
		using (AdvSql sql = new AdvSql(SqlSource.Platform, "BusinessDefaults"))
		{
			sql.Append("BusinessId", businessId, FieldType.Int);
			sql.Append("Deleted", false, FieldType.Boolean);
			sql.OrderBy = "ApplicationClassId";
			return Application.Query.ExecSQL(user, runOption, sql.SqlOption, sql.Create());
		}
	}

	/// <summary>
	/// Keeps one live default per business and application class, as the program defaults do: the
	/// live row of the pair is updated, otherwise a row is inserted. A missing code gets a GUID.
	/// </summary>
	public static SqlResult Save(AdvUser user, RunOption runOption, BusinessDefault @default)
	{
		using (JsonList json = new JsonArray())
		{
			if (String.IsNullOrEmpty(@default.DefaultCode))
			{
				@default.DefaultCode = Code.GetGuid();
			}
			// ApplicationClass must not be null: its id is stored and looked up below.
			json.Add("BusinessId", @default.BusinessId, FieldType.Int);
			json.Add("ApplicationClassId", @default.ApplicationClass.ApplicationClassId, FieldType.Int);
			json.Add("DefaultCode", @default.DefaultCode, FieldType.Text);
			json.Add("DefaultThemes", @default.DefaultThemes, FieldType.Text);
			json.Add("DefaultAppThemes", @default.DefaultAppThemes, FieldType.Text);
			json.Add("DefaultDirectory", @default.DefaultDirectory, FieldType.Text);
			json.Add("DefaultPage", @default.DefaultPage, FieldType.Text);
			json.Add("DefaultWebApp", @default.DefaultWebApp, FieldType.Text);
			json.Add("DefaultObject", @default.DefaultObject, FieldType.Text);
			json.Add("DefaultBrowse", @default.DefaultBrowse, FieldType.Text);
			json.Add("DefaultComplete", @default.DefaultComplete, FieldType.Text);
			json.Add("DefaultLogin", @default.DefaultLogin, FieldType.Text);
			json.Add("DefaultAlert", @default.DefaultAlert, FieldType.Text);
			json.Add("DefaultService", @default.DefaultService, FieldType.Text);
			json.Add("DefaultBegin", @default.DefaultBegin, FieldType.Text);
			json.Add("DefaultNotification", @default.DefaultNotification, FieldType.Text);
			json.Add("DefaultSecurity", @default.DefaultSecurity, FieldType.Text);
			json.Add("DefaultQuickMenu", @default.DefaultQuickMenu, FieldType.Text);
			json.Add("DefaultMainMenu", @default.DefaultMainMenu, FieldType.Text);
			json.Add("DefaultProfileMenu", @default.DefaultProfileMenu, FieldType.Text);
			json.Add("DefaultApplicationMenu", @default.DefaultApplicationMenu, FieldType.Text);
			json.Add("DefaultKeyActive", @default.DefaultKeyActive, FieldType.Text);
			json.Add("DefaultKeyTime", @default.DefaultKeyTime, FieldType.Text);
			json.Add("DefaultSelectProgram", @default.DefaultSelectProgram, FieldType.Text);
			json.Add("DefaultSelectBusiness", @default.DefaultSelectBusiness, FieldType.Text);
			json.Add("DefaultSecurityThirdParty", @default.DefaultSecurityThirdParty, FieldType.Text);
			// Every saved row is written as live, whether it is updated or newly inserted.
			json.Add("Deleted", "0", FieldType.Boolean);
			using (AdvSql sql = new AdvSql(SqlSource.Platform, "BusinessDefaults"))
			{
				// The lookup asks for at most one id. If several live rows share the same business
				// and class, only the one returned is updated.
				sql.Output = "top 1 BusinessDefaultId";
				sql.Append("BusinessId", @default.BusinessId, FieldType.Int);
				sql.Append("ApplicationClassId", @default.ApplicationClass.ApplicationClassId, FieldType.Int);
				sql.Append("Deleted", false, FieldType.Boolean);
				// The id is read as a string, so the check below can tell a found row from no
				// match. With no match, the code falls through to an insert.
				string businessDefaultId = Application.Query.ExecSQLScaler(user, runOption, sql.SqlOption, sql.Create(), "BusinessDefaultId").Result.ToString();
				using (SqlOption option = new SqlOption(SqlSource.Platform))
				{
					if (!string.IsNullOrEmpty(businessDefaultId))
					{
						// The found id is added as the key column named in ProUpdate's last
						// argument, so only that row is changed.
						json.Add("BusinessDefaultId", businessDefaultId, FieldType.Auto);
						return Application.Query.ProUpdate(user, runOption, option, "BusinessDefaults", json, "BusinessDefaultId");
					}
					return Application.Query.ProInsert(user, runOption, option, "BusinessDefaults", json, "BusinessDefaultId");
				}
			}
		}
	}

	/// <summary>
	/// A null Json gives null and a DataFail message. Any other input is passed to the
	/// BusinessDefault constructor without checking its fields and is reported as a success.
	/// </summary>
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
	/// A soft delete: Deleted is set to 1 on the row.
	/// </summary>
	public static SqlResult Delete(AdvUser user, RunOption runOption, int businessDefaultId)
	{
		using (AdvSql sql = new AdvSql(SqlSource.Platform, "BusinessDefaults"))
		{
			// AddField sets the value to write and Append adds the row filter. Only the row with
			// this id is marked deleted, and an unknown id changes no row.
			sql.AddField("Deleted", true, FieldType.Boolean);
			sql.Append("BusinessDefaultId", businessDefaultId, FieldType.Int);
			return Application.Query.RunSQL(user, runOption, sql.SqlOption, sql.CreateUpdate());
		}
	}
}
