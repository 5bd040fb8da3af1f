/*
 * Stores and removes filter definitions attached to an object in the ObjectFilters table.
 * GetIdByCode looks up a filter's row id by its code within one object. SaveObjectFilters walks a
 * filter list and uses that lookup to decide, per filter, whether SaveObjectFilter will update an
 * existing row or insert a new one. SaveObjectFilter validates the name, runs the GuidCode code
 * check and rejects a name already used by another live filter of the same object. It then writes
 * history for updates and inserts or updates the row. The delete methods remove either one row by
 * id or every row of an object.
 */
using System.Text;

public static class ObjectFilterControl {
    /// <summary>
    /// Returns the id of the non-deleted filter with this code on this object, or 0. The result is
    /// 0 both when nothing matches and when the query fails, so callers must read Message to tell
    /// the two apart.
    /// </summary>
    public static int GetIdByCode(AdvUser User, RunOption RunOption, int ObjectId, string FilterCode, out ActionMessage Message) {
        // A missing business context or an empty code skips the query and reports
        // ErrorFindBusiness.
        if (User.Business(RunOption) != null && !string.IsNullOrEmpty(FilterCode))
        {
            using(AdvSql Sql = new AdvSql("ObjectFilters")) {
                Sql.Output = "ObjectFilterId";
                Sql.Append("ObjectId",ObjectId,FieldType.Integer,"=");
                Sql.Append("FilterCode", FilterCode, FieldType.nvarchar);
                Sql.Append("Deleted",false,FieldType.Boolean);
                SqlResult SResult = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Sql.SqlOption,Sql.Create(),"ObjectFilterId");
                if (SResult.ResultType == ResultType.Success) {
                    Message = new ActionMessage(ResultType.Success);
                    int Id = 0;
                    // An empty scalar fails TryParse, so no matching row returns 0 while Message
                    // still says Success.
                    if (int.TryParse(SResult.ToString(),out Id)) {
                        return Id;
                    }
                    return 0;
                } else {
                    Message = new ActionMessage(SResult.ResultType, SResult.Message, SResult.ResultMessage);
                    return 0;
                }
            }
        } else {
            Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
            return 0;
        }
    }
    /// <summary>
    /// Saves every filter of a list against one object. Each save result and lookup message is
    /// discarded, so a failing filter does not stop the rest.
    /// </summary>
    internal static void SaveObjectFilters(AdvUser User, RunOption RunOption, AdvObjectFilters ObjectFilters, int ObjectId, bool Replace) {
        foreach (AdvObjectFilter ObjectFilter in ObjectFilters) {
            // With Replace, the filter keeps its code and takes the id of the existing row with
            // that code, which makes SaveObjectFilter update it. If no row matches, the id becomes
            // 0 and a new row is inserted.
            if (Replace) {
                ActionMessage Message;
                ObjectFilter.ObjectFilterId = GetIdByCode(User, RunOption, ObjectId, ObjectFilter.FilterCode, out Message);
            } else {
                // Without Replace, the id is cleared and a fresh GUID code is assigned, so every
                // filter is inserted as a new row even if it was copied from another object.
                ObjectFilter.ObjectFilterId = 0;
                ObjectFilter.FilterCode = Code.GetGuid(0, "");
            }
            ObjectFilter.ObjectId = ObjectId;
            SaveObjectFilter(User,RunOption,ObjectFilter);
        }
    }

    public static SqlResult SaveObjectFilter(AdvUser User, RunOption RunOption, AdvObjectFilter ObjectFilter) {
        SqlResult SResult = new SqlResult();
        // Checks run in a fixed order and the first failure returns: empty name gives NotValid,
        // then an invalid name gives Error, then the code check, then the duplicate name check
        // gives Exist.
        if (string.IsNullOrEmpty(ObjectFilter.FilterName)) {
            SResult.ResultType = ResultType.NotValid;
            SResult.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
            return SResult;
        }
        if (!Code.CheckName(ObjectFilter.FilterName))
        {
            SResult.ResultType = ResultType.Error;
            SResult.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return SResult;
        }
        using (SqlOption Opt = new SqlOption())
        {
            using (GuidCode CodeCheck = new GuidCode("ObjectFilters", ObjectFilter.FilterCode))
            {
                ActionMessage Message;
                // A failed check on the filter code ends the save. The check's own result type and
                // its translated message become the result.
                if (!CodeCheck.CheckExist(User, RunOption, "ObjectFilterId", ObjectFilter.ObjectFilterId, "FilterCode", out Message)) {
                    SResult.ResultType = Message.ResultType;
                    SResult.ResultMessage = User.Message(Message.Message);
                    return SResult;
                }
            }

            // The duplicate check compares lowercased names, so "Status" and "status" collide. It
            // looks only at live filters of the same object. When updating, the filter's own row
            // is excluded, so re-saving an unchanged name succeeds.
            StringBuilder Sb = new StringBuilder("and(lower(FilterName)=" + Code.Quote(ObjectFilter.FilterName.ToLower()) + ")");
            if (ObjectFilter.ObjectFilterId != 0) {
                Sb.Append("and(ObjectFilterId<>" + ObjectFilter.ObjectFilterId.ToString() + ")");
            }
            string Chk = User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,Opt,"Select ObjectFilterId from ObjectFilters " +
                    " where (Deleted=0)and(ObjectId=" + ObjectFilter.ObjectId.ToString() + ")" + Sb, "ObjectFilterId").Result.ToString();
            if (!string.IsNullOrEmpty(Chk)) {
                SResult.ResultType = ResultType.Exist;
                SResult.ResultMessage = User.Message(Messages.ErrorExistData);
                return SResult;
            }
            // For an existing filter, the current state is written to object history before the
            // row is changed. New filters get no history entry.
            if (ObjectFilter.ObjectFilterId != 0) AdvObjectControl.SaveObjectHistory(User, RunOption, ObjectFilter.ObjectId, ObjectHistoryType.Filter, ObjectFilter.ObjectFilterId, ObjectFilter.FilterName, ObjectFilter.ToJson());
			using (DetailList DetailInf = new DetailList())
			{
                // A filter reaching this point without a code gets a new GUID code, so every
                // stored row has one.
                if (string.IsNullOrEmpty(ObjectFilter.FilterCode)) ObjectFilter.FilterCode = Code.GetGuid(0,"");
                DetailInf.Add("ObjectId", ObjectFilter.ObjectId, FieldType.Integer);
                DetailInf.Add("FilterCode", ObjectFilter.FilterCode, FieldType.nvarchar);
                DetailInf.Add("FilterType", (int)ObjectFilter.FilterType, FieldType.Integer);
                DetailInf.Add("FilterKind", (int)ObjectFilter.FilterKind, FieldType.Integer);
                DetailInf.Add("FilterRule", ObjectFilter.FilterRule, FieldType.Integer);
                DetailInf.Add("FilterDefault", ObjectFilter.FilterDefault, FieldType.Boolean);
                DetailInf.Add("FilterName", ObjectFilter.FilterName);
                DetailInf.Add("FilterTitle", ObjectFilter.FilterTitle);
                DetailInf.Add("FilterImg", ObjectFilter.FilterImg);
                DetailInf.Add("FilterValue", ObjectFilter.FilterValue);
                DetailInf.Add("FilterOrder", ObjectFilter.FilterOrder, FieldType.Integer);
                DetailInf.Add("Deleted", "false", FieldType.Boolean);
                // A non-zero id selects an update keyed on ObjectFilterId. Otherwise a row is
                // inserted.
                if (ObjectFilter.ObjectFilterId != 0)
				{
                    DetailInf.Add("ObjectFilterId", ObjectFilter.ObjectFilterId, FieldType.AutoInc);
                    SResult = User.Business(RunOption).Query().ProUpdate(User,RunOption,Opt, "ObjectFilters", DetailInf, "ObjectFilterId");
				}
				else
				{
                    SResult = User.Business(RunOption).Query().ProInsert(User,RunOption,Opt, "ObjectFilters", DetailInf, "");
                    // After a successful insert, the new id is written back into the filter, so a
                    // later save of the same object updates that row.
                    if (SResult.ResultType == ResultType.Success) ObjectFilter.ObjectFilterId = (int)SResult.ResultId;
                }
			}
		}
		return SResult;
	}
	/// <summary>
	/// Deletes the single filter whose id is in BaseDetail. Without that id no query runs, and the
	/// fresh, untouched SqlResult is returned.
	/// </summary>
	public static SqlResult DeleteObjectFilter(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
        SqlResult SResult = new SqlResult();
        using (DetailList DetailInf = new DetailList())
        {
            if (!BaseDetail.IsNullOrEmpty("ObjectFilterId"))
            {
                DetailInf.Add("ObjectFilterId", BaseDetail["ObjectFilterId"].ToString(), FieldType.AutoInc);
                using (SqlOption Opt = new SqlOption())
                {
                    SResult = User.Business(RunOption).Query().ProDelete(User,RunOption, Opt, "ObjectFilters", DetailInf, "ObjectFilterId");
                }
            }
        }
        return SResult;
    }
    /// <summary>
    /// Removes all filters of one object with a statement built by AdvSql.CreateDelete on ObjectId.
    /// </summary>
    public static SqlResult DeleteObjectFilters(AdvUser User, RunOption RunOption, int ObjectId) {
        using (AdvSql Sql = new AdvSql("ObjectFilters"))
        {
            Sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
            return User.Business(RunOption).Query().RunSQL(User,RunOption,Sql.SqlOption, Sql.CreateDelete());
        }
    }		
}
