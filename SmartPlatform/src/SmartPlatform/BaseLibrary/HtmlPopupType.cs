/*
 * Names three popup styles: Label at zero, the default, then IconLabel and Icon.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPopupType
    {
        Label,

        IconLabel,

        Icon
    }
}
