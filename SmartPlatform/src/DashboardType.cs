/// <summary>
/// Platform a dashboard board is made for, in the order of PlatformType (Web 0, WebService 1,
/// WebApp 2); the number is sent as BoardType.
/// </summary>
public enum DashboardType
{
    Web,
    WebService,
    WebApp
}
