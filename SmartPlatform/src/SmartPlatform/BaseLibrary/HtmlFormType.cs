/*
 * Names eleven form renderings; Form is zero and the default, while the Default member is five.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlFormType
    {
        Form,

        NoContainer,

        Ultra_Form,

        Division,
        Ajax,
        Default,
        File,
        Normal,
        Panel,
        Post,
        Search
    }
}
