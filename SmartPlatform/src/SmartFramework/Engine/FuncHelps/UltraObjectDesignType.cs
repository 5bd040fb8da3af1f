/*
 * Two fixed codes: Report is 0 and so the default, Form is 1.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum UltraObjectDesignType
    {
        Report = 0,
        Form = 1,
    }
}
