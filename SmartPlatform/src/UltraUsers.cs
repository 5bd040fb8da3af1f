/*
 * Carries out user-account commands from UltraCode: Draw lowers [ACTIONTYPE] and dispatches to
 * handlers for security codes, password changes, menus, profile images and the user-business and
 * user-program links. Most handlers read a tag, compile it when it carries a shortcode, convert it
 * and call the matching user handler. Each then turns the SqlResult into a success message or an
 * error.
 */
using System;

using System.Data;

using System.Drawing.Imaging;
using System.Data.Common;

internal static class UltraUsers
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

        // Because the value is lowered first, the case labels must stay lower-case; unmatched
        // types return ErrorInParameter.
        switch (ActionType.ToLower())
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

            default:
                return new ActionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    /// <summary>
    /// Returns the value SecurityCode.Calculate gives for the user id; an id that does not parse as
    /// an integer yields the text ERROR-CONVERT rather than an error ResultType.
    /// </summary>
    public static ActionResult CreateCode(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sUserId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        // The id is compiled only when it contains both bracket characters, so a literal id such
        // as 42 is parsed directly.
        if (sUserId.Contains('[') && sUserId.Contains(']'))
        {
            sUserId = ShortCodes.Compile(User, RunOption, sUserId, DataRow, BaseDetail);
        }

        if (int.TryParse(sUserId, out int iUserId))
        {
            return new ActionResult(SecurityCode.Calculate(iUserId));
        }
        else
        {
            return new ActionResult("ERROR-CONVERT");
        }
    }

    public static ActionResult RegisterUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult("ERROR-CONVERT");
    }

    public static ActionResult EditUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult("ERROR-CONVERT");
    }

    /// <summary>
    /// Returns the user's name as FirstName, a space and LastName, so first name A and last name B
    /// give "A B"; a non-integer id and a user that does not load both give an Error result with
    /// ERROR-CONVERT.
    /// </summary>
    public static ActionResult InfoUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sUserId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        if (sUserId.Contains('[') && sUserId.Contains(']'))
        {
            sUserId = ShortCodes.Compile(User, RunOption, sUserId, DataRow, BaseDetail);
        }        
        if (int.TryParse(sUserId, out int iUserId))
        {
            UserInfo userInfo = UserHandler.Load(User, RunOption, iUserId);
            if (userInfo != null)
            {
                return new ActionResult(userInfo.FirstName + " " + userInfo.LastName);
            }
            else
            {
                return new ActionResult(ResultType.Error, "ERROR-CONVERT"); 
            }
        }
        else
        {
            return new ActionResult(ResultType.Error, "ERROR-CONVERT"); 
        }
    }

    public static ActionResult DeleteUser(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult("ERROR-CONVERT");   
    }

    /// <summary>
    /// Changes either a named user's password, when USERID tags are present, or the current user's
    /// own password from the old and new values. New and confirm must match exactly before anything
    /// else runs; a mismatch is logged and rejected even for a caller with no right to change
    /// passwords.
    /// </summary>
    public static ActionResult ChangePassword(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sPassword = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PASSWORD]", "[/PASSWORD]"), DataRow, BaseDetail);
        string sNewPassword = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[NEW]", "[/NEW]"), DataRow, BaseDetail);
        string sConfirm = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CONFIRM]", "[/CONFIRM]"), DataRow, BaseDetail);
        if (sNewPassword != sConfirm)
        {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, Titles.Password, Messages.ErrorNotEqualPassword, RunOption.SaveToJson(User));
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotEqualPassword));
        }

        // Code.Contains gets both the opening and the closing USERID tag; their presence selects
        // the path that sets a named user's password without using sPassword.
        if (Code.Contains(UltraCode, new string[] { "[USERID]", "[/USERID]" }))
        {
            // This path needs the ManageUser action to be registered and the user's ProgramAccess
            // for it to have CanEdit equal to true; a missing action, a missing access record or
            // any other CanEdit value logs an error and returns the access message.
            ActionItem item = Application.Actions[0, "ManageUser"];
            if (item == null)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Upload, Messages.ErrorNotInsertAccess, RunOption.SaveToJson(User));
                return new ActionResult(ResultType.Error, "Warning:" + User.Message(Messages.ErrorInUpload) + User.Message(Messages.ErrorInsertAccess));
            }

            // The ProgramAccess serves only this check and is disposed before the password is
            // touched.
            using (ProgramAccess programAccess = ProgramAccessHandler.Load(User, RunOption, item))
            {
                if (programAccess == null || programAccess.CanEdit != true)
                {
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.UnKnown, Titles.Upload, Messages.ErrorNotInsertAccess, RunOption.SaveToJson(User));
                    return new ActionResult(ResultType.Error, "Warning:" + User.Message(Messages.ErrorInUpload) + User.Message(Messages.ErrorInsertAccess));
                }
            }

            string sUserId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]"), DataRow, BaseDetail); 
            // An empty compiled id returns EmptyUserKey and a non-numeric one ErrorConvertData,
            // both as NotValid, so only an integer id reaches UserHandler.ChangePassword.
            if (!string.IsNullOrEmpty(sUserId))
            {                
                if (int.TryParse(sUserId, out int userId))
                {
                    SqlResult Result = UserHandler.ChangePassword(User, RunOption, userId, sNewPassword);
                    if (Result.ResultType == ResultType.Success)
                    {
                        return new ActionResult(User.Message(Messages.SuccessUpdate));
                    }
                    else
                    {
                        return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInSave)); 
                    }
                }
                else
                {
                    return new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorConvertData));
                }
            }            
            else
            {
                return new ActionResult(ResultType.NotValid, User.Message(Messages.EmptyUserKey));
            }
        }
        else
        {
            // Without a user id, the overload taking sPassword and sNewPassword is called and its
            // result is wrapped as it comes back.
            return new ActionResult(UserHandler.ChangePassword(User, RunOption, sPassword, sNewPassword));
        }        
    }

    /// <summary>
    /// Reads the menu tags as raw text, with no shortcode compilation, and saves one menu entry
    /// through UserMenuHandler.SaveMenu, passing string.Empty as its fourth argument.
    /// </summary>
    public static ActionResult SaveMenu(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow Data, DetailList BaseDetail)
    {
        string title = Code.GetTagBetween(UltraCode, "[MENUTITLE]", "[/MENUTITLE]");
        string image = Code.GetTagBetween(UltraCode, "[MENUIMAGE]", "[/MENUIMAGE]");
        string url = Code.GetTagBetween(UltraCode, "[MENUURL]", "[/MENUURL]");
        string menuType = Code.GetTagBetween(UltraCode, "[TYPE]", "[/TYPE]");


        // Enum.TryParse here ignores case, so quick and QUICK both parse, and a numeric string
        // parses as its underlying value; anything it rejects, including an empty tag, keeps the
        // Quick default.
        MenuType menu = MenuType.Quick;
        if (Enum.TryParse(menuType, true, out MenuType parsedType))
        {
            menu = parsedType;
        }


        string MenuParentId = Code.GetTagBetween(UltraCode, "[MENUPARENT]", "[/MENUPARENT]");
        // The parse result is not checked: a missing or non-numeric parent leaves parentId at 0,
        // and that is what SaveMenu receives.
        int.TryParse(MenuParentId, out int parentId);
        SqlResult Result = UserMenuHandler.SaveMenu(User, RunOption, menu, parentId, string.Empty, title, image, url);
        if (Result.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode != DebugMode.Off)
            {
                return new ActionResult("OK");
            }
            else
            {
                return new ActionResult(ResultType.Success);
            }            
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(Result.Message));
        }
    }

    public static ActionResult SaveSchema(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow Data, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    /// <summary>
    /// Changes the image of the calling user, taken from User.UserId, never of a user named in the
    /// command; the image text is compiled first when Code.CheckShortCode accepts it.
    /// </summary>
    public static ActionResult ChangeImage(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    { 
        string sUserImage = Code.GetTagBetween(UltraCode, "[USERIMAGE]", "[/USERIMAGE]");        
        if (Code.CheckShortCode(sUserImage))
        {
            sUserImage = ShortCodes.Compile(User, RunOption, sUserImage, DataRow, BaseDetail);
        }

        // An empty image value is reported as NotValid with ErrorConvertData, without calling
        // UserHandler.
        if(!string.IsNullOrEmpty(sUserImage))
        {
            SqlResult Result = UserHandler.ChangeImage(User, RunOption, (int)User.UserId, sUserImage);
            if (Result.ResultType == ResultType.Success)
            {
                return new ActionResult(User.Message(Messages.SuccessUpdate));
            }
            else
            {
                return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInSave));
            }
        }
        else
        {
            return new ActionResult(ResultType.NotValid, User.Message(Messages.ErrorConvertData));
        }
    }


    /// <summary>
    /// Flips the link between a user and a business: when UserBusinessHandler.Check returns true
    /// the pair goes to DisActive, otherwise to Active. The ids stay strings and are passed
    /// unparsed. For example, a pair that Check reports is deactivated; if Check then reports
    /// false, the same command calls Active.
    /// </summary>
    public static ActionResult UserBusiness(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sUserId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        if (Code.CheckShortCode(sUserId))
        {
            sUserId = ShortCodes.Compile(User, RunOption, sUserId, DataRow, BaseDetail);
        }

        string sBusinessId = Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]");
        if (Code.CheckShortCode(sBusinessId))
        {
            sBusinessId = ShortCodes.Compile(User, RunOption, sBusinessId, DataRow, BaseDetail);
        }

        SqlResult Result;
        if (UserBusinessHandler.Check(User, RunOption, sUserId, sBusinessId))
        {
            Result = UserBusinessHandler.DisActive(User, RunOption, sUserId, sBusinessId);
        }
        else
        {
            Result = UserBusinessHandler.Active(User, RunOption, sUserId, sBusinessId);
        }

        // Whichever of DisActive or Active ran, the caller sees only SuccessUpdate or ErrorInSave,
        // not the state the link ended in.
        if (Result.ResultType == ResultType.Success)
        {
            return new ActionResult(User.Message(Messages.SuccessUpdate));
        }
        else
        {
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Flips a user-program link in the same way through UserProgramHandler, with [PROGRAMID] in
    /// place of [BUSINESSID].
    /// </summary>
    public static ActionResult UserProgram(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sUserId = Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]");
        if (Code.CheckShortCode(sUserId))
        {
            sUserId = ShortCodes.Compile(User, RunOption, sUserId, DataRow, BaseDetail);
        }

        string sProgramId = Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]");
        if (Code.CheckShortCode(sProgramId))
        {
            sProgramId = ShortCodes.Compile(User, RunOption, sProgramId, DataRow, BaseDetail);
        }

        SqlResult Result;
        if (UserProgramHandler.Check(User, RunOption, sUserId, sProgramId))
        {
            Result = UserProgramHandler.DisActive(User, RunOption, sUserId, sProgramId);
        }
        else
        {
            Result = UserProgramHandler.Active(User, RunOption, sUserId, sProgramId);
        }

        if (Result.ResultType == ResultType.Success)
        {
            return new ActionResult(User.Message(Messages.SuccessUpdate));
        }
        else
        {
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorInSave));
        }
    }
}
