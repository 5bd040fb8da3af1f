/*
 * Names seven toggle styles; Normal is zero, while the Default member is two.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlToggleType
    {
        Normal,

        NoContainer,
        Default,
        Horizontal,
        Left,
        Multiple,
        ToggleIcon
    }
}
