/*
 * When the web-service option is on, Initial sets the service root URL and marks the application
 * as a web service. It also hooks OnWebService as the request dispatcher and lets each service
 * group register itself. OnWebService turns each request into an action name with
 * Code.GetActionType against the shared ServiceUrl field. It handles "start", "default", "image"
 * and "error" here and hands any other name to Application.RunService. Initial must run before the
 * first request, because it both sets ServiceUrl and installs the dispatcher. Most handlers answer
 * with a JSON object string built through DetailCompiler.SaveToJson.
 */
using System;

internal static class BaseWebService
{
    public static void Initial()
    {
        // Everything below runs only when WebServiceActive is set; otherwise no service group is
        // registered and Application.OnWebService is not assigned here.
        if (Application.Option.WebServiceActive)
        {
            if (!string.IsNullOrEmpty(Application.Option.WebServiceUrl))
            {
                // A null or empty configured URL keeps the "/services/" default held in the
                // ServiceUrl field.
                ServiceUrl = Application.Option.WebServiceUrl;
            }
            Application.WebService = true;
            // This is copied after the override on purpose, because ServiceDefault reads
            // Application.DefaultServiceUrl to prefix start-service names.
            Application.DefaultServiceUrl = ServiceUrl;
            Application.OnWebService = OnWebService;
            ServiceChart.Initial();
            // ServiceEnter gets no Initial call; the instance is discarded at once, so only the
            // effects of its constructor matter.
            ServiceEnter _ = new();
            ServicePage.Initial();
            ServiceBase.Initial();
            ServiceList.Initial();
            ServiceHtml.Initial();
            ServiceMaster.Initial();
            ServiceApplication.Initial();
            ServiceAccount.Initial();
            ServiceMedia.Initial();
            ServiceNotification.Initial();
            ServiceLogs.Initial();
            ServiceDashboard.Initial();
            ServiceHelp.Initial();
        }
    }

