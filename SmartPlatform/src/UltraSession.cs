/*
 * Accepts only the delete action for sessions: Draw sends delete to DeleteSession and answers
 * every other action with the ErrorInSave message.
 */
using System;
using System.Data;

public static class UltraSession
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        // Matching ignores case because the tag value is lowered before the switch.
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

        switch (ActionType.ToLower())
        {
            case "delete":
                return DeleteSession(User, RunOption, UltraCode, DataRow, BaseDetail);
                 
            default:
                return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }

    public static ActionResult DeleteSession(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string sSessionId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SESSIONID]", "[/SESSIONID]"), DataRow, BaseDetail);
        

        return new ActionResult(User.Message(Messages.Error));
    }


}
