/// <summary>
/// Returns every non-deleted Functions row ordered by FunctionName. Wherelist is empty, so no
/// further filter is added.
/// </summary>
public static class FunctionControl
{
    public static AdvData Load(AdvUser User, RunOption RunOption)
    {
        using (var sql = new SqlOption())
        {
            var Wherelist = "";
            var WorkOrder = " Order by FunctionName";
            return Application.Query.ExecSQL(User, RunOption, sql, "Select * from Functions where Deleted = 0 " + Wherelist + WorkOrder);
        }
    }
}
