/*
 * Routes access ultra code by [ACTIONTYPE]; "save" is the only recognized type, and it returns a
 * default FunctionResult.
 */
using System.Data;

internal static class UltraPlatformAccess
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "save": return SaveMessage(User, RunOption, UltraCode, DataRow, BaseDetail);
        }
        // Other types go through FunctionBase.Result as BadRequest with the ErrorInSave message.
        return FunctionBase.Result(User, RunOption, ResultType.BadRequest, User.Message(Messages.ErrorInSave));
    }

    public static FunctionResult SaveMessage(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult();
    }


}
