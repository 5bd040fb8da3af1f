/*
 * Keeps a disposable list of ApplicationClass items and gives lookups by numeric id, by class name
 * and by class code, the last two ignoring case, each returning the first match or null. ToData
 * turns the items into table rows numbered from zero, and on an exception it logs the failure and
 * returns an error SqlResult instead of throwing. Equals pairs two collections by class name and
 * sorts each class into a nested comparison, an extra or a deficit. Disposal releases the list and
 * sets it to null, which is why several members test Items before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Application Classes
/// </summary>
public class ApplicationClasses : Disposable, ICompare<ApplicationClasses>
{
	DisposableList<ApplicationClass> Items = new DisposableList<ApplicationClass>();
	public ApplicationClass this[int ApplicationClassId]
	{
		get
		{
			// Find skips null entries; if ids repeat, the first one in list order wins.
			return Items.Find(x => x != null && x.ApplicationClassId == ApplicationClassId);
		}
	}
	public ApplicationClass this[string ClassName]
	{
		get
		{
			return Items.Find(x => x != null && string.Equals(x.ClassName, ClassName, StringComparison.OrdinalIgnoreCase));
		}
	}
	public int Count
	{
		get { return Items.Count; }
	}
	public void Clear()
	{
		if ( Items != null ) Items.Clear();
	}
	public ApplicationClass Add(ApplicationClass Class)
	{
		Items.Add(Class);
		return Class;
	}
	internal ApplicationClass GetByCode(string ClassCode)
	{
		return Items.Find(x => x != null && String.Equals(x.ClassCode, ClassCode, StringComparison.OrdinalIgnoreCase));
	}
	public IEnumerator<ApplicationClass> GetEnumerator()
	{
		if (Items != null) return Items.GetEnumerator();
		return Enumerable.Empty<ApplicationClass>().GetEnumerator();
	}
	public AdvData ToData(AdvUser User, RunOption RunOption)
	{
		AdvData data = new AdvData();
		try
		{
			var rowCount = 0;
			foreach (ApplicationClass item in this)
			{
				// rowCount++ passes the current value, so rows get indexes 0, 1, 2 in enumeration
				// order.
				data.Table.Add(item.ToData(rowCount++));
			}
			data.SqlResult.ResultType = ResultType.Success;
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, 0, string.Empty, Application.Message(Messages.ErrorConvertData), ex.Message);
			data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
		}
		return data;
	}
	public new ApplicationClass GetIndex(int Index)
	{
		// Returns null for an empty or disposed list instead of indexing; for a non-empty list
		// Index goes straight to the list indexer.
		if (Items != null && Items.Count > 0) return Items[Index];
		return null;
	}
	public override string ToString()
	{
		var result = new StringBuilder();
		if ( Items != null && Items.Count > 0 )
		{
			foreach (ApplicationClass item in Items)
			{
				// Every item gets a trailing separator, so two items give "A | B | " and an empty
				// list gives an empty string.
				result.Append(item.ToString() + " | ");
			}
		}
		return result.ToString();
	}
	public AdvCompare Equals(ApplicationClasses Other)
	{
		var AdvCompare = new AdvCompare();
		foreach (var item in this.Items)
		{
			// Matching goes through the case-insensitive name indexer, so "Main" and "MAIN" pair
			// up; a class found only here goes to Extra with a null second side.
			var LocalCompare = Other[item.ClassName];
			if (LocalCompare != null)
			{
				AdvCompare.Append(new AdvCompare(item, LocalCompare));
			}
			else
			{
				AdvCompare.Extra(new AdvCompareItem(item.ClassName, item, null));
			}
		}
		foreach (var classes in Other.Items)
		{
			// The second pass finds classes present only in Other; they go to Deficit with the
			// Other class as the first argument.
			if (this[classes.ClassName] == null)
			{
				AdvCompare.Deficit(new AdvCompareItem(classes.ClassName, classes, null) );
			}
		}
		return AdvCompare;
	}
	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && Items != null)
			{
				Items.Dispose();
				Items = null;
			}
			disposed = true;
		}
		base.Dispose(true);
	}
}
