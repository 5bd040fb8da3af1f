/*
 * Names five date board granularities; Normal is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDateBoardType
    {
        Normal,

        Year,

        YearMonth,

        Month,

        MonthDay
    }
}
