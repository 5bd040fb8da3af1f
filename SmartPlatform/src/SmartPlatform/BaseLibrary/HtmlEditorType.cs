/*
 * Names twenty-six editor kinds numbered from zero; member names are case-sensitive, so sql at one
 * and Sql at twenty are separate values, as are js at two and Js at seventeen.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlEditorType
    {
        Editor,

        sql,

        js,

        css,

        Ultra,

        Html,

        json,
        Ace,
        ActionButton,
        Basic,
        Default,
        Design,
        Event,
        Full,
        HtmlTextArea,
        Javascript,
        JoditEditor,
        Js,
        Lite,
        Quill,
        Sql,
        StaticCode,
        Super,
        Text,
        TextEditor,
        jQuery
    }
}
