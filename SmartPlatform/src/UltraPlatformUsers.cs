
/*
 * Carries out user actions described by tagged text. Draw reads the [ACTIONTYPE] tag and passes
 * the same code, data row and base detail to one handler. Each handler pulls its values out of
 * further tag pairs with Code.GetTagBetween and compiles any value that holds a short code through
 * ShortCodes.Compile against the row and base detail. It then calls the user, menu, business or
 * program handlers. Results come back as FunctionResult text such as a new user id, "OK", "-1" or
 * a localised message, and FunctionBase builds the error results. RegisterUser also writes the new
 * user id into BaseDetail, so the caller sees it after the call.
 */
using System;

internal static class UltraPlatformUsers
{
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // The action name is lower-cased before matching, so "Register" and "REGISTER" select the
        // same handler.
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "securitycode":
                return CreateCode(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "register":
                return RegisterUser(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "edit":
                return EditUser(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "delete":
                return DeleteUser(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "password":
                return ChangePassword(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "menu":
                return SaveMenu(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "schema":
                return SaveSchema(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "changeimage":
                return ChangeImage(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "userbusiness":
                return UserBusiness(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "userprogram":
                return UserProgram(User, RunOption, UltraCode, DataRow, BaseDetail);

            // Any other action name is logged as an error and answered with the parameter-error
            // message.
            default:
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInParameter));
                return new FunctionResult(User.Message(Messages.ErrorInParameter));
        }
    }
    #region PRIVATE

    /// <summary>
    /// Returns the security code for a user id. Text holding both '[' and ']' is compiled as a
    /// short code first, and anything that is not an integer after that gives ERROR-CONVERT; e.g.
    /// [USERID]42[/USERID] yields SecurityCode.Calculate(42).
    /// </summary>
    public static FunctionResult CreateCode(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string inputValue = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        #region SHORT CODE

        if (inputValue.Contains('[') && inputValue.Contains(']'))
        {
            inputValue = ShortCodes.Compile(User, RunOption, inputValue, DataRow, BaseDetail);
        }

        #endregion 
        if (int.TryParse(inputValue, out int UserId))
        {
            return new FunctionResult(SecurityCode.Calculate(UserId));
        }
        return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-CONVERT");
    }

    /// <summary>
    /// Creates a user from the tags and returns the new id as text. It returns "-1" when the parent
    /// group is missing or invalid, or when any exception is thrown and logged. Validation failures
    /// from UserHandler.CheckUser come back with their own result type and message instead.
    /// </summary>
    public static FunctionResult RegisterUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        try
        {
            #region PARENT

            string parentValue = Code.GetTagBetween(UltraCode, "[PARENTID]", "[/PARENTID]");
            if (Code.CheckShortCode(parentValue))
            {
                parentValue = ShortCodes.Compile(User, RunOption, parentValue, DataRow, BaseDetail);
            }
            // The parent group is required and must be an integer; empty text after compiling, or
            // text such as "abc", stops registration here.
            if (string.IsNullOrEmpty(parentValue) || !int.TryParse(parentValue, out int parentId))
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Set User Group");
                return new FunctionResult("-1");
            }
            // Group 1 is refused, as the log text states, so this path cannot create an
            // administrator.
            if (parentId == 1)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Create Administrator User");
                return new FunctionResult("-1");
            }
            #endregion

            using (UserInfo _User = new UserInfo())
            {
                // With business checking on, the new user belongs to the current user's business;
                // otherwise business 0 is used.
                if (Application.IsCheckBusiness)
                {
                    _User.BusinessId = User.Business(RunOption).BusinessId;
                }
                else
                {
                    _User.BusinessId = 0;
                }
                #region USERNAME

                string userValue = Code.GetTagBetween(UltraCode, "[USERNAME]", "[/USERNAME]");
                if (Code.CheckShortCode(userValue))
                {
                    userValue = ShortCodes.Compile(User, RunOption, userValue, DataRow, BaseDetail);
                }

                #endregion
                #region FIRSTNAME

                string firstValue = Code.GetTagBetween(UltraCode, "[FIRSTNAME]", "[/FIRSTNAME]");
                if (Code.CheckShortCode(firstValue))
                {
                    firstValue = ShortCodes.Compile(User, RunOption, firstValue, DataRow, BaseDetail);
                }

                #endregion
                #region LASTNAME

                string lastValue = Code.GetTagBetween(UltraCode, "[LASTNAME]", "[/LASTNAME]");
                if (Code.CheckShortCode(lastValue))
                {
                    lastValue = ShortCodes.Compile(User, RunOption, lastValue, DataRow, BaseDetail);
                }

                #endregion

                // User name, first name and last name are set as compiled, even when empty;
                // CheckUser below decides whether they are acceptable.
                _User.ParentId = parentId;
                _User.UserName = userValue;
                _User.FirstName = firstValue;
                _User.LastName = lastValue;

                #region CLASS

                string classValue = Code.GetTagBetween(UltraCode, "[USERCLASS]", "[/USERCLASS]");
                if (Code.CheckShortCode(classValue))
                {
                    classValue = ShortCodes.Compile(User, RunOption, classValue, DataRow, BaseDetail);
                }
                // The class is set only when it parses as an integer; otherwise UserClass is left
                // untouched.
                if (!string.IsNullOrEmpty(classValue) && int.TryParse(classValue, out int classType))
                {
                    _User.UserClass = classType;
                }

                #endregion
                #region EMAIL

                string emailValue = Code.GetTagBetween(UltraCode, "[USEREMAIL]", "[/USEREMAIL]");
                if (Code.CheckShortCode(emailValue))
                {
                    emailValue = ShortCodes.Compile(User, RunOption, emailValue, DataRow, BaseDetail);
                }
                // Only a value containing '@' is kept as the email; anything else leaves UserEmail
                // unset.
                if (!string.IsNullOrEmpty(emailValue) && emailValue.Contains("@"))
                {
                    _User.UserEmail = emailValue.ToString();
                }

                #endregion
                #region MOBILE

                string mobileValue = Code.GetTagBetween(UltraCode, "[USERMOBILE]", "[/USERMOBILE]");
                if (Code.CheckShortCode(mobileValue))
                {
                    mobileValue = ShortCodes.Compile(User, RunOption, mobileValue, DataRow, BaseDetail);
                }
                // The mobile must parse as a number in the current user's number format, but the
                // original text is what gets stored.
                if (!string.IsNullOrEmpty(mobileValue) && AdvNumber.TryParse(User.NumberFormat(RunOption), mobileValue, out float mobile))
                {
                    _User.UserMobile = mobileValue;
                }

                #endregion
                #region ACTIVE

                string activeValue = Code.GetTagBetween(UltraCode, "[USERACTIVE]", "[/USERACTIVE]");
                if (Code.CheckShortCode(activeValue))
                {
                    activeValue = ShortCodes.Compile(User, RunOption, activeValue, DataRow, BaseDetail);
                }
                // A missing or empty active tag registers the user as inactive; otherwise
                // Code.CheckBoolean decides.
                if (!string.IsNullOrEmpty(activeValue))
                {
                    _User.UserActive = Code.CheckBoolean(activeValue);
                }
                else
                {
                    _User.UserActive = false;
                }

                #endregion

                // Fixed starting values are used: the default profile image, a login limit of
                // 1000, a fresh GUID as security code and the plain user model.
                _User.UserImage = User.GetIcon(RunOption, "/profile/unknown.jpg");

                _User.LoginMax = 1000;
                _User.SecurityCode = Code.GetGuid();
                _User.UserModel = UserType.User;

                // Validation runs before anything is written, so a rejected user leaves no row
                // behind.
                if (!UserHandler.CheckUser(User, RunOption, _User, out ActionMessage Message))
                {
                    return new FunctionResult(Message.ResultType, User.Message(Message.Message));
                }

                SqlResult Result = UserHandler.Save(User, RunOption, _User);
                if (Result.ResultType == ResultType.Success)
                {
                    // The new key comes from the save result; on failure UserId keeps the value it
                    // had, and only -1 skips the follow-up steps below.
                    _User.UserId = Result.ResultId;
                }

                if (_User.UserId != -1)
                {
                    #region CHANGE USER WITH BASE SETTING

                    // The new id is put into BaseDetail, replacing any earlier UserId entry, so
                    // later readers of BaseDetail see this user. The password comes from
                    // BaseDetail's UserPass entry, not from a tag, and is set only after the row
                    // exists because ChangePassword needs its id.
                    BaseDetail.AddReplace("UserId", _User.UserId.ToString()).SourceType = DataSource.Json;
                    UserHandler.ChangePassword(User, RunOption, (int)_User.UserId, BaseDetail["UserPass"].ToString());

                    using (JsonList Json = new JsonArray())
                    {
                        // Records a user log entry of type 1 for the new account.
                        Json.Add("UserId", _User.UserId.ToString());
                        Json.Add("LogTypeId", 1.ToString());
                        UserLogHandler.SaveUserLog(User, RunOption, Json);
                    }
                }

                #endregion

                // The id is returned even when it is -1, so callers must check for that value.
                return new FunctionResult(_User.UserId.ToString());

            }
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), ex.Message);
            return new FunctionResult("-1");
        }
    }

