/*
 * Picks Normal page rendering, the zero default, or a NoContainer variant.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPageType
    {
        Normal,

        NoContainer
    }
}
