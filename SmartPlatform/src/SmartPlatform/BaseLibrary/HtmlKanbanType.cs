/*
 * Picks Platform or NoContainer rendering for a kanban board; Platform is zero.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlKanbanType
    {
        Platform,

        NoContainer
    }
}
