/*
 * Names two log stages, Start at one and Complete at two; zero matches neither.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum LogStatus
    {
        Start = 1,

        Complete = 2
    }
}
