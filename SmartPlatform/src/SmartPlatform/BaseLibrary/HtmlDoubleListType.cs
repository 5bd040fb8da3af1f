/*
 * Names two double list styles: Normal at zero, the default, and DropDown.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDoubleListType
    {
        Normal,
        DropDown
    }
}
