/*
 * Codes start at 1, so a zero value, such as the default, names no member.
 */
namespace SmartFramework.Engine.SmartPlatform
{
    public enum UltraBackupType
    {
        DataBase = 1,
        Files = 2,
        Platform = 3
    }
}
