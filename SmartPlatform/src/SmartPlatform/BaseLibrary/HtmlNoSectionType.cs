namespace SmartPlatform.BaseLibrary
{
    public enum HtmlNoSectionType
    {
        NoSection,

        NoTag
    }
}
