namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Ultra is 0 and the default button kind.
    /// </summary>
    public enum HtmlButtonType
    {
        Ultra,

        Form,

        Submit,

        Send,
    }
}
