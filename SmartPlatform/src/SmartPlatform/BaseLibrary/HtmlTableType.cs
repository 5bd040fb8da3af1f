/*
 * Names four table renderings; Table is zero and so the default value.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTableType
    {
        Table,

        DataBase,

        NoContainer,
        Standard
    }
}
