/*
 * Names eleven debug categories; values come implicitly from declaration order, starting with
 * System at zero.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DebugType
    {
        System,

        Open,
        Action,
        Function,

        SqlQuery,
        SqlPro,

        SqlInsert,
        SqlUpdate,
        SqlDelete,
        CacheLine,
        SystemLine,
    }
}
