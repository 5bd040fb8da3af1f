/*
 * Names three popover styles: Label at zero, the default, then IconLabel and Icon.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlPopOverType
    {
        Label,

        IconLabel,

        Icon
    }
}
