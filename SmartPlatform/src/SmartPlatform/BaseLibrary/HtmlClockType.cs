/*
 * Names three clock displays: Digital at zero, the default, then Analog and Text.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlClockType
    {
        Digital,

        Analog,

        Text
    }
}
