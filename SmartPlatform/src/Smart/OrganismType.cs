/*
 * Kinds of composite object, in two numbered blocks. ObjectForm is 88 and the next members count
 * up to ObjectDiagram at 100. Content restarts at 300, so FormFilter is 304.
 */
namespace Smart;

public enum OrganismType
{
    ObjectForm=88,
    ObjectTransfer,
    ObjectPivot,
    ObjectChat,
    ObjectKanban,
    ObjectGantt,
    ObjectFilter,
    ObjectSheet,
    ObjectScheduler,
    ObjectSearch,
    ObjectDetail,
    ObjectLink,
    ObjectDiagram,
    Content = 300,
    Filter,
    Form,
    Form8,
    FormFilter,


}
