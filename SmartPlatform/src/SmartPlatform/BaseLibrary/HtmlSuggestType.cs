/*
 * Names three suggest styles: Platform at zero, the default, then Suggestion and Tree.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlSuggestType
    {
        Platform,

        Suggestion,

        Tree
    }
}