    /// <summary>
    /// Deletes a user by id, loading the user first so an unknown id is never passed to delete.
    /// Every failure, including an id that does not parse, answers ERROR-SAVE. A null load is
    /// allowed inside the using statement, which skips Dispose for null.
    /// </summary>
    public static FunctionResult DeleteUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string userValue = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        #region SHORT CODE

        if (userValue.Contains('[') && userValue.Contains(']'))
        {
            userValue = ShortCodes.Compile(User, RunOption, userValue, DataRow, BaseDetail);
        }

        #endregion
        if (int.TryParse(userValue, out int userId))
        {
            using (UserInfo _User = UserHandler.Load(User, RunOption, userId))
            {
                if (_User != null)
                {
                    SqlResult Result = UserHandler.Delete(User, RunOption, userId);
                    if (Result.ResultType == ResultType.Success)
                    {
                        return new FunctionResult("OK");
                    }
                    return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-SAVE");
                }
                return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-SAVE");
            }
        }
        return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-SAVE");
    }

    /// <summary>
    /// Loads an existing user and changes only the fields whose tags have non-empty text, so
    /// omitted tags keep their stored values. An unparsable or unknown id answers ERROR-CONVERT, a
    /// failed save ERROR-SAVE, and success "OK".
    /// </summary>
    public static FunctionResult EditUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string userValue = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        #region SHORT CODE

        if (userValue.Contains('[') && userValue.Contains(']'))
        {
            userValue = ShortCodes.Compile(User, RunOption, userValue, DataRow, BaseDetail);
        }

        #endregion
        if (int.TryParse(userValue, out int userId))
        {
            using (UserInfo _User = UserHandler.Load(User, RunOption, userId))
            {
                if (_User != null)
                {
                    #region PARENT

                    string parentValue = Code.GetTagBetween(UltraCode, "[PARENTID]", "[/PARENTID]");
                    // Parent rules match RegisterUser: a given value must be an integer other than
                    // 1, or the edit stops with "-1" before saving.
                    if (!string.IsNullOrEmpty(parentValue))
                    {
                        if (Code.CheckShortCode(parentValue))
                        {
                            parentValue = ShortCodes.Compile(User, RunOption, parentValue, DataRow, BaseDetail);
                        }
                        if (string.IsNullOrEmpty(parentValue) || !int.TryParse(parentValue, out int parentId))
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Set User Group");
                            return new FunctionResult("-1");
                        }
                        if (parentId == 1)
                        {
                            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Application.Title(Titles.Register), Application.Message(Messages.ErrorInRegister), "Can not Create Administrator User");
                            return new FunctionResult("-1");
                        }
                        _User.ParentId = parentId;
                    }

                    #endregion 
                    #region USERNAME
                    
                    // The empty check runs before compiling, so a short code that compiles to
                    // empty text clears the name instead of keeping the old one.
                    string userNameValue = Code.GetTagBetween(UltraCode, "[USERNAME]", "[/USERNAME]");
                    if (!string.IsNullOrEmpty(userNameValue))
                    {
                        if (Code.CheckShortCode(userNameValue))
                        {
                            userNameValue = ShortCodes.Compile(User, RunOption, userNameValue, DataRow, BaseDetail);
                        }
                        _User.UserName = userNameValue;
                    }

                    #endregion 
                    #region FIRSTNAME

                    string firstValue = Code.GetTagBetween(UltraCode, "[FIRSTNAME]", "[/FIRSTNAME]");
                    if (!string.IsNullOrEmpty(firstValue))
                    {
                        if (Code.CheckShortCode(firstValue))
                        {
                            firstValue = ShortCodes.Compile(User, RunOption, firstValue, DataRow, BaseDetail);
                        }
                        _User.FirstName = firstValue;
                    }

                    #endregion 
                    #region LASTNAME

                    string lastValue = Code.GetTagBetween(UltraCode, "[LASTNAME]", "[/LASTNAME]");
                    if (!string.IsNullOrEmpty(lastValue))
                    {
                        if (Code.CheckShortCode(lastValue))
                        {
                            lastValue = ShortCodes.Compile(User, RunOption, lastValue, DataRow, BaseDetail);
                        }
                        _User.LastName = lastValue;
                    }

                    #endregion
                    #region USERCLASS

                    string classValue = Code.GetTagBetween(UltraCode, "[USERCLASS]", "[/USERCLASS]");
                    if (!string.IsNullOrEmpty(classValue))
                    {
                        if (Code.CheckShortCode(classValue))
                        {
                            classValue = ShortCodes.Compile(User, RunOption, classValue, DataRow, BaseDetail);
                        }
                        // Class, email and mobile are checked again after compiling, so a value
                        // that fails its check leaves the stored field unchanged.
                        if (!string.IsNullOrEmpty(classValue) && int.TryParse(classValue, out int classType))
                        {
                            _User.UserClass = classType;
                        }
                    }

                    #endregion 
                    #region USEREMAIL

                    string emailValue = Code.GetTagBetween(UltraCode, "[USEREMAIL]", "[/USEREMAIL]");
                    if (!string.IsNullOrEmpty(emailValue))
                    {
                        if (Code.CheckShortCode(emailValue))
                        {
                            emailValue = ShortCodes.Compile(User, RunOption, emailValue, DataRow, BaseDetail);
                        }
                        if (!string.IsNullOrEmpty(emailValue) && emailValue.Contains("@"))
                        {
                            _User.UserEmail = emailValue.ToString();
                        }
                    }

                    #endregion
                    #region USERMOBILE

                    string mobileValue = Code.GetTagBetween(UltraCode, "[USERMOBILE]", "[/USERMOBILE]");
                    if (!string.IsNullOrEmpty(mobileValue))
                    {
                        if (Code.CheckShortCode(mobileValue))
                        {
                            mobileValue = ShortCodes.Compile(User, RunOption, mobileValue, DataRow, BaseDetail);
                        }
                        if (!string.IsNullOrEmpty(mobileValue) && AdvNumber.TryParse(User.NumberFormat(RunOption), mobileValue, out float mobile))
                        {
                            _User.UserMobile = mobileValue;
                        }
                    }

                    #endregion 
                    #region USERACTIVE

                    string activeValue = Code.GetTagBetween(UltraCode, "[USERACTIVE]", "[/USERACTIVE]");
                    if (!string.IsNullOrEmpty(activeValue))
                    {
                        if (Code.CheckShortCode(activeValue))
                        {
                            activeValue = ShortCodes.Compile(User, RunOption, activeValue, DataRow, BaseDetail);
                        }
                        // A present tag whose short code compiles to empty text marks the user
                        // inactive.
                        if (!string.IsNullOrEmpty(activeValue))
                        {
                            _User.UserActive = Code.CheckBoolean(activeValue);
                        }
                        else
                        {
                            _User.UserActive = false;
                        }
                    }

                    #endregion 

                    SqlResult Result = UserHandler.Save(User, RunOption, _User);
                    if (Result.ResultType == ResultType.Success)
                    {
                        return new FunctionResult("OK");
                    }
                    return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-SAVE");
                }
                return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-CONVERT");
            }
        }
        return FunctionBase.Result(User, RunOption, ResultType.Error, "ERROR-CONVERT");
    }

    /// <summary>
    /// Changes a password. With [USERID] tags present it sets another user's password without the
    /// old one, after checking edit access; otherwise it changes the current user's password given
    /// the old one. All three values are always compiled as short codes, and the new and confirm
    /// values must match first.
    /// </summary>
    public static FunctionResult ChangePassword(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string oldPass = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PASSWORD]", "[/PASSWORD]"), DataRow, BaseDetail);
        string newPass = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NEW]", "[/NEW]"), DataRow, BaseDetail);
        string conPass = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CONFIRM]", "[/CONFIRM]"), DataRow, BaseDetail);
        // A mismatch is logged as a warning together with the run options and returned as an error
        // before any access check.
        if (newPass != conPass)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Error, Titles.Password, Messages.ErrorNotEqualPassword, RunOption.SaveToJson(User));
            return FunctionBase.Result(User, RunOption, ResultType.Error, User.Message(Messages.ErrorNotEqualPassword));
        }
        if (Code.Contains(UltraCode, new string[] { "[USERID]", "[/USERID]" }))
        {
            // Access comes from the ManageUser action, and without edit access the call stops here
            // with a warning message. When no such action is found, the check is skipped and the
            // change goes ahead.
            ActionItem ActionItem = Application.Actions[0, "ManageUser"];
            if (ActionItem != null)
            {
                using (ProgramAccess programAccess = ProgramAccessHandler.Load(User, RunOption, ActionItem))
                {
                    if (programAccess.CanEdit != true)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, Titles.Upload, Messages.ErrorNotInsertAccess, RunOption.SaveToJson(User));
                        return FunctionBase.Result(User, RunOption, ResultType.Error, "Warning:" + User.Message(Messages.ErrorInUpload) + User.Message(Messages.ErrorInsertAccess));
                    }
                }
            }


            // The target id must compile to non-empty integer text; empty text gives EmptyUserKey
            // and non-numeric text gives ErrorConvertData, both as information results.
            string itemValue = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]"), DataRow, BaseDetail);
            if (!string.IsNullOrEmpty(itemValue))
            {
                if (int.TryParse(itemValue, out int itemKey))
                {
                    SqlResult Result = UserHandler.ChangePassword(User, RunOption, itemKey, newPass);
                    if (Result.ResultType == ResultType.Success)
                    {
                        return new FunctionResult(User.Message(Messages.SuccessUpdate));
                    }
                    return FunctionBase.Result(User, RunOption, ResultType.Error, User.Message(Messages.ErrorInSave));
                }
                return FunctionBase.Result(User, RunOption, ResultType.Infomation, User.Message(Messages.ErrorConvertData));
            }
            return FunctionBase.Result(User, RunOption, ResultType.Infomation, User.Message(Messages.EmptyUserKey));
        }

        // Without a target id the old password is passed along, and UserHandler's result is
        // returned as it is.
        return UserHandler.ChangePassword(User, RunOption, oldPass, newPass);
    }
    /// <summary>
    /// Adds a quick menu entry for the current user from the title, image and url tags; the menu
    /// type is always Quick with parent 0.
    /// </summary>
    public static FunctionResult SaveMenu(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow Data, JsonList BaseDetail)
    {
        #region Parameters

        string _title = Code.GetTagBetween(UltraCode, "[MENUTITLE]", "[/MENUTITLE]");
        string _image = Code.GetTagBetween(UltraCode, "[MENUIMAGE]", "[/MENUIMAGE]");
        string _url = Code.GetTagBetween(UltraCode, "[MENUURL]", "[/MENUURL]");
        _ = Code.GetTagBetween(UltraCode, "[TYPE]", "[/TYPE]");
        MenuType _type = MenuType.Quick;
        _ = Code.GetTagBetween(UltraCode, "[MENUPARENT]", "[/MENUPARENT]");

        #endregion
        SqlResult Result = UserMenuHandler.SaveMenu(User, RunOption, _type, 0, "", _title, _image, _url);
        if (Result.ResultType == ResultType.Success)
        {
            // On success, any debug mode other than the default answers "OK" text; otherwise a
            // bare success result is returned.
            if (RunOption.DebugMode != default(DebugMode))
            {
                return new FunctionResult("OK");
            }
            return new FunctionResult(ResultType.Success);
        }
        // A failed save marks the run as a warning before the SQL result is converted.
        RunOption.RunStatus = RunStatus.Warning;
        return FunctionBase.ToResult(User, RunOption, Result);
    }
    public static FunctionResult SaveSchema(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow Data, JsonList BaseDetail)
    {
        return new FunctionResult(ResultType.Success);
    }
    /// <summary>
    /// Sets the image of the current user, not of a user named in the tags; empty text after
    /// compiling gives ErrorConvertData as an information result.
    /// </summary>
    public static FunctionResult ChangeImage(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string image = Code.GetTagBetween(UltraCode, "[USERIMAGE]", "[/USERIMAGE]");
        if (Code.CheckShortCode(image))
        {
            image = ShortCodes.Compile(User, RunOption, image, DataRow, BaseDetail);
        }
        if (!string.IsNullOrEmpty(image))
        {
            SqlResult Result = UserHandler.ChangeImage(User, RunOption, (int)User.UserId, image);
            if (Result.ResultType == ResultType.Success)
            {
                return new FunctionResult(User.Message(Messages.SuccessUpdate));
            }
            return FunctionBase.Result(User, RunOption, ResultType.Error, User.Message(Messages.ErrorInSave));
        }
        return FunctionBase.Result(User, RunOption, ResultType.Infomation, User.Message(Messages.ErrorConvertData));
    }

    /// <summary>
    /// Toggles a user's link to a business: an existing link is deactivated and a missing one is
    /// activated. Both ids stay text and are passed to UserBusinessHandler without parsing.
    /// </summary>
    public static FunctionResult UserBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string userId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        if (Code.CheckShortCode(userId))
        {
            userId = ShortCodes.Compile(User, RunOption, userId, DataRow, BaseDetail);
        }

        string businessId = Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]");
        if (Code.CheckShortCode(businessId))
        {
            businessId = ShortCodes.Compile(User, RunOption, businessId, DataRow, BaseDetail);
        }

        SqlResult Result;
        if (UserBusinessHandler.Check(User, RunOption, userId, businessId))
        {
            Result = UserBusinessHandler.DisActive(User, RunOption, userId, businessId);
        }
        else
        {
            Result = UserBusinessHandler.Active(User, RunOption, userId, businessId);
        }
        if (Result.ResultType == ResultType.Success)
        {
            return new FunctionResult(User.Message(Messages.SuccessUpdate));
        }
        return FunctionBase.ToResult(User, RunOption, Result);
    }
    /// <summary>
    /// Same toggle as UserBusiness, applied to a user's link to a program through
    /// UserProgramHandler.
    /// </summary>
    public static FunctionResult UserProgram(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string userId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        if (Code.CheckShortCode(userId))
        {
            userId = ShortCodes.Compile(User, RunOption, userId, DataRow, BaseDetail);
        }

        string programId = Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]");
        if (Code.CheckShortCode(programId))
        {
            programId = ShortCodes.Compile(User, RunOption, programId, DataRow, BaseDetail);
        }

        SqlResult Result;
        if (UserProgramHandler.Check(User, RunOption, userId, programId))
        {
            Result = UserProgramHandler.DisActive(User, RunOption, userId, programId);
        }
        else
        {
            Result = UserProgramHandler.Active(User, RunOption, userId, programId);
        }
        if (Result.ResultType == ResultType.Success)
        {
            return new FunctionResult(User.Message(Messages.SuccessUpdate));
        }
        return FunctionBase.ToResult(User, RunOption, Result);
    }
    #endregion
}
