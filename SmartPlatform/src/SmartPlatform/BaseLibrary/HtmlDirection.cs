/*
 * Names six text directions; Auto is zero, while the Default member is four.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDirection
    {
        Auto,

        LeftToRight,

        RightToLeft,
        Automatic,
        Default,
        Vertical
    }
}
