/*
 * Names four object detail renderings; Form is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlObjectDetailType
    {
        Form,

        NoContainer,

        Ultra_Form,

        Division
    }
}
