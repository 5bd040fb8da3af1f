
/*
 * Reads all WebCountry rows, and inserts a caller-built field list into WebCountry with CountryId
 * as the key column. Both go through the user's business query, with a Platform-source SqlOption
 * that is disposed after each call.
 */
namespace SmartPlatform.DataControl.WebCountry
{
    public static class WebCountryHandler
    {
        public static AdvData Loads(AdvUser User, RunOption RunOption)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlPalOption, "Select * from WebCountry");
            }
        }

        public static SqlResult Insert(AdvUser User, RunOption RunOption, JsonList SaveList)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlPalOption, "WebCountry", SaveList, "CountryId");
            }
        }
    }
}
