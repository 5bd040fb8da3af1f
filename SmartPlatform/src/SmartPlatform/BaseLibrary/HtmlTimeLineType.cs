/*
 * Picks timeline rendering or a NoContainer variant; TimeLine is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTimeLineType
    {
        TimeLine,

        NoContainer
    }
}
