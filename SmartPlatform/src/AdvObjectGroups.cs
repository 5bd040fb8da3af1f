/*
 * Keeps a private DisposeList of object groups and offers lookup by position, by name ignoring
 * case, and by Id. Both Add overloads and the copy constructor store a newly built group rather
 * than the caller's instance, so edits must go through the returned or looked-up object. Disposing
 * disposes the list and nulls it, after which Count reports 0 and enumeration yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AdvObjectGroups:AdvBase
{

    DisposeList<AdvObjectGroup> Items = new DisposeList<AdvObjectGroup>();

    public AdvObjectGroups() {
     
    }

    /// <summary>
    /// Each group from the base is cloned, so each collection owns its own group
    /// objects.
    /// </summary>
    public AdvObjectGroups(AdvObjectGroups Base)
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectGroup ObjectGroup in Base)
            {
                Items.Add(new AdvObjectGroup(ObjectGroup));
            }
        }
    }
    public int Count
    {
        get { if (Items != null) { return Items.Count; } return 0; }
    }
    public AdvObjectGroup this[int index]
    {
        // Only the upper bound is checked: with three groups, index 3 returns null and a set at
        // index 3 is ignored, so the setter cannot append.
        get { if (index < Count) { return Items[index]; } return null; }
        set { if (index < Count) { Items[index] = value; } }
    }
    public AdvObjectGroup this[string name]
    {
        // Returns the first group whose name matches by ordinal comparison ignoring case, e.g.
        // "sales" finds "Sales"; null when none match.
        get { return Items.Find(x => x != null && x.Name != null && String.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public AdvObjectGroup GetById(int ObjectGroupId)
    {
        return Items.Find(x => x != null && x.Id == ObjectGroupId);
    }
    

    public IEnumerator<AdvObjectGroup> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectGroup>().GetEnumerator();
        }
    }

    public AdvObjectGroup Add(AdvObjectGroup Base)
    {
        // A null Base still adds a group, with every field at its default.
        AdvObjectGroup Item = new AdvObjectGroup(Base);
        Items.Add(Item);
        return Item;
    }

    public AdvObjectGroup Add(int Id, string Name, int ProgramId, int ParentId, int Status,string Title, string Order,string Code,DateTime UpdateDate)
    {
        AdvObjectGroup Item = new AdvObjectGroup(Id, Name, ProgramId, ParentId, Status,Title,Order,Code,UpdateDate);
        Items.Add(Item);
        return Item;
    }

    public void Clear()
    {
        Items.Clear();
    }

    bool disposed;
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}
