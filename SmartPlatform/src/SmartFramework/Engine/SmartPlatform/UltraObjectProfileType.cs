/*
 * Seven codes, 0 to 6, in declaration order; Register, at zero, is the default value.
 */
namespace SmartFramework.Engine.SmartPlatform
{
    public enum UltraObjectProfileType
    {
        Register = 0,
        RegisterPage = 1,
        OneTimePassword = 2,
        Attach = 3,
        AttachPage = 4,
        Initial = 5,
        OneTimPassword = 6,
    }
}
