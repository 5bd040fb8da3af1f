/*
 * Picks panel rendering or a NoContainer variant; Panel is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPanelType
    {
        Panel,

        NoContainer
    }
}
