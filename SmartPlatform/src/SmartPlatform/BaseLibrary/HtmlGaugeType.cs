/*
 * Picks gauge rendering or a NoContainer variant; Gauge is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlGaugeType
    {
        Gauge,

        NoContainer
    }
}
