/*
 * Draw answers the run action with a plain Success and everything else with ErrorInSave. GetData
 * maps a table name to the source that fills it for the current user's business. Names are matched
 * case-insensitively, and an unknown name returns null, so callers must check for null.
 */
using System;


internal class UltraRepository
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, DetailList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");
        switch (ActionType.ToLower())
        {
            case "run":
                return new ActionResult(ResultType.Success); 
            default:
                return new ActionResult(User.Message(Messages.ErrorInSave));
        }
    }

    internal static AdvData GetData(AdvUser User, RunOption RunOption, string TableName, SqlPaging sqlPaging, AdvDataRow dataRow, DetailList BaseDetail)
    {
        switch (TableName.ToLower())
        {
            case "business":
                {      
                    // The business record is loaded by the current business code and disposed as
                    // soon as BusinessHandler.ToData has turned it into AdvData.
                    using (BusinessInfo businessInfo = RepositoryBusiness.Get(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage message))
                    {
                        return BusinessHandler.ToData(User, RunOption, businessInfo);
                    }
                }

            case "programs":
                {
                    return RepositoryProgram.GetPrograms(User, RunOption, User.Business(RunOption)); 
                }
            case "plugins":
                {
                    return RepositoryPlugin.GetPlugin(User, RunOption, User.Business(RunOption));
                }
            default:
                return null;
        }
    }
}
