/*
 * Names nine menu kinds; Favorite is zero and so the default kind.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum MenuType
    {
        Favorite,

        Quick,

        Main,

        Profile,

        Application,
        ApplicationMenu,
        MainMenu,
        ProfileMenu,
        QuickMenu
    }
}
