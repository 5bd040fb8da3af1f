namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Picture is 0 and the default icon kind.
    /// </summary>
    public enum HtmlIconType
    {
        Picture,

        Font,

        IconLabel
    }
}
