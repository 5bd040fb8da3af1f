/*
 * Names four grid row renderings; GridRow is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlGridRowType
    {
        GridRow,

        NoContainer,

        Division,
        Add
    }
}
