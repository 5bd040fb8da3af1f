/*
 * Names two toolbar orientations: Vertical at zero, the default, and Horizontal.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlToolbarType
    {
        Vertical,

        Horizontal
    }
}
