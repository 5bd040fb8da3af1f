/*
 * List of business dashboards, added through Add from within this assembly only and found by
 * BusinessBoardId. GetById returns the first dashboard with that id, or null.
 */
using System.Linq;
using System.Text.Json;

/// <summary>
/// 業者啟動板集合
/// </summary>
public class BusinessDashboards : BaseDashboards
{
    private DisposableList<BusinessDashboard> Items = new DisposableList<BusinessDashboard>();

    /// <summary>
    /// 依識別碼取得啟動板
    /// </summary>
    /// <param name="businessBoardId">啟動板識別碼</param>
    /// <returns>找到的啟動板或 null</returns>
    public BusinessDashboard GetById(int businessBoardId)
    {
        return Items.FirstOrDefault(x => x != null && x.BusinessBoardId == businessBoardId);
    }

    internal void Add(BusinessDashboard businessDashboard)
    {
        Items.Add(businessDashboard);
    }
}
