/*
 * Keeps ProgramInfo objects in a dictionary keyed by ProgramId. Its insert helpers keep the first
 * entry for a given id, and its lookups find a program by id, name, URL or code. Select builds a
 * new collection filtered by systemic and visibility choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;

public class Programs : Disposable, ICompare<Programs>
{
    /// <summary>
    /// Keyed by ProgramId, so each id holds at most one program.
    /// </summary>
    private DisposableDictionary<int, ProgramInfo> Items = new DisposableDictionary<int, ProgramInfo>();

    public Programs() { }

    #region Collection
    /// <summary>
    /// Count and enumeration tolerate a null dictionary, yielding 0 and an empty sequence.
    /// </summary>
    [JsonIgnore] public int Count { get { return this.Items != null ? this.Items.Count : 0; } }
    public IEnumerator<ProgramInfo> GetEnumerator() { return this.Items != null ? this.Items.Values.GetEnumerator() : Enumerable.Empty<ProgramInfo>().GetEnumerator(); }
    #endregion

    #region Add
    /// <summary>
    /// Creates a program only for an unseen id; an existing id returns the stored program
    /// unchanged, ignoring the name and title given.
    /// </summary>
    public ProgramInfo Add(int ProgramId, string ProgramName, string ProgramTitle) {
        if (!Items.ContainsKey(ProgramId)) {
            ProgramInfo item = new ProgramInfo(ProgramId, ProgramName, ProgramTitle);
            Items.Add(ProgramId, item);
            return item;
        }
        return Items[ProgramId];
    }

    /// <summary>
    /// Parses ProgramId from the current row; returns null when it isn't an integer, otherwise the
    /// new or already stored program.
    /// </summary>
    public ProgramInfo Add(AdvData Data) {
        int ProgramId;
        if (int.TryParse(Data["ProgramId"].ToString(), out ProgramId)) {
            if (!Items.ContainsKey(ProgramId)) {
                ProgramInfo item = new ProgramInfo(Data.RowToDetail());
                Items.Add(ProgramId, item);
                return item;
            }
            return Items[ProgramId];
        }
        return null;
    }

    /// <summary>
    /// On a duplicate id the stored entry stays and the argument is returned, not the stored
    /// program.
    /// </summary>
    public ProgramInfo Add(ProgramInfo Base) {
        if (!Items.ContainsKey(Base.ProgramId)) Items.Add(Base.ProgramId, Base);
        return Base;
    }
    #endregion

    #region Get
    [JsonIgnore] public ProgramInfo this[int ProgramId] { get { return this.Items != null && this.Items.ContainsKey(ProgramId) ? Items[ProgramId] : null; } }
    /// <summary>
    /// Linear, case-insensitive name search returning the first match in dictionary order, or null.
    /// </summary>
    [JsonIgnore] public ProgramInfo this[string ProgramName] {
        get {
            foreach (ProgramInfo item in this.Items.Values) {
                if (string.Equals(item.ProgramName, ProgramName, StringComparison.OrdinalIgnoreCase)) return item;
            }
            return null;
        }
    }

    /// <summary>
    /// False when no program has that name; otherwise removes the matched program by its id.
    /// </summary>
    public bool Remove(string ProgramName) { return this[ProgramName] != null && Items.Remove(this[ProgramName].ProgramId); }

    /// <summary>
    /// Case-insensitive URL match over all entries; null when none matches.
    /// </summary>
    public ProgramInfo GetByUrl(string ProgramUrl) {
        foreach (int key in Items.Keys) {
            if (string.Equals(Items[key].ProgramUrl, ProgramUrl, StringComparison.OrdinalIgnoreCase)) return Items[key];
        }
        return null;
    }

    /// <summary>
    /// Same case-insensitive search, on ProgramCode.
    /// </summary>
    public ProgramInfo GetByCode(string ProgramCode) {
        foreach (int key in Items.Keys) {
            if (string.Equals(Items[key].ProgramCode, ProgramCode, StringComparison.OrdinalIgnoreCase)) return Items[key];
        }
        return null;
    }
    #endregion

    #region Select
    /// <summary>
    /// Systemic filter: All, Default and NoMatter accept every program; Program, OnlyProgram and
    /// Yes accept non-systemic ones; Systemic accepts only systemic ones; any other value rejects
    /// all.
    /// </summary>
    private bool ProgramChoicer(ProgramInfo Item, ProgramChoice ProgramChoise)
    {
        switch (ProgramChoise)
        {
            case ProgramChoice.All: case ProgramChoice.Default: case ProgramChoice.NoMatter: return true;
            case ProgramChoice.Program: case ProgramChoice.OnlyProgram: case ProgramChoice.Yes: return !Item.ProgramSystemic;
            case ProgramChoice.Systemic: return Item.ProgramSystemic;
            default: return false;
        }
    }

    /// <summary>
    /// Visibility filter: All, Normal and NoMatter accept all, Visible and Hidden test
    /// ProgramVisible, and other values reject.
    /// </summary>
    private bool ProgramVisible(ProgramInfo Item, ProgramVisible ProgramVisible)
    {
        switch (ProgramVisible)
        {
            case ProgramVisible.All: case ProgramVisible.Normal: case ProgramVisible.NoMatter: return true;
            case ProgramVisible.Visible: return Item.ProgramVisible;
            case ProgramVisible.Hidden: return !Item.ProgramVisible;
            default: return false;
        }
    }

    #endregion

    public void Clear() {
        if (this.Items != null) this.Items.Clear();
    }

    public AdvCompare Equals(Programs Other) { return new AdvCompare(this, Other); }

    public override string ToString() {
        StringBuilder builder = new StringBuilder();
        if (this.Items != null && this.Items.Count > 0) {
            foreach (ProgramInfo item in this.Items) {
                builder.Append(item.ToString() + " | ");
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Returns a new collection holding the same ProgramInfo instances that pass both filters; e.g.
    /// Program with Visible keeps a non-systemic visible program and drops a systemic one.
    /// </summary>
    public Programs Select(ProgramChoice ProgramChoice, ProgramVisible ProgramVisible) {
        Programs result = new Programs();
        foreach (ProgramInfo Info in this.Items.Values) {
            if (Info != null && ProgramChoicer(Info, ProgramChoice) && this.ProgramVisible(Info, ProgramVisible)) result.Add(Info);
        }
        return result;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed) disposed = true;
        base.Dispose(true);
    }
}
