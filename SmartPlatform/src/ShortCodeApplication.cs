/// <summary>
/// Resolves an application-level short code to a single text value, mostly taken from static
/// Application settings and counters. GetOption turns the Action string into a ShortApplication
/// value and switches on it; each branch wraps one value in a FunctionResult. The help code is the
/// exception: it returns a compiled list view of every ShortApplication value instead of a plain
/// value. The user and run option are needed only for the help list and the per-program application
/// name. Any action that matches no case comes back as an InvalidShortCode result that carries the
/// original Action text.
/// </summary>
internal static class ShortCodeApplication
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The action becomes an enum value, with None passed as the fallback; None has no case
        // below, so an action that resolves to it reaches the default branch.
        var ShortCode = Code.ToEnum(Action, ShortApplication.None);
        switch (ShortCode)
        {
            case ShortApplication.Help:
                return ShowHelpOption(User, RunOption, BaseDetail);
            case ShortApplication.Version:
                return new FunctionResult(Application.ApplicationVersion);
            case ShortApplication.Name:
            case ShortApplication.AppName:
                // The name comes from the AppName setting of the user's program for this run; when
                // that setting is null, the fixed name SmartPortal is returned instead.
                if (User.Program(RunOption).Settings["AppName"] != null)
                {
                    return new FunctionResult(User.Program(RunOption).Settings["AppName"].ToString());
                }
                else
                {
                    return new FunctionResult("SmartPortal");
                }
            case ShortApplication.AppHost:
            case ShortApplication.Host:
                return new FunctionResult(Application.AppHost);
            case ShortApplication.VirtualHost:
                return new FunctionResult(Application.AppVirtualHost);
            case ShortApplication.Type:
                return new FunctionResult(Application.ApplicationType.ToString());
            case ShortApplication.Active:
                return new FunctionResult(Application.Active.ToString());
            case ShortApplication.UserActive:
                return new FunctionResult(Application.UserActive.ToString());
            case ShortApplication.PlatformVersion:
                return new FunctionResult(Platform.PlatformVersion.ToString());
            case ShortApplication.DatabaseVersion:
                return new FunctionResult(Application.DataBaseVersion.ToString());
            case ShortApplication.EnvironmentVersion:
                return new FunctionResult(System.Environment.Version.ToString());
            case ShortApplication.SettingCount:
                return new FunctionResult(Application.Settings.Count.ToString());
            case ShortApplication.ActionCount:
                return new FunctionResult(Application.Actions.Count.ToString());
            case ShortApplication.ServiceCount:
                return new FunctionResult(Application.WebServices.Count.ToString());
            case ShortApplication.ApplicationMode:
                return new FunctionResult(Application.ApplicationMode.ToString());
            case ShortApplication.ApplicationStatus:
                return new FunctionResult(Application.ApplicationState.ToString());
            // Both the lowercase plugin value and Plugins share this branch, so either spelling of
            // the enum name gives the same plugin text.
            case ShortApplication.plugin:
            case ShortApplication.Plugins:
                return new FunctionResult(Application.Plugins.ToString());
            case ShortApplication.HashingOption:
                return new FunctionResult(Application.SecurityConnection.ToString());
            case ShortApplication.Languages:
                // ActionResult is used here only to build a comma-separated string, and a comma
                // goes before every item except when the buffer is still empty. For two languages
                // A and B this gives "A,B". With a null or empty language list, the empty Success
                // result's text is returned.
                ActionResult Langueges = new ActionResult(ResultType.Success);
                if (Application.Languages is not null && Application.Languages.Count > 0)
                {
                    foreach (Language Item in Application.Languages)
                    {
                        if (Langueges.IsNullOrEmpty())
                        {
                            Langueges.Append(Item.ToString());
                        }
                        else
                        {
                            Langueges.Append("," + Item.ToString());
                        }
                    }
                }

                return new FunctionResult(Langueges.ToString());
            case ShortApplication.SessionCount:
                return new FunctionResult(Application.SessionCount.ToString());
            case ShortApplication.CompressData:
                return new FunctionResult(Application.ResponseCompress.ToString());
            case ShortApplication.Zone:
                return new FunctionResult(Application.Zone.DisplayName.ToString());
            case ShortApplication.Country:
                return new FunctionResult(Application.Country.DisplayName.ToString());
            case ShortApplication.Currency:
                return new FunctionResult(Application.Currency.DisplayName.ToString());
            case ShortApplication.CalendarType:
                return new FunctionResult(Application.CalendarType.ToString());
            case ShortApplication.LoginType:
                return new FunctionResult(Application.LoginType.ToString());
            // This also catches None, so an unrecognised action is reported with its original text
            // rather than converted.
            default:
                return new FunctionResult(ResultType.InvalidShortCode, Action);
        }
    }

    public static FunctionResult ShowHelpOption(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        using AdvObjectItem ComponentItem = new AdvObjectItem("List", ComponentType.ListView);
        // The list data is built from the ShortApplication enum type itself, so every enum member
        // shows up in help, and a new member appears there without edits here.
        ComponentItem.Data = Code.ToData(User, RunOption, typeof(ShortApplication));
        // The component is disposed by the using declaration only after Compile has produced the
        // rendered output.
        return new FunctionResult(ElementCompiler.Compile(User, RunOption, ComponentItem, RunOption.DrawOption, BaseDetail));
    }
}
