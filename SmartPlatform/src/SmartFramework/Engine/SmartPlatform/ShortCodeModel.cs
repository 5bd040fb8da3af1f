/*
 * Five codes, 0 to 4; None, at zero, is the default value.
 */
namespace SmartFramework.Engine.SmartPlatform
{
    public enum ShortCodeModel
    {
        None = 0,
        ShortCode = 1,
        Function = 2,
        SubCode = 3,
        Detail = 4
    }
}
