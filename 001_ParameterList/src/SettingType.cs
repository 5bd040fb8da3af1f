/// <summary>
/// Scope a setting belongs to.
/// </summary>
public enum SettingType
{
    Unknown = 0,
    Application = 1,
    Business = 2,
    Program = 3,
    User = 4,
    Account = 5,
    UserDefault = 6,
    BusinessDefault = 7,
    ProgramDefault = 8
}
