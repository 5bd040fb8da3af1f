/*
 * Three fixed codes, 0 to 2; Act, at zero, is the default.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum SystemAct
    {
        Act = 0,
        ActionType = 1,
        RunType = 2
    }
}
