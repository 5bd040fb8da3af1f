/*
 * Picks carousel rendering or a NoContainer variant; Carousel is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlCarouselType
    {
        Carousel,

        NoContainer
    }
}
