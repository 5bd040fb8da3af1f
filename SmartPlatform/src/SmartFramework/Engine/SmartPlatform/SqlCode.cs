/*
 * Four codes, 0 to 3, where None at zero is the unset default.
 */
namespace SmartFramework.Engine.SmartPlatform
{
    public enum SqlCode
    {
        None = 0,
        Select = 1,
        StoreProcedure = 2,
        Complex = 3
    }
}
