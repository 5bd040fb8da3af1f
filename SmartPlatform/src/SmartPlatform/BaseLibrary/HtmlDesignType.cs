/*
 * Names nine design layouts; DesignBox is zero, while the Default member is seven.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDesignType
    {
        DesignBox,

        TopBottomBox,

        TopBox,

        BottomBox,

        TopMenu,

        BottomMenu,

        ButtonMenu,
        Default,
        Object
    }
}
