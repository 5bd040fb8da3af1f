/*
 * Names two script placements: Header at zero, the default, and Footer.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlJavaScriptType
    {
        Header,

        Footer
    }
}
