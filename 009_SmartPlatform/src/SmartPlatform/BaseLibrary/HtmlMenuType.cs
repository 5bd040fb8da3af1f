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

        HoverMenu
    }
}
