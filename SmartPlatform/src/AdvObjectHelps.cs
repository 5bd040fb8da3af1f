/*
 * Keeps an ordered list of help entries for one object and looks them up by help code, ignoring
 * case. Each entry is stored as a copy made by the AdvObjectHelp copy constructor. ToData turns
 * the list into an AdvData table with one row per entry and its position as the index. Exceptions
 * go to the log and into the result rather than being thrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using static System.String;     //* need explicit using statement for C# compiler

/// <summary>
/// AdvObjectHelps class provides functionalities
/// to create and assemble AdvObjectHelps Module
/// </summary>
public class AdvObjectHelps : Disposable
{
	/// <summary>
	/// Returns the first entry whose code matches, ignoring case. Entries with no code are skipped,
	/// and no match gives null.
	/// </summary>
	public AdvObjectHelp this[string Code] {
		get { return Items.Find(delegate (AdvObjectHelp x) { return x.NotNull() && x.HelpCode.NotNull() && x.HelpCode.Equals(Code, StringComparison.OrdinalIgnoreCase); }); }
	}

	private DisposableList<AdvObjectHelp> Items = new DisposableList<AdvObjectHelp>();

	/// <summary>
	/// AdvObjectHelps class constructor
	/// </summary>
	public AdvObjectHelps()
    {
	}

    /// <summary>
    /// AdvObjectHelps class constructor
    /// </summary>
    /// <param name="Base">AdvObjectHelps</param>
    public AdvObjectHelps(AdvObjectHelps Base)
	{
		// Each source entry is copied, so this list shares no entry objects with Base.
		if (Base != null && Base.Count > 0)
		{
			foreach (AdvObjectHelp item in Base)
			{
				Items.Add(new AdvObjectHelp(item));
			}
		}
	}

	/// <summary>
	/// Count : the number of Helps
	/// </summary>
	/// <returns>the number of Helps</returns>
	public int Count
	{
		get { return Items.NotNull() ? Items.Count : 0; }
	}

	public IEnumerator<AdvObjectHelp> GetEnumerator()
	{
		if (Items.NotNull() && Items.Count > 0)
		{
			return Items.GetEnumerator();
		}
		return Enumerable.Empty<AdvObjectHelp>().GetEnumerator();
	}

	/// <summary>
	/// Stores a copy, not Base itself. A null Base still inserts an entry, left empty because the
	/// copy constructor skips Copy on null.
	/// </summary>
	public AdvObjectHelp Insert(int Index, AdvObjectHelp Base)
	{
		AdvObjectHelp Child = new AdvObjectHelp(Base);
		Items.Insert(Index, Child);
		return Child;
	}

	/// <summary>
	/// Unlike Insert, a null Base adds nothing and returns null.
	/// </summary>
	public AdvObjectHelp Add(AdvObjectHelp Base)
	{
		if (Base != null)
		{
			AdvObjectHelp Child = new AdvObjectHelp(Base);
			Items.Add(Child);
			return Child;
		}

		return null;
	}


	internal AdvData ToData(AdvUser User, RunOption RunOption)
	{
		AdvData Data = new AdvData();
		try
		{
			if (Items.NotNull() && Items.Count > 0)
			{
				int Index = 0;
				foreach (AdvObjectHelp Item in Items)
				{
					Data.Table.Add(Item.ToData(Index++));
				}
			}

			// An empty list still counts as a success, giving a table with no rows.
			Data.SqlResult.ResultType = ResultType.Success;
		}
		catch (Exception e)
		{
			Application.Savelog(User, RunOption, LogType.ERROR, ResultType.Error, Empty, Application.Message(Messages.ErrorConvertData), e.Message);
			Data.SqlResult = new SqlResult(ResultType.ExceptionSQL, -1, e.Message);
		}

		return Data;
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (Items.NotNull())
				{
					Items.Clear();
				}
				Items = null;
			}

			disposed = true;
		}
		base.Dispose(true);
	}
}
