/*
 * Serves platform-level data for the repository layer. Draw accepts only "run", which returns a
 * FunctionResult built with no arguments. GetData maps a lowercased table name to a loader for the
 * current business, its programs or its plugins.
 */
using System.Data.Common;

#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformRepository
*******************************************************************************
*/

internal class UltraPlatformRepository
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower();

        switch (ActionType)
        {
            case "run": return new FunctionResult();
            default: return new FunctionResult(User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Дата унших структур
    /// </summary>
    internal static AdvData GetData(AdvUser User, RunOption RunOption,
            string TableName, SqlPaging sqlPaging, AdvDataRow dataRow, JsonList BaseDetail)
    {
        // Matching is case-insensitive. Any name other than the three cases falls through to the
        // null return, so callers must handle null.
        switch (TableName.ToLower())
        {
            case "business":
                BusinessInfo Business = RepositoryBusiness.Get(User, RunOption, User.Business(RunOption).BusinessCode, out ActionMessage Action);
                // ToData runs inside try, so the loaded BusinessInfo is disposed in finally only
                // after its AdvData has been built, and also if ToData throws. The
                // null-conditional covers a lookup that returned null.
                try { return BusinessHandler.ToData(User, RunOption, Business); }
                finally { Business?.Dispose(); }

            case "programs":
                return RepositoryProgram.GetPrograms(User, RunOption, User.Business(RunOption));

            case "plugins":
                return RepositoryPlugin.GetPlugin(User, RunOption, User.Business(RunOption));
        }

        return null;
    }
}
