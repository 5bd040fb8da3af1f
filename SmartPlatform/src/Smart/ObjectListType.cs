/*
 * Layouts for showing an object's data list, from 0.
 */
namespace Smart;

public enum ObjectListType
{
    NormalList,
    SideList,
    Cards,
    Chart,
    Kanban,
    List,
    NewsList,
    TimeLine,
    Total
}
