/*
 * Names three table row sections: Header at zero, the default, then Body and Footer.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTableRowType
    {
        Header,

        Body,

        Footer
    }
}
