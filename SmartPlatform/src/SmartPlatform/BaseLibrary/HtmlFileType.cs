/*
 * Names four file input styles; Normal is zero, while the Default member is three.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlFileType
    {
        Normal,

        Upload,

        Drag,
        Default
    }
}
