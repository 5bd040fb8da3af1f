/*
 * Keeps an owned, disposable list of ProgramPermission items, which can be looked up by
 * ProgramPermissionId or PermissionName. ToData builds one row per permission through ToDataRow,
 * optionally filtered by text. The overload taking GroupId and UserId also adds a nullable
 * "Checked" value to each row. That value comes from the user-level policy lookup first and, when
 * that gives no value, from the group's first role.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProgramPermissions : Disposable
{
    public int Count
    {
        get { return Items.Count; }
    }

    public ProgramPermission Add(ProgramPermission permission)
    {
        Items.Add(permission);
        return permission;
    }

    public void Clear()
    {
        Items.Clear();
    }

    public ProgramPermission this[string Name]
    {
        get
        {
            // Returns null for an empty or rejected name or an empty list. All '#' are stripped,
            // so "#12" or "#1#2" searches ProgramPermissionId 12, while other names match
            // PermissionName case-insensitively.
            if (!string.IsNullOrEmpty(Name) && Code.CheckName(Name))
            {
                if (Count > 0)
                {
                    if (Name.StartsWith("#"))
                    {
                        if (int.TryParse(Name.Replace("#", string.Empty), out var Index))
                        {
                            return Items.Find(x => x != null && x.ProgramPermissionId == Index);
                        }
                        return null;
                    }
                    else
                    {
                        return Items.Find(x => x != null && x.PermissionName != null && string.Equals(x.PermissionName, Name, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }
            return null;
        }
    }

    public List<ProgramPermission> GetItems()
    {
        return Items;
    }

    // شمارنده
    public IEnumerator<ProgramPermission> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<ProgramPermission>().GetEnumerator();
    }

    //تبدیل ایتم
    public AdvData ToData(AdvUser User, RunOption RunOption, string Text)
    {
        var Data = new AdvData();
        try
        {
            // A null or empty Text means no filter. Otherwise an item is kept only when its title
            // or name contains Text, compared case-sensitively.
            if (string.IsNullOrEmpty(Text))
            {
                foreach (ProgramPermission Item in this)
                {
                    if (Item != null)
                    {
                        Data.Table.Add(Item.ToDataRow(User));
                    }
                }
            }
            else
            {
                foreach (ProgramPermission Item in this)
                {
                    if (Item != null)
                    {
                        if (Item.PermissionTitle.Contains(Text) || Item.PermissionName.Contains(Text))
                        {
                            Data.Table.Add(Item.ToDataRow(User));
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

    //تبدیل ایتم
    public AdvData ToData(AdvUser User, RunOption RunOption, int GroupId, int UserId, string Text)
    {
        // Rows get the same columns as the plain overload plus a "Checked" entry, filled for each
        // permission by a two-step lookup.
        var Data = new AdvData();
        try
        {
            if (string.IsNullOrEmpty(Text))
            {
                foreach (ProgramPermission Item in this)
                {
                    if (Item != null)
                    {
                        var Row = Item.ToDataRow(User);

                        // Asks for a value tied to this permission, group and user; when HasValue
                        // is false, the group fallback below is tried.
                        var Checked = UserPolicyHandler.Checked(User, RunOption, Item.ProgramPermissionId, GroupId, UserId);
                        if (!Checked.HasValue)
                        {
                            // Only the group's role at index 0 is consulted, so any further roles
                            // in the group never affect Checked.
                            var Group = User.Business(RunOption).Groups[GroupId];
                            // If the group is missing or has no roles, Checked stays null and the
                            // row carries a null "Checked" value.
                            if (Group != null && Group.GroupRoles != null && Group.GroupRoles.Count > 0)
                            {
                                Checked = ProgramPolicyHandler.Checked(User, RunOption, Item.ProgramPermissionId, Group.GroupRoles.GetIndex(0));
                            }
                        }

                        Row.Add("Checked", Checked);
                        Data.Table.Add(Row);
                    }
                }
            }
            else
            {
                foreach (ProgramPermission Item in this)
                {
                    if (Item != null)
                    {
                        // Uses the same case-sensitive filter as the other overload, then runs the
                        // same policy lookup for each item kept.
                        if (Item.PermissionTitle.Contains(Text) || Item.PermissionName.Contains(Text))
                        {
                            var Row = Item.ToDataRow(User);

                            var Checked = UserPolicyHandler.Checked(User, RunOption, Item.ProgramPermissionId, GroupId, UserId);
                            if (!Checked.HasValue)
                            {
                                var Group = User.Business(RunOption).Groups[GroupId];
                                if (Group != null && Group.GroupRoles != null && Group.GroupRoles.Count > 0)
                                {
                                    Checked = ProgramPolicyHandler.Checked(User, RunOption, Item.ProgramPermissionId, Group.GroupRoles.GetIndex(0));
                                }
                            }

                            Row.Add("Checked", Checked);
                            Data.Table.Add(Row);
                        }
                    }
                }
            }
            Data.SqlResult.ResultType = ResultType.Successful;
        }
        catch (Exception ex)
        {
            // Any failure, including one from the policy handlers, is logged under the permission
            // title. It then becomes an error SqlResult with code -1, so the caller gets an
            // AdvData back instead of an exception.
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
                    // Once Items is nulled, GetEnumerator falls back to an empty sequence.
                    Items.Dispose();
                    Items = null;
                }
            }

            disposed = true;
        }
        base.Dispose(true);
    }

    /// <summary>
    /// Created with the collection, owned by it and disposed with it.
    /// </summary>
    private DisposableList<ProgramPermission> Items = new DisposableList<ProgramPermission>();
}
