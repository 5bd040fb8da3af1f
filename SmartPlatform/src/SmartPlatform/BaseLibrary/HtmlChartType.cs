/*
 * Names six chart kinds; Line is zero and so the default chart.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlChartType
    {
        Line,

        Bar,

        Radar,

        Polar,

        Pie,

        Doughnut
    }
}
