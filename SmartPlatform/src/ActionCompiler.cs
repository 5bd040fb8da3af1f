/*
 * Turns actions into data rows and builds the list of actions that one user may see for a given
 * type and category. ToList scans Application.Actions, filters each action by type, category and
 * the Hidden marker, then checks view access before wrapping each match in a new list item.
 */
using System;
using System.Data.Common;

public static class ActionCompiler
{
    public static AdvDataRow ToDataRow(ActionItem Data) {
        AdvDataRow Row = new();
        // The type array becomes one comma-joined column, so [Tools, Hidden] is stored as
        // "Tools,Hidden".
        Row.Add("ActType",string.Join(",",Data.ActType));
        Row.Add("ActName",Data.ActName);
        Row.Add("ActAction",Data.ActAction);
        // ActTitle is added only when it is non-null, so some rows have no ActTitle column.
        if (Data.ActTitle != null)
            Row.Add("ActTitle",Data.ActTitle);
        Row.Add("ActUrl",Data.ActUrl);
        Row.Add("ActIcon",Data.ActIcon);
        Row.Add("ActRun",Data.ActRun);
        Row.Add("ActIcon",Data.ActIcon);
        Row.Add("ActRun",Data.ActRun);
        Row.Add("ThemesType",Data.ThemesType);
        Row.Add("SecurityType",Data.SecurityType);
        return Row;

    }
    public static ActionList ToList(AdvUser User,RunOption RunOption,ActionType ActionType,ActionCategory ActionCategory)
    {
        ActionList ActReturn = new();
        try {
            foreach (ActionItem Data in Application.Actions)
            {
                // An action is listed only when it carries the requested type and category and is
                // not also marked Hidden.
                if (Data.ActType != null && Array.IndexOf<ActionType>(Data.ActType, ActionType) > -1 && Data.ActionCategory == ActionCategory && Array.IndexOf(Data.ActType,global::SmartPlatform.BaseScript.ActionType.Hidden) == -1)
                {
                    bool HasAccess = true;
                    // Admin-group users bypass the per-action check. For everyone else a null
                    // CanView counts as no access.
                    if (!User.IsAdminGroup)
                    {
                        // Access is loaded separately for each listed action.
                        ProgramAccess Access = ProgramAccessHandler.Load(User, RunOption, Data);
                        HasAccess = Access.CanView ?? false;
                    }
                    if (HasAccess)
                        ActReturn.Add(new(Data));
                }
            }
        } catch (Exception e) {
            // A failure is logged rather than thrown, and ToList returns whatever actions were
            // already collected.
            Application.Savelog(User,RunOption,global::LogType.Error,ResultType.UnKnown,"ToList","Error in Get Detail",e.Message);
        }
        return ActReturn;
    }
}
