/*
 * Runs the notification action configured for the user and returns its result. The action comes
 * from the user's start record, or else from the application setting named after the user's parent
 * plus "Notification". Names that begin with the default service URL run as services; other names
 * run as objects with ObjectName added.
 */
using System;

internal static class ServiceNotification
{
    #region Initial
    public static void Initial()
    {
        Application.AddService("platform.ServiceNotification", "ServiceNotification", (BaseOnPage)_ServiceNotification, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/notification/");
    }
    #endregion

    #region Service Notification
    private static ActionResult _ServiceNotification(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Captures the current program id so it can be compared again before running the action.
        int ProgramId = User.Program(RunOption).ProgramId;
        string ActionName = string.Empty;
        BaseStart Start = User.GetStart(RunOption);
        if (Start != null && !string.IsNullOrEmpty(Start.StartNotification))
        {
            ActionName = Start.StartNotification.ToLower();
        }
        else
        {
            // Example: a ParentName of "Admin" reads the setting "AdminNotification".
            ApplicationSetting currentSetting = Application.Settings[User.ParentName + "Notification"];
            if (currentSetting != null && !string.IsNullOrEmpty(currentSetting.ToString()))
            {
                ActionName = currentSetting.ToString().ToLower();
            }
        }
        if (!string.IsNullOrEmpty(ActionName))
        {
            using (Parameters textData = new Parameters(BaseDetail))
            {
                textData.Add("ObjectName", ActionName);
                ActionMessage result = new(ResultType.Ok, Messages.None, string.Empty);
                // If the current program differs from the captured id, SetProgram restores it, and
                // the action runs only when its result message is None.
                if (ProgramId != User.Program(RunOption).ProgramId)
                {
                    User.SetProgram(RunOption, User.UserId, User.ParentId, ProgramId, out result);
                }
                if (Framework.Equals(result.Message, Messages.None))
                {
                    if (ActionName.StartsWith(Application.DefaultServiceUrl))
                    {
                        return Application.RunService(User, RunOption, ActionName, RunOption.DeepLevel++, BaseDetail);
                    }
                    else
                    {
                        // Application.Run gets a copy of the caller's parameters with ObjectName
                        // added, while the service branch above gets the original parameters.
                        return Application.Run(User, RunOption, ActionName, textData);
                    }
                }
            }
        }
        // Reached when no action is configured, or when SetProgram returned a message other than
        // None.
        return new(ResultType.Ok);
    }
    #endregion
}
