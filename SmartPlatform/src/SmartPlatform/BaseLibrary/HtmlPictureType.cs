/*
 * Names fourteen picture renderings; Picture is zero and the default, while the Default member is
 * four.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPictureType
    {
        Picture,

        Image,

        Figure,
        Base64,
        Default,
        ICON,
        IconOnly,
        Inline,
        Normal,
        Photo,
        Representational,
        Square80,
        Text,
        x1
    }
}
