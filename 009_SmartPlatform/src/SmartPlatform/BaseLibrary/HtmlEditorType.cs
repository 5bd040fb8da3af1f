namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Mixed-case names are kept; renaming changes any name-based lookup.
    /// </summary>
    public enum HtmlEditorType
    {
        Editor,

        sql,

        js,

        css,

        Ultra,

        Html,

        json
    }
}
