/*
 * Reads, writes and clears per-object user settings held as a JSON collection, choosing the action
 * from the [ACTIONTYPE] tag of the ultra code. Each action compiles its tag contents through
 * ShortCodes against the current data row. Each uses the setting name "Default" when [SETTING]
 * compiles empty, and returns BadRequest when RunOption.Object is missing. Save, saves and delete
 * read the stored JSON through UserSettingHandler.GetUserSetting, copy its items into a new
 * JsonArray, apply their change and write the whole collection back with SaveUserSetting. Load
 * returns one item's text, and clear removes the named setting through UserSettingHandler.Delete.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Data;

internal class UltraObjectSetting
{

    /// <summary>
    /// Unknown or missing action types fall through to a FunctionResult built only from the
    /// ErrorInSave message, without a BadRequest result type.
    /// </summary>
    public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Lowercasing the tag lets "Save", "SAVE" and "save" reach the same case.
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "saves": return SavesSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "save": return SaveSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "delete": return DeleteSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "load": return LoadSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
            case "clear": return ClearSetting(User, RunOption, UltraCode, DataRow, BaseDetail);
        }
        return new FunctionResult(User.Message(Messages.ErrorInSave));
    }

    /// <summary>
    /// Merges several items at once: [SETTINGITEMS] must compile to JSON text that parses into a
    /// collection, and each parsed item is applied on top of the stored items.
    /// </summary>
    public static FunctionResult SavesSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTING]", "[/SETTING]"), DataRow, BaseDetail);
        // A null or empty compiled name maps to "Default", so every action without a [SETTING] tag
        // works on the same stored setting.
        if (string.IsNullOrEmpty(SettingName)) { SettingName = "Default"; }
        string ItemsText = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGITEMS]", "[/SETTINGITEMS]"), DataRow, BaseDetail);
        if (RunOption.Object == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindObject));
        }
        // A parse failure yields null here; the ActionMessage is not inspected.
        using var Items = JsonParser.Parser(ItemsText, User.NumberFormat(RunOption), out ActionMessage actionMessage);

        // Item text that does not parse stops the call before anything is read or written,
        // returning BadRequest with ErrorFindItem.
        if (Items == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindItem));
        }

        // SetItems is disposed when this block ends, after it has been serialized for the save.
        using (JsonList SetItems = new JsonArray())
        {
            var selects = UserSettingHandler.GetUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName);
            // A failed lookup or empty stored text is treated as having no stored items, and the
            // save continues with only the new items, which is how the first save creates the
            // setting.
            if (selects.ResultType == ResultType.Success && selects.Result.ToString() != "")
            {
                using (var Settings = JsonParser.Parser(selects.Result.ToString(), User.NumberFormat(RunOption), out actionMessage))
                {
                    if (Settings != null && Settings.Count > 0)
                    {
                        foreach (JsonItem item in Settings)
                        {
                            // Stored items are copied first so that keys the request does not
                            // mention survive the write-back.
                            SetItems.AddReplace(item);
                        }
                    }
                }
            }
            // New items go in after the stored ones, so wherever AddReplace matches an existing
            // key the request's value is the one kept.
            foreach (JsonItem item in Items)
            {
                SetItems.AddReplace(item);
            }
            // The merged collection is serialized as JSON and saved as one value, replacing the
            // whole stored text for this object and setting name.
            var resultup = UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName, DetailCompiler.SaveToJson(SetItems, DataType.Json));

            if (resultup.ResultType == ResultType.Success)
            {
                // In debug mode the caller gets the text "OK"; otherwise it gets a bare OK result
                // type.
                if (RunOption.DebugMode != DebugMode.None)
                {
                    return new FunctionResult("OK");
                }
                return new FunctionResult(ResultType.OK);

            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                // The run is marked Warning and the handler's failure is turned into the returned
                // result by FunctionBase.ToResult.
                return FunctionBase.ToResult(User, RunOption, resultup);
            }
        }
    }

    /// <summary>
    /// Sets one name/value pair taken from [SETTINGNAME] and [SETTINGVALUE], using the same read,
    /// copy, change and write-back sequence as SavesSetting.
    /// </summary>
    public static FunctionResult SaveSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTING]", "[/SETTING]"), DataRow, BaseDetail);
        if (string.IsNullOrEmpty(SettingName)) { SettingName = "Default"; }
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);
        string Value = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGVALUE]", "[/SETTINGVALUE]"), DataRow, BaseDetail);
        if (RunOption.Object == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindObject));
        }
        using (JsonList SetItems = new JsonArray())
        {
            // As in SavesSetting, a failed or empty lookup leaves SetItems empty, so the saved
            // setting then holds only this pair.
            var selects = UserSettingHandler.GetUserSetting(User,RunOption, RunOption.Object.ObjectId, SettingName);
            if (selects.ResultType == ResultType.Success && selects.Result.ToString() != "")
            {
                using var Settings = JsonParser.Parser(selects.Result.ToString(), User.NumberFormat(RunOption), out ActionMessage actionMessage);
                if (Settings != null && Settings.Count > 0)
                {
                    foreach (JsonItem item in Settings)
                    {
                        SetItems.AddReplace(item);
                    }
                }
            }
            // The pair is applied after the stored items are copied; for example, with stored a=1
            // and name b, value 2, the collection written back holds both a and b.
            SetItems.AddReplace(Name,Value);
            var resultup = UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName, DetailCompiler.SaveToJson(SetItems, DataType.Json));

            if (resultup.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.None)
                {
                    return new FunctionResult("OK");
                }
                return new FunctionResult(ResultType.OK);

            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, resultup);
            }
        }
    }
    /// <summary>
    /// Removes one named item from the setting and saves the remaining items; the setting itself
    /// stays stored, even when nothing is left in it.
    /// </summary>
    public static FunctionResult DeleteSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTING]", "[/SETTING]"), DataRow, BaseDetail);
        if (string.IsNullOrEmpty(SettingName)) { SettingName = "Default"; }
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);
        if (RunOption.Object == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindObject));
        }
        using (JsonList SetItems = new JsonArray())
        {
            var selects = UserSettingHandler.GetUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName);
            if (selects.ResultType == ResultType.Success && selects.Result.ToString() != "")
            {
                using var Settings = JsonParser.Parser(selects.Result.ToString(), User.NumberFormat(RunOption), out ActionMessage actionMessage);
                if (Settings != null && Settings.Count > 0)
                {
                    foreach (JsonItem item in Settings)
                    {
                        SetItems.AddReplace(item);
                    }
                }
            }
            // Removal happens after the copy and before the write, so the save below always runs,
            // also when no stored items were found.
            SetItems.Remove(Name);
            var resultup = UserSettingHandler.SaveUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName, DetailCompiler.SaveToJson(SetItems, DataType.Json));

            if (resultup.ResultType == ResultType.Success)
            {
                if (RunOption.DebugMode != DebugMode.None)
                {
                    return new FunctionResult("OK");
                }
                return new FunctionResult(ResultType.OK);

            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return FunctionBase.ToResult(User, RunOption, resultup);
            }
        }
    }
    /// <summary>
    /// Returns the text of a single stored item named by [SETTINGNAME] and writes nothing.
    /// </summary>
    public static FunctionResult LoadSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {

        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTING]", "[/SETTING]"), DataRow, BaseDetail);
        if (string.IsNullOrEmpty(SettingName)) { SettingName = "Default"; }
        string Name = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTINGNAME]", "[/SETTINGNAME]"), DataRow, BaseDetail);
        if (RunOption.Object == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindObject));
        }
        var selects = UserSettingHandler.GetUserSetting(User, RunOption, RunOption.Object.ObjectId, SettingName);
        if (selects.ResultType == ResultType.Success && selects.Result.ToString() != "")
        {
            using var Settings = JsonParser.Parser(selects.Result.ToString(), User.NumberFormat(RunOption), out ActionMessage actionMessage);
            // Items that fail to parse, an empty collection and a missing name all give the same
            // NotFound result with the ErrorInJsonParser message.
            if (Settings != null && Settings.Count > 0 && Settings[Name] != null)
            {
                return new FunctionResult(Settings[Name].ToString());
            }
            else
            {
                RunOption.RunStatus = RunStatus.Warning;
                return new FunctionResult(ResultType.NotFound, User.Message(Messages.ErrorInJsonParser));
            }
        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, selects);
        }
    }

    /// <summary>
    /// Deletes the entire named setting for the current user rather than one item; unlike the other
    /// actions, it checks for the object before compiling the [SETTING] tag.
    /// </summary>
    public static FunctionResult ClearSetting(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (RunOption.Object == null)
        {
            RunOption.RunStatus = RunStatus.Warning;
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorFindObject));
        }
        string SettingName = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(UltraCode, "[SETTING]", "[/SETTING]"), DataRow, BaseDetail);
        if (string.IsNullOrEmpty(SettingName)) { SettingName = "Default"; }

        // User.UserId is passed explicitly, so only the calling user's copy of the setting is
        // targeted.
        var result = UserSettingHandler.Delete(User, RunOption, RunOption.Object.ObjectId, User.UserId, SettingName);

        if (result.ResultType == ResultType.Success)
        {
            if (RunOption.DebugMode != DebugMode.None)
            {
                return new FunctionResult("OK");
            }
            return new FunctionResult(ResultType.OK);

        }
        else
        {
            RunOption.RunStatus = RunStatus.Warning;
            return FunctionBase.ToResult(User, RunOption, result);
        }
    }

}
