/*
 * Names six tree styles; Tree is zero, while the Default member is three.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlTreeType
    {
        Tree,

        Level,

        Hierarchy,
        Default,
        Folder,
        Txt
    }
}
