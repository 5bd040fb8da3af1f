/*
 * Names three radio styles: Normal at zero, the default, then NoTitle and Icon.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlRadioType
    {
        Normal,

        NoTitle,

        Icon
    }
}
