/*
 * Holds one link style, Label, which is zero and the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlLinkType
    {
        Label
    }
}
