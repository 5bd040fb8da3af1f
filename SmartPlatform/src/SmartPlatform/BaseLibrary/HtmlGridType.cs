/*
 * Names eighteen grid renderings; members four to seven are NoContainer variants of Grid, Tree,
 * Pro and Card, and Grid is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlGridType
    {
        Grid,

        Tree,

        Pro,

        Card,

        NoContainer,

        TreeNoContainer,

        ProNoContainer,

        CardNoContainer,
        Click,
        Filter,
        FormDetail,
        List,
        ObjectItems,
        Select,
        Table,
        TreeHeight,
        lightblueGrid,
        mobile_2
    }
}
