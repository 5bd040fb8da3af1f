/*
 * Data model named UserRulesInfo whose constructor sets only the name and leaves every other
 * setting at its default.
 */
using System.Data.SqlClient;

public class UserRuleInfo : DataModel
{
    public UserRuleInfo()
    {
        ModelName = "UserRulesInfo";
    }
}
