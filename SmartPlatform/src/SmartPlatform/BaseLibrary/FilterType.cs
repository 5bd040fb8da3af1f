/*
 * Names six filter and group-by placements, explicitly numbered one through six.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FilterType
    {
        Filter = 1,

        GroupBy = 2,

        MainFilter = 3,

        MainGroupBy = 4,

        BottomFilter = 5,

        BottomGroupBy = 6
    }
}
