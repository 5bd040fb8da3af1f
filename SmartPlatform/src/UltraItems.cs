/*
 * Keeps an ordered list of UltraItem entries under one code. Append creates each item with its
 * list position as Index, and the indexer and enumerator give bounds-checked access. Disposal
 * clears the list and drops it, after which Count reports 0 and enumeration yields nothing.
 */
using System.Collections.Generic;
using System.Linq;

public class UltraItems : Disposable
{
    #region CONST

    private DisposableList<UltraItem> Items = new DisposableList<UltraItem>();

    #endregion

    #region PROPERTY

    public string UltraCode { get; set; } = null;

    #endregion

    #region CONSTRUCTOR

    public UltraItems()
    {
    }
    /// <summary>
    /// Copies the code and the same item references from Base rather than clones, so both lists
    /// share items. The foreach works because the class exposes a public GetEnumerator, and a null
    /// Base gives an empty list.
    /// </summary>
    public UltraItems(UltraItems Base)
    {
        if (Base != null)
        {
            this.UltraCode = Base.UltraCode;
            foreach (UltraItem detail in Base)
            {
                this.Items.Add(detail);
            }
        }
    }

    #endregion
    #region FUNCTION

    /// <summary>
    /// Index is the count before adding, e.g. the third Append gets Index 2, which matches its slot
    /// as long as items are added only through Append.
    /// </summary>
    public UltraItem Append(UltraType UltraType, string UltraCode)
    {
        UltraItem detail = new UltraItem(Items.Count, UltraType, UltraCode);
        this.Items.Add(detail);
        return detail;
    }

    #endregion 

    #region ENUMERABLE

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
    /// <summary>
    /// Out-of-range reads return null; a write is ignored unless the slot already holds an item.
    /// </summary>
    public UltraItem this[int Index]
    {
        get
        {
            if ((Index >= 0 && Index < Items.Count))
            {
                return Items[Index];
            }
            return null;
        }
        set
        {
            if (this[Index] != null)
            {
                Items[Index] = value;
            }
        }
    }
    public IEnumerator<UltraItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<UltraItem>().GetEnumerator();
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                //CLEAR MANAGE CODE
                if (Items != null)
                {
                    this.Items.Clear();
                    this.Items = null;
                }
            }
            //CLEAR UNMANAGE CODE
            this.UltraCode = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}
