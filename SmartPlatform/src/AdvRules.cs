/*
 * Holds a list of AdvRule entries and finds the rule that applies to a user. The per-user lookup
 * checks the user's own entry, then the parent's entry, then the first group entry that allows
 * use.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class AdvRules : Disposable
{
    DisposableList<AdvRule> Items = new();

    public AdvRules() { }

    /// <summary>
    /// Adds the very rule objects that Base holds, not copies.
    /// </summary>
    public AdvRules(AdvRules Base) {
        if (Base != null && Base.Count > 0) {
            foreach (AdvRule AdvRule in Base)
                Items.Add(AdvRule);
        }
    }

    public int Count {
        get {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }

    /// <summary>
    /// Out-of-range reads give null, and out-of-range writes are ignored.
    /// </summary>
    public AdvRule this[int Index] {
        get {
            if (Index >= 0 && Index < Items.Count)
                return Items[Index];
            else
                return null;
        }
        set {
            if (Index >= 0 && Index < Items.Count)
                Items[Index] = value;
        }
    }

    /// <summary>
    /// Returns the first entry whose code matches, ignoring case.
    /// </summary>
    public AdvRule GetByCode(string RuleCode) {
        return Items.Find(x => x != null && string.Equals(x.RuleCode, RuleCode, StringComparison.OrdinalIgnoreCase));
    }

    public AdvRule GetById(int ObjectRuleId) {
        return Items.Find(x => x != null && (x.ObjectRuleId == ObjectRuleId));
    }

    /// <summary>
    /// A direct or parent entry is returned whatever its CanUse value, but a group entry only when
    /// CanUse is true. With a denied entry for the user and an allowed one for a group, the denied
    /// entry wins. User must not be null.
    /// </summary>
    public AdvRule GetById(AdvUser User, int ObjectRuleId)
    {
        if (Items != null)
        {
            AdvRule It = Items.Find(x => x != null && x.ObjectRuleId == ObjectRuleId && x.UserId == User.UserId);
            if (It != null)
                return It;
            else
            {   
                It = Items.Find(x => x != null && x.ObjectRuleId == ObjectRuleId && x.UserId == User.ParentId);
                if (It != null)
                    return It;
                else if(User.GroupsId != null && Items != null && Items.Count > 0)
                {
                    foreach (AdvRule AccessRule in Items)
                    {
                        if (AccessRule.ObjectRuleId == ObjectRuleId && Array.IndexOf<long>(User.GroupsId,AccessRule.UserId) > -1 && AccessRule.CanUse)
                           return AccessRule;
                    }   
                }
            }
        }
        return null;
    }

    public IEnumerator<AdvRule> GetEnumerator() {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<AdvRule>().GetEnumerator();
    }

    /// <summary>
    /// No duplicate check: a second rule with the same id and user is appended, and lookups return
    /// the earlier one.
    /// </summary>
    public AdvRule Add(int ObjectRuleId, string RuleCode, long UserId,bool CanUse) {
        AdvRule Access = new(ObjectRuleId, RuleCode, UserId, CanUse);
        Items.Add(Access);
        return Access;
    }

    public AdvRule Add(AdvRule Base) {
        Items.Add(Base);
        return Base;
    }

    public void Clear() {
        if (Items != null && Items.Count > 0)
            Items.Clear();
    }

    protected override void Dispose(bool disposing) { 
        if (!disposed) {
            if (disposing) {
                if (Items != null) {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
