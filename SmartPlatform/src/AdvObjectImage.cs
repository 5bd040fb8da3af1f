/*
 * Pairs a string value with an optional AdvObjectItems collection. Count, the name indexer and
 * GetEnumerator treat a null Items as an empty collection, returning zero, null or an empty
 * sequence, and ToString turns a null Value into an empty string. The copy constructor builds a
 * new items collection from the source, and disposing releases and clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AdvObjectImage : Disposable
{
    public String Value { get; set; }
    public AdvObjectItems Items{get;set;}
    public int Count 
    {
        get
        {
            if (Items != null) return Items.Count;
            else
            {
                return 0;
            }
        }
    }
    public ObjectItem this[String Name]
    {
        get
        {
            if (Items != null) return Items[Name];
            else
            {
                return null;
            }
        }
    }
    public AdvObjectImage():base()
    {

    }
    /// <summary>
    /// Value is assigned directly while Items is rebuilt with new AdvObjectItems(Base.Items), so
    /// the copy holds its own collection object.
    /// </summary>
    public AdvObjectImage(AdvObjectImage Base) : base()
    {
        if (Base != null)
        {
            this.Value = Base.Value;
            if (Base.Items != null)
            {
                this.Items = new AdvObjectItems(Base.Items);
            }
        }
    }
    /// <summary>
    /// Leaves Items null, so the image starts with no items.
    /// </summary>
    public AdvObjectImage(string Value)
    {
        this.Value = Value;
    }
    public IEnumerator<ObjectItem> GetEnumerator()
    {
        if(Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectItem>().GetEnumerator();
        }
    }
    public bool IsNullOrEmpty()
    {
        return this.Value == null || this.Value.Length == 0 || (this.Items != null && this.Items.Count > 0);
    }
    public override string ToString()
    {
        if (this.Value != null)
        {
            return this.Value;
        }
        else
        {
            return String.Empty;
        }
    }
    protected override void Dispose(Boolean disposing)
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
        base.Dispose(true);
    }
}
