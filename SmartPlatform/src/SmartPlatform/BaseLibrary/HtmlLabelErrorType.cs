/*
 * Holds one label error style, Platform, which is zero and the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlLabelErrorType
    {
        Platform
    }
}
