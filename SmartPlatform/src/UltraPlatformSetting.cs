/*
 * Saves and deletes named business settings from tags in UltraCode. Draw lowercases [ACTIONTYPE]
 * and picks save, delete or clear. Save and delete compile their tags, resolve the target
 * business, require a non-blank setting name, and look the setting up by business id and name
 * through BusinessSettingHandler. After a successful change the business object's InitialSetting
 * is run. Every failure marks RunOption.RunStatus as Warning and returns either an Info message or
 * the converted SqlResult.
 */
using System.Data.Common;

#pragma warning disable 0219

/*
*******************************************************************************
* UltraPlatformSetting
*******************************************************************************
*/

internal static class UltraPlatformSetting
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
            case "save": return SaveSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete": return DeleteSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "clear": return ClearSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            default: return new FunctionResult(User.Message(Messages.ErrorInSave));
        }
    }

    /// <summary>
    /// Setting хадгалах
    /// </summary>
    public static FunctionResult SaveSetting(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // All four tags are compiled up front, before any check runs.
        string ProgramId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]"), DataRow, BaseDetail);
        string BusinessId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[BUSINESSID]", "[/BUSINESSID]"), DataRow, BaseDetail);
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);
        string SettingValue = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGVALUE]", "[/SETTINGVALUE]"), DataRow, BaseDetail);

        // Program defaults to Code.UserProgram and business to the user's own id. A tag replaces a
        // default only if its compiled text is non-empty and an int, so "7" selects 7, while "x"
        // or "" keeps the default.
        int BusinessProgramId = Code.UserProgram;
        if (!string.IsNullOrEmpty(ProgramId) && int.TryParse(ProgramId, out int ProgramValue))
            BusinessProgramId = ProgramValue;

        int BusinessValue = User.BusinessId;
        if (!string.IsNullOrEmpty(BusinessId) && int.TryParse(BusinessId, out int BusinessIdValue))
            BusinessValue = BusinessIdValue;

        // The business is resolved before the name is checked, so an unknown business is reported
        // first even when the name is also blank.
        Business Business = User.Business(RunOption, BusinessValue);
        if (Business == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorFindBusiness));
        }

        // Names made only of whitespace count as empty and stop the save.
        if (string.IsNullOrWhiteSpace(SettingName))
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorEmptyColumn));
        }

        using BusinessSetting Item = new BusinessSetting(SettingName, SettingValue);

        // The existing setting is looked up by business and name, and its BusinessSettingId is
        // copied so the saved item carries that record's id. When nothing is found, the new item
        // keeps its own default id.
        BusinessSetting Existing = BusinessSettingHandler.Load(User, RunOption, Business.BusinessId, SettingName);
        if (Existing != null) Item.BusinessSettingId = Existing.BusinessSettingId;

        Item.BusinessId = Business.BusinessId;
        Item.ProgramId = BusinessProgramId;

        SqlResult Result = BusinessSettingHandler.Save(User, RunOption, Business, Item);
        if (Result.ResultType == ResultType.Success)
        {
            // InitialSetting is run on the business object only after the handler reports success.
            Business.InitialSetting(User, RunOption);
            if (RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
            return new FunctionResult(ResultType.Success);
        }

        RunOption.RunStatus = RunStatus.Warning;
        return FunctionBase.ToResult(User, RunOption, Result);
    }

    /// <summary>
    /// Setting устгах
    /// </summary>
    public static FunctionResult DeleteSetting(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ProgramId = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[PROGRAMID]", "[/PROGRAMID]"), DataRow, BaseDetail);
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);

        // The parsed [PROGRAMID] or Code.UserProgram is kept as the program. The business below
        // is the user's own business.
        int BusinessProgramId = Code.UserProgram;
        if (!string.IsNullOrEmpty(ProgramId) && int.TryParse(ProgramId, out int ProgramValue))
            BusinessProgramId = ProgramValue;

        Business Business = User.Business(RunOption, User.BusinessId);
        if (Business == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorFindBusiness));
        }

        if (string.IsNullOrWhiteSpace(SettingName))
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorEmptyColumn));
        }

        // The stored setting is looked up by business id and name, and its SettingId is what
        // Delete receives.
        BusinessSetting Item = BusinessSettingHandler.Load(User, RunOption, Business.BusinessId, SettingName);
        if (Item != null)
        {
            SqlResult Result = BusinessSettingHandler.Delete(User, RunOption, Business.BusinessId, Item.SettingId);
            if (Result.ResultType == ResultType.Success)
            {
                Business.InitialSetting(User, RunOption);
                if (RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
                return new FunctionResult(ResultType.Success);
            }

            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, Result);
        }

        // A name with no stored setting ends here with the not-found message.
        RunOption.RunStatus = RunStatus.Warning;
        return new FunctionResult(ResultType.Info, User.Message(Messages.ErrorNotFindData));
    }

    /// <summary>
    /// Setting бүгдийг цэвэрлэх
    /// </summary>
    public static FunctionResult ClearSetting(AdvUser User, RunOption RunOption,
            string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Returns a new FunctionResult with no arguments and reads none of its inputs.
        return new FunctionResult();
    }
}
