/*
 * Carries out notification commands written as bracketed tags inside UltraCode. Draw reads
 * [ACTIONTYPE] and passes the same User, RunOption, UltraCode, DataRow and BaseDetail to one
 * action method. Save and delete compile their field tags with ShortCodes.Compile against the row
 * and BaseDetail, fill a disposable AdvNotification and pass it to UserNotificationHandler. On
 * success the notification id is written back into BaseDetail; on failure RunOption.RunStatus
 * becomes Warning and the handler's SqlResult is converted by FunctionBase.ToResult.
 */
using System.Data.Common;

#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformNotification
*******************************************************************************
*/

internal class UltraPlatformNotification
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The action name is lowercased before matching, so "Save" and "SAVE" both select the save
        // branch.
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower();

        switch (ActionType)
        {
            case "save": return SaveNotification(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete": return DeleteNotification(User, RunOption, UltraCode, DataRow, BaseDetail);
            // The "disable" action is routed to ViewNotification, which answers with the
            // coming-soon Info result.
            case "disable": return ViewNotification(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    /// <summary>
    /// Мэдэгдэл
    /// </summary>
    public static FunctionResult SaveNotification(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using AdvNotification Item = new AdvNotification();
        // Shared out target for the integer tags below. Each TryParse overwrites it, and it
        // reaches the item only when that parse succeeds, so one tag's number never carries over
        // to another.
        int value;

        // The id is set only when the tag exists and its compiled text parses as an int. For
        // example, compiled text "12" gives id 12, while "abc" leaves the id at its default.
        if (UltraCode.Contains("[NOTIFICATIONID]") && int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTIFICATIONID]", "[/NOTIFICATIONID]"), DataRow, BaseDetail), out value))
            Item.UserNotificationId = value;

        // Business, user and program each start from the caller's own context and are overridden
        // only by a tag whose compiled text is a whole number.
        Item.BusinessId = User.Business(RunOption).BusinessId;
        if (UltraCode.Contains("[BUSINESSID]") && int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]"), DataRow, BaseDetail), out value))
            Item.BusinessId = value;

        Item.UserId = (int)User.UserId;
        if (UltraCode.Contains("[USERID]") && int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]"), DataRow, BaseDetail), out value))
            Item.UserId = value;

        Item.ProgramId = User.Program(RunOption).ProgramId;
        if (UltraCode.Contains("[PROGRAMID]") && int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]"), DataRow, BaseDetail), out value))
            Item.ProgramId = value;

        // The compiled type text is converted by Code.ToEnum, with NotificationType.Information
        // given as its second argument.
        if (UltraCode.Contains("[TYPE]"))
            Item.NotificationType = Code.ToEnum(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TYPE]", "[/TYPE]"), DataRow, BaseDetail), NotificationType.Information);

        if (UltraCode.Contains("[TITLE]"))
            Item.NotificationTitle = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TITLE]", "[/TITLE]"), DataRow, BaseDetail);

        if (UltraCode.Contains("[TEXT]"))
            Item.NotificationText = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TEXT]", "[/TEXT]"), DataRow, BaseDetail);

        if (UltraCode.Contains("[IMAGE]"))
            Item.NotificationImage = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[IMAGE]", "[/IMAGE]"), DataRow, BaseDetail);

        if (UltraCode.Contains("[URL]"))
            Item.NotificationUrl = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[URL]", "[/URL]"), DataRow, BaseDetail);

        // DateTime.TryParse follows the current culture; text that does not parse leaves
        // NotificationDate unset rather than stopping the save.
        if (UltraCode.Contains("[DATE]") && DateTime.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[DATE]", "[/DATE]"), DataRow, BaseDetail), out DateTime DateValue))
            Item.NotificationDate = DateValue;

        if (UltraCode.Contains("[FORCE]"))
            Item.NotificationForce = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[FORCE]", "[/FORCE]"), DataRow, BaseDetail));

        SqlResult Result = UserNotificationHandler.Save(User, RunOption, Item);
        if (Result.ResultType == ResultType.Success)
        {
            // The id is read after Save returns, so BaseDetail gets whatever value the item
            // carries once the handler has run, replacing any earlier UserNotificationId.
            BaseDetail.AddReplace("UserNotificationId", Item.UserNotificationId);
            // In any debug mode the caller receives the text "OK" instead of a bare success
            // result.
            if (RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
            return new FunctionResult(ResultType.Success);
        }

        // The run is marked Warning before the handler's SqlResult is converted, so the caller
        // sees both the status and the converted result.
        RunOption.RunStatus = RunStatus.Warning;
        return FunctionBase.ToResult(User, RunOption, Result);
    }

    /// <summary>
    /// Мэдэгдэл устгах
    /// </summary>
    public static FunctionResult DeleteNotification(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        using AdvNotification Item = new AdvNotification();

        // Only the notification id is read from UltraCode; no other field of the item is set
        // before Delete.
        if (UltraCode.Contains("[NOTIFICATIONID]") && int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTIFICATIONID]", "[/NOTIFICATIONID]"), DataRow, BaseDetail), out int value))
            Item.UserNotificationId = value;

        SqlResult Result = UserNotificationHandler.Delete(User, RunOption, Item);
        if (Result.ResultType == ResultType.Success)
        {
            // Same write-back as in SaveNotification, storing the id that was passed to Delete.
            BaseDetail.AddReplace("UserNotificationId", Item.UserNotificationId);
            if (RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
            return new FunctionResult(ResultType.Success);
        }

        RunOption.RunStatus = RunStatus.Warning;
        return FunctionBase.ToResult(User, RunOption, Result);
    }

    /// <summary>
    /// Мэдэгдэл харах
    /// </summary>
    public static FunctionResult ViewNotification(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Returns an Info result carrying the coming-soon message without reading any argument.
        return new FunctionResult(ResultType.Info, User.Message(Messages.ComingSoon));
    }

    /// <summary>
    /// Мэдэгдэлүүд харах
    /// </summary>
    public static FunctionResult ViewAllNotification(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult(ResultType.Info, User.Message(Messages.ComingSoon));
    }
}
