/*
 * Picks grid group rendering or NoContainer; Group is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlGridGroupType
    {
        Group,

        NoContainer
    }
}
