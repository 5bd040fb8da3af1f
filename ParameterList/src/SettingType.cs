/// <summary>
/// Scope a setting belongs to.
/// </summary>
public enum SettingType
{
    /// <summary>
    /// Unknown is zero, so an unassigned SettingType reads as Unknown.
    /// </summary>
    Unknown = 0,
    Application = 1,
    Business = 2,
    Program = 3,
    User = 4,
    Account = 5,
    /// <summary>
    /// The three Default scopes have their own numbers, 6 to 8, apart from User, Business and
    /// Program.
    /// </summary>
    UserDefault = 6,
    BusinessDefault = 7,
    ProgramDefault = 8,
    Administrator = 9,
    Base = 10,
    BasedProgram = 11,
    DataBase = 12,
    General = 13,
    Group = 14,
    OnPage = 15,
    OnPageForProgram = 16,
    OnPageForProgramInstance = 17,
    Package = 18,
    Platform = 19,
    Portal = 20,
    StartUp = 21,
    Tab = 22,
    XML = 23,
    UiSetting = 24,
    One = 25,
}
