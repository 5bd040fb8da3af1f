/*
 * Keeps an owned, disposable list of permission sets. The indexer finds a set by name or by a
 * '#'-prefixed id, and ToData turns the list into an AdvData table. Disposing releases the list
 * and sets it to null, after which enumeration yields nothing. ToData catches exceptions, logs
 * them and reports them in the returned SqlResult.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProgramPermissionSets : Disposable
{
    public int Count
    {
        get { return Items.Count; }
    }

    public ProgramPermissionSet Add(ProgramPermissionSet permission)
    {
        Items.Add(permission);
        return permission;
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Returns null for an empty or rejected name or an empty list. A name starting with '#' is
    /// read as a ProgramPermissionSetId, and any other name is matched against SetName
    /// case-insensitively. The first match wins.
    /// </summary>
    public ProgramPermissionSet this[string Name]
    {
        get
        {
            if (!string.IsNullOrEmpty(Name) && Code.CheckName(Name))
            {
                if (Count > 0)
                {
                    if (Name.StartsWith("#"))
                    {
                        // Every '#' is removed, not just the first, so "#12" and "#1#2" both look
                        // up id 12; text that is not numeric returns null.
                        if (int.TryParse(Name.Replace("#", string.Empty), out var Index))
                        {
                            return Items.Find(x => x != null && x.ProgramPermissionSetId == Index);
                        }
                        return null;
                    }
                    else
                    {
                        return Items.Find(x => x != null && x.SetName != null && string.Equals(x.SetName, Name, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }
            return null;
        }
    }

    public List<ProgramPermissionSet> GetItems()
    {
        return Items;
    }

    public IEnumerator<ProgramPermissionSet> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<ProgramPermissionSet>().GetEnumerator();
    }

    public AdvData ToData(AdvUser User, RunOption RunOption, string Text)
    {
        var Data = new AdvData();
        try
        {
            if (string.IsNullOrEmpty(Text))
            {
                var Index = 0;
                foreach (ProgramPermissionSet Item in this)
                {
                    if (Item != null)
                    {
                        Data.Table.Add(Item.ToData(Index++));
                    }
                }
            }
            else
            {
                // Index counts only the rows actually added, so matches are numbered 0, 1, 2 with
                // no gaps left by filtered or null items.
                var Index = 0;
                foreach (ProgramPermissionSet Item in this)
                {
                    if (Item != null)
                    {
                        // Unlike the indexer's name lookup, this Contains check is ordinal and
                        // case-sensitive.
                        if (Item.SetTitle.Contains(Text) || Item.SetName.Contains(Text))
                        {
                            Data.Table.Add(Item.ToData(Index++));
                        }
                    }
                }
            }
            Data.SqlResult.ResultType = ResultType.Successful;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Unsuccessful, Titles.Permission, Messages.ErrorConvertData, ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Data;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }
        base.Dispose(true);
    }

    private DisposableList<ProgramPermissionSet> Items = new DisposableList<ProgramPermissionSet>();
}
