/*
 * Gives thirty-one names fixed integer codes 0 to 30, one per line, in declaration order with no
 * gaps.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum ShortBusiness
    {
        /// <summary>
        /// Help holds 0, so any field of this type that is never assigned reads as Help.
        /// </summary>
        Help = 0,
        Version = 1,
        Name = 2,
        AppName = 3,
        AppHost = 4,
        host = 5,
        VirtualHost = 6,
        Type = 7,
        BuildDate = 8,
        PlatformVersion = 9,
        PlatformDate = 10,
        Active = 11,
        UserActive = 12,
        DatabaseVersion = 13,
        EnvironmentVersion = 14,
        SettingCount = 15,
        ActionCount = 16,
        ServiceCount = 17,
        Mode = 18,
        Status = 19,
        Plugin = 20,
        plugins = 21,
        HashingOption = 22,
        Languages = 23,
        SessionCount = 24,
        CompressData = 25,
        Zone = 26,
        Country = 27,
        Currency = 28,
        CalendarType = 29,
        /// <summary>
        /// Every code is written out, so a new member needs 31, and moving lines renumbers nothing.
        /// </summary>
        LoginType = 30
    }
}
