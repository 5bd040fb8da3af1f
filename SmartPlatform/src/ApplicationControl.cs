/// <summary>
/// 
/// </summary>
public static class ApplicationControl
{
    /// <summary>
    /// 
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Select"></param>
    /// <returns></returns>
    public static AdvData Load(AdvUser User, RunOption RunOption, Business Select)
    {
        using (SqlOption sqlOption = new SqlOption())
        {
            // The query text has no WHERE clause, so every row of the Application table is
            // returned.
            return Application.Query.ExecSQL(User, RunOption, sqlOption, "select * from Application");
        }
    }

    /// <summary>
    /// Save Application Detail
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <returns></returns>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationDetail Base)
    {
        using (SqlOption sqlOption = new SqlOption())
        {
            using (DetailList details = new DetailList())
            {
                // ID
                if (string.IsNullOrEmpty(Base.ApplicationCode))
                    Base.ApplicationCode = Code.GetGuid();
                // An empty or null code was replaced by a new GUID just above, so the row always
                // carries a code.
                details.Add("ApplicationCode", Base.ApplicationCode);
                details.Add("ApplicationName", Base.ApplicationName);
                details.Add("ApplicationTitle", Base.ApplicationTitle);
                // Saved rows are written as not deleted, whether they are inserted or updated.
                details.Add("Deleted", false);
                // ID
                SqlResult ApplicationId = Application.Query.ExecSQLScaler(User, RunOption, sqlOption, "select ApplicationId from Application", "ApplicationId");
                // A successful scalar lookup is taken as an existing row, and its value becomes
                // the key for ProUpdate; any other result type leads to ProInsert instead.
                if(ApplicationId.ResultType==ResultType.Success)
                {
                    // The id is passed as an AutoInc field, and ApplicationId is also the key
                    // column named in the update call.
                    details.Add("ApplicationId", ApplicationId.Result.ToString(), FieldType.AutoInc);
                    //
                    return Application.Query.ProUpdate(User, RunOption, sqlOption, "Application", details, "ApplicationId");
                }
                else return Application.Query.ProInsert(User, RunOption, sqlOption, "Application", details, "ApplicationId");
            }
        }
    }
}
