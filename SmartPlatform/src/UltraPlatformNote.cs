/*
 * Manages sticky notes and note tags from an UltraCode string. Draw dispatches on the lower-cased
 * ACTIONTYPE to save, delete, savetag or deletetag, and returns UnknownError with ErrorInSave
 * otherwise. Each handler compiles its tag text through ShortCodes against DataRow and BaseDetail,
 * then calls UserNoteHandler or UserHandler. It answers OK in debug mode and a bare success
 * otherwise. Every failure inside the four handlers sets RunOption.RunStatus to Warning.
 */
using System;
using System.Net.Mail;
using System.Data;

public static class UltraPlatformNote
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]", 0).ToLower())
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
                return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorInSave));
        }
    }

    public static FunctionResult SaveNote(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // نام اعلان
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTENAME]", "[/NOTENAME]", 0), DataRow, BaseDetail);

        // متن اعلان
        string Text = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTETEXT]", "[/NOTETEXT]", 0), DataRow, BaseDetail);

        // دسته اعلان
        string Category = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTECATEGORY]", "[/NOTECATEGORY]", 0), DataRow, BaseDetail);

        // تگ اعلان
        string Tag = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NOTETAG]", "[/NOTETAG]", 0), DataRow, BaseDetail);
        // Saved as UserNoteType.StickyNote, with name, text, category and tag stored exactly as
        // compiled and no check for empty values.
        SqlResult SaveResult = UserNoteHandler.SaveNote(User, RunOption, UserNoteType.StickyNote, Category, Name, Text, Tag);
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

    public static FunctionResult DeleteNote(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The id is the compiled USERNODEID text and goes to UserHandler.DeleteNote as a string,
        // without parsing.
        string NoteId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERNODEID]", "[/USERNODEID]", 0), DataRow, BaseDetail);
        SqlResult DeleteResult = UserHandler.DeleteNote(User, RunOption, NoteId);
        if (DeleteResult.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode != DebugMode.NoDebug)
                return new FunctionResult("OK");
            else
                return new FunctionResult(ResultType.Success);
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, DeleteResult);
        }
    }

    /// <summary>
    /// Saves a note tag by name together with a display order; the tag is saved even when TAGORDER
    /// is absent.
    /// </summary>
    public static FunctionResult SaveNoteTag(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // نام تگ
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAGNAME]", "[/TAGNAME]", 0), DataRow, BaseDetail);

        // شماره ترتیب نمایش تگ
        int Order;
        // The TryParse result is ignored, so text that is not an int leaves Order at 0 and the tag
        // is still saved. For example, "5" gives 5, while "" or "five" gives 0.
        int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[TAGORDER]", "[/TAGORDER]", 0), DataRow, BaseDetail), out Order);

        SqlResult SaveResult = UserHandler.SaveNoteTag(User, RunOption, Name, Order);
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

    public static FunctionResult DeleteNoteTag(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Unlike DeleteNote, this id must parse as an int before any delete is tried. "12" deletes
        // tag 12, while "" or "x" returns ErrorEnoughColumn with a warning and UserHandler is
        // never called.
        if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERNOTETAGID]", "[/USERNOTETAGID]", 0), DataRow, BaseDetail), out int UserNoteTagId))
        {
            SqlResult DeleteResult = UserHandler.DeleteNoteTag(User, RunOption, UserNoteTagId);
            if (DeleteResult.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.NoDebug)
                    return new FunctionResult("OK");
                else
                    return new FunctionResult(ResultType.Success);
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, DeleteResult);
            }
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.Result(User, RunOption, ResultType.UnknownError, User.Message(Messages.ErrorEnoughColumn));
        }

    }


}
