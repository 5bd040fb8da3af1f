/*
 * Collects named SqlResult entries from several operations and summarizes them. Add ignores an
 * empty name or a name already present, so the first result under a name is kept. A nested
 * SqlResults is stored as one SqlResult holding its overall type and its combined note. ResultType
 * is Error when any entry is Error, and Success otherwise, including when there are no entries.
 */
using System.Text;
using System.Linq;
using System.Collections.Generic;

public class SqlResults : Disposable
{
    private Dictionary<string, SqlResult?> Items = new Dictionary<string, SqlResult?>();

    public SqlResult? this[string Name]
    {
        get
        {
            if (Items.ContainsKey(Name))
            {
                return Items[Name];
            }
            return null;
        }
    }

	/// <summary>
	/// SuccessCount and ErrorCount count only those exact types, so an entry of any other type is
	/// counted by neither.
	/// </summary>
	public int SuccessCount
	{
		get
		{
			int num = 0;
			foreach (SqlResult? value in Items.Values)
			{
				if (value!.ResultType == ResultType.Success)
				{
					num++;
				}
			}
			return num;
		}
	}

	public int ErrorCount
	{
		get
		{
			int num = 0;
			foreach (SqlResult? value in Items.Values)
			{
				if (value!.ResultType == ResultType.Error)
				{
					num++;
				}
			}
			return num;
		}
	}

	public ResultType ResultType
	{
		get
		{
            foreach (SqlResult? value in Items.Values)
            {
                if (value!.ResultType == ResultType.Error)
                {
                    return ResultType.Error;
                }
            }
            return ResultType.Success;
		}
	}

	/// <summary>
	/// Builds one line per entry as name:ResultType&gt;Note, so an entry named save with type Error
	/// and note timeout gives "save:Error&gt;timeout".
	/// </summary>
	public string Note
	{
		get
		{
			StringBuilder stringBuilder = new StringBuilder();
			{
				foreach (string key in Items.Keys)
				{
					stringBuilder.AppendLine(key + ":" + Items[key]!.ResultType.ToString() + ">" + Items[key]!.Note);
				}
				return stringBuilder.ToString();
			}
		}
	}

	public IEnumerator<string> Keys()
	{
		return (Items != null) ? Items.Keys.GetEnumerator() : System.Linq.Enumerable.Empty<string>().GetEnumerator();
	}

	public IEnumerator<SqlResult> GetEnumerator()
	{
		return (Items != null) ? Items.Values.GetEnumerator() : System.Linq.Enumerable.Empty<SqlResult>().GetEnumerator();
	}

	/// <summary>
	/// Returns the given item even when it was not stored, so the return value does not show
	/// whether the name was new.
	/// </summary>
	public SqlResult? Add(string Name, SqlResult? Item)
	{
		if (!string.IsNullOrEmpty(Name) && !Items.ContainsKey(Name))
		{
			Items.Add(Name, Item);
		}
		return Item;
	}

	public SqlResults Add(string Name, SqlResults Item)
	{
		if (!string.IsNullOrEmpty(Name) && !Items.ContainsKey(Name))
		{
			Items.Add(Name, new SqlResult(Item.ResultType, Item.Note));
		}
		return Item;
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && Items != null)
			{
				Items.Clear();
				Items = null;
			}
			disposed = true;
		}
		base.Dispose(true);
	}
}
