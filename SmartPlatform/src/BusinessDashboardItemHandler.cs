/// <summary>
/// Saves and lists BusinessBoardItems, the entries on a dashboard board with parent id, event,
/// value, title, type, loading mode, footer, style, class and order. SaveItem inserts when the
/// item's id is 0 and updates otherwise. After a successful insert it stores the new id on the
/// item, so a later save updates the same row. Loads returns a board's live items sorted by
/// ItemOrder.
/// </summary>
public static class BusinessDashboardItemHandler
{
	public static SqlResult GetItemOrder(AdvUser user, RunOption runOption, string businessBoardItemId)
	{
		return new SqlResult();
	}

	public static SqlResult SaveItem(

			AdvUser User,
			RunOption RunOption,
			BusinessDashboard Dashboard,
			BusinessDashboardItem Item)
	{
		using (JsonList json = new JsonArray())
		{
			// A missing ItemCode is generated and written back onto the item.
			if (string.IsNullOrEmpty(Item.ItemCode)) Item.ItemCode = Code.GetGuid(0);
			json.Add("BusinessBoardId", Item.BusinessBoardId, FieldType.Int);
			json.Add("ParentId", Item.ParentId, FieldType.Int);
			json.Add("ItemCode", Item.ItemCode, FieldType.NVarChar);
			json.Add("ItemEvent", (int)Item.ItemEvent, FieldType.Int);
			// ItemValue and ItemClass are saved through ToString, so both must be non-null.
			json.Add("ItemValue", Item.ItemValue.ToString());
			json.Add("ItemTitle", Item.ItemTitle);
			json.Add("ItemType", Item.ItemType, FieldType.Int);
			json.Add("ItemLoading", (int)Item.ItemLoading, FieldType.Int);
			json.Add("ItemFooter", Item.ItemFooter);
			json.Add("ItemStyle", Item.ItemStyle);
			json.Add("ItemClass", Item.ItemClass.ToString());
			json.Add("ItemOrder", Item.ItemOrder, FieldType.Int);
			json.Add("Deleted", "false", FieldType.Bit);
			SqlResult result = new SqlResult();
			using (var container = new SqlOption(SqlSource.Platform))
			{
				// Only id 0 inserts, so any other value, including a negative one, takes the
				// update path.
				if (Item.BusinessBoardItemId == 0)
				{
					result = Application.Query.ProInsert(User, RunOption, container, "BusinessBoardItems", json, "BusinessBoardItemId");
				}
				else
				{
					json.Add("BusinessBoardItemId", Item.BusinessBoardItemId, FieldType.Identity);
					result = Application.Query.ProUpdate(User, RunOption, container, "BusinessBoardItems", json, "BusinessBoardItemId");
				}
			}
			if (result.ResultType == ResultType.Success)
			{
				// After an insert, ResultId becomes the item's id. For example, an insert
				// returning 42 sets BusinessBoardItemId to 42.
				if (Item.BusinessBoardItemId == 0) Item.BusinessBoardItemId = System.Convert.ToInt32(result.ResultId);
				return result;
			}
			return result;
		}
	}

	public static SqlResult UpdateItemOrder(AdvUser user, RunOption runOption, object itemOrder, string businessBoardItemId)
	{
		return new SqlResult();
	}

	/// <summary>
	/// The board's live items in ItemOrder.
	/// </summary>
	internal static AdvData Loads(AdvUser user, RunOption runOption, int businessBoardId)
	{
		using (var container = new SqlOption(SqlSource.Platform))
		{
			// businessBoardId goes in through AddParameter, not string concatenation.
			return Application.Query.ExecSQL(user, runOption, container, "Select * from BusinessBoardItems where (Deleted=0)and(BusinessBoardId=" + container.AddParameter(businessBoardId) + ") Order by ItemOrder");
		}
	}
}
