/*
 * Keeps business connections in a dictionary keyed by ConnectionName and compared without regard
 * to case, so a lookup by "Main" finds one added as "MAIN". Add inserts a new entry or replaces an
 * existing one. The indexer returns null for an unknown name instead of throwing.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Data.Common;
public class BusinessConnections : Disposable
{
    #region Span Fields
    DisposableDictionary<string, BusinessConnection> Items = new DisposableDictionary<string, BusinessConnection>(StringComparer.OrdinalIgnoreCase);
    #endregion

    #region Span Constructor"

	public BusinessConnections(){}

	#endregion

    public BusinessConnection this[string Name]
    {
        get
        {
            if (Items != null && Items.ContainsKey(Name))
            {
                return Items[Name];
            }
            return null;
        }
    }

    /// <summary>
    /// Base must not be null, because its ConnectionName is read before any check. A second
    /// connection with the same name replaces the first, and the argument is returned.
    /// </summary>
    public BusinessConnection Add(BusinessConnection Base)
    {
        if (Items == null)
        {
            Items = new DisposableDictionary<string, BusinessConnection>();
        }
        if (!Items.ContainsKey(Base.ConnectionName))
        {
            Items.Add(Base.ConnectionName, Base);
        }
        else
        {
            Items[Base.ConnectionName] = Base;
        }
        return Base;
    }

    public bool Contains(string ConnectionName)
    {
        if (Items != null)
        {
            return Items.ContainsKey(ConnectionName);
        }
        return false;
    }

    internal void Clear()
    {
        if (Items != null)
        {
            Items.Clear();
        }
    }
}
