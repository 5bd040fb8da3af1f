/*
 * Lists thirteen lowercase HTML link rel keywords after None, which is zero and therefore the
 * default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlRelation
    {
        None,
        alternate,
        author,
        bookmark,
        external,
        help,
        license,
        next,
        nofollow,
        noreferrer,
        noopener,
        prev,
        search,
        tag
    }
}
