
/*
 * Inserts a caller-built field list into WebRanges through the business query, giving ProInsert an
 * empty key column name.
 */
namespace SmartPlatform.DataControl.WebRanges
{
    public static class WebRangesHandler
    {
        public static SqlResult Insert(AdvUser User, RunOption RunOption, JsonList InsertList)
        {
            using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
            {
                return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlPalOption, "WebRanges", InsertList, "");
            }
        }
    }
}
