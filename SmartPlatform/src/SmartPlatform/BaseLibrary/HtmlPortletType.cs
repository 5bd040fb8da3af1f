/*
 * Picks portlet rendering or a NoContainer variant; Portlet is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPortletType
    {
        Portlet,

        NoContainer
    }
}
