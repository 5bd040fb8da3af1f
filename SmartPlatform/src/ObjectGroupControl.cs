 public static class ObjectGroupControl { 
    public static AdvData Load(AdvUser User,RunOption RunOption,int ProgramId)
	{
		using (AdvSql Ts = new AdvSql("ObjectGroups"))
		{
			Ts.Output = "ObjectGroupId as ObjectId,GroupName as ObjectName,GroupName as ObjectTitle,0 as ParentId";
			Ts.Append("Deleted", false, FieldType.Boolean);
			Ts.Append("ProgramId", ProgramId, FieldType.Integer, "=");
			Ts.OrderBy = "GroupOrder";
			return Application.Query.ExecSQL(User, RunOption, Ts.SqlOption, Ts.Create());
		}
	}
    internal static int GetByCode(AdvUser User, RunOption RunOption, string GroupCode)
    {
        using (AdvSql Sql = new AdvSql("ObjectGroups"))
        {
            Sql.Output = "ObjectGroupId";
            Sql.Append("GroupCode", GroupCode, FieldType.nvarchar);
            Sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult SResult = Application.Query.ExecSQLScaler(User,RunOption,Sql.SqlOption,Sql.Create(),"ObjectGroupId");
            if (SResult.ResultType == ResultType.Success)
            {
                return (int)SResult.ResultId;
            }
            else return 0;
        }
    }
    internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectGroupId)
    {
        using (AdvSql Sql = new AdvSql("ObjectGroups"))
        {
            Sql.Output = "GroupCode";
            Sql.Append("ObjectGroupId", ObjectGroupId, FieldType.Integer, "=");
            Sql.Append("Deleted", false, FieldType.Boolean);
            SqlResult SResult = Application.Query.ExecSQLScaler(User, RunOption, Sql.SqlOption, Sql.Create(), "GroupCode");
            if (SResult.ResultType == ResultType.Success) return SResult.ToString();
            else return string.Empty;
        }
    }
}
