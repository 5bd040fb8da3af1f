/*
 * Names three link box styles; lowercase link is zero and the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlLinkBoxType
    {
        link,

        Button,
        Left
    }
}
