/*
 * Names five scroll behaviours; plain Scroll is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlScrollType
    {
        Scroll,

        ScrollVertical,

        ScrollHorizontal,

        ScrollSnap,

        LazyLoading
    }
}
