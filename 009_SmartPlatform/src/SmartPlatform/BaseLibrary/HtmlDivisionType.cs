namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Division is 0 and the default variant.
    /// </summary>
    public enum HtmlDivisionType
    {
        Division,

        NoContainer,

        NoTag
    }
}
