/*
 * Names four pager styles; Numeric is zero and so the default pager.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPagerType
    {
        Numeric,

        NextPrevious,

        NextPreviousFirstLast,

        NumericFirstLast
    }
}
