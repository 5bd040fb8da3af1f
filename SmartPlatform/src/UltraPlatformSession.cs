
/*
 * Handles session commands given as UltraCode tags. Draw sends only the "delete" action to
 * DeleteSession; any other action returns the save-error message.
 */
#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformSession
*******************************************************************************
*/

public static class UltraPlatformSession
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower();

        switch (ActionType)
        {
            case "delete": return DeleteSession(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Session устгах
    /// </summary>
    public static FunctionResult DeleteSession(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The [SESSIONID] tag is compiled against the row and BaseDetail. The method then returns
        // a result built from the general error message.
        string SessionId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SESSIONID]", "[/SESSIONID]"), DataRow, BaseDetail);

        return new FunctionResult(User.Message(Messages.Error));
    }
}
