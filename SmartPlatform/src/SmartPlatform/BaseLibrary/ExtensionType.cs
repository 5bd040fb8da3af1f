/*
 * Groups file kinds into twelve categories; None sits at nine, so a default value reads as Image,
 * not None.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum ExtensionType
    {
        Image,
        Video,
        Audio,
        Document,
        Data,
        Font,
        Other,
        WebPage,
        Icon,
        None,
        NotShow,
        Sound
    }
}
