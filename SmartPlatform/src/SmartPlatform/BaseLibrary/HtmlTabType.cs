/*
 * Names five tab styles; Normal is zero, while the Default member is three.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTabType
    {
        Normal,

        Form,
        Ajax,
        Default,
        TabItem
    }
}
