/*
 * Names seven data model object kinds, with values following declaration order from zero.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DataModelType
    {
        Schema,
        Table,
        View,
        StoreProcedure,
        Function,
        Triger,
        Procedure
    }
}
