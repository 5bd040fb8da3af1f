/// <summary>
/// Reads and saves BusinessConnections rows, each holding a business's connection code, type, name,
/// data type, data version and connection string. Open fetches one live row by id, with TimeOut -1
/// in its SqlOption. Save inserts or updates by id, Loads lists a business's live rows, and
/// SaveToJson converts a connection to Json.
/// </summary>
public static class BusinessConnectionHandler
{
	
	public static BusinessConnection Open(

			AdvUser User,
			RunOption RunOption,
			int BusinessConnectionId)
	{
		// The integer id is spliced into the SQL. The method returns null when no live row
		// matches.
		string sql = "Select top 1 * from BusinessConnections where ";
		sql += "BusinessConnectionId=" + BusinessConnectionId + " and Deleted=0";
		using (var container = new SqlOption(SqlSource.Platform, TimeOut: -1))
		{
			var query = Application.Query.ExecSQL(User, RunOption, container, sql);
			if (query.Read())
				return new BusinessConnection(query.RowToDetail());
			return null;
		}
	}

	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			BusinessConnection Connection)
	{
		using (var json = new JsonArray())
		{
			// A missing ConnectionCode is generated and written back onto Connection before
			// saving.
			if (string.IsNullOrEmpty(Connection.ConnectionCode)) Connection.ConnectionCode = Code.GetGuid(0);
			json.Add("BusinessId", Connection.BusinessId, FieldType.Int);
			json.Add("ConnectionCode", Connection.ConnectionCode, FieldType.NVarChar);
			// ConnectionType is stored as the integer value of its enum.
			json.Add("ConnectionType", (int)Connection.ConnectionType, FieldType.Int);
			json.Add("ConnectionName", Connection.ConnectionName, FieldType.NVarChar);
			json.Add("ConnectionDataType", Connection.ConnectionDataType, FieldType.NVarChar);
			json.Add("ConnectionDataVersion", Connection.ConnectionDataVersion, FieldType.NVarChar);
			json.Add("ConnectionString", Connection.ConnectionString, FieldType.NVarChar);
			json.Add("Deleted", "false", FieldType.Bit);
			using (var container = new SqlOption(SqlSource.Platform))
				if (Connection.BusinessConnectionId > 0)
				{
					json.Add("BusinessConnectionId", Connection.BusinessConnectionId, FieldType.Identity);
					return Application.Query.ProUpdate(User, RunOption, container, "BusinessConnections", json, "BusinessConnectionId");
				}
				else
					return Application.Query.ProInsert(User, RunOption, container, "BusinessConnections", json, "BusinessConnectionId");
		}
	}
	public static Json SaveToJson(

			AdvUser User,
			RunOption RunOption,
			BusinessConnection Connection,
			out ActionMessage message)
	{
		Json result = Connection.ToJson();
		result.Type = DataType.ClassCode;
		message = new ActionMessage(ResultType.Success, Messages.Success);
		return result;
	}

	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessConnections WHERE (Deleted = 0)and(BusinessId=" + BusinessId + ")";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}
}
