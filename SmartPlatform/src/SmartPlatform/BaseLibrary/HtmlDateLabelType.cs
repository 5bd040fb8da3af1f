/*
 * Names two date label kinds: DateTime at zero, the default, and Date.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDateLabelType
    {
        DateTime,

        Date
    }
}
