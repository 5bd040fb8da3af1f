/*
 * Names four login sources; DataBase is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum LoginType
    {
        DataBase,

        ActiveDirectory,

        WebService,

        Support
    }
}
