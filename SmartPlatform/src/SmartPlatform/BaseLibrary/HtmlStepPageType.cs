/*
 * Names two step page layouts: Process at zero, the default, and RootLine.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlStepPageType
    {
        Process,

        RootLine
    }
}
