/*
 * Turns a tagged UltraCode command into a notification operation: Draw reads the [ACTIONTYPE]
 * value and hands the same User, RunOption, DataRow and BaseDetail to a handler. The save and
 * delete handlers fill an AdvNotification from optional tags, compiling each tag body through
 * ShortCodes.Compile, and pass it to UserNotificationHandler. A failed write sets
 * RunOption.RunStatus to Warning and returns an error carrying the handler's message.
 */
using System;
using System.Net.Mail;

internal class UltraNotification
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

        // The action type is lowered before matching, so Save, SAVE and save all reach
        // SaveNotification; any value without a case falls to the ErrorInParameter message.
        switch (ActionType.ToLower())
        {
            case "save":
                return SaveNotification(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "delete":
                return DeleteNotification(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "view":
                return ViewNotification(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "viewall":
                return ViewAllNotification(User, RunOption, UltraCode, DataRow, BaseDetail);


            case "disable":
                return ViewNotification(User, RunOption, UltraCode, DataRow, BaseDetail);

            default:
                return new ActionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    #region " Notification "

    /// <summary>
    /// Builds one AdvNotification from whichever tags UltraCode contains and saves it; an absent
    /// tag leaves that property as the new object holds it, so a command names only the fields it
    /// wants to set.
    /// </summary>
    public static ActionResult SaveNotification(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        using (AdvNotification advPost = new AdvNotification())
        {
            SqlResult Result;

            if (UltraCode.Contains("[NOTIFICATIONID]"))
            {
                // The id is compiled first, then parsed; text that is not an integer, such as an
                // empty compile result, is ignored rather than rejected, leaving
                // UserNotificationId at its initial value.
                string userId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTIFICATIONID]", "[/NOTIFICATIONID]"), DataRow, BaseDetail);
                if (int.TryParse(userId, out int id))
                {
                    advPost.UserNotificationId = id;
                }
            }

            if (UltraCode.Contains("[TYPE]"))
            {
                advPost.NotificationType = Code.ToEnum<NotificationType>(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TYPE]", "[/TYPE]"), DataRow, BaseDetail), NotificationType.Alert) ;
            }

            if (UltraCode.Contains("[TITLE]"))
            {
                advPost.NotificationTitle = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TITLE]", "[/TITLE]"), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[TEXT]"))
            {
                advPost.NotificationText = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TEXT]", "[/TEXT]"), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[IMAGE]"))
            {
                advPost.NotificationImage = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[IMAGE]", "[/IMAGE]"), DataRow, BaseDetail);
            }

            if (UltraCode.Contains("[DATE]"))
            {
                string notificationDate = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[DATE]", "[/DATE]"), DataRow, BaseDetail);
                // DateTime.TryParse reads the compiled text with the current culture's formats; an
                // unparsable date leaves NotificationDate untouched instead of failing the save.
                if (DateTime.TryParse(notificationDate, out DateTime date))
                {
                    advPost.NotificationDate = date;
                }
            }

            if (UltraCode.Contains("[FORCE]"))
            {
                advPost.NotificationForce = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[FORCE]", "[/FORCE]"), DataRow, BaseDetail));
            }

            // Save is reached even when no tag was present; success or failure is decided only by
            // the ResultType it returns.
            Result = UserNotificationHandler.Save(User, RunOption, advPost);

            if (Result.ResultType == ResultType.Success)
            {
                // The id is stored under UserNotificationId as nvarchar, replacing any earlier
                // value; BaseDetail is the list passed to ShortCodes.Compile, so shortcodes
                // compiled later against it can use the id.
                BaseDetail.AddReplace("UserNotificationId", advPost.UserNotificationId, FieldType.nvarchar);

                // In any debug mode other than Off the caller gets the literal text OK; otherwise
                // it gets a bare Success result.
                if (RunOption.DebugMode != DebugMode.Off)
                {
                    return new ActionResult("OK");
                }
                else
                {
                    return new ActionResult(ResultType.Success);
                }
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, User.Message(Result.Message));
            }
        }
    }

    /// <summary>
    /// Deletes the notification named by [NOTIFICATIONID] with the same id parsing, BaseDetail
    /// update and result shape as SaveNotification; a missing or non-numeric id still reaches
    /// UserNotificationHandler.Delete with the object's initial id.
    /// </summary>
    public static ActionResult DeleteNotification(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        using (AdvNotification advPost = new AdvNotification())
        {
            SqlResult Result;

            if (UltraCode.Contains("[NOTIFICATIONID]"))
            {
                string newValue = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTIFICATIONID]", "[/NOTIFICATIONID]"), DataRow, BaseDetail);
                if (int.TryParse(newValue, out int id))
                {
                    advPost.UserNotificationId = id;
                }
            }


            Result = UserNotificationHandler.Delete(User, RunOption, advPost);

            if (Result.ResultType == ResultType.Success)
            {
                BaseDetail.AddReplace("UserNotificationId", advPost.UserNotificationId, FieldType.nvarchar);

                if (RunOption.DebugMode != DebugMode.Off)
                {
                    return new ActionResult("OK");
                }
                else
                {
                    return new ActionResult(ResultType.Success);
                }
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, User.Message(Result.Message));
            }
        }
    }

    public static ActionResult ViewNotification(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {          
        return new ActionResult(ResultType.Error, User.Message(Messages.ComingSoon));
    }

    public static ActionResult ViewAllNotification(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Error, User.Message(Messages.ComingSoon));
    }
    #endregion
}
