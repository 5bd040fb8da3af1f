/*
 * Names seventeen select styles; names are case-sensitive, so DropDown at three and Dropdown at
 * fifteen are separate members, and Normal is the zero default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlSelectType
    {
        Normal,

        NormalTree,

        NormalMulti,

        DropDown,

        DropMulti,

        DropMultiTree,

        DropTree,

        Select,

        SelectMulti,

        SelectMultiTree,

        SelectTree,
        Bootstrap,
        Button,
        CheckList,
        ComboBox,
        Dropdown,
        Icon
    }
}
