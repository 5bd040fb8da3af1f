/*
 * Two codes; Equal, at zero, is also the default value.
 */
namespace SmartFramework.Engine.SmartPlatform
{
    public enum SyncStatus
    {
        Equal = 0,
        NotEqual = 1
    }
}
