/*
 * Names ten list box styles; None sits at nine, so the default value is List.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlListBoxType
    {
        List,

        Multi,

        Choice,

        MultiChoice,

        Icon,

        MultiIcon,

        IconLabel,

        MultiIconLabel,
        DropDown,
        None
    }
}
