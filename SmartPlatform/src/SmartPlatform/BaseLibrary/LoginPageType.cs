/*
 * Names three login page placements; MainPage is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum LoginPageType
    {
        MainPage,

        InnerPage,

        NonePage
    }
}
