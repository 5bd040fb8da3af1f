/*
 * Names four day grid layouts, with Month and Day each having a NoContainer variant.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDayGridType
    {
        Month,

        Day,

        MonthNoContainer,

        DayNoContainer
    }
}
