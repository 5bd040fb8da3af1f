/*
 * Fixed codes 0 to 4 for five names, with DDL the default.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum SqlType
    {
        DDL = 0,
        DML = 1,
        DCL = 2,
        TCL = 3,
        DQL = 4
    }
}
