/*
 * Saves a user's program permission: Draw accepts only the save action and SavePermission builds a
 * UserPolicy from the compiled [PERMISSIONID], [USERID] and [CANUSE] tags, then passes it to
 * UserPolicyHandler.Save. Any other action type returns the ErrorInSave message.
 */
using System;
using System.Data;

internal static class UltraPermission
{
    #region "Permission"

    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    { 
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

        switch (ActionType.ToLower())
        {
            case "save":
                return SavePermission(User, RunOption, UltraCode, DataRow, BaseDetail);

            default:
                return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }

    public static ActionResult SavePermission(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // The permission id is the one required value: if its compiled text is not an integer,
        // nothing is built or saved, and the run is marked Warning with ErrorEnoughColumn.
        string sProgramPermissionId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PERMISSIONID]", "[/PERMISSIONID]"), DataRow, BaseDetail);
        if (int.TryParse(sProgramPermissionId, out int iProgramPermissionId))
        {
            using (UserPolicy advPost = new UserPolicy())
            {
                advPost.ProgramPermissionId = iProgramPermissionId;

                // Unlike the permission id, a user id that does not parse is not an error; UserId
                // keeps the value UserPolicy starts with.
                string sUserId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[USERID]", "[/USERID]"), DataRow, BaseDetail);
                if (int.TryParse(sUserId, out int iUserId))
                {
                    advPost.UserId = iUserId;
                }

                // CanUse is always set, even when the [CANUSE] tag is absent, from whatever
                // Code.CheckBoolean makes of the compiled text.
                advPost.CanUse = Code.CheckBoolean(ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[CANUSE]", "[/CANUSE]"), DataRow, BaseDetail));
                              
                SqlResult Result = UserPolicyHandler.Save(User, RunOption, advPost);
                if (Result.ResultType == ResultType.Success)
                {
                    // A debug mode other than Off returns the text OK; otherwise a bare Success
                    // result is returned.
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
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new ActionResult(ResultType.Error, User.Message(Messages.ErrorEnoughColumn));
        }
    }
    #endregion

}
