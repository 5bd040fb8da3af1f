namespace SmartFramework.Engine.FuncHelps
{
    /// <summary>
    /// None is 0, so a field of this type that was never set means no hint.
    /// </summary>
    public enum Suggestions
    {
        None = 0,
        SetObjectItem = 1,
        CallWithSupport = 2,
        SetCurrentData = 3,
        CheckAccess = 4,
        RestartApplication = 5,
        TryAgain = 6,
        PleaseRegisterProgram = 7,
        ActivateFeature = 8,
        ChangeToDevelopMode = 9,
        PleaseControlData = 10,
        PleaseSelectProgram = 11,
        PleaseSelectBusiness = 12,
        GoToHomePage = 13,
        LogoutUser = 14,
        LoginUser = 15,
        PleaseControlUrl = 16,
        PleaseWaitFewMinutes = 17,
        PleaseReadAntiXss = 18
    }
}
