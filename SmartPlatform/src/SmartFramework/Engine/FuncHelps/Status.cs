/*
 * Gives thirty-nine names fixed integer codes 0 to 38, one per line, in declaration order with no
 * gaps.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum Status
    {
        /// <summary>
        /// SetSession holds 0, so an unassigned field of this type reads as SetSession, not Start
        /// or Begin.
        /// </summary>
        SetSession = 0,
        SaveLog = 1,
        Finished = 2,
        Close = 3,
        SetCache = 4,
        PageLoad = 5,
        Run = 6,
        Redirect = 7,
        CreateJson = 8,
        CheckUser = 9,
        Lookup = 10,
        LoadSetting = 11,
        LoadOption = 12,
        LoadItem = 13,
        LoadMenu = 14,
        LoadFilter = 15,
        LoadParameter = 16,
        LoadPermission = 17,
        LoadAccess = 18,
        LoadPolicy = 19,
        LoadRule = 20,
        Parser = 21,
        Compile = 22,
        GetThemes = 23,
        CheckAbility = 24,
        GetSession = 25,
        Capture = 26,
        GetRequest = 27,
        GetForm = 28,
        DecodeJson = 29,
        UserCheck = 30,
        Start = 31,
        GetActionType = 32,
        BusinessCheck = 33,
        ProgramCheck = 34,
        OnBrowse = 35,
        GetCookies = 36,
        Begin = 37,
        /// <summary>
        /// Initial holds the top code, so a new member takes 39; written-out values keep each
        /// member's number when lines move.
        /// </summary>
        Initial = 38
    }
}
