/*
 * Picks accordion rendering or a NoContainer variant; Accordion is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlAccordionType
    {
        Accordion,

        NoContainer
    }
}
