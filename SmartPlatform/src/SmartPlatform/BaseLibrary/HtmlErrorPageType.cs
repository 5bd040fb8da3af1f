/*
 * Names three error displays: ErrorPage at zero, the default, then ErrorHtml and ErrorFrame.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlErrorPageType
    {
        ErrorPage,

        ErrorHtml,

        ErrorFrame
    }
}
