/*
 * Saves and deletes message notes from an UltraCode string in the same way as the clipboard
 * handlers, but saves with UserNoteType.Unknown. Draw dispatches on the lower-cased ACTIONTYPE,
 * save or delete, and returns UnknownError with ErrorNoValidate for anything else. Failures from
 * the note handlers set RunOption.RunStatus to Warning before FunctionBase.ToResult turns them
 * into a result.
 */
using System;
using System.Net.Mail;
using System.Data;

class UltraPlatformMessage
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
        {
            case "save":
                return SaveMessage(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteMessage(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorNoValidate));
        }
    }

    #region SaveMessage
    /// <summary>
    /// Name, link, category and tag come from their own tags: MESSAGENAME, MESSAGELINK,
    /// MESSAGECATEGORY and MESSAGETAG.
    /// </summary>
    public static FunctionResult SaveMessage(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // نام اعلان
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGENAME]", "[/MESSAGENAME]", 0), DataRow, BaseDetail);


        // لینک اعلان
        string Link = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGELINK]", "[/MESSAGELINK]", 0), DataRow, BaseDetail);

        // دسته اعلان
        string Category = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGECATEGORY]", "[/MESSAGECATEGORY]", 0), DataRow, BaseDetail);

        // تگ اعلان
        string Tag = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGETAG]", "[/MESSAGETAG]", 0), DataRow, BaseDetail);
        // No field is checked, so the note is saved even when a tag is missing or compiles to
        // empty; the link takes the slot that UltraPlatformNote uses for its text.
        SqlResult SaveResult = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.Unknown, Category, Name, Link, Tag);
        if (SaveResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode != DebugMode.NoDebug)
                return new FunctionResult("OK");
            else
                return new FunctionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, SaveResult);
        }
    }
    #endregion
    #region DeleteMessage
    public static FunctionResult DeleteMessage(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The note id is the compiled MESSAGENAME text, passed to UserHandler.DeleteNote without
        // parsing.
        string NoteId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGENAME]", "[/MESSAGENAME]", 0), DataRow, BaseDetail);
        SqlResult SaveResult = UserHandler.DeleteNote(User, RunOption, NoteId);
        if (SaveResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode != DebugMode.NoDebug)
                return new FunctionResult("OK");
            else
                return new FunctionResult(ResultType.Success);
        }
        else
        {
            // Save and delete failures both set the warning status before ToResult, while the
            // fallback in Draw does not set it directly.
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, SaveResult);
        }
    }
    #endregion

}
