/*
 * Declares menu kinds as implicit values from 0 to 19 in declaration order.
 */
namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// MainMenu is 0 and the default menu kind.
    /// </summary>
    public enum HtmlMenuType
    {
        MainMenu,

        SideMenu,

        PopDownButton,

        PopDownLink,

        ContentMenu,

        HoverMenu,
        Accordion,
        ActionLinks,
        /// <summary>
        /// Context and ContextMenu are separate members with values 8 and 9, not aliases.
        /// </summary>
        Context,
        ContextMenu,
        DropDown,
        Horizontal,
        Points3Vertical,
        Popup,
        RoundDropdown,
        Style6,
        Tiles,
        Top,
        Values,
        Vertical
    }
}
