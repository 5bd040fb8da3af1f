/*
 * Keeps an ordered list of menu entries with lookup by position or by name, copy construction
 * through AdvObjectMenu's copy constructor, and conversion to a data table whose rows follow list
 * order. Disposing sets the list to null, after which Count reads 0 and enumeration yields
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// Handler Option
public class AdvObjectMenus : Disposable
{
    /// <summary>
    /// Insertion order is kept and duplicate names are allowed; name lookup returns the first
    /// match.
    /// </summary>
    private DisposableList<AdvObjectMenu> Items = new DisposableList<AdvObjectMenu>();

    #region Constructor
    public AdvObjectMenus() { }
    // Using: Copy Constructor
    public AdvObjectMenus(AdvObjectMenus Base)
    {
        if (Base != null)
        {
            if (Base.Count > 0)
            {
                foreach (var item in Base)
                {
                    // Each entry is copied, so the new collection does not hold Base's
                    // AdvObjectMenu objects.
                    Items.Add(new AdvObjectMenu(item));
                }
            }
        }
    }

    #endregion

    #region Property
    // Attribute: Count object
    public int Count
    {
        get
        {
            if (Items != null) return Items.Count;
            return 0;
        }
    }

    // Property: Get or Set Item By Index
    public AdvObjectMenu this[int index]
    {
        get
        {
            // Reading at or past the end returns null instead of throwing.
            if (index < Count)
            {
                return Items[index];
            }
            return null;
        }
        set
        {
            // Writes at or past Count are ignored, so this cannot append; use Add.
            if (index < Count)
            {
                Items[index] = value;
            }
        }
    }

    // Property: Get Option Item By Name
    public AdvObjectMenu this[string name]
    {
        get
        {
            name = name.ToLower();
            // Comparison ignores case, e.g. "Save" matches a menu named "SAVE"; no match returns
            // null.
            return Items.Find(x => (x != null && x.MenuName != null && string.Equals(x.MenuName, name, StringComparison.OrdinalIgnoreCase)));
        }
    }
    #endregion

    #region Enumerator
    public IEnumerator<AdvObjectMenu> GetEnumerator()
    {
        if (Items != null) return Items.GetEnumerator();
        return Enumerable.Empty<AdvObjectMenu>().GetEnumerator();
    }
    #endregion

    #region Handler
    // Add Item
    public AdvObjectMenu Add(AdvObjectMenu Base)
    {
        if (Items == null)
        {
            // The list is recreated if Dispose has set it to null.
            Items = new DisposableList<AdvObjectMenu>();
        }
        Items.Add(Base);
        return Base;
    }

    // Add Item
    public AdvObjectMenu Add(string Id, string Name)
    {
        AdvObjectMenu map = new AdvObjectMenu(Id, Name);
        Items.Add(map);
        return map;
    }
    #endregion

    #region Convert
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();

        try
        {
            if (Items != null && Items.Count > 0)
            {
                // Rows are numbered 0, 1, 2 and so on in list order.
                int Index = 0;
                foreach (AdvObjectMenu Item in Items)
                {
                    Data.Table.Add(Item.ToData(Index++));
                }
            }
            Data.SqlResult.ResultType = ResultType.Ok;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Access, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            // On failure the error is logged and the result becomes UnHandled with -1 and the
            // message; rows added before the exception stay in the returned data.
            Data.SqlResult = new SqlResult(ResultType.UnHandled, -1, ex.Message);
        }

        return Data;
    }
    #endregion

    #region Dispose
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }

            this.disposed = true;
        }
        base.Dispose(true);
    }
    #endregion

}
