/*
 * Gives twenty-seven theme names fixed codes 0 to 26 in declaration order, so a new member takes
 * 27.
 */
using System.Xml.Serialization;

namespace SmartFramework.Engine.SmartPlatform
{
    public enum ThemesType
    {
        NoneThemes = 0,
        UserThemes = 1,
        DefaultThemes = 2,
        AdminThemes = 3,
        CustomThemes = 4,
        PlatformThemes = 5,
        EmptyThemes = 6,
        Admin = 7,
        Dashboard = 8,
        Default = 9,
        Embed = 10,
        Export = 11,
        Html = 12,
        Install = 13,
        Metro = 14,
        Mini = 15,
        NoStyle = 16,
        /// <summary>
        /// None is 17, not 0, so an unset value of this type reads as NoneThemes rather than None.
        /// </summary>
        None = 17,
        Normal = 18,
        System = 19,
        WebApp = 20,
        White = 21,
        Themes2 = 22,
        Empty = 23,
        FileName = 24,
        Blank = 25,
        NoDefine = 26,
    }
}
