using System.Xml.Serialization;

namespace SmartFramework.Engine.SmartPlatform
{
    /// <summary>
    /// NoneThemes is 0, so the default value of this type is NoneThemes rather than EmptyThemes
    /// (6).
    /// </summary>
    public enum ThemesType
    {
        NoneThemes = 0,
        UserThemes = 1,
        DefaultThemes = 2,
        AdminThemes = 3,
        CustomThemes = 4,
        PlatformThemes = 5,
        EmptyThemes = 6
    }
}
