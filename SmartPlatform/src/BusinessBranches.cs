/*
 * Ordered list of BusinessBranch objects belonging to one Business. Add builds a branch from JSON,
 * runs its Initial to load programs, and appends it whatever Initial returned. Branches are found
 * by id, by name ignoring case, or by position, and Current is the first one in the list. ToData
 * gives one row per branch with a localised title and a logo that falls back to a stock icon, and
 * Reset resets every branch's programs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

public class BusinessBranches : Disposable
{
    private readonly Business Parent;

    private DisposableList<BusinessBranch> Items = new DisposableList<BusinessBranch>();

    public BusinessBranches(Business Parent)
    {
        this.Parent = Parent;
    }

    public BusinessBranch Add(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        BusinessBranch Branch = new BusinessBranch(Parent, BaseDetail);
        // The branch is appended even when Initial returns false, so it can sit in the list with
        // no programs.
        if (Branch != null)
        {
            Branch.Initial(User, RunOption);
        }
        Items.Add(Branch);
        return Branch;
    }

    public BusinessBranch this[int BranchId]
    {
        get
        {
            // With repeated ids, the first branch in list order is returned.
            return Items.Find(x => x != null && x.BusinessId == BranchId);
        }
    }

    public BusinessBranch this[string BranchName]
    {
        get
        {
            // Names are compared ordinally without case, so "Main" and "MAIN" match; when names
            // repeat, the first match wins.
            return Items.Find(x => x != null && x.BusinessName != null && string.Equals(x.BusinessName, BranchName, StringComparison.OrdinalIgnoreCase));
        }
    }

    public BusinessBranch GetIndex(int Index)
    {
        // An index at or beyond Count gives null.
        if (Items != null && Index < this.Count)
        {
            return Items[Index];
        }
        return null;
    }

    public IEnumerator<BusinessBranch> GetEnumerator()
    {
        if (Items != null && Items.Count > 0)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BusinessBranch>().GetEnumerator();
    }

    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    public void Clear()
    {
        if (Items != null && Items.Count > 0)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// The first branch added counts as current; with no branches, Current is null.
    /// </summary>
    public BusinessBranch Current
    {
        get
        {
            if (Items != null && Items.Count > 0)
            {
                return Items[0];
            }
            return null;
        }
    }

    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData advData = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                foreach (BusinessBranch query in Items)
                {
                    if (query != null)
                    {
                        AdvDataRow advDataRow = new AdvDataRow();
                        advDataRow.Add("BusinessId", query.BusinessId);
                        advDataRow.Add("BusinessName", query.BusinessName);
                        // The stored title goes through the user's language, so the same branch
                        // can show a different title for each user.
                        advDataRow.Add("BusinessTitle", User.Language.GetString(query.BusinessTitle));
                        string addr = Application.CheckImageUrl(User, RunOption, query.BusinessLogo, "", "");
                        // The stock Business icon replaces the logo when the checked URL is empty,
                        // equals the branch's NoImageAddress, or names a file that does not exist.
                        if (string.IsNullOrEmpty(addr) || addr == query.NoImageAddress || !Application.Files.Exists(User, RunOption, addr))
                        {
                            addr = User.GetIcon(RunOption, "/object/Business.png");
                        }
                        advDataRow.Add("BusinessLogo", addr);
                        advData.Table.Add(advDataRow);
                    }
                }
            }
            advData.SqlResult.ResultType = ResultType.OK;
        }
        catch (Exception ex)
        {
            // A failing branch stops the loop; rows already added stay, and the result becomes an
            // Alert carrying the exception message.
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.False, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            advData.SqlResult = new SqlResult(ResultType.Alert, -1, ex.Message);
        }
        return advData;
    }

    public bool Reset(AdvUser User, RunOption RunOption)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (BusinessBranch query in Items)
            {
                query.Programs.Reset(User, RunOption);
            }
        }
        // Returns true in every case that does not throw.
        return true;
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
}
