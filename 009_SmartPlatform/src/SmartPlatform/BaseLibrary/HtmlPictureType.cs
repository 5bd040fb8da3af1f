namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Picture is 0 and the default kind.
    /// </summary>
    public enum HtmlPictureType
    {
        Picture,

        Image,

        Figure
    }
}
