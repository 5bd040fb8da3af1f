/*
 * Handles application-level actions chosen by [ACTIONTYPE]. "restart" invokes the
 * Application.OnRestart callback when one is set. "run" calls a named application function with
 * parameters that are compiled against the data row.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Data;
using System.Linq;

public static class UltraPlatformApplication
{
    internal static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "restart": return Restart(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "run": return Run(User, RunOption, UltraCode, DataRow, BaseDetail);
        }
        return FunctionBase.Result(User, RunOption, ResultType.BadRequest, User.Message(Messages.ErrorFindParameter));
    }

    public static FunctionResult Restart(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The callback is optional; "OK" is returned whether or not one was set.
        if (Application.OnRestart != null)
        { 
            // BaseDetail is wrapped in Parameters to form the callback's arguments.
            Application.OnRestart.Invoke(User, RunOption, new Parameters(BaseDetail));
        }
        return new FunctionResult("OK");

    }
    public static FunctionResult Run(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The function name is used as written and is not compiled through ShortCodes, unlike the
        // parameter values.
        string FunctionName = Code.GetTagBetween(UltraCode, "[ACTIONNAME]", "[/ACTIONNAME]");
        if (string.IsNullOrEmpty(FunctionName)) { return FunctionBase.Result(User, RunOption, ResultType.BadRequest, User.Message(Messages.ErrorFindParameter)); }
        if (UltraCode.Contains("[ACTIONOPTION]") && UltraCode.Contains("[/ACTIONOPTION]"))
        {
            var ActionOption = Code.GetTagBetween(UltraCode, "[ACTIONOPTION]", "[/ACTIONOPTION]");

            // Each parameter's text is compiled through ShortCodes against the data row and stored
            // as its value, so parameters can be built from row fields.
            using (var parameters = Code.GetParameters(Code.GetTagBetween(UltraCode, "[PARAMETERS]", "[/PARAMETERS]")))
            {
                foreach (var item in parameters)
                {
                    item.Value = ShortCodes.Compile(User, RunOption, item.ToString(), DataRow, BaseDetail);
                }
                // Whatever Application.Run returns is wrapped in a FunctionResult, and the
                // parameter list is disposed when the using block exits.
                return new FunctionResult(Application.Run(User, RunOption, FunctionName, new Parameters(parameters)));
            }
        }
        else
        {
            using (var parameters = Code.GetParameters(Code.GetTagBetween(UltraCode, "[PARAMETERS]", "[/PARAMETERS]")))
            {
                foreach (var item in parameters)
                {
                    item.Value = ShortCodes.Compile(User, RunOption, item.ToString(), DataRow, BaseDetail);
                }
                return new FunctionResult(Application.Run(User, RunOption, FunctionName, new Parameters(parameters)));
            }
        }
    }
}
