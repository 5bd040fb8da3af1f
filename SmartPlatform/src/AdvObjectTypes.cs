/*
 * Keeps object types in a dictionary keyed by type name with case ignored, and keeps the first
 * type seen for each name. A lookup by a missing name returns null. After Dispose clears and drops
 * the dictionary, Count reports 0, the indexer returns null and enumeration yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AdvObjectTypes : Disposable
{
    #region Data Members
    private Dictionary<string, AdvObjectType> Items = new Dictionary<string, AdvObjectType>(StringComparer.OrdinalIgnoreCase);
    #endregion

    #region Constructors
    public AdvObjectTypes() : base() { }
    /// <summary>
    /// Shares the source's instances rather than copying them; for a repeated name the first one is
    /// kept.
    /// </summary>
    public AdvObjectTypes(AdvObjectTypes Base) : this()
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectType advObjectType in Base)
            {
                if (!Items.ContainsKey(advObjectType.ObjectTypeName))
                {
                    Items.Add(advObjectType.ObjectTypeName, advObjectType);
                }
            }
        }
    }
    #endregion

    #region Properties
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;

            return 0;
        }
    }
    public AdvObjectType this[string name]
    {
        get
        {
            if (Items != null && Items.ContainsKey(name))
            {
                return Items[name];
            }
            return null;
        }
    }
    #endregion

    #region Enumerator
    public IEnumerator<AdvObjectType> GetEnumerator()
    {
        if (Items != null && Items.Values != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<AdvObjectType>().GetEnumerator();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Stores a copy of Base and returns that copy even when the name is already taken, in which
    /// case the returned copy is not the stored one.
    /// </summary>
    public AdvObjectType Add(AdvObjectType Base)
    {
        if (Base != null)
        {
            AdvObjectType advObjectType = new AdvObjectType(Base);
            if (!Items.ContainsKey(advObjectType.ObjectTypeName))
            {
                Items.Add(Base.ObjectTypeName, advObjectType);
            }
            return advObjectType;
        }
        return null;
    }
    /// <summary>
    /// Builds a new type from the raw values. As with Add(Base), a taken name leaves the dictionary
    /// unchanged, but the new object is still returned.
    /// </summary>
    public AdvObjectType Add(string Id, ObjectPlatform Platform, string TypeStatus, System.DateTime UpdateDate, string TypeName, string TypeOption, int TypeOrder, string TypeCode)
    {
        AdvObjectType advObjectType = new AdvObjectType(Id, Platform, TypeStatus, TypeName, TypeOption, TypeOrder, TypeCode, UpdateDate);
        if (!Items.ContainsKey(advObjectType.ObjectTypeName))
        {
            Items.Add(TypeName, advObjectType);
        }
        return advObjectType;
    }
    #endregion

    #region Dispose
    /// <summary>
    /// Only the first call does any work; with disposing true the entries are cleared and Items is
    /// set to null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Clear();
                }

                Items = null;
            }

            this.disposed = true;
        }

        base.Dispose(true);
    }
    #endregion
}
