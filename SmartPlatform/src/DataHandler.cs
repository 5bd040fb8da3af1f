/*
 * Reshapes flat AdvData into a parent-child tree and renumbers the rows. ToTree reads the rows
 * once, moving each row whose parent field names another row into that row's Detail table. ReIndex
 * then numbers every level from 0. Rows with an empty or "0" parent, or whose parent is not found
 * by Lookup, stay at the top.
 */
using System.Collections.Generic;
public static  class DataHandler
{
    /// <summary>
    /// Renumbers Index 0, 1, 2, ... within each table and recurses into Detail, so each nested
    /// level starts again at 0. A top table of three rows gets 0, 1, 2, and a two-row child table
    /// under one of them gets 0, 1.
    /// </summary>
    public static void ReIndex(AdvDataTable Data)
    {
        int index = 0;
        foreach (AdvDataRow DataRow in Data)
        {
            DataRow.Index = index++;
            if (DataRow.Detail != null)
            {
                ReIndex(DataRow.Detail);
            }
        }
    }
    public static AdvData ToTree(AdvData SelectData, string FieldName, string ParentName)
    {
        if (SelectData != null)
        {
            while (SelectData.Read())
            {
                string _ParentId = "";
                if (SelectData[ParentName] != null)
                {
                    _ParentId = SelectData[ParentName].ToString();
                }
                // An empty parent value or "0" marks a root row and leaves it where it is.
                if (!string.IsNullOrEmpty(_ParentId) && _ParentId != "0")
                {
                    var parent = SelectData.Table.Lookup(FieldName, _ParentId);
                    // The parent must differ from the current row, so a row naming itself as its
                    // parent stays at the top instead of being nested into itself.
                    if (parent != null && parent != SelectData.Table.Row)
                    {
                        if (parent.Detail == null)
                        {
                            // The Detail table is created only on the first child, so rows without
                            // children keep a null Detail, which ReIndex checks for.
                            parent.Detail = new AdvDataTable(0, 0);
                        }
                        // The row is added to the parent's Detail before it is removed from the
                        // top table, so it is never out of both.
                        parent.Detail.Add(SelectData.Table.Row);
                        SelectData.Table.Remove(SelectData.Table.Row);
                        // Removing the current row shifts the following rows up one slot; stepping
                        // RowIndex back by one keeps the read position in step with the shortened
                        // table, so the row that moved into this slot is not passed over.
                        SelectData.Table.RowIndex -= 1;
                    }
                }
            }
            // Runs after all moves, so indexes reflect the final tree rather than the flat order.
            ReIndex(SelectData.Table);
            return SelectData;
        }
        // A null input returns null without reading anything.
        return null;
    }
}
