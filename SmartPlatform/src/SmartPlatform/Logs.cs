/*
 * Registers the program-log notification action and answers its requests with JSON. Requests whose
 * ActionType is "setting" get the ProLog range settings layout. Every other request gets a
 * notification card that carries the number of ProgramLogs rows for the user's program with
 * logType 0 and Deleted 0. Initial has to run first, because it adds NotificationLog to
 * Application under the given key and route.
 */
namespace SmartPlatform;
public static class Logs {

    #region [- Realy -]

    /// <summary>
    /// برنامه راه اندازی
    /// </summary>
    public static void Initial() {
        ActionItem notificationLogItem = Application.Add("Platform.NotificationLog", "NotificationLog", NotificationLog, [ActionType.Systemic, ActionType.Base, ActionType.Notification], SecurityType.High, ThemesType.UserThemes, "/platform/Notification/ProLog/", "");
    }

    /// <summary>
    /// خطاهای برنامه
    /// </summary>
    /// <param name="BaseDetail">مشخصات لازم برای اجرا</param>
    /// <returns>پاسخ</returns>
    public static ActionResult NotificationLog(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
        // A missing ActionType becomes "" and so takes the count branch. Lower-casing makes
        // "Setting" and "SETTING" match too.
        string ActionType = BaseDetail["ActionType"] == null ? "" : BaseDetail["ActionType"]!.ToString()!.ToLower();
        using DetailList res = new();
        if (ActionType == "setting") {
            // Add creates the ProLog entry. The same assignment gives it a new child list and
            // keeps that list in prolog, so the range lists below nest inside it.
            DetailList prolog = res.Add("ProLog", "")!.Detail = new DetailList();

            DetailList daraje = prolog.Add("NormalRange", "")!.Detail = new DetailList();
            daraje.Add("min", "0");
            daraje.Add("max", "0");
            daraje.Add("title", "");
            daraje.Add("img", "");

            daraje = prolog.Add("WarningRange", "")!.Detail = new DetailList();
            daraje.Add("min", "0");
            daraje.Add("max", "0");
            daraje.Add("title", "");
            daraje.Add("img", "");

            // The other two ranges are 0 to 0. This one starts at 1 and has "*" as its max.
            daraje = prolog.Add("ErrorRange", "")!.Detail = new DetailList();
            daraje.Add("min", "1");
            daraje.Add("max", "*");
            daraje.Add("title", "");
            daraje.Add("img", "");
        } else {
            using SqlOption tmpOption = new();
            // The program id is put into the query text. The scalar ACount column comes back as a
            // string for the Count field.
            string ACount = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, tmpOption,
                "Select Count(*)As ACount from ProgramLogs where (ProgramId=" + User.Program(RunOption).ProgramId.ToString() + ")and(logType=0)and(Deleted=0)", "ACount").Result.ToString()!;
            res.Add("Name", "ProLog");
            res.Add("Title", "Program Log");
            res.Add("Count", ACount);
            res.Add("Image", User.GetIcon(RunOption, "/Images/Notification/prolog.png"));
            res.Add("Privity", "0");
            res.Add("Link", "/admin/prolog/");
            res.Add("Detail", "/platform/Notification/ProLog/Detail/");
        }
        // The object is written as JSON with double-quoted strings, the same as the settings
        // branch.
        return new ActionResult(DetailCompiler.SaveToJson(res, DetailType.Object, '"'));
    }
    #endregion
}
