/// <summary>
/// Contract for web apps: five methods, each taking the same user, run option and base detail list,
/// and each returning a string.
/// </summary>
public interface IWebApp
{
    string BaseRoute(AdvUser User, RunOption RunOption, DetailList BaseDetail);
    string FormRoute(AdvUser User, RunOption RunOption, DetailList BaseDetail);
    string PageRoute(AdvUser User, RunOption RunOption, DetailList BaseDetail);
    string ListRoute(AdvUser User, RunOption RunOption, DetailList BaseDetail);
    string ObjectList(AdvUser User, RunOption RunOption, DetailList BaseDetail);
}
