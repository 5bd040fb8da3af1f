/*
 * Names seven image styles; Normal is zero, while the Default member is three.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlImageType
    {
        Normal,

        Upload,
        Cover,
        Default,
        Icon,
        Picture,
        Url
    }
}
