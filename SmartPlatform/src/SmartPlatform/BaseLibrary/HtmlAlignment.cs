/*
 * Names four alignments; Inherited is zero, so unset values read as Inherited.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlAlignment
    {
        Inherited,

        Left,

        Right,

        Center
    }
}
