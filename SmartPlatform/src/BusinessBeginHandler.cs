/// <summary>
/// Stores per-business, per-language page settings in BusinessBegins, such as titles, program and
/// page, meta text, themes, editor, access and a set of tag flags. Save finds the existing row by
/// BusinessId and LanguageId through Get, then updates that live row or inserts a new one. Repeated
/// saves for the same pair therefore update one row instead of adding more. Get and Load return the
/// first live match or null. Opens and both Loads list live rows. SaveToJson and LoadFromJson
/// convert to and from Json with no database call.
/// </summary>
public static class BusinessBeginHandler
{
	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			BusinessBegin Begin)
	{
		using (var json = new JsonArray())
		{
			// A missing BeginCode is filled with a new code and stored back on Begin, so the
			// caller sees the code that was saved.
			if (string.IsNullOrEmpty(Begin.BeginCode)) Begin.BeginCode = Code.GetGuid(0);
			json.Add("BusinessId", Begin.BusinessId, FieldType.Int);
			// Begin.Language must not be null, because its LanguageId is read here and again for
			// the lookup below.
			json.Add("LanguageId", Begin.Language.LanguageId, FieldType.Int);
			json.Add("LanguageActive", Begin.LanguageActive, FieldType.Bit);
			json.Add("BeginCode", Begin.BeginCode, FieldType.NVarChar);
			json.Add("BeginName", Begin.BeginName, FieldType.NVarChar);
			json.Add("BeginTitle", Begin.BeginTitle, FieldType.NVarChar);
			json.Add("BeginProgram", Begin.BeginProgram, FieldType.NVarChar);
			json.Add("BeginPage", Begin.BeginPage, FieldType.NVarChar);
			json.Add("BeginDescription", Begin.BeginDescription, FieldType.NVarChar);
			json.Add("BeginKeywords", Begin.BeginKeywords, FieldType.NVarChar);
			json.Add("BeginRobots", Begin.BeginRobots, FieldType.NVarChar);
			json.Add("BeginGenerator", Begin.BeginGenerator, FieldType.NVarChar);
			json.Add("BeginStatistics", Begin.BeginStatistics, FieldType.NVarChar);
			json.Add("BeginThemes", Begin.BeginThemes, FieldType.NVarChar);
			json.Add("BeginEditor", Begin.BeginEditor, FieldType.NVarChar);
			json.Add("BeginAccess", Begin.BeginAccess, FieldType.NVarChar);
			json.Add("IsViewPortTag", Begin.IsViewPortTag, FieldType.Bit);
			json.Add("IsCompatibleEdge", Begin.IsCompatibleEdge, FieldType.Bit);
			json.Add("IsBaseTag", Begin.IsBaseTag, FieldType.Bit);
			json.Add("IsCanonicalTag", Begin.IsCanonicalTag, FieldType.Bit);
			json.Add("IsShortLinkTag", Begin.IsShortLinkTag, FieldType.Bit);
			json.Add("IsKeywordTag", Begin.IsKeywordTag, FieldType.Bit);
			json.Add("IsLanguageTag", Begin.IsLanguageTag, FieldType.Bit);
			json.Add("IsRssTag", Begin.IsRssTag, FieldType.Bit);
			json.Add("IsCompatibleHTML5", Begin.IsCompatibleHTML5, FieldType.Bit);
			json.Add("IsSearchTag", Begin.IsSearchTag, FieldType.Bit);
			json.Add("IsOpenGraphTag", Begin.IsOpenGraphTag, FieldType.Bit);
			json.Add("IsTwitterTag", Begin.IsTwitterTag, FieldType.Bit);
			json.Add("Deleted", false);
			using (var container = new SqlOption(SqlSource.Platform))
			{
				// The path depends on the business and language pair, not on
				// Begin.BusinessBeginId. For example, saving with id 0 for business 5, language 2
				// updates live row 9 if row 9 holds that pair.
				BusinessBegin begin = BusinessBeginHandler.Get(User, RunOption, Begin.BusinessId, Begin.Language.LanguageId);
				if (begin != null)
				{
					json.Add("BusinessBeginId", begin.BusinessBeginId, FieldType.Identity);
					return Application.Query.ProUpdate(User, RunOption, container, "BusinessBegins", json, "BusinessBeginId");
				}
				else
					return Application.Query.ProInsert(User, RunOption, container, "BusinessBegins", json, "BusinessBeginId");
			}
		}
	}
	public static BusinessBegin Get(

			AdvUser User,
			RunOption RunOption,
			int BusinessId,
			int LanguageId)
	{
		using (var container = new AdvSql(SqlSource.Platform, "BusinessBegins"))
		{
			// "top 1 *" returns at most one row. Together with the Deleted filter, that is the
			// first live row for the pair.
			container.Output = "top 1 *";
			container.Append("BusinessId", BusinessId, FieldType.Int, "=");
			container.Append("LanguageId", LanguageId, FieldType.Int, "=");
			container.Append("Deleted", false, FieldType.Bit);
			using (AdvData query = Application.Query.ExecSQL(User, RunOption, container.SqlOption, container.Create()))
			{
				if (query.Read())
					return new BusinessBegin(query.RowToDetail());
				else
					return null;
			}
		}
	}
	public static BusinessBegin Load(

			AdvUser User,
			RunOption RunOption,
			int BusinessId,
			int BusinessBeginId)
	{
		using (var container = new AdvSql(SqlSource.Platform, "BusinessBegins"))
		{
			container.Output = "top 1 *";
			// BusinessId is part of the filter, so a BusinessBeginId belonging to another business
			// gives null.
			container.Append("BusinessId", BusinessId, FieldType.Int, "=");
			container.Append("BusinessBeginId", BusinessBeginId, FieldType.Int, "=");
			container.Append("Deleted", false, FieldType.Bit);
			using (AdvData query = Application.Query.ExecSQL(User, RunOption, container.SqlOption, container.Create()))
			{
				if (query.Read())
					return new BusinessBegin(query.RowToDetail());
				else
					return null;
			}
		}
	}
	public static Json SaveToJson(

			AdvUser user,
			RunOption runOption,
			BusinessBegin businessBegin,
			out ActionMessage message)
	{
		Json result = businessBegin.ToJson();
		result.Type = DataType.ClassCode;
		message = new ActionMessage(ResultType.Success, Messages.Success);
		return result;
	}
	public static BusinessBegins Opens(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		// When the query layer is not ready, this returns null, not an empty collection, so
		// callers must check for null.
		if (Application.ReadyQuery(User, RunOption))
		{
			using (var container = new AdvSql(SqlSource.Platform, "BusinessBegins"))
			{
				container.Output = "*";
				container.Append("BusinessId", BusinessId, FieldType.Int, "=");
				container.Append("Deleted", false, FieldType.Bit);
				using (AdvData query = Application.Query.ExecSQL(User, RunOption, container.SqlOption, container.Create()))
				{
					BusinessBegins begins = new BusinessBegins();
					// Every live row for the business is added in query order. No rows gives an
					// empty collection.
					while (query.Read())
						begins.Add(new BusinessBegin(query.RowToDetail()));
					return begins;
				}
			}
		}
		return null;
	}
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			// No business filter is applied, so this lists live rows across all businesses.
			string sql = @"Select * From BusinessBegins where (Deleted=0)";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}

	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption,
			int BusinessId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			string sql = @"Select * From BusinessBegins where (BusinessId=" + BusinessId + ")and(Deleted=0)";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}
	internal static BusinessBegin LoadFromJson(
			AdvUser User,
			RunOption RunOption,
			JsonList Json,
			out ActionMessage Message)
	{
		// A null input gives a DataFail message with ErrorEmptyData and a null result.
		if (Json != null)
		{
			BusinessBegin result = new BusinessBegin(Json);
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
