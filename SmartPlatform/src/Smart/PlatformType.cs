/*
 * Kinds of platform host; Web is 0 and is a separate value from WEB.
 */
namespace Smart;

public enum PlatformType
{
    Web,
    WebService,
    WebApp,
    Admin,
    App,
    Application,
    None,
    Object,
    Service,
    Services,
    WEB,
    WebClient
}
