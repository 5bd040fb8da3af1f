namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Normal is 0 and the default checkbox kind.
    /// </summary>
    public enum HtmlCheckBoxType
    {
        Normal,

        NoTitle,

        Switch,

        Triple,

        Icon
    }
}
