/*
 * Names thirteen icon renderings; Picture is zero and the default, while the Default member is
 * four.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlIconType
    {
        Picture,

        Font,

        IconLabel,
        Class,
        Default,
        Div,
        Image,
        ImageOnly,
        StaticIcon,
        Text,
        x0,
        x1,
        Fa
    }
}
