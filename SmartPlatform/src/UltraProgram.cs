/*
 * Dispatches program commands from the [ACTIONTYPE] tag in UltraCode. "insert" and "delete" go to
 * InsertProgram and DeleteProgram, which each return a new FunctionResult with no arguments and
 * read none of their inputs. Any other action returns the invalid-parameter message.
 */
using System.Data.Common;

#pragma warning disable 0219

/*
*******************************************************************************
* UltraProgram
*******************************************************************************
*/

internal static class UltraProgram
{
    /// <summary>
    /// Дуудагдах төлөв байгаа. Action гэдэг Command нь төлөв чиг үүрэгтэй үйлдлийг хэлнэ
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Lowercasing makes the action names case-insensitive.
        string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower();

        switch (ActionType)
        {
            case "insert": return InsertProgram(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete": return DeleteProgram(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInParameter));
        }
    }

    /// <summary>
    /// Програм нэмэх
    /// </summary>
    public static FunctionResult InsertProgram(AdvUser User, RunOption RunOption,
             string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult();
    }

    /// <summary>
    /// Програм устгах
    /// </summary>
    public static FunctionResult DeleteProgram(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return new FunctionResult();
    }
}
