/*
 * Picks fieldset rendering or a NoContainer variant; Fieldset is zero, the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlFieldsetType
    {
        Fieldset,

        NoContainer
    }
}
