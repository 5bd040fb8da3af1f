/*
 * Manages component definitions in ObjectElements and deletes their items in ObjectElementItems.
 * Save enforces a name that is unique, ignoring case, within one program, and assigns a GUID code
 * when none is given. It then inserts or updates, and writes any new id back to the item.
 * DeleteComponent deletes the component row and, when a positive ResultId comes back, also marks
 * all of its items deleted. DeleteComponentItem refuses to delete an item that still has undeleted
 * children. The Load methods return AdvData readers that the caller must dispose.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;


public static class ComponentHandler
{
    public static AdvData Load(AdvUser User, RunOption RunOption, string ObjectElementId)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            int _Id;
            // A non-numeric id parses to 0, so the lookup then targets id 0.
            int.TryParse(ObjectElementId, out _Id);
            string _sql = "Select top 1 * from ObjectElements where (ObjectElementId=" + _Id.ToString() + ")and(Deleted=0)";
            return Application.Query.ExecSQL(User, RunOption, _Option, _sql);
        }
    }
    /// <summary>
    /// A paged listing. SqlPaging takes the requested page index and uses Application.MaxRowCount
    /// as the page size, and rows are sorted by ElementName.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex)
    {
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            using (SqlPaging _Paging =new SqlPaging(PageIndex, Application.MaxRowCount))
            {
                using (AdvSql _Sql = new AdvSql(SqlSource.Platform,"ObjectElements"))
                {
                    _Sql.Append("ProgramId", ProgramId, FieldType.Integer, "=");
                    _Sql.Append("Deleted", false, FieldType.Boolean);
                    _Sql.OrderBy = "ElementName";
                   return Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Paging, _Sql.Create());
                }
            }
        }
    }

    /// <summary>
    /// Unpaged listing. When Application.ReadyQuery fails, it returns an AdvData carrying
    /// ResultType.Error, -1 and a message instead of querying.
    /// </summary>
    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        if (Application.ReadyQuery(User, RunOption))
        {
            using (AdvSql _Sql = new AdvSql(SqlSource.Platform, "ObjectElements"))
            {
                _Sql.Append("ProgramId", ProgramId, FieldType.Integer, "=");
                _Sql.Append("Deleted", false, FieldType.Boolean);
                _Sql.OrderBy = "ElementName";
                return Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Sql.Create());
            }
        }
        else return new AdvData(ResultType.Error, -1, "Cannot open Database");
    }

    /// <summary>
    /// Finds the first undeleted component with this code, or returns null.
    /// </summary>
    public static AdvComponent CheckByCode(AdvUser User, RunOption RunOption, string ElementCode)
    {
        using (AdvSql _Sql = new AdvSql(SqlSource.Platform, "ObjectElements"))
        {
            _Sql.Append("ElementCode", ElementCode, FieldType.nvarchar);
            _Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData _Table = Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Sql.Create()))
            {
                if (_Table.Read()) return new AdvComponent(new DetailList(_Table.RowToDetail()));
                return null;
            }

        }

    }
    /// <summary>
    /// Name checks come first, then the duplicate-name check within the program, and only then the
    /// write.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, AdvComponent Item)
    {
        SqlResult _Resulting = new SqlResult();
        if (string.IsNullOrEmpty(Item.ElementName)) return new SqlResult(ResultType.NotValid, User.Message(Messages.ErrorNameIsEmpty));
        if (!Code.CheckName(Item.ElementName))
        {
            _Resulting.ResultType = ResultType.Error;
            _Resulting.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
            return _Resulting;
        }
        StringBuilder _Parent = new StringBuilder("and(lower(ElementName)=" + Code.Quote(Item.ElementName.ToLower(),"'") + ")");

        // When editing, the component's own row is excluded from the duplicate search.
        if (Item.ObjectElementId != 0) _Parent.Append("and(ObjectElementId<>" + Item.ObjectElementId.ToString() + ")");

        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            // A non-empty result means another undeleted component in the same ProgramId already
            // uses this name.
            string _ExistId = Application.Query.ExecSQLScaler(User, RunOption, _Option, "Select ObjectElementId from ObjectElements where (Deleted=0)and(ProgramId=" + Item.ProgramId.ToString() + ")" + _Parent, "ObjectElementId").Result.ToString();
            if (!string.IsNullOrEmpty(_ExistId))
            {
                _Resulting.ResultType = ResultType.Exist;
                _Resulting.ResultMessage = User.Message(Messages.ErrorExistData);
                return _Resulting;
            }
        }

        using (DetailList Detail = new DetailList())
        {
            Detail.Add("ProgramId", Item.ProgramId, FieldType.Integer);
            Detail.Add("ElementName", Item.ElementName);
            if (string.IsNullOrEmpty(Item.ElementCode)) Item.ElementCode = Code.GetGuid();
            Detail.Add("ElementCode", Item.ElementCode);
            Detail.Add("ElementCategory", Item.ElementCategory, FieldType.Integer);
            Detail.Add("ElementIcon", Item.ElementIcon, FieldType.nvarchar);
            Detail.Add("ElementOnDraw", Item.ElementOnDraw, FieldType.nvarchar);
            Detail.Add("Deleted", "false", FieldType.Boolean);
            using (SqlOption _Option = new SqlOption(SqlSource.Platform))
            {
                // Ids 0 and -1 both mean "new" and take the insert path. For example,
                // ObjectElementId -1 inserts a row and is then replaced by the generated id.
                if (Item.ObjectElementId != 0 && Item.ObjectElementId!=-1)
                {
                    Detail.Add("ObjectElementId", Item.ObjectElementId.ToString(), FieldType.AutoInc);
                    
                    _Resulting = Application.Query.ProUpdate(User, RunOption, _Option, "ObjectElements", Detail, "ObjectElementId");
                }
                else
                {
                    _Resulting = Application.Query.ProInsert(User, RunOption, _Option, "ObjectElements", Detail, "ObjectElementId");
                    if (_Resulting.ResultType == ResultType.Success) Item.ObjectElementId = (int)_Resulting.ResultId;
                }

            }
        }
        return _Resulting;
    }

    public static SqlResult DeleteComponent(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        SqlResult _Resulting = new SqlResult();
        // Without an ObjectElementId in BaseDetail, nothing is deleted and a default SqlResult is
        // returned.
        if (!BaseDetail.IsNullOrEmpty("ObjectElementId"))
        {
            using (SqlOption _Option = new SqlOption(SqlSource.Platform))
            {
                using (DetailList Detail = new DetailList())
                {
                    Detail.Add("ObjectElementId",BaseDetail["ObjectElementId"].ToString(), FieldType.AutoInc);
                    _Resulting = Application.Query.ProDelete(User, RunOption, _Option, "ObjectElements", Detail, "ObjectElementId");
                    // The items are marked deleted only when ProDelete reports a positive
                    // ResultId, and only items not already deleted are touched.
                    if (_Resulting.ResultId > 0)
                    {
                        long _Id;
                        long.TryParse(BaseDetail["ObjectElementId"].ToString(), out _Id);
                        Application.Query.RunSQL(User, RunOption, _Option, "Update ObjectElementItems set Deleted=1  where (ObjectElementId=" + _Id.ToString() + ")And(Deleted=0)");
                    }
                    return _Resulting;
                }
            }

        }
        return _Resulting;
    }
    public static SqlResult DeleteComponentItem(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        SqlResult _Resulting = new SqlResult();
        using (SqlOption _Option = new SqlOption(SqlSource.Platform))
        {
            if (!BaseDetail.IsNullOrEmpty("ObjectElementItemId"))
            {
                long _Id;
                long.TryParse(BaseDetail["ObjectElementItemId"].ToString(), out _Id);
                // The child count is compared as text, so any value other than "0" blocks the
                // delete.
                string _result = Application.Query.ExecSQLScaler(User, RunOption, _Option, "Select Count(1)as ACount from ObjectElementItems where (ParentId=" + _Id.ToString() + ")and(Deleted=0)","ACount").Result.ToString();
                if (_result != "0")
                {
                    // ExistChild is returned with no message, and the item row is left untouched.
                    _Resulting.ResultType = ResultType.ExistChild;
                    return _Resulting;
                }

                using (DetailList Detail = new DetailList())
                {
                    Detail.Add("ObjectElementItemId",BaseDetail["ObjectElementItemId"].ToString(), FieldType.AutoInc);
                    _Resulting = Application.Query.ProDelete(User, RunOption, _Option, "ObjectElementItems", Detail, "ObjectElementItemId");
                    return _Resulting;


                }

            }
        }
        return _Resulting;
    }

}
