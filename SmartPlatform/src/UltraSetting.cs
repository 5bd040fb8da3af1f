/*
 * Saves or deletes a named business setting for a program chosen by the command. Both handlers
 * compile [PROGRAMID] and [SETTINGNAME], and save also compiles [SETTINGVALUE]. Each resolves the
 * Business for that program through User.Business, looks up any existing setting by name, writes
 * through BusinessSettingHandler and, on success, calls InitialSetting on that Business. A blank
 * setting name is rejected before any lookup or write, with RunStatus set to Warning.
 */
using System;

internal static class UltraSetting
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    { 
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");
        switch (ActionType.ToLower())
        {
            case "save":
                return SaveSetting(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "delete":
                return DeleteSetting(User, RunOption, UltraCode, DataRow, BaseDetail);

            case "clear":
                return ClearSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            default:
                return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }

    #region " Setting "

    public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sProgramID = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]"), DataRow, BaseDetail);
        string settingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);
        string settingValue= ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGVALUE]", "[/SETTINGVALUE]"), DataRow, BaseDetail);


        // The program defaults to Code.UserProgram and is replaced only by a non-empty integer, so
        // [PROGRAMID]12[/PROGRAMID] selects program 12 while an empty or non-numeric value keeps
        // the default.
        int iProgramId = Code.UserProgram;
        if (!string.IsNullOrEmpty(sProgramID) && int.TryParse(sProgramID, out int id))
        {
            iProgramId = id;
        }


        Business currentBusiness = User.Business(RunOption, iProgramId);


        // IsNullOrWhiteSpace means a name made only of spaces counts as empty and returns
        // ErrorEmptyColumn.
        if (String.IsNullOrWhiteSpace(settingName))
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorEmptyColumn));
        }
        else 
        {
            using (BusinessSetting advPost = new BusinessSetting(settingName, settingValue))
            {
                // When a setting with this name already exists for the business, its
                // BusinessSettingId is carried onto advPost before the save; otherwise advPost
                // keeps the id it was constructed with.
                BusinessSetting setting = BusinessSettingHandler.Load(User, RunOption, currentBusiness.BusinessId, settingName);
                if (setting != null)
                {
                    advPost.BusinessSettingId = setting.BusinessSettingId;
                }

                // BusinessId comes from the same Business used for the lookup, whichever branch
                // above ran.
                advPost.BusinessId = currentBusiness.BusinessId;               
                SqlResult Result = BusinessSettingHandler.Save(User, RunOption, currentBusiness, advPost);

                if (Result.ResultType == ResultType.Success)
                {
                    // InitialSetting runs only after a successful write, so the Business is
                    // reinitialised only once the store has changed.
                    currentBusiness.InitialSetting(User, RunOption);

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
        }
    }

    public static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sProgramID = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]"), DataRow, BaseDetail);
        string settingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);        
        

        int iProgramId = Code.UserProgram;
        if (!string.IsNullOrEmpty(sProgramID) && int.TryParse(sProgramID, out int id))
        {
            iProgramId = id;
        }


        Business currentBusiness = User.Business(RunOption, iProgramId);

        if (String.IsNullOrWhiteSpace(settingName))
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorEmptyColumn));
        }
        else 
        {
           // Deleting needs a stored setting: a name with no match returns ErrorNotFindData and
           // the run is marked Warning, without calling Delete.
           BusinessSetting setting = BusinessSettingHandler.Load(User, RunOption, currentBusiness.BusinessId, settingName);
            if (setting != null)
            {
                SqlResult Result = BusinessSettingHandler.Delete(User, RunOption, currentBusiness.BusinessId, setting.SettingId);
                if (Result.ResultType == ResultType.Success)
                {
                    currentBusiness.InitialSetting(User, RunOption);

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
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new ActionResult(ResultType.Error, User.Message(Messages.ErrorNotFindData));
            }
        }
    }

    public static ActionResult ClearSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        return new ActionResult(ResultType.Success);
    }

    #endregion
}
