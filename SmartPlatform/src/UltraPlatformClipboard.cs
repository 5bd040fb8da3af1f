/*
 * Saves and deletes clipboard notes from an UltraCode string. Draw picks a handler by the
 * lower-cased ACTIONTYPE, create or delete, and any other value returns an UnknownError with
 * ErrorInSave. Both handlers compile their tag text through ShortCodes against the row and detail,
 * call a note handler, and set RunOption.RunStatus to Warning when that call fails.
 */
using System;
using System.Net.Mail;
using System.Data;

class UltraPlatformClipboard
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
        {
            case "create":
                return SaveClipboard(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete":
                return DeleteClipboard(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorInSave));
        }
    }

    #region SaveClipboard
    /// <summary>
    /// Name, link, category and tag are compiled from their own tags: MESSAGENAME, MESSAGELINK,
    /// MESSAGECATEGORY and MESSAGETAG.
    /// </summary>
    public static FunctionResult SaveClipboard(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // نام اعلان
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGENAME]", "[/MESSAGENAME]", 0), DataRow, BaseDetail);


        // لینک اعلان
        string Link = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGELINK]", "[/MESSAGELINK]", 0), DataRow, BaseDetail);

        // دسته اعلان
        string Category = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGECATEGORY]", "[/MESSAGECATEGORY]", 0), DataRow, BaseDetail);

        // تگ اعلان
        string Tag = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[MESSAGETAG]", "[/MESSAGETAG]", 0), DataRow, BaseDetail);
        // All four values are passed even when their tags are absent. The link goes in the slot
        // after the name, where UltraPlatformNote passes its note text, and the record is marked
        // UserNoteType.ClipBoard.
        SqlResult SaveResult = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.ClipBoard, Category, Name, Link, Tag);
        if (SaveResult.ResultType == ResultType.Success)
        {
            // In debug mode the result carries the text OK instead of a bare success.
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
    #region DeleteClipboard
    public static FunctionResult DeleteClipboard(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The id handed to UserHandler.DeleteNote is the compiled MESSAGENAME text, passed as a
        // string without parsing.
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
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, SaveResult);
        }
    }
    #endregion

}
