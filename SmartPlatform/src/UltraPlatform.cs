/*
 * Keeps a case-insensitive registry that maps action keys to handler delegates, and routes
 * [PLATFORM] ultra code to them. Initial fills the built-in keys, Add lets other code register
 * more, and Compile looks up the key compiled from [ACTION] and invokes its handler. Handlers
 * receive only the text inside the [PLATFORM] tag. A missing [ACTION] tag or an unknown key is
 * logged as an error and returned as BadRequest.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

/// <summary>
/// Signature shared by every platform handler: the user, run options, the [PLATFORM] tag text, the
/// current data row and the base detail list.
/// </summary>
public delegate FunctionResult BaseOnShort(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail);

public static class UltraPlatform
{
    /// <summary>
    /// Keys compare with OrdinalIgnoreCase, so "objectsetting" finds the "ObjectSetting" handler.
    /// </summary>
    private static Dictionary<string, BaseOnShort> Items = new Dictionary<string, BaseOnShort>(StringComparer.OrdinalIgnoreCase);
    
    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so calling Initial a second
    /// time, or after Add has already registered one of these keys, throws.
    /// </summary>
    public static void Initial() {
        Items.Add("Application", UltraPlatformApplication.Draw);
        Items.Add("Backup", UltraPlatformBackup.Draw);
        Items.Add("Session", UltraPlatformSession.Draw);
        Items.Add("Setting", UltraPlatformSetting.Draw);
        Items.Add("ObjectSetting", UltraObjectSetting.Draw);
        Items.Add("User", UltraPlatformUsers.Draw);
        Items.Add("Business", UltraPlatformBusiness.Draw);
        Items.Add("Program", UltraProgram.Draw);
        Items.Add("Notification", UltraPlatformNotification.Draw);
        Items.Add("Note", UltraPlatformNote.Draw);
        Items.Add("Clipboard", UltraPlatformClipboard.Draw);
        Items.Add("Message", UltraPlatformMessage.Draw);
        Items.Add("Sms", UltraPlatformSms.Draw);
        Items.Add("Email", UltraPlatformEmail.Draw);
        Items.Add("Permission", UltraPlatformPermission.Draw);
        Items.Add("Access", UltraPlatformAccess.Draw);
        Items.Add("Console", UltraPlatformConsole.Draw);
        Items.Add("Update", UltraPlatformUpdate.Draw);
        Items.Add("Repository", UltraPlatformRepository.Draw);
        Items.Add("Item", UltraPlatformItem.Draw);
        Items.Add("Reset", Reset);
    }
    /// <summary>
    /// When the key already exists, the existing handler is kept and the new one is ignored.
    /// </summary>
    public static void Add(string Key, BaseOnShort BaseFunction) { if (!Items.ContainsKey(Key)) { Items.Add(Key, BaseFunction); } }

    public static FunctionResult Compile(AdvUser User, RunOption RunOption, Ultra Ultra, UltraItem Item, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Only this inner text is passed to the handler, so tags outside [PLATFORM] are not
        // visible to it.
        string PlatFormCode = Code.GetTagBetween(Item.ToString(), "[PLATFORM]", "[/PLATFORM]");
        if (PlatFormCode.Contains("[ACTION]"))
        {
            // The key is read from the full item text and compiled through ShortCodes, so it can
            // be built from data-row values; the check above only requires [ACTION] inside the
            // platform block.
            string ActionKey = ShortCodes.Compile(User, RunOption, Code.GetTagBetween(Item.ToString(), "[ACTION]", "[/ACTION]"), DataRow, BaseDetail);
            if (Items.ContainsKey(ActionKey))
            {
                return Items[ActionKey].Invoke(User, RunOption, PlatFormCode, DataRow, BaseDetail);
            }
            else
            {
                // The whole item text is logged with the error so that the unresolved key can be
                // traced.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.BadRequest, Titles.Parser, Messages.ErrorNotFindItem, RunOption.SaveToJson(User, Item.ToString()));
                return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorNotFindItem));
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.BadRequest, Titles.Parser, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, Item.ToString()));
            return new FunctionResult(ResultType.BadRequest, User.Message(Messages.ErrorNotEnoughParam));
        }

    } 
    
    /// <summary>
    /// "parameter" reruns the parameter setup of each business flagged IsInitialParameter, and
    /// "start" reruns the application start sequence; any other action type returns the
    /// ErrorFindParameter message.
    /// </summary>
    public static FunctionResult Reset(AdvUser User, RunOption RunOption, string UltraCode, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]").ToLower())
        {
            case "parameter":
                {
                    InitialStatuses statuses = new InitialStatuses();
                    foreach (Business business in Application.Businesses)
                    {
                        if (business.IsInitialParameter)
                        {
                            statuses.Add(business.InitialParameter(User, RunOption));
                        }
                    }
                    // Each business's status is collected first, and only a combined Success
                    // returns "Ok"; otherwise the collected statuses become the error text.
                    if (statuses.Total() == InitialStatus.Success)
                    {
                        return new FunctionResult("Ok");
                    }
                    else
                    {
                        return new FunctionResult(ResultType.BadRequest, statuses.ToString());
                    }
                }
            case "start":
                {
                    InitialResult initial = ApplicationInitial.InitialAplicationStart(User, RunOption);
                    if (initial.Status == InitialStatus.Success)
                    {
                        return new FunctionResult("Ok");

                    }
                    else
                    {
                        return new FunctionResult(ResultType.BadRequest, initial.Message);
                    }
                }
        }
        return new FunctionResult(User.Message(Messages.ErrorFindParameter));
    }
}
