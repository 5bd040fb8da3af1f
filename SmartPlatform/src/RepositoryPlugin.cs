/*
 * Reads plugin lists from the plugin repository endpoint and converts the returned items into an
 * AdvData table. One overload filters by the current platform code and the other by a chosen
 * business's code. Both post the same request shape straight to BaseUrl, and they report a failed
 * reply, a null reply or an exception as an AdvData with -1 and a message.
 */
using System;
using System.Linq;

public static class RepositoryPlugin {
    /// <summary>
    /// Sends only PlatformCode and passes Result.Result and its Count to JsonCompiler.ToData. A
    /// non-Successful reply carries the User.Message text for its result type.
    /// </summary>
    public static AdvData GetPlugin(AdvUser User, RunOption RunOption) {
        JsonList JsonRequest;
        WebService WebService;
        WebServiceResult Result;
        try {
            using (JsonRequest = new JsonArray()) {
                JsonRequest.Add("PlatformCode", Platform.PlatformCode);
                WebService = new WebService(WebServiceType.JSON, BaseUrl, "",
                    DetailCompiler.SaveToJson(JsonRequest, DataType.PureJson, '"')) {
                    IsCompile = false,
                    ResultTag = "Result.Items"
                };
                if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null) {
                    if (Result.ResultType == ResultType.Successful) {
                        return JsonCompiler.ToData(User, RunOption, Result.Result, Result.Result.Count);
                    } else {
                        return new AdvData(Result.ResultType, -1, User.Message(Code.Message(Result.ResultType)));
                    }
                } else {
                    return new AdvData(ResultType.UnSuccessful, -1, "Result is Null");
                }
            }
        } catch (Exception Ex) {
            return new AdvData(ResultType.UnSuccessful, -1, Ex.Message);
        }
    }
    /// <summary>
    /// Works like the other overload but sends SelectBusiness.BusinessCode as BusinessGuid instead
    /// of the platform code.
    /// </summary>
    public static AdvData GetPlugin(AdvUser User, RunOption RunOption, Business SelectBusiness) {
        JsonList JsonRequest;
        WebService WebService;
        WebServiceResult Result;
        try {
            using (JsonRequest = new JsonArray()) {
                JsonRequest.Add("BusinessGuid", SelectBusiness.BusinessCode);
                WebService = new WebService(WebServiceType.JSON, BaseUrl, "",
                    DetailCompiler.SaveToJson(JsonRequest, DataType.PureJson, '"')) {
                    IsCompile = false,
                    ResultTag = "Result.Items"
                };
                if ((Result = WebService.Run(User, RunOption, new JsonObject())) != null) {
                    if (Result.ResultType == ResultType.Successful) {
                        return JsonCompiler.ToData(User, RunOption, Result.Result, Result.Result.Count);
                    } else {
                        return new AdvData(Result.ResultType, -1, User.Message(Code.Message(Result.ResultType)));
                    }
                } else {
                    return new AdvData(ResultType.UnSuccessful, -1, "Result is Null");
                }
            }
        } catch (Exception Ex) {
            return new AdvData(ResultType.UnSuccessful, -1, Ex.Message);
        }
    }
    /// <summary>
    /// Plugin endpoint root. Both overloads post to it directly, with no further path appended.
    /// </summary>
    public static string BaseUrl =
        UltraUrl.Combine(PlatformDefault.WebSiteApp, "/Services/Repository/platform/Plugin/");
}
