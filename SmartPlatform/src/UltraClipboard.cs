/// <summary>
/// Performs clipboard note actions described by tagged text in UltraCode. Draw reads the ACTIONTYPE
/// tag and routes to SaveClipboard or DeleteClipboard. Each of these pulls further tags, expands
/// them with ShortCodes.Compile against the current data row and detail list, and passes the
/// results to a note handler. On success each returns a plain success result, or an "OK" text
/// result when debug mode is on. On failure each sets the run status to Warning and returns the
/// handler's message.
/// </summary>
internal class UltraClipboard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]"); ;
        // Matching is case-insensitive, so "Create" or "DELETE" select the same branch; any other
        // value, including an empty tag, falls to the default ErrorInSave result.
        switch (ActionType.ToLower())
        {
            case "create":
                return SaveClipboard(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteClipboard(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                {
                    return new ActionResult(User.Message(Messages.ErrorInSave));
                }
        }
    }
    public static ActionResult SaveClipboard(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // MESSAGENAME becomes the note text and MESSAGELINK the file argument; SaveNote takes
        // category first, then text, file and tag.
        string text = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGENAME]", "[/MESSAGENAME]"), DataRow, BaseDetail);
        string file = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGELINK]", "[/MESSAGELINK]"), DataRow, BaseDetail);
        string category = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGECATEGORY]", "[/MESSAGECATEGORY]"), DataRow, BaseDetail);
        string tag = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGETAG]", "[/MESSAGETAG]"), DataRow, BaseDetail);

        // The note is stored with UserNoteType.ClipBoard, which is what makes this a clipboard
        // entry.
        SqlResult sqlResult = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.ClipBoard, category, text, file, tag);
        if (sqlResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode > 0) return new ActionResult("OK");
            return new ActionResult(ResultType.Success);
        }
        else
        {
            // Records the failure on the shared RunOption as well as in the returned result.
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(sqlResult.Message));
        }
    }

    public static ActionResult DeleteClipboard(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // The same MESSAGENAME tag that holds the text when saving carries the note item id here.
        string noteitemid = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGENAME]", "[/MESSAGENAME]"), DataRow, BaseDetail);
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


}
