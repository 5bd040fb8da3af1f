/*
 * Runs the SpSelectRestrict procedure on the given business's query with an empty parameter list.
 * It returns the resulting AdvData undisposed, leaving its disposal to the caller.
 */
namespace SmartPlatform.Models
{
    internal static class BusinessRestrictControl
    {
        #region internal Load
        internal static AdvData Load(AdvUser User, RunOption RunOption, Business SelectBusiness)
        {
            using (DetailList Detail = new DetailList())
            {
                using(SqlOption SqlOption=new SqlOption())
                {
                    return SelectBusiness.Query().ExecPro(User, RunOption, SqlOption, "SpSelectRestrict", Detail);                    
                }                
            }
        }
        #endregion
    }
}
