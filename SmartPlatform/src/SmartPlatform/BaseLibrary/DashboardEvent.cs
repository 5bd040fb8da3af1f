/*
 * Names four dashboard event kinds with explicit values one to four, so zero matches no member.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DashboardEvent
    {
        Layout = 1,
        Action = 2,
        Text = 3,
        Image = 4,
    }
}
