/*
 * Names three banner layouts; Banner is zero and thus the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlBannerType
    {
        Banner,

        NoContainer,
        Header
    }
}
