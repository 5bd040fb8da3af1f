/*
 * Holds one database kind, SqlServer, whose implicit value is zero and therefore the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DataBaseType
    {
        SqlServer,
    }
}
