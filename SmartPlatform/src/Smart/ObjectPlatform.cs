/*
 * Platforms an object can target; Web is 0, the default.
 */
namespace Smart;

public enum ObjectPlatform
{
    Web,
    WebService,
    WebApp,
    WebFrame,
    Action,
    All,
    App,
    General,
    PortalApplication,
    WebApplication,
    HtmlPage
}
