/*
 * Keeps one console's entries keyed by ConsoleIndex and turns them into an AdvData table, either
 * whole or filtered by debug type. Add keeps the first entry for an index. ToData numbers rows in
 * enumeration order and reports failures in SqlResult instead of throwing.
 */
using System;

public class AdvConsole : Disposable {
    private DisposableDictionary<int, AdvConsoleItem> Items = new DisposableDictionary<int, AdvConsoleItem>();
    public int Count {
        get {
            if (Items != null) {
                return Items.Count;
            }
            return 0;
        }
    }
    public AdvConsoleItem this[int ConsoleIndex] {
        get {
            if (Items != null && Items.ContainsKey(ConsoleIndex)) {
                return Items[ConsoleIndex];
            }
            return null;
        }
    }
    /// <summary>
    /// A duplicate ConsoleIndex is dropped silently, so the entry already stored under that index
    /// is kept.
    /// </summary>
    internal void Add(AdvUser user, AdvConsoleItem item) {
        if (!Items.ContainsKey(item.ConsoleIndex)) {
            Items.Add(item.ConsoleIndex, item);
        }
    }

    /// <summary>
    /// Only entries whose DebugType is in DebugTypes consume an index, so rows stay contiguous:
    /// entries typed A, B, A with filter [A] give rows 0 and 1. On failure, rows already added
    /// remain and SqlResult becomes Warning, -1, message.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, DebugType[] DebugTypes) {
        var Result = new AdvData();
        try {
            int Index = 0;
            foreach (var Item in this.Items) {
                if (Array.Exists(DebugTypes, delegate (DebugType X) { return X == Item.DebugType; })) {
                    Result.Table.Add(Item.ToDataRow(Index++));
                }
            }
            Result.SqlResult.ResultType = ResultType.Success;
        } catch (Exception E) {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Notice, "", Application.Message(Messages.ErrorConvertData), E.Message);
            Result.SqlResult = new SqlResult(ResultType.Warning, -1, E.Message);
        }
        return Result;
    }

    public AdvData ToData(AdvUser User, RunOption RunOption) {
        var Result = new AdvData();
        try {
            int Index = 0;
            foreach (var Item in this.Items) {
                Result.Table.Add(Item.ToDataRow(Index++));
            }
            Result.SqlResult.ResultType = ResultType.Success;
        } catch (Exception E) {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.Notice, "", Application.Message(Messages.ErrorConvertData), E.Message);
            Result.SqlResult = new SqlResult(ResultType.Warning, -1, E.Message);
        }
        return Result;
    }
    public void Clear() {
        Items.Clear();
    }
}
