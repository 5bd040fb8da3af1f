/*
 * Names five button group layouts, numbered implicitly from zero with Buttons first.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlButtonsType
    {
        Buttons,

        NoContainer,
        Default,
        Horizontal,
        State
    }
}
