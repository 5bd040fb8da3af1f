/*
 * Names eight tab list styles; TabList is zero and so the default style.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTabListType
    {
        TabList,

        NoContainer,

        TabLink,

        LinkNoContainer,

        Select,

        SelectNoContainer,

        Pill,
        TopLeft

    }
}
