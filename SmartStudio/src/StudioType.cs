/// <summary>
/// The studio an object is edited in; its names match the studio's "classic", "lowcode" and
/// "nocode" addresses and the StudioType request value.
/// </summary>
public enum StudioType
{
    Classic,
    LowCode,
    NoCode
}
