/*
 * Names four progress bar styles; Normal is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlProgressBarType
    {
        Normal,

        Vertical,

        Step,
        Info
    }
}