    public static ActionResult OnWebService(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Status moves from Start to Run once inside the try, and its value is written into the
        // log on failure so the failing phase can be told apart.
        Status Status = Status.Start;
        try
        {
            Status = Status.Run;
            // The returned string is matched literally against the four local cases below; any
            // other value falls through to RunService.
            string Url = Code.GetActionType(User, RunOption, BaseDetail.GetList(), ServiceUrl);
            return Url switch
            {
                "start" => ServiceStart(User, RunOption, BaseDetail),
                "default" => ServiceDefault(User, RunOption, BaseDetail),
                "image" => ServiceImage(User, RunOption, BaseDetail),
                "error" => ServiceError(User, RunOption, BaseDetail),
                _ => Application.RunService(User, RunOption, GetAction(User, RunOption, BaseDetail).ToString(), RunOption.DeepLevel++, BaseDetail),
            };
        }
        catch (Exception e)
        {
            // Any exception from the handlers or from RunService ends here and is not rethrown.
            // The detail text joins the status and exception message with no separator, for
            // example "Status:Run" followed directly by the message, and the caller receives only
            // the localized ErrorInProcess text.
            Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, "OnWebService", Application.Message(Messages.ErrorInProcess), "Status:" + Status.ToString() + e.Message);
            return new ActionResult(User.Message(Messages.ErrorInProcess));
        }
    }

    /// <summary>
    /// Picks the service name by priority: the current page path wins, then the "act" parameter,
    /// and otherwise a plain Ok result. OnWebService passes the ToString of this result to
    /// RunService as the service name.
    /// </summary>
    public static ActionResult GetAction(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)))
        {
            return new ActionResult(RunOption.Page.Path(RunOption));
        }
        else if (!BaseDetail.IsNullOrEmpty("act"))
        {
            return new ActionResult(BaseDetail["act"].ToString());
        }
        else
        {
            return new ActionResult(ResultType.Ok);
        }

    }

    /// <summary>
    /// Builds the start-up JSON that a client reads before anything else. Each value begins from a
    /// fallback and is replaced when the matching application setting is present and not empty.
    /// </summary>
    public static ActionResult ServiceStart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {

        using (JsonList Result = new JsonArray())
        {
            // The application title falls back to the business title, so both titles are the same
            // unless one of the two settings is given.
            string ApplicationTitle = User.Business(RunOption).BusinessTitle;
            if(!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceApplicationTitle))
            {
                ApplicationTitle = Application.Settings.Get(SettingBase.AppWebServiceApplicationTitle).ToString();
            }
            Result.Add("ApplicationTitle", ApplicationTitle);
            Result.Append("ApplicationVersion", Platform.PlatformVersion);
            string BusinessTitle = User.Business(RunOption).BusinessTitle;
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceBusinessTitle))
            {
                BusinessTitle = Application.Settings.Get(SettingBase.AppWebServiceBusinessTitle).ToString();
            }
            Result.Add("BusinessTitle", BusinessTitle);
            string BusinessSlogan = "";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceBusinessSlogan))
            {
                BusinessSlogan = Application.Settings.Get(SettingBase.AppWebServiceBusinessSlogan).ToString();
            }
            Result.Add("BusinessSlogan", BusinessSlogan);
            // Without a logo setting, the logo points at the default themes URL followed by
            // "/base/images/logo.png".
            string BusinessLogo = Application.DefaultThemesUrl + "/base/images/logo.png";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceBusinessLogo))
            {
                BusinessLogo = Application.Settings.Get(SettingBase.AppWebServiceBusinessLogo).ToString();
            }
            Result.Add("BusinessLogo", BusinessLogo);
            string BusinessContactUs = "";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceBusinessContactUs))
            {
                BusinessContactUs = Application.Settings.Get(SettingBase.AppWebServiceBusinessContactUs).ToString();
            }
            Result.Add("BusinessContactUs", BusinessContactUs);
            string BusinessAboutUs = "";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.AppWebServiceBusinessAboutUs))
            {
                BusinessAboutUs = Application.Settings.Get(SettingBase.AppWebServiceBusinessAboutUs).ToString();
            }
            Result.Add("BusinessAboutUs", BusinessAboutUs);
            bool ActiveLogout = false;
            // A missing setting counts as false; otherwise Code.CheckBoolean decides. The flag is
            // written as bool.ToString(), so the client sees "True" or "False".
            if ((Application.Settings.Get(SettingBase.AppWebServiceActiveLogout) != null) && (Code.CheckBoolean(Application.Settings.Get(SettingBase.AppWebServiceActiveLogout).ToString())))
            {
                ActiveLogout = true;
            }
            Result.Add("ActiveLogout", ActiveLogout.ToString());
            bool ActiveGuest = false;
            if ((Application.Settings.Get(SettingBase.AppWebServiceActiveGuest) != null) && (Code.CheckBoolean(Application.Settings.Get(SettingBase.AppWebServiceActiveGuest).ToString())))
            {
                ActiveGuest = true;
            }
            Result.Add("ActiveGuest", ActiveGuest.ToString());

            // A nested JSON array is made by adding an item with an empty value and then setting
            // its Type to Array with a fresh JsonArray. Each element is appended unnamed and typed
            // as Object in the same way.
            JsonItem ja = Result.Add("Languages", "");
            ja.Type = DataType.Array;
            ja.Items = new JsonArray();

            foreach (Language Language in Application.Languages)
            {
                JsonItem ji = ja.Items.Append("", "");
                ji.Type = DataType.Object;
                ji.Items = new JsonArray();
                ji.Items.Add("Id", Language.LanguageId);
                ji.Items.Add("IsoName", Language.LanguageCode);
                ji.Items.Add("Name", Language.LanguageName);
                ji.Items.Add("Logo", Application.DefaultThemesUrl + "base/langs/" + Language.LanguageName + ".png");
            }
            // Groups are listed only when IsSelectUserGroup is on. Any exception while reading
            // them is swallowed, so Groups may be empty or partly filled while the rest of the
            // response is still returned.
            if (Application.IsSelectUserGroup)
            {
                try
                {
                    JsonItem jg = Result.Add("Groups", "");
                    jg.Type = DataType.Array;
                    jg.Items = new JsonArray();

                    foreach (UserGroup Group in User.Business(RunOption).Groups)
                    {
                        JsonItem jw = jg.Items.Append("", "");
                        jw.Type = DataType.Object;
                        jw.Items = new JsonArray();
                        jw.Items.Add("GroupId", Group.GroupId);
                        jw.Items.Add("GroupName", Group.GroupTitle);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // "Default" is the theme name sent when no DefaultThemes setting exists; DefaultPage
            // is sent as an empty string in the same case.
            string DefaultThemes = "Default";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.DefaultThemes))
            {
                DefaultThemes = Application.Settings.Get(SettingBase.DefaultThemes).ToString();
            }
            Result.Add("DefaultThemes", DefaultThemes);

            string DefaultPage = "";
            if (!Application.Settings.IsNullOrEmpty(SettingBase.DefaultPage))
            {
                DefaultPage = Application.Settings.Get(SettingBase.DefaultPage).ToString();
            }
            Result.Add("DefaultPage", DefaultPage);

            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }

    }

    /// <summary>
    /// Sends the user to their configured start service. It needs a ParentName, a start record and
    /// an object that Application.CheckObject accepts, and logs and returns a localized error
    /// otherwise. The name is then normalized: with DefaultServiceUrl "/services/", the value
    /// "home" becomes "/services/home/", while "/services/home/" stays unchanged.
    /// </summary>
    public static ActionResult ServiceDefault(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ObjectName = "";
        if (!string.IsNullOrEmpty(User.ParentName))
        {
            string ParentName = User.ParentName;
            BaseStart Start = User.GetStart(RunOption);
            if ((Start != null) && (Application.CheckObject(User, RunOption, Start.StartService)))
            {
                ObjectName = Start.StartService;
            }

            if (string.IsNullOrEmpty(ObjectName))
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, "ServiceDefault", "Can Not Set Default Service", "ParentName:" + ParentName);
                return new ActionResult(User.Message(Messages.ErrorDefaultService));
            }
            if (!ObjectName.StartsWith(Application.DefaultServiceUrl))
            {
                ObjectName = Application.DefaultServiceUrl + ObjectName;
            }

            if (!ObjectName.EndsWith("/"))
            {
                ObjectName += "/";
            }
            // The same post-increment of DeepLevel applies as in OnWebService.
            return Application.RunService(User, RunOption, ObjectName, RunOption.DeepLevel++, BaseDetail);
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, "ServiceDefault", "Can Not Set ParentName", "UserId:" + User.UserId.ToString());
            return new ActionResult(User.Message(Messages.ErrorInGetUserParent));
        }
    }

    /// <summary>
    /// Returns an image as Base64 inside a JSON object. "Url" is preferred over "Address". When the
    /// address is empty or fails ValidationCompiler.IsValidImage, the result is an empty object
    /// with no Base64 key.
    /// </summary>
    public static ActionResult ServiceImage(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ActionAddress = "";
        if (BaseDetail["Url"] != null)
        {
            ActionAddress = BaseDetail["Url"].ToString();
        }
        else if (BaseDetail["Address"] != null)
        {
            ActionAddress = BaseDetail["Address"].ToString();
        }
        using (Parameters Result = new Parameters())
        {
            if ((!string.IsNullOrEmpty(ActionAddress)) && (ValidationCompiler.IsValidImage(User, RunOption, ActionAddress)))
            {
                // Double slashes are collapsed before the read, so "/a//b.png" is read as
                // "/a/b.png"; because Replace works left to right without overlap, "///" becomes
                // "//".
                byte[] ImageBytes = User.Program(RunOption).Files.ReadBytes(User, RunOption, ActionAddress.Replace("//", "/"));
                Result.Add("Base64", Convert.ToBase64String(ImageBytes));
            }
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }
    }
    /// <summary>
    /// Records a client-side error report and answers with a fixed acknowledgement. Every field is
    /// optional: a missing field is left out but its label stays. For example, DeviceCompany "A",
    /// DeviceName "B" and DeviceModel "C" produce a first line of "Device:A B(C)".
    /// </summary>
    public static ActionResult ServiceError(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ErrorTitle = "";
        if (BaseDetail["ErrorTitle"] != null)
        {
            ErrorTitle = BaseDetail["ErrorTitle"].ToString();
        }
        string ErrorUrl = "";
        if (BaseDetail["ErrorUrl"] != null)
        {
            ErrorUrl = BaseDetail["ErrorUrl"].ToString();
        }
        string ErrorNote = "";
        if (BaseDetail["ErrorNote"] != null)
        {
            ErrorNote = BaseDetail["ErrorNote"].ToString();
        }
        System.Text.StringBuilder ErrorDevice = new System.Text.StringBuilder("Device:");
        if (BaseDetail["DeviceCompany"] != null)
        {
            ErrorDevice.Append(BaseDetail["DeviceCompany"].ToString());
        }
        if (BaseDetail["DeviceName"] != null)
        {
            ErrorDevice.Append(" " + BaseDetail["DeviceName"].ToString());
        }
        if (BaseDetail["DeviceModel"] != null)
        {
            ErrorDevice.Append("(" + BaseDetail["DeviceModel"].ToString() + ")");
        }
        ErrorDevice.Append("\n");
        ErrorDevice.Append("Android:");
        if (BaseDetail["DeviceRelease"] != null)
        {
            ErrorDevice.Append(BaseDetail["DeviceRelease"].ToString());
        }
        if (BaseDetail["DeviceVersion"] != null)
        {
            ErrorDevice.Append("(" + BaseDetail["DeviceVersion"].ToString() + ")");
        }
        if (BaseDetail["DeviceCode"] != null)
        {
            ErrorDevice.Append("(" + BaseDetail["DeviceCode"].ToString() + ")");
        }
        ErrorDevice.Append("\n\n");
 
      
        // The log title is "WebService" followed by ErrorTitle, so an empty title gives just
        // "WebService"; the URL and note go into the detail text.
        Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, "WebService" + ErrorTitle, ErrorDevice.ToString(), "Url:" + ErrorUrl + "\n" + ErrorNote);
        // The run is marked OK after the log is written, so the report itself is answered as a
        // success.
        RunOption.RunStatus = RunStatus.OK;
        return new ActionResult("{\"Message\":\"SaveError\"}");
    }
    /// <summary>
    /// Shared root URL: it starts as "/services/", may be replaced in Initial, and is read by
    /// OnWebService for every request.
    /// </summary>
    static string ServiceUrl = "/services/";
}
