
/// <summary>
/// Supplies the program-log entry of the notification area as JSON. Initial registers
/// NotificationLog for logged-in users. Each request returns either the badge's range settings or a
/// summary holding the log count of the user's current program. Both shapes are built in one
/// Parameters object and serialized once at the end.
/// </summary>
public static class ManageLogs
{
    /// <summary>
    /// Registers NotificationLog under its URL.
    /// </summary>
    public static void Initial()
    {
        ActionItem itm = Application.Add("platform.NotificationLog", "NotificationLog", NotificationLog, new ActionType[] { ActionType.View, ActionType.Notifications }, SecurityType.Login, ThemesType.None, "/platform/Notification/ProLog/", "");
        itm.ActTitle = new AdvObjectPart("language.NotificationLog");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.LogManager;
    }
    public static ActionResult NotificationLog(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A missing ActionType reads as empty and the match ignores case, so only "setting"
        // selects the ranges; every other value returns the summary.
        string Action = BaseDetail["ActionType"] == null ? "" : BaseDetail["ActionType"].ToString().ToLower();
        using Parameters Result = new Parameters();
        if (Action == "setting")
        {
            // Three ranges (normal, warning, error), each with min, max, title and img. Normal and
            // warning are both 0 to 0, while error starts at 1 with "*" as its max.
            JsonList Image = new JsonArray();
            Result.Add("ProLog", "").Items = Image;
            JsonList Range = new JsonArray();
            Image.Add("NormalRange", "").Items = Range;
            Range.Add("min", "0");
            Range.Add("max", "0");
            Range.Add("title", "");
            Range.Add("img", "");
            Range = new JsonArray();
            Image.Add("WarningRange", "").Items = Range;
            Range.Add("min", "0");
            Range.Add("max", "0");
            Range.Add("title", "");
            Range.Add("img", "");
            Range = new JsonArray();
            Image.Add("ErrorRange", "").Items = Range;
            Range.Add("min", "1");
            Range.Add("max", "*");
            Range.Add("title", "");
            Range.Add("img", "");
        }
        else
        {
            // The count comes back as text and goes unchanged into the Count field.
            string LogCount = ProgramLogHandler.Count(User, RunOption, User.Program(RunOption).ProgramId);
            Result.Add("Name", "ProLog");
            Result.Add("Title", "Program Log");
            Result.Add("Count", LogCount);
            Result.Add("Image", User.GetIcon(RunOption, "/Images/Notification/prolog.png"));
            Result.Add("Privity", "0");
            Result.Add("Link", "/admin/prolog/");
            Result.Add("Detail", "/platform/Notification/ProLog/Detail/");
        }
        // Serialized as JSON with the double quote as its quote character.
        return new(DetailCompiler.SaveToJson(Result, DataType.Json, '"'));
    }
}
