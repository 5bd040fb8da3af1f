/// <summary>
/// Handles sticky-note and note-tag actions from a tag script, choosing the handler by the
/// lower-cased [ACTIONTYPE]. Notes are saved through UserNoteHandler as StickyNote entries and
/// deleted through UserHandler. Note tags are saved or deleted through UserHandler as well. Each
/// value comes from its own tag resolved by ShortCodes.Compile. Every handler sets RunStatus to
/// Warning on failure and returns "OK" on success when DebugMode is above zero.
/// </summary>
public static class UltraNote
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        switch (ActionType.ToLower())
        {
            case "save":
                return SaveNote(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteNote(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "savetag":
                return SaveNoteTag(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "deletetag":
                return DeleteNoteTag(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                {
                    // Unknown action types, including an empty tag, return the save error message
                    // without calling any handler.
                    return new ActionResult(User.Message(Messages.ErrorInSave));
                }
        }
    }
    public static ActionResult SaveNote(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Name, text, category and tag each come from a separate tag, and each is compiled against
        // DataRow and BaseDetail.
        string name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTENAME]", "[/NOTENAME]"), DataRow, BaseDetail);
        string text = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTETEXT]", "[/NOTETEXT]"), DataRow, BaseDetail);
        string category = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTECATEGORY]", "[/NOTECATEGORY]"), DataRow, BaseDetail);
        string tag = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTETAG]", "[/NOTETAG]"), DataRow, BaseDetail);

        // The values go to SaveNote in the order category, name, text, tag, with the note type
        // StickyNote.
        SqlResult sqlResult = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.StickyNote, category, name, text, tag);
        if (sqlResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode > 0) return new ActionResult("OK");
            return new ActionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(sqlResult.Message));
        }
    }

    public static ActionResult DeleteNote(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // The id is read from [USERNODEID] and passed on as a string without being parsed.
        string noteitemid = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERNODEID]", "[/USERNODEID]"), DataRow, BaseDetail);
        SqlResult sqlResult = UserHandler.DeleteNote(User, RunOption, noteitemid);
        if (sqlResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode > 0) return new ActionResult("OK");
            return new ActionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(sqlResult.Message));
        }
    }

    public static ActionResult SaveNoteTag(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string In = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAGNAME]", "[/TAGNAME]"), DataRow, BaseDetail);
        string order = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAGORDER]", "[/TAGORDER]"), DataRow, BaseDetail);
        // A missing or non-numeric [TAGORDER] leaves Order at 0, because TryParse sets its out
        // value to zero on failure, and the tag is still saved. For example, "3" saves order 3,
        // while "x" saves order 0.
        int.TryParse(order, out int Order);
        // In holds the compiled [TAGNAME] text and is saved whether or not it is empty.
        SqlResult sqlResult = UserHandler.SaveNoteTag(User, RunOption, In, Order);
        if (sqlResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode > 0) return new ActionResult("OK");
            return new ActionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(sqlResult.Message));
        }
    }
    public static ActionResult DeleteNoteTag(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string usernotetagid = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERNOTETAGID]", "[/USERNOTETAGID]"), DataRow, BaseDetail);

        // The id must parse as an integer here. "15" deletes tag 15, while "" or "x" returns
        // ErrorEnoughColumn without calling UserHandler.
        if (int.TryParse(usernotetagid, out int newusernotetagid))
        {
            SqlResult sqlResult = UserHandler.DeleteNoteTag(User, RunOption, newusernotetagid);
            if (sqlResult.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode > 0) return new ActionResult("OK");
                return new ActionResult(ResultType.Success);
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, User.Message(sqlResult.Message));
            }
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            // The parse failure also sets RunStatus to Warning, just as a failed delete does.
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorEnoughColumn));
        }
    }


}
