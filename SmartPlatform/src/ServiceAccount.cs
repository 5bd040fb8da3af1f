/*
 * Registers and implements the account web services: login with its verify, confirm and validate
 * steps, logout, password change, menu, profile, and password recovery by mobile number. Initial
 * maps each route to a handler through Application.AddService. Each handler takes the request
 * Parameters, checks its inputs, works through UserHandler or platform SQL, and returns an
 * ActionResult whose body is a JSON object built with DetailCompiler.SaveToJson. A successful
 * password login and a successful recovery confirm both end in Login, which builds the payload for
 * the now logged-in User, and rejections are logged with Application.Savelog before returning.
 */
using System;

public static class ServiceAccount
{

    public static void Initial()
    {
        // Every service is Base and Hidden, and only pass, menu and profile also carry Protected.
        // The last argument is the route, which ServiceLogin and ServiceForget pass again to
        // Code.GetActionType.
        Application.AddService("platform.ServiceLogin", "ServiceLogin", ServiceLogin, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/login/");
        Application.AddService("platform.ServiceLogout", "ServiceLogout", ServiceLogout, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/logout/");
        Application.AddService("platform.ServicePass", "ServicePass", ServicePass, new ActionType[] { ActionType.Base, ActionType.Hidden, ActionType.Protected }, "/services/pass/");
        Application.AddService("platform.ServiceMenu", "ServiceMenu", ServiceMenu, new ActionType[] { ActionType.Base, ActionType.Hidden, ActionType.Protected }, "/services/menu/");
        Application.AddService("platform.ServiceProfile", "ServiceProfile", ServiceProfile, new ActionType[] { ActionType.Base, ActionType.Hidden, ActionType.Protected }, "/services/profile/");
        Application.AddService("platform.ServiceForget", "ServiceForget", ServiceForget, new ActionType[] { ActionType.Base, ActionType.Hidden }, "/services/forget/");
    }

    public static ActionResult ServiceLogin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action taken from the request for this route selects a sub-step. An empty action
        // means a plain user name and password login, and any other unknown action is rejected
        // with ErrorNotFindAction.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/services/login/"))
        {
            case "verify":
                return LoginVerify(User, RunOption, BaseDetail);
            case "confirm":
                return LoginConfirm(User, RunOption, BaseDetail);
            case "validate":
                return LoginValidate(User, RunOption, BaseDetail);
            case "": break;
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }

        // Clients may send the password as Password or as UserPass; when Password is present it
        // replaces UserPass, so Password wins if both are sent.
        if (BaseDetail["Password"] != null)
            BaseDetail.AddReplace("UserPass", BaseDetail["Password"].ToString(), FieldType.Password);
        if (BaseDetail["UserName"] == null || BaseDetail["UserPass"] == null)
        {
            Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure,
                Titles.Login, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
            return new ActionResult(User.Message(Messages.ErrorNotFindUserName));
        }
        ActionResult Result = User.Login(RunOption, BaseDetail["UserName"].ToString(), BaseDetail["UserPass"].ToString(), "", BaseDetail.GetList());
        // Success needs both a Successful login result and CheckUser on the user; any other case
        // falls through to the two failure returns below.
        if (Result.ResultType == ResultType.Successful &&
            User.CheckUser())
        {
            return Login(User, RunOption, BaseDetail);
        }
        // When the login result carries text, it is appended after the generic ErrorInLogin
        // message; otherwise the fixed user name or password message is used.
        if (!Result.IsNullOrEmpty())
        {
            Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorUserPassword,
                Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(User, BaseDetail));
            return new ActionResult(ResultType.ErrorUserPassword,
                User.Message(Messages.ErrorInLogin) + "\n" + Result);
        }
        Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorUserPassword,
            Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(User, BaseDetail));
        return new ActionResult(ResultType.ErrorUserPassword,
            User.Message(Messages.ErrorInLogin) + "\n" + User.Message(Messages.ErrorUserNamePassword));
    }

    /// <summary>
    /// Builds the reply after a login has succeeded, for both ServiceLogin and ServiceConfirm.
    /// UserKey comes from UserHandler.GetSecurityCode and is returned under the same name that
    /// LoginConfirm, LoginValidate and ServiceLogout read from their requests.
    /// </summary>
    public static ActionResult Login(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (!string.IsNullOrEmpty(User.ParentName))
        {
            string ParentSkin = User.ParentName;
        }
        using (JsonList Result = new JsonArray())
        {
            Result.Add("UserId", User.UserId.ToString());
            Result.Add("UserKey", UserHandler.GetSecurityCode(User, RunOption, BaseDetail.GetList()));
            string FirstName = User.FirstName;
            string LastName = User.LastName;
            // Names stored on the user take precedence, and the FirstName and LastName settings
            // only fill a name that is empty.
            if (string.IsNullOrEmpty(FirstName) && User.HasSettings("FirstName"))
                FirstName = User.GetSettings("FirstName");
            if (string.IsNullOrEmpty(LastName) && User.HasSettings("LastName"))
                LastName = User.GetSettings("LastName");
            Result.Add("FirstName", FirstName);
            Result.Add("LastName", LastName);
            Application.CheckImageUrl(User, RunOption, User.GetOption(RunOption, "UserImg", BaseDetail.GetList()).ToString(), "", "");
            Result.Add("UserImage", User.GetUserImage(RunOption));
            Result.Add("ParentName", User.ParentName);
            Result.Add("DefaultThemes", User.Themes(RunOption, RunOption.ThemesType));
            Result.Add("Zone", User.Zone.DisplayName);
            Result.Add("Country", User.Country.DisplayName);
            Result.Add("Currency", User.Currency.DisplayName);
            Result.Add("CalendarType", User.CalendarType(RunOption).ToString());
            Result.Add("Language", User.Language.LanguageTitle);
            // Example: a start service of "Orders" becomes "orders", gets
            // Application.DefaultServiceUrl put in front unless it already starts with it, and
            // gets a trailing slash, so with a DefaultServiceUrl of "/services/" the result is
            // "/services/orders/". Without a start service, the fixed /services/application/ page
            // is returned.
            string DefaultServicePage = "/services/application/";
            BaseStart Start = User.GetStart(RunOption);
            if (Start != null && !string.IsNullOrEmpty(Start.StartService))
            {
                DefaultServicePage = Start.StartService.ToLower();
                if (!DefaultServicePage.StartsWith(Application.DefaultServiceUrl, StringComparison.OrdinalIgnoreCase))
                    DefaultServicePage = Application.DefaultServiceUrl + DefaultServicePage;
                if (!DefaultServicePage.EndsWith("/"))
                    DefaultServicePage = DefaultServicePage + "/";
            }
            Result.Add("DefaultPage", DefaultServicePage);
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.JsonObject));
        }
    }

    public static ActionResult LoginVerify(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Sends a login code through UserHandler.SendCode and returns its result unchanged.
        return new ActionResult(UserHandler.SendCode(User, RunOption, BaseDetail));
    }

    public static ActionResult LoginConfirm(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The code in UserCode is checked first, and only after that is the session for UserKey
        // updated by SpUpdateSession with SessionSecure set to true.
        if (UserHandler.CheckCode(User, RunOption, BaseDetail.GetList(), BaseDetail["UserCode"].ToString()))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                using (JsonList Param = new JsonArray())
                {
                    Param.Add("SecurityCode", BaseDetail["UserKey"].ToString(), FieldType.Password);
                    Param.Add("Platform", (int)User.PlatformType, FieldType.Integer);
                    Param.Add("SessionSecure", true, FieldType.Boolean);
                    SqlResult Result = User.Business(RunOption).Query().RunPro(User, RunOption, Option, "SpUpdateSession", Param);
                    if (Result.ResultType == ResultType.Successful)
                    {
                        using (JsonList Node = new JsonArray())
                        {
                            Node.Add("Status", "Ok");
                            return new ActionResult(DetailCompiler.SaveToJson(Node, DataType.JsonObject));
                        }
                    }
                    // When the session update fails, Status carries SuccessfulTransaction and the
                    // message text is chosen from the failing result type through Code.Message.
                    using (JsonList Node = new JsonArray())
                    {
                        Node.Add("Status", ResultType.SuccessfulTransaction);
                        Node.Add("Message", User.Message(Code.Message(Result.ResultType)));
                        return new ActionResult(ResultType.SuccessfulTransaction,
                            DetailCompiler.SaveToJson(Node, DataType.JsonObject));
                    }
                }
            }
        }
        // A code that CheckCode rejects is logged as a security event and answered with
        // UserNotLogin.
        Application.Savelog(User, RunOption, LogType.Security, ResultType.ErrorInSecure,
            Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(User, BaseDetail));
        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.UserNotLogin));

    }

    public static ActionResult LoginValidate(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Keys shorter than 16 characters after trimming are rejected without a database call; a
        // 12-character key, for example, gets ErrorEnoughColumn.
        if (BaseDetail["UserKey"] != null && Code.Trim(BaseDetail["UserKey"].ToString()).Length >= 16)
        {
            using (JsonList Param = new JsonArray())
            {
                Param.Add("SecurityCode", Code.Trim(BaseDetail["UserKey"].ToString()));
                using (SqlOption Option = new SqlOption(SqlSource.Platform))
                {
                    using (AdvData Data = User.Business(RunOption).Query().ExecPro(User, RunOption, Option, "SpCheckUserSecurity", Param))
                    {
                        if (Data.Read())
                        {
                            // The key is accepted only when SpCheckUserSecurity returns a row in
                            // which both UserId and ParentId are non-empty; a row missing either
                            // one, or no row at all, gives ErrorSecurityCode.
                            if (!Data.IsNullOrEmpty("UserId") && !Data.IsNullOrEmpty("ParentId"))
                            {
                                using (JsonList Node = new JsonArray())
                                {
                                    Node.Add("Status", "Ok");
                                    return new ActionResult(DetailCompiler.SaveToJson(Node, DataType.JsonObject));
                                }
                            }
                            Application.Savelog(User, RunOption, LogType.Security, ResultType.ErrorInSecure,
                                Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(User));
                            return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorSecurityCode));
                        }
                        Application.Savelog(User, RunOption, LogType.Security, ResultType.ErrorInSecure,
                            Titles.Login, Messages.UserNotLogin, RunOption.SaveToJson(User, BaseDetail));
                        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorSecurityCode));
                    }
                }
            }
        }
        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorEnoughColumn));
    }

    public static ActionResult ServiceLogout(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Logout is only attempted when a UserKey is sent, and the reply is Status Ok either way.
        if (BaseDetail["UserKey"] != null)
            UserHandler.Logout(User, RunOption, BaseDetail["UserKey"].ToString());
        using (JsonList Result = new JsonArray())
        {
            Result.Add("Status", "Ok");
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.JsonObject));
        }
    }

    public static ActionResult ServicePass(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // A user id of zero or less means no logged-in user, so the change is refused before any
        // parameter is read.
        if (User.UserId <= 0)
        {
            Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure, "ServicePass",
                Application.Message(Messages.UserNotLogin), DetailCompiler.SaveToJson(BaseDetail, DataType.JsonObject));
            return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorInLogin));
        }
        // A missing Password or NewPass is read as empty text, and if either one is empty the
        // change stops with ErrorNotEnoughParam.
        string Password = BaseDetail["Password"] != null ? BaseDetail["Password"].ToString() : "";
        string NewPass = BaseDetail["NewPass"] != null ? BaseDetail["NewPass"].ToString() : "";
        if (string.IsNullOrEmpty(NewPass) || string.IsNullOrEmpty(Password))
        {
            Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure, "ServicePass",
                Application.Message(Messages.ErrorNotEnoughParam), DetailCompiler.SaveToJson(BaseDetail, DataType.JsonObject));
            return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorNotEnoughParam));
        }
        if (!string.IsNullOrEmpty(Password))
        {
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // The current password must match the stored UserPass hash for this user, who must
                // also have a non-zero ParentId and not be deleted; no row means the old password
                // is rejected with ErrorNotEqualPassword.
                using (AdvData BaseData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * From UsersInfo  Where (ParentId<>0)and(UserId=" + User.UserId + ")And(UserPass=hashbytes('md5'," + Code.Quote(Password, "'") + "))and(deleted=0)"))
                {
                    if (!BaseData.Read())
                    {
                        Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure, "ServicePass", "CanVerfiedParam",
                            DetailCompiler.SaveToJson(BaseDetail, DataType.JsonObject));
                        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorNotEqualPassword));
                    }
                }
            }
        }
        // The ChangePassword entry goes into the user log before the update runs, so it is written
        // even when the update below changes no row.
        using (JsonList Param = new JsonArray())
        {
            Param.Add("UserId", User.UserId.ToString());
            Param.Add("LogTypeId", ((int)LogType.ChangePassword).ToString());
            UserLogHandler.SaveUserLog(User, RunOption, Param);
        }
        AdvHashing Hashing = new AdvHashing(HashingType.MD5);
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // The new hash is placed after 0x in the statement, so it is written as a binary
            // literal; only a ResultId above 0 is treated as a successful update.
            if (User.Business(RunOption).Query().RunSQL(User, RunOption, Option, @"Update top(1) Users Set UserPass=0x" + Hashing.Encrypt(NewPass) + " Where (UserId=" + User.UserId + ")").ResultId > 0)
            {
                using (Parameters Result = new Parameters())
                {
                    Result.Add("Message", User.Message(Messages.SuccessUpdate));
                    return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.JsonObject));
                }
            }
            Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure, "ServicePass",
                Application.Message(Messages.ErrorInSave), DetailCompiler.SaveToJson(BaseDetail, DataType.JsonObject));
            return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }

    public static ActionResult ServiceMenu(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        RunOption.Page.IsMinify = true;
        using (JsonList Result = new JsonArray())
        {
            // Both arrays come from LoadMenu with the same arguments (the current program, 0,
            // WebService and Main), so Menus and Navigation list the same rows. Each row becomes
            // an object with Title, Action and Logo taken from MenuTitle, MenuValue and MenuImg.
            using (AdvData BaseData = ProgramMenuHandler.LoadMenu(User, RunOption, User.Program(RunOption).ProgramId, 0, PlatformType.WebService, MenuType.Main))
            {
                JsonItem Menus = Result.Add("Menus", "");
                Menus.Type = DataType.JsonArray;
                Menus.Items = new JsonArray();
                while (BaseData.Read())
                {
                    // Append with an empty name adds an array element, which is then typed as a
                    // JSON object and given its own item list.
                    JsonItem Menu = Menus.Items.Append("", "");
                    Menu.Type = DataType.JsonObject;
                    Menu.Items = new JsonArray();
                    Menu.Items.Add("Title", BaseData["MenuTitle"].ToString());
                    Menu.Items.Add("Action", BaseData["MenuValue"].ToString());
                    Menu.Items.Add("Logo", BaseData["MenuImg"].ToString());
                }
            }
            using (AdvData BaseData = ProgramMenuHandler.LoadMenu(User, RunOption, User.Program(RunOption).ProgramId, 0, PlatformType.WebService, MenuType.Main))
            {
                JsonItem Menus = Result.Add("Navigation", "");
                Menus.Type = DataType.JsonArray;
                Menus.Items = new JsonArray();
                while (BaseData.Read())
                {
                    JsonItem Menu = Menus.Items.Append("", "");
                    Menu.Type = DataType.JsonObject;
                    Menu.Items = new JsonArray();
                    Menu.Items.Add("Title", BaseData["MenuTitle"].ToString());
                    Menu.Items.Add("Action", BaseData["MenuValue"].ToString());
                    Menu.Items.Add("Logo", BaseData["MenuImg"].ToString());
                }
            }
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.JsonObject));
        }
    }

    public static ActionResult ServiceProfile(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Result = new Parameters())
        {
            string FirstName = "";
            string LastName = "";
            // The stored user info is loaded fresh; if it is missing, the names stay empty and
            // fall back to the user's settings below.
            using (UserInfo Info = UserHandler.Load(User, RunOption, (int)User.UserId))
            {
                if (Info != null) { FirstName = Info.FirstName; LastName = Info.LastName; }
            }
            if (string.IsNullOrEmpty(FirstName) && User.HasSettings("FirstName"))
                FirstName = User.GetSettings("FirstName");
            if (string.IsNullOrEmpty(LastName) && User.HasSettings("LastName"))
                LastName = User.GetSettings("LastName");

            Result.Add("UserName", User.UserName);
            // Name joins the two parts with a space, so a user with only a last name gets a
            // leading space and one with neither gets a single space.
            Result.Add("Name", FirstName + " " + LastName);
            Result.Add("Image", User.GetUserImage(RunOption));
            // Phone and Email appear in the reply only when the matching user setting exists.
            if (User.HasSettings("UserMobile"))
                Result.Add("Phone", User.GetSettings("UserMobile"));
            if (User.HasSettings("UserEmail"))
                Result.Add("Email", User.GetSettings("UserEmail"));
            // ProgramId and BusinessId are sent as integers, and the program title is translated
            // through the user's language.
            Result.Add("ProgramId", User.Program(RunOption).ProgramId, FieldType.Integer);
            Result.Add("Program", User.Language.GetString(User.Program(RunOption).ProgramTitle));
            Result.Add("BusinessId", User.Business(RunOption).BusinessId, FieldType.Integer);
            Result.Add("Business", User.Business(RunOption).BusinessTitle);
            Result.Add("Zone", User.Zone.DisplayName);
            Result.Add("Country", User.Country.DisplayName);
            Result.Add("Currency", User.Currency.DisplayName);
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.JsonObject));
        }
    }

    public static ActionResult ServiceForget(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // UserMobile is required before the action is read, so the confirm step also needs it.
        if (BaseDetail["UserMobile"] == null)
        {
            Application.Savelog(User, RunOption, LogType.Security, ResultType.ErrorInSecure, "ServiceForget",
                Application.Message(Messages.ErrorNotEnoughParam), "UserMobile");
            return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorNotEnoughParam));
        }
        if (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/services/forget/") == "confirm")
            return ServiceConfirm(User, RunOption, BaseDetail);
        string UserMobile = BaseDetail["UserMobile"].ToString();
        using (SqlOption Option = new SqlOption(SqlSource.Platform))
        {
            // Only an active, undeleted user with exactly this mobile gets a code, sent through
            // UserHandler.SendCode with that user's id; the first matching row is used.
            using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "select top 1 * from Users where (UserMobile=" + Code.Quote(UserMobile, "'") + ")and(deleted=0)and(UserActive=1)"))
            {
                if (Data.Read())
                    return new ActionResult(UserHandler.SendCode(User, RunOption, Convert.ToInt32(Data["UserId"].ToString()), UserMobile));
            }
        }
        // An unknown mobile is logged with the number appended to the message and answered with
        // ErrorNotFindMobile.
        Application.Savelog(User, RunOption, LogType.UserAction, ResultType.ErrorInSecure, Application.Title(Titles.ForgotPassword),
            Application.Message(Messages.ErrorFindUser), Application.Message(Messages.ErrorFindUser) + UserMobile);
        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorNotFindMobile));
    }

    public static ActionResult ServiceConfirm(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        if (BaseDetail["UserMobile"] != null && BaseDetail["UserCode"] != null)
        {
            string UserMobile = BaseDetail["UserMobile"].ToString();
            string UserMobileCode = BaseDetail["UserCode"].ToString();
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // The mobile and the code from UserCode must both match one active, undeleted row
                // in UsersInfo. That row is handed to UserHandler.Login, and the reply becomes the
                // Login payload only if CheckLogin then holds.
                using (JsonList Detail = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select top 1 * From UsersInfo where (UserMobile=" + Code.Quote(UserMobile, "'") + ")and(UserMobileCode=" + Code.Quote(UserMobileCode, "'") + ")and(Deleted=0)and(UserActive=1)").ToDetailByRead())
                {
                    if (Detail.Count > 0)
                    {
                        UserHandler.Login(User, RunOption, Detail, "", BaseDetail.GetList());
                        if (User.CheckLogin(RunOption))
                        {
                            return Login(User, RunOption, BaseDetail);
                        }
                    }
                }
            }
            // Any mismatch or failed login ends here and is logged as a security event with
            // ErrorFindUser.
            Application.Savelog(User, RunOption, LogType.Security, ResultType.ErrorInSecure, "forgot/Confirm" + Application.Message(Messages.ErrorFindUser), Application.Message(Messages.ErrorFindUser), RunOption.SaveToJson(User, BaseDetail.GetList()));
            return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorFindUser));
        }
        // If either field is missing, ErrorNotEnoughParam is returned without a lookup.
        return new ActionResult(ResultType.SuccessfulTransaction, User.Message(Messages.ErrorNotEnoughParam));
    }

}
