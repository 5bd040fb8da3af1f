/*
 * Names four notification levels; Success is zero, so it is the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlNotificationType
    {
        Success,

        Error,

        Warning,

        Info
    }
}
