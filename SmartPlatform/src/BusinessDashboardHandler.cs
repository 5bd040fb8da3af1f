/*
 * Manages BusinessBoards rows: dashboards with a code, title, type, themes and show-page flag,
 * optionally linked to an application class. Save writes the full record, inserting or updating by
 * id. SaveOption updates only the display fields and class of an existing board. Delete passes the
 * board id to ProDelete. Loads lists a business's live boards.
 */
using System.Web;

public static class BusinessDashboardHandler
{
	public static SqlResult Delete(

			AdvUser User,
			RunOption RunOption,
			BusinessDashboard board)
	{
		SqlResult result = new SqlResult();
		using (var container = new SqlOption(SqlSource.Platform))
		using (var json = new JsonArray())
		{
			json.Add("BusinessBoardId", board.BusinessBoardId, FieldType.Identity);
			result = Application.Query.ProDelete(User, RunOption, container, "BusinessBoards", json, "BusinessBoardId");
		}
		return result;
	}

	/// <summary>
	/// The business's non-deleted boards; applicationClassId is not used.
	/// </summary>
	public static AdvData Loads(

			AdvUser User,
			RunOption RunOption,
			int businessId,
			string applicationClassId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			// businessId goes in through AddParameter rather than being spliced into the SQL text.
			string sql = @"Select * From BusinessBoards where (Deleted=0)and(BusinessId=" + container.AddParameter(businessId) + ")";
			return Application.Query.ExecSQL(User, RunOption, container, sql);
		}
	}

	public static SqlResult Save(

			AdvUser User,
			RunOption RunOption,
			BusinessDashboard Base)
	{
		using (JsonList json = new JsonArray())
		{
			// A missing BoardCode is generated and stored back on Base.
			if (string.IsNullOrEmpty(Base.BoardCode)) Base.BoardCode = Code.GetGuid(0);
			json.Add("BusinessId", Base.BusinessId, FieldType.Int);
			// ApplicationClassId is written only when a class is set, so an update without one
			// leaves the stored value unchanged.
			if (Base.ApplicationClass != null) json.Add("ApplicationClassId", Base.ApplicationClass.ApplicationClassId, FieldType.Int);
			json.Add("BoardCode", Base.BoardCode, FieldType.NVarChar);
			json.Add("BoardTitle", Base.BoardTitle, FieldType.NVarChar);
			json.Add("BoardType", (int)Base.BoardType, FieldType.Int);
			json.Add("BoardThemes", Base.BoardThemes, FieldType.NVarChar);
			json.Add("BoardShowPage", Base.BoardShowPage, FieldType.Bit);
			json.Add("Deleted", "false", FieldType.Bit);
			using (var container = new SqlOption(SqlSource.Platform))
				if (Base.BusinessBoardId > 0)
				{
					json.Add("BusinessBoardId", Base.BusinessBoardId.ToString(), FieldType.Identity);
					return Application.Query.ProUpdate(User, RunOption, container, "BusinessBoards", json, "BusinessBoardId");
				}
				else
					return Application.Query.ProInsert(User, RunOption, container, "BusinessBoards", json, "BusinessBoardId");
		}
	}

	public static SqlResult SaveOption(

			AdvUser User,
			RunOption RunOption,
			BusinessDashboard Board)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		using (var json = new JsonArray())
		{
			// This needs an existing BusinessBoardId and a non-null ApplicationClass. Code, type
			// and BusinessId are not written here.
			json.Add("BusinessBoardId", Board.BusinessBoardId, FieldType.Identity);
			json.Add("ApplicationClassId", Board.ApplicationClass.ApplicationClassId, FieldType.Int);
			json.Add("BoardTitle", Board.BoardTitle, FieldType.NVarChar);
			json.Add("BoardThemes", Board.BoardThemes, FieldType.NVarChar);
			json.Add("BoardShowPage", Board.BoardShowPage, FieldType.Bit);
			return Application.Query.ProUpdate(User, RunOption, container, "BusinessBoards", json, "BusinessBoardId");
		}
	}
}
