/*
 * Stores ProgramAccess entries keyed by a long id and creates the sorted dictionary on the first
 * Add. It looks entries up for a user by the user's own id and then by the parent's id.
 */
using System.Collections.Generic;
using System.Linq;

public class ProgramAccesses : Disposable {
    private SortedDictionary<long, ProgramAccess> Items;
    public ProgramAccesses() {}

    public ProgramAccess Add(ProgramAccess Access) {
        if (Items == null) Items = new();
        // A key already present keeps its first entry; the passed access is still returned even
        // though it was not stored.
        if (!Items.ContainsKey(Access.ApplicationRoleId))
            Items.Add(Access.ApplicationRoleId, Access);
        return Access;
    }

    public ProgramAccess Add(long ApplicationRoleId,ProgramAccess Access) {
        if (Items == null) Items = new();
        if (!Items.ContainsKey(ApplicationRoleId))
            Items.Add(ApplicationRoleId, Access);
        return Access;
    }

    public int Count {
        get {
            if (Items != null) return Items.Count;
            return 0;
        }
    }

    /// <summary>
    /// Yields entries in ascending key order.
    /// </summary>
    public IEnumerator<ProgramAccess> GetEnumerator()
    {
        if (Items != null && Items.Values != null)
            return Items.Values.GetEnumerator();
        else
            return Enumerable.Empty<ProgramAccess>().GetEnumerator();
    }

    /// <summary>
    /// Returns null when neither UserId nor ParentId is a key.
    /// </summary>
    public ProgramAccess this[AdvUser User] {
        get {
            if (Items != null) {
                if (Items.ContainsKey(User.UserId))
                    return Items[User.UserId];
                if (Items.ContainsKey(User.ParentId))
                    return Items[User.ParentId];
                return null;
            } else
                return null;
        }
    }

    public bool Contains(AdvUser User) {
        if (Items != null) {
            if (Items.ContainsKey(User.UserId))
                return true;
            if (Items.ContainsKey(User.ParentId))
                return true;
            return false;
        } else
            return false;
    }

    public void Clear() {
        if (Items != null)
            Items.Clear();
    }

    /// <summary>
    /// Clears the dictionary without disposing the ProgramAccess entries it held.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing)
            {
                if (Items != null) {
                    Items.Clear();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
