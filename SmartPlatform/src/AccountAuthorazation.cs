/*
 * Completes an external sign-in. Draw finds which authorization provider the request names and
 * asks the current business's matching provider for the user's details. It registers an account
 * when the returned email is new, then logs the user in by that email. Each failure along the way
 * logs a warning with the provider name and returns the same not-found error page.
 */
using System;


static class AccountAuthorazation
{
    private static String BaseUrl = "/user/oauth/";

    internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The provider name is read from the request relative to BaseUrl. It serves as the lookup
        // key and also appears in every failure log entry.
        String AutorazationName = Code.GetActionType(User, RunOption, BaseDetail.GetList(), AccountAuthorazation.BaseUrl);

        Business BusineAtorazation = User.Business(RunOption);
        if(BusineAtorazation != null && BusineAtorazation.Authorazations != null)
        {
            BusinessAuthorization BusineAtorazationItem = BusineAtorazation.Authorazations[AutorazationName];
            if (BusineAtorazationItem != null)
            {
                UserInfo UserAtorazation = BusineAtorazationItem.GetUserInfo(User, RunOption, BaseDetail.GetList(), out ActionMessage Message);
                // An email is required because both the existing-account check and the login below
                // are keyed by it.
                if (UserAtorazation != null && !String.IsNullOrEmpty(UserAtorazation.UserEmail))
                {
                    if (!UserHandler.CheckEmail(User, RunOption, UserAtorazation.UserEmail))
                    {
                        // Runs only when CheckEmail returns false. A registration result of zero
                        // or less counts as failure and stops before any login attempt.
                        if (UserHandler.RegisterUser(User, RunOption, UserAtorazation, "", out ActionMessage MessageReg) <= 0)
                        {
                            long Log_ID = Application.Savelog(User, RunOption, LogType.Information, ResultType.Warning, "Authorazation", "notfindAuthorazation", RunOption.SaveToJson(User, AutorazationName));
                            return UltraPage.ShowError(User, RunOption, Log_ID, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
                        }
                    }

                    // Reached both for existing accounts and right after a successful
                    // registration.
                    using (JsonList UserParameter = UserHandler.LoginByEmail(User, RunOption, UserAtorazation.UserEmail, out ActionMessage MessageNew))
                    {
                        return UserHandler.Login(User, RunOption, UserParameter, "", BaseDetail.GetList());
                    }
                }
                else
                {
                    long Log_ID = Application.Savelog(User, RunOption, LogType.Information, ResultType.Warning, "Authorazation", "notfindAuthorazation", RunOption.SaveToJson(User, AutorazationName));
                    return UltraPage.ShowError(User, RunOption, Log_ID, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
                }
            }
            else
            {
                long Log_ID = Application.Savelog(User, RunOption, LogType.Information, ResultType.Warning, "Authorazation", "notfindAuthorazation", RunOption.SaveToJson(User, AutorazationName));
                return UltraPage.ShowError(User, RunOption, Log_ID, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
            }
        }
        else
        {
            long Log_ID = Application.Savelog(User, RunOption, LogType.Information, ResultType.Warning, "Authorazation", "notfindAuthorazation", RunOption.SaveToJson(User, AutorazationName));
            return UltraPage.ShowError(User, RunOption, Log_ID, Titles.Authorization, Messages.ErrorNotFindData, Suggestions.PleaseControlData);
        }
    }
}
