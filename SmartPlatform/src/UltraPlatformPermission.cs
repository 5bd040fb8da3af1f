/*
 * Saves one user's permission from tags in UltraCode. Draw accepts only the "save" action.
 * SavePermission needs a numeric [PERMISSIONID], builds a disposable UserPolicy from it plus
 * [USERID] and [CANUSE], and stores it through UserPolicyHandler.
 */
using System.Data.Common;



/*
*******************************************************************************
* UltraPlatformPermission
*******************************************************************************
*/

internal static class UltraPlatformPermission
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
            case "save": return SavePermission(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInSave));
        }
    }

    public static FunctionResult SavePermission(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The permission id is the one required tag. If its compiled text does not parse as an
        // int, nothing is saved and the method drops to the Warning and not-enough-columns result
        // at the end.
        if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PERMISSIONID]", "[/PERMISSIONID]"), DataRow, BaseDetail), out int value))
        {
            using UserPolicy Item = new UserPolicy();
            // The id is copied into the item before value is reused for [USERID], so the next
            // TryParse cannot disturb it. A [USERID] that fails to parse leaves UserId at its
            // default.
            Item.ProgramPermissionId = value;
            if (int.TryParse(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]"), DataRow, BaseDetail), out value))
                Item.UserId = value;

            // Even a missing [CANUSE] tag goes through Code.CheckBoolean, so CanUse is always
            // assigned from whatever that call returns.
            Item.CanUse = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CANUSE]", "[/CANUSE]"), DataRow, BaseDetail));

            SqlResult Result = UserPolicyHandler.Save(User, RunOption, Item);
            if (Result.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
                return new FunctionResult(ResultType.Success);
            }

            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, Result);
        }

        RunOption.RunStatus = RunStatus.Warning;
        return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorEnoughColumn));
    }
}
