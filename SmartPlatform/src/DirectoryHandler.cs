/*
 * Converts a tree of AdvDirectory items into AdvData rows, one per directory with its name,
 * address and icon. Each directory's children are nested as that row's Detail table by calling the
 * method on them. A null or empty list yields an empty table marked Success. A failure is logged
 * and the result replaced with ErrorInConvert carrying the exception message.
 */
using System.IO;
using System.Transactions;
using System;
public static class DirectoryHandler
{
    public static AdvData ToData(AdvUser User, RunOption RunOption, AdvDirectories Items)
    {
        var Data = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (AdvDirectory Item in Items)
                {
                    var RowItem = new AdvDataRow();
                    // Every row is tagged Directory; nothing here produces any other Type.
                    RowItem.Add("Type", "Directory");
                    RowItem.Add("Name", Item.Name);
                    RowItem.Add("Address", Item.Address);
                    RowItem.Add("Icon", Item.Icon);
                    if (Item.Items != null && Item.Items.Count > 0)
                    {
                        // The nested call catches its own errors and only its Table is kept. A
                        // failure inside a child level is logged there, and this level can still
                        // end as Success, holding the child rows built before the failure.
                        RowItem.Detail = DirectoryHandler.ToData(User, RunOption, Item.Items).Table;
                    }
                    Data.Table.Add(RowItem);
                }
            }
            // Success is used here, not ListInfo as in the color, country and currency converters.
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (System.Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Critical, ResultType.Failed, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Data.SqlResult = new SqlResult(ResultType.ErrorInConvert, -1, ex.Message);
        }
        return Data;
    }
}
