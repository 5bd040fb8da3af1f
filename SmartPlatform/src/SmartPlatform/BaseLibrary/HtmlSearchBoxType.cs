/*
 * Names seven search box styles; Ultra is zero, while the Default member is four.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlSearchBoxType
    {
        Ultra,

        Form,

        Submit,
        Action,
        Default,
        SearchBox,
        Section
    }
}
