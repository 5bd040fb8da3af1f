/*
 * Picks board rendering or a NoContainer variant; Board is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlBoardType
    {
        Board,

        NoContainer
    }
}
