/// <summary>
/// Form of the links the application writes, read from the AppUrlType setting by name; ShortUrl
/// is 0 and the default.
/// </summary>
public enum UrlType
{
    ShortUrl
}
