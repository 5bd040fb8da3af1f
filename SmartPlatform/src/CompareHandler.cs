/*
 * Returns a new, empty AdvData whatever user, run option and compare items are passed in.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic;
public static class CompareHandler
{
    public static AdvData ToData(AdvUser user, RunOption runOption, AdvCompareItems modifies)
    {
        return new AdvData();
    }
}
