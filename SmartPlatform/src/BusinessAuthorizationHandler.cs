/// <summary>
/// Reads and writes BusinessAuthorizations rows, which hold a business's authorization provider,
/// client id, client secret and redirect URL. Delete is a soft delete that sets Deleted=1 on one
/// row, and every read skips deleted rows. Opens builds a BusinessAuthorizations collection from
/// the rows Loads returns. When Application.ReadyQuery is false, Loads returns a DataFail AdvData
/// and Opens returns null. SaveToJson and LoadFromJson convert between the object and Json without
/// touching the database.
/// </summary>
public static class BusinessAuthorizationHandler
{
	public static SqlResult Delete(

			AdvUser User,
			RunOption RunOption,
			int BusinessAuthorizationId)
	{
		// The row stays in the table with Deleted=1, so later reads skip it. The integer id is
		// spliced straight into the SQL.
		using (var container = new SqlOption(SqlSource.Platform))
			return Application.Query.RunSQL(User, RunOption, container, @"Update top(1) BusinessAuthorizations Set Deleted=1 where BusinessAuthorizationId=" + BusinessAuthorizationId);
	}
	
	public static BusinessAuthorization Load(

			AdvUser User,
			RunOption RunOption,
			int BusinessId,
			int BusinessAuthorizationId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			using (AdvData query = Application.Query.ExecSQL(User, RunOption, container, @"Select * From BusinessAuthorizations where (Deleted=0)and(BusinessAuthorizationId=" + BusinessAuthorizationId + ")"))
			{
				if (query.Read())
					return new BusinessAuthorization(query.RowToDetail());
				else
					return null;
			};
		}
	}
	
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		// When the query layer is not ready, the method returns a DataFail result with id -1
		// instead of querying.
		if (Application.ReadyQuery(User, RunOption))
		{
			using (var container = new SqlOption(SqlSource.Platform))
				return Application.Query.ExecSQL(User, RunOption, container, @"Select * From BusinessAuthorizations where (Deleted=0)and(BusinessId=" + BusinessId + ")");
		}
		else
			return new AdvData(ResultType.DataFail, -1, "Cannot open Database");
	}
	
	public static BusinessAuthorizations Opens(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		if (Application.ReadyQuery(User, RunOption))
		{
			using (var container = new SqlOption(SqlSource.Platform))
			{
				// Rows are copied with RowToDetail before the query is disposed. No rows gives an
				// empty collection, not null.
				using (var query = Loads(User, RunOption, BusinessId))
				{
					BusinessAuthorizations result = new BusinessAuthorizations();
					while (query.Read())
						result.Add(new BusinessAuthorization(query.RowToDetail()));
					return result;
				}
			}
		}
		return null;
	}
	
	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			BusinessAuthorization Authorization)
	{
		using (var json = new JsonArray())
		{
			json.Add("BusinessId", Authorization.BusinessId, FieldType.Int);
			json.Add("AuthorizationParentId", Authorization.AuthorizationParentId, FieldType.Int);
			json.Add("AuthorizationProvider", Authorization.AuthorizationProvider, FieldType.NVarChar);
			json.Add("AuthorizationClientID", Authorization.AuthorizationClientID, FieldType.NVarChar);
			json.Add("AuthorizationClientSecret", Authorization.AuthorizationClientSecret, FieldType.NVarChar);
			json.Add("AuthorizationRedirectURL", Authorization.AuthorizationRedirectURL, FieldType.NVarChar);
			json.Add("Deleted", false);
			using (var container = new SqlOption(SqlSource.Platform))
				if (Authorization.BusinessAuthorizationId > 0)
				{
					json.Add("BusinessAuthorizationId", Authorization.BusinessAuthorizationId, FieldType.Identity);
					return Application.Query.ProUpdate(User, RunOption, container, "BusinessAuthorizations", json, "BusinessAuthorizationId");
				}
				else
					return Application.Query.ProInsert(User, RunOption, container, "BusinessAuthorizations", json, "BusinessAuthorizationId");
		}
	}
	public static Json SaveToJson(

			AdvUser user,
			RunOption runOption,
			BusinessAuthorization businessAuthorization,
			out ActionMessage message)
	{
		Json result = businessAuthorization.ToJson();
		// The Json is marked as ClassCode, and the message is always Success.
		result.Type = DataType.ClassCode;
		message = new ActionMessage(ResultType.Success, Messages.Success);
		return result;
	}
	
	internal static BusinessAuthorization LoadFromJson(
			AdvUser User,
			RunOption RunOption,
			JsonList Json,
			out ActionMessage Message)
	{
		// A null input gives a DataFail message with ErrorEmptyData and a null result. No database
		// call is made.
		if (Json != null)
		{
			var result = new BusinessAuthorization(Json);
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			return result;
		}
		else
		{
			Message = new ActionMessage(ResultType.DataFail, Messages.ErrorEmptyData, "input is null");
			return null;
		}
	}
}
