/*
 * Names two warning displays: WarningPage at zero, the default, and WarningFrame.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlWarningPageType
    {
        WarningPage,

        WarningFrame
    }
}
