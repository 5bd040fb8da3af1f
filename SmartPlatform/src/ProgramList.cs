/*
 * Holds a list of programs and finds them by id, name, code or position; name and code compare
 * without regard to case, and the first match is returned. ToData filters the list by a
 * ProgramChoice and a ProgramVisible value, turning each kept program into a row with a translated
 * title and a checked icon. GetList and ToList convert between the list and comma-separated
 * program ids. Dispose disposes the list and sets it to null, after which Count is 0 and
 * enumeration is empty.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

public class ProgramList : Disposable
{
    #region Declarations
    DisposableList<ProgramBase> Items = new DisposableList<ProgramBase>();
    #endregion
    #region Constructors
    public ProgramList()
    {

    }
    #endregion
    #region Properties
    public int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }
    /// <summary>
    /// Returns the first program with that id, skipping null entries; null when none matches or the
    /// list is empty.
    /// </summary>
    public ProgramBase this[int ProgramId]
    {
        get
        {
            if (Items != null && Items.Count > 0)
                return Items.Find(x => x != null && x.ProgramId == ProgramId);
            else
                return null;
        }
    }
    public ProgramBase this[string ProgramName]
    {
        get
        {
            if (Items != null && Items.Count > 0)
                return Items.Find(x => x != null && string.Equals(x.ProgramName, ProgramName, StringComparison.OrdinalIgnoreCase));
            else
                return null;
        }
    }

    #endregion
    #region Methods
    /// <summary>
    /// Returns null for an index at or beyond Count.
    /// </summary>
    public ProgramBase GetIndex(int Index)
    {
        if (Items != null && Index < Count)
            return Items[Index];
        else
            return null;
    }
    /// <summary>
    /// Same first-match search as the name indexer, but on ProgramCode.
    /// </summary>
    public ProgramBase GetByCode(string ProgramCode)
    {
        if (Items != null && Items.Count > 0)
            return Items.Find(x => x != null && string.Equals(x.ProgramCode, ProgramCode, StringComparison.OrdinalIgnoreCase));
        else
            return null;
    }
    public IEnumerator<ProgramBase> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<ProgramBase>().GetEnumerator();
    }

    /// <summary>
    /// Returns Base whether or not it was stored, so a null result only means Base was null.
    /// Duplicates are not checked.
    /// </summary>
    public ProgramBase Add(ProgramBase Base)
    {
        if (Items != null && Base != null)
            Items.Add(Base);

        return Base;
    }
    public ProgramBase Insert(int Index, ProgramBase Base)
    {
        if (Items != null && Base != null)
            Items.Insert(Index, Base);

        return Base;
    }
    /// <summary>
    /// Removes the first program with that name, ignoring case; false when none exists.
    /// </summary>
    public bool Remove(string ProgramName)
    {
        return this[ProgramName] != null && Items.Remove(this[ProgramName]);
    }
    /// <summary>
    /// Program (Yes) keeps only non-systemic items, Systemic only systemic ones, Member (User) the
    /// user's programs, and All keeps everything. Any other value filters every item out.
    /// </summary>
    private bool ProgramChoiser(AdvUser User, RunOption RunOption, ProgramInfo Item, ProgramChoice ProgramChoise)
    {
        // Default is grouped with All, and OnlyProgram with Program and Yes. Member and User look
        // the id up in the user's own program list for this run.
        switch (ProgramChoise)
        {
            case ProgramChoice.All:
            case ProgramChoice.Default:
                return true;
            case ProgramChoice.Member:
            case ProgramChoice.User:
                return User.Programs(RunOption)[Item.ProgramId] != null;
            case ProgramChoice.Program:
            case ProgramChoice.OnlyProgram:
            case ProgramChoice.Yes:
                return !Item.ProgramSystemic;
            case ProgramChoice.Systemic:
                return Item.ProgramSystemic;
            default:
                return false;
        }
    }
    /// <summary>
    /// All and Normal keep every item, Visible and Result keep items whose ProgramVisible flag is
    /// true, Hidden keeps those whose flag is false, and any other value keeps none.
    /// </summary>
    private bool ProgramVisibler(ProgramInfo Item, ProgramVisible ProgramVisible)
    {
        switch (ProgramVisible)
        {
            case global::Smart.ProgramVisible.All:
            case global::Smart.ProgramVisible.Normal:
                return true;
            case global::Smart.ProgramVisible.Visible:
            case global::Smart.ProgramVisible.Result:
                return Item.ProgramVisible;
            case global::Smart.ProgramVisible.Hidden:
                return !Item.ProgramVisible;
            default:
                return false;
        }
    }

    /// <summary>
    /// A program enters the table only when it is not null and passes both the choice and the
    /// visibility filter. An exception is logged and returned as an Error SqlResult with code -1,
    /// while rows added before it stay in the table.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, ProgramChoice ProgramChoise, ProgramVisible ProgramVisible)
    {
        AdvData Data = new AdvData();
        try
        {
            foreach (var item in this)
            {
                if (item != null && ProgramChoiser(User, RunOption, item, ProgramChoise) && ProgramVisibler(item, ProgramVisible))
                {
                    AdvDataRow Base = new AdvDataRow();
                    Base.Add("ProgramId", item.ProgramId);
                    Base.Add("ProgramName", item.ProgramName);
                    Base.Add("ProgramTitle", User.Language.GetString(item.ProgramTitle));
                    Base.Add("ProgramIcon", item.CheckIcon(User, RunOption));
                    Base.Add("ProgramSchema", item.ProgramSchema);
                    Base.Add("ProgramUrl", item.ProgramUrl);
                    Base.Add("ProgramOrder", item.ProgramOrder);
                    Base.Add("ProgramSource", item.ProgramSource);
                    Base.Add("ProgramSyncDate", item.ProgramSyncDate);
                    Data.Table.Add(Base);
                }
            }
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.System, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Data;
    }

    public void Clear()
    {
        Items.Clear();
    }

    /// <summary>
    /// Calls Reset on every program in list order, treating each entry as a BusinessProgram, and
    /// always returns true.
    /// </summary>
    public bool Reset(AdvUser User, RunOption RunOption)
    {
        if (Items != null && Items.Count > 0)
        {
            foreach (BusinessProgram ProgramInfo in Items)
            {
                ProgramInfo.Reset(User, RunOption);
            }
        }
        return true;
    }

    /// <summary>
    /// Joins names as "A | B | ", each followed by the separator, skipping null entries.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder Result = new System.Text.StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (ProgramBase Program in Items)
            {
                if (Program != null)
                {
                    Result.Append(Program.ProgramName + " | ");
                }
            }
        }
        return Result.ToString();
    }

    /// <summary>
    /// Parses each comma-separated piece as an id and keeps the programs found here, in the order
    /// given. For example, "3,x,7,3" yields programs 3, 7 and 3 again when 3 and 7 exist. Unknown
    /// ids and non-numbers are skipped, including the empty piece left by ToList's trailing comma.
    /// </summary>
    internal ProgramList GetList(string programs)
    {
        ProgramList list = new ProgramList();
        string[] split = programs.Split(',');

        int value;
        foreach (var item in split)
        {
            if (int.TryParse(item, out value) && this[value] != null)
                list.Add(this[value]);
        }

        return list;
    }
    /// <summary>
    /// Writes each id followed by a comma, for example "3,7,", a form GetList reads back.
    /// </summary>
    public string ToList()
    {
        System.Text.StringBuilder Result = new System.Text.StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (ProgramBase Program in Items)
            {
                if (Program != null)
                {
                    Result.Append(Program.ProgramId.ToString() + ",");
                }
            }
        }
        return Result.ToString();
    }
    #endregion
    #region IDisposable
    /// <summary>
    /// On an explicit dispose, disposes the list and clears the reference; Count then returns 0 and
    /// enumeration yields nothing.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            if (disposing == true)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
