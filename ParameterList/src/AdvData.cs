/*
 * Holds query results as in-memory tables of rows, with a forward-only read cursor, paging figures
 * and a SqlResult status. AdvData owns a list of AdvDataTable objects and routes its properties,
 * indexers and cursor methods to the table chosen by TableIndex. Each AdvDataTable owns AdvDataRow
 * objects and keeps RowIndex as its cursor; RowIndex starts at -1, so the first Read lands on row
 * 0. Rows are field sets that can hold further tables and rows, built from JsonList input, from
 * another row or by reflection. AdvDataset maps case-insensitive names to AdvData instances, and
 * each owner's Dispose releases its collection and sets it to null.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Only the table at TableIndex is visible through Table, Columns, Count, the indexers and the
/// cursor methods, so changing TableIndex switches all of them at once.
/// </summary>
public class AdvData : Disposable
{
    public DataType DataType { get; set; }

    public int TableIndex { get; set; }

    /// <summary>
    /// Constructors set ResultType to Success, EmptyData or a value the caller supplies; the other
    /// constructors leave it at None, as SqlResult's default constructor sets it.
    /// </summary>
    public SqlResult SqlResult { get; set; } = new SqlResult();


    public DisposableList<AdvDataTable> Tables = new DisposableList<AdvDataTable>();

    /// <summary>
    /// Starts with one empty table at index 0, whose row cap of 0 means the application default
    /// from ApplicationBase.MaxDataCount.
    /// </summary>
    public AdvData()
    {
        Tables.Add(new AdvDataTable(Tables.Count, 0));
    }

    /// <summary>
    /// Copies the given table row by row into a single new table; a null table adds no table at all
    /// and sets ResultType to EmptyData, so Table is then null.
    /// </summary>
    public AdvData(AdvDataTable DataTable)
    {
        if (DataTable != null)
        {
            DataTable.SetTableIndex(DataTable.Count);
            Tables.Add(new AdvDataTable(DataTable.Count, DataTable));
            SqlResult.ResultType = ResultType.Success;
        }
        else
        {
            SqlResult.ResultType = ResultType.EmptyData;
        }
    }

    /// <summary>
    /// A MaxDataCount of 0 falls back to the application default, and -1 lifts the limit, as
    /// AdvDataTable.Add checks.
    /// </summary>
    public AdvData(int MaxDataCount)
    {
        Tables.Add(new AdvDataTable(Tables.Count, MaxDataCount));
    }

    /// <summary>
    /// Builds a status or error result that still carries one empty table, so Count and Empty work
    /// without a null Table.
    /// </summary>
    public AdvData(ResultType ResultType, long ErrorNumber, string ErrorNote)
    {
        SqlResult.ResultType = ResultType;
        SqlResult.ErrorId = ErrorNumber;
        SqlResult.Note = ErrorNote;
        Tables.Add(new AdvDataTable(Tables.Count, 0));
    }

    /// <summary>
    /// Copies every table row by row and numbers the new tables from 0; a null source leaves Tables
    /// empty. SqlResult is assigned the source's instance, so both objects share one status, while
    /// DataType and TableIndex start at their defaults.
    /// </summary>
    public AdvData(AdvData Data)
    {
        if (Data == null || Data.Tables == null)
        {
            return;
        }
        foreach (AdvDataTable p in Data.Tables)
        {
            Tables.Add(new AdvDataTable(Tables.Count, p));
        }
        SqlResult = Data.SqlResult;
    }

    /// <summary>
    /// Gives the column names of the selected table's current row (row 0 before the first Read) as
    /// a read-only view, or null when there is no table or no row.
    /// </summary>
    public IList<string> Columns
    {
        get
        {
            if (Tables != null && TableIndex < Tables.Count && Tables[TableIndex].Columns != null)
            {
                return Tables[TableIndex].Columns.AsReadOnly();
            }
            return null;
        }
    }

    /// <summary>
    /// Null when TableIndex falls outside Tables or the tables have been disposed; most members
    /// below test this before they use the table.
    /// </summary>
    public AdvDataTable? Table
    {
        get
        {
            if (Tables != null && TableIndex >= 0 && TableIndex < Tables.Count)
            {
                return Tables[TableIndex];
            }
            return null;
        }
    }

    public bool ContainsKey(string Name)
    {
        return Table != null && Table.ContainsKey(Name);
    }

    public AdvDataTable Add()
    {
        return null;
    }

    public bool Empty()
    {
        return Tables != null && Tables.Count > 0 && Tables[TableIndex] != null && Tables[TableIndex].Count == 0;
    }

    public int Count
    {
        get
        {
            if (Tables != null && Tables.Count > 0 && Tables[TableIndex] != null)
            {
                return Tables[TableIndex].Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// This is the row total reported for paging. It can exceed Count when SetDataCount recorded a
    /// larger total than the rows held, and it equals Count otherwise.
    /// </summary>
    public int DataCount
    {
        get
        {
            if (Tables != null && Tables.Count > 0 && Tables[TableIndex] != null)
            {
                return Tables[TableIndex].DataCount;
            }
            return 0;
        }
    }

    public object? this[int Index]
    {
        get
        {
            if (Table != null)
            {
                return Table[Index];
            }
            return null;
        }
    }

    /// <summary>
    /// Reads and writes a field of the current row of the selected table. The setter only replaces
    /// a field whose current value is not null, so it cannot add a field or fill a null one.
    /// </summary>
    public object? this[string FieldName]
    {
        get
        {
            if (Table != null)
            {
                return Table[FieldName];
            }
            return null;
        }
        set
        {
            if (Table != null && Table[FieldName] != null)
            {
                Table[FieldName] = value;
            }
        }
    }

    /// <summary>
    /// Rewinds the cursor so the next Read returns row 0. This is needed before ToDetail or a
    /// second read loop, since both continue from wherever the cursor stands.
    /// </summary>
    public void First()
    {
        if (Table != null)
        {
            Table.RowIndex = -1;
        }
    }

    /// <summary>
    /// True when the cursor sits on the last row; with 3 rows, that is after the third Read, when
    /// RowIndex is 2.
    /// </summary>
    public bool End()
    {
        return Table.RowIndex == Count - 1;
    }

    /// <summary>
    /// Advances the cursor; false when there is no table or no row remains.
    /// </summary>
    public bool Read()
    {
        return Table != null && Table.Read();
    }

    /// <summary>
    /// Builds a JSON array with one object per row of the selected table, each named by the row's
    /// RowName and holding every column and value. It walks the rows through the enumerator, so the
    /// cursor is left where it was; any exception while building gives null, the same as having no
    /// table.
    /// </summary>
    public override Json ToJson()
    {
        try
        {
            if (Table != null)
            {
                Json json = new Json();
                json.Type = DataType.Array;
                {
                    foreach (AdvDataRow row in Table)
                    {
                        JsonItem jsonItem = json.Add(row.RowName, (object)"");
                        jsonItem.Items = new JsonArray();
                        jsonItem.Type = DataType.Object;
                        foreach (string column in row.Columns)
                        {
                            jsonItem.Items.Add(column, row[column]);
                        }
                    }
                    return json;
                }
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Builds one JSON object for the current row from Columns and the string indexer. Before the
    /// first Read, Columns still names row 0's fields, but every value is null, since the table
    /// indexer needs RowIndex 0 or more.
    /// </summary>
    internal Json ToJsonRow()
    {
        Json json = new Json();
        json.Type = DataType.Object;
        {
            foreach (string column in Columns)
            {
                json.Add(column, this[column]);
            }
            return json;
        }
    }

    public bool IsNull(string FieldName)
    {
        return Table == null || Table[FieldName] == null;
    }

    /// <summary>
    /// A value whose ToString gives an empty string counts the same as a missing or null field.
    /// </summary>
    public bool IsNullOrEmpty(string FieldName)
    {
        return Table == null || Table[FieldName] == null || string.IsNullOrEmpty(Table[FieldName].ToString());
    }

    /// <summary>
    /// Serializes the rows of the selected table from the current cursor to the end and leaves the
    /// cursor past the last row.
    /// </summary>
    public override JsonList? ToDetail()
    {
        if (Table != null)
        {
            return Table.ToDetail();
        }
        return null;
    }

    /// <summary>
    /// Advances one row and wraps that row's fields in a new JsonObject; with no table it gives
    /// null.
    /// </summary>
    public JsonList? ToDetailByRead()
    {
        if (Table != null)
        {
            return new JsonObject(Table.ToDetailByRead());
        }
        return null;
    }

    /// <summary>
    /// Gives the current row without moving the cursor; null before the first Read or after the
    /// last row.
    /// </summary>
    public JsonList RowToDetail()
    {
        if (Table != null)
        {
            return Table.RowToDetail();
        }
        return null;
    }

    /// <summary>
    /// Reads the next row and gives its fields as a DetailList; the list is empty when no row is
    /// left, so pages test Count.
    /// </summary>
    public DetailList ToRowDetail()
    {
        DetailList Result = new DetailList();
        if (Table != null && Table.Read())
        {
            foreach (JsonItem Item in Table.RowToDetail())
                Result.Add(Item.Name, Item.Value);
        }
        return Result;
    }

    /// <summary>
    /// Enumerates every row of the selected table regardless of the cursor, or nothing when there
    /// is no table.
    /// </summary>
    public IEnumerator<AdvDataRow> GetEnumerator()
    {
        return (Table != null) ? Table.GetEnumerator() : System.Linq.Enumerable.Empty<AdvDataRow>().GetEnumerator();
    }

    public override string ToString()
    {
        if (Table != null)
        {
            return Table.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Disposes the table list once and sets it to null, after which Table, Columns and Count see
    /// no tables.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing && Tables != null)
            {
                Tables.Dispose();
                Tables = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}

/// <summary>
/// A row stores its named fields in the inherited JsonObject Items, and a value may itself be an
/// AdvDataTable or AdvDataRow. Index is the row's position in the owning table, and the paging
/// properties read through Parent, which AdvDataTable.Add and Insert set.
/// </summary>
public class AdvDataRow : JsonObject
{
	public int Index { get; set; }

	public string RowName { get; set; } = string.Empty;

	private AdvDataTable Parent { get; set; }

	public AdvDataTable Detail { get; set; }

	/// <summary>
	/// Copied from JSON source items by the AdvDataTable(JsonList) constructor; the other
	/// construction paths shown leave it null.
	/// </summary>
	public JsonObject? Attributes { get; set; }

	public AdvDataRow()
	{
	}

    public AdvDataRow(AdvDataTable Parent)
	{
		this.Parent = Parent;
	}

	/// <summary>
	/// Turns any object into a row: an "Index" field first, then one field for each public property
	/// that takes no index parameters, read by reflection. A null object gives an empty row.
	/// </summary>
	public AdvDataRow(object Base, int Index)
	{
		if (Base != null)
		{
			Add("Index", Index);
			{
				foreach (System.Reflection.PropertyInfo item in Base.GetType().GetProperties().Where((System.Reflection.PropertyInfo p) => p.GetIndexParameters().Length == 0))
				{
					Add(item.Name, item.GetValue(Base));
				}
				return;
			}
		}
	}

	/// <summary>
	/// Builds a row from JSON detail: arrays become nested AdvDataTable values, objects and items
	/// with children become nested rows, and plain items become values. Unnamed arrays and objects
	/// are keyed by their Index as text, so an unnamed array with Index 2 is stored under "2".
	/// </summary>
	public AdvDataRow(string FieldName, JsonList Detail)
	{
		if (!string.IsNullOrEmpty(FieldName))
		{
			RowName = FieldName;
		}
		if (Detail == null || Detail.Count <= 0)
		{
			return;
		}
		foreach (JsonItem item in Detail)
		{
			if (item.Type == DataType.Array)
			{
				if (!string.IsNullOrEmpty(item.Name))
				{
					// The nested table's cap is the array's own item count, so 4 items give a
					// MaxDataCount of 4, while an empty array passes 0, which falls back to the
					// application default.
					Add(item.Name, new AdvDataTable(item.Items, item.Items.Count));
				}
				else
				{
					Add(item.Index.ToString(), new AdvDataTable(item.Items, item.Items.Count));
				}
			}
			else if (item.Type == DataType.Object || item.Items != null)
			{
				if (!string.IsNullOrEmpty(item.Name))
				{
					Add(item.Name, new AdvDataRow(item.Name, item.Items));
				}
				else
				{
					Add(item.Index.ToString(), new AdvDataRow(item.Index.ToString(), item.Items));
				}
			}
			else if (!string.IsNullOrEmpty(item.Name))
			{
				Add(item.Name, item.Value);
			}
			else
			{
				Add(item.Name, item.Value);
			}
		}
	}

	/// <summary>
	/// Copies every field into the new row and copies Detail into a new table with index 0. Parent
	/// is not copied; it is set when the copy is added to a table.
	/// </summary>
	public AdvDataRow(AdvDataRow Base)
	{
		if (Base != null)
		{
			if (Base.Count > 0)
			{
				foreach (string column in Base.Columns)
				{
					Add(column, Base[column]);
				}
			}
			if (Base.Detail != null)
			{
				Detail = new AdvDataTable(0, Base.Detail);
			}
		}
	}

	/// <summary>
	/// These paging figures read through to the owning table and are 0 for a row that was never
	/// added to one.
	/// </summary>
	public int DataCount
	{
		get
		{
			if (Parent != null)
			{
				return Parent.DataCount;
			}
			return 0;
		}
	}

	public int ParentCount
	{
		get
		{
			if (Parent != null)
			{
				return Parent.Count;
			}
			return 0;
		}
	}

	public int StartIndex
	{
		get
        {
			if (Parent != null)
			{
				return Parent.StartIndex;
			}
			return 0;
		}
	}

	public int Page
	{
		get
		{
			if (Parent != null)
			{
				return Parent.Page;
			}
			return 0;
		}
	}

	public int PagingCount
	{
		get
		{
			if (Parent != null)
			{
				return Parent.PagingCount;
			}
			return 0;
		}
	}

	public void SetParent(AdvDataTable Parent)
	{
		this.Parent = Parent;
	}

	public void Append(AdvDataRow Row)
	{
		if (Row != null)
		{
			foreach (string column in Row.Columns)
			{
				Add(column, Row[column]);
			}
		}
	}

	/// <summary>
	/// Builds a new list from the item keys on each call, so the position-based members below
	/// allocate a list on every access; null once Items is gone.
	/// </summary>
	public IList<string> Columns
	{
		get
		{
			if (Items != null)
			{
				return new List<string>(Items.Keys).AsReadOnly();
			}
			return null;
		}
	}

	/// <summary>
	/// Looks a field up by its position among Columns; out-of-range positions read as null and are
	/// ignored on write.
	/// </summary>
	public object? this[int Index]
	{
		get
		{
			if (Items != null && Index >= 0 && Index < Items.Keys.Count && Items[Columns[Index]].Value != null)
			{
				return Items[Columns[Index]].Value;
			}
			return null;
		}
		set
		{
			if (Items != null && Index >= 0 && Index < Items.Keys.Count)
			{
				Items[Columns[Index]].Value = value;
			}
		}
	}

	/// <summary>
	/// Missing keys and null values both read as null; the setter only changes fields that already
	/// exist and never adds one.
	/// </summary>
	public object? this[string Key]
	{
		get
		{
			if (Items != null && Items.ContainsKey(Key) && Items[Key].Value != null)
			{
				return Items[Key].Value;
			}
			return null;
		}
		set
		{
			if (Items != null && Items.ContainsKey(Key))
			{
				Items[Key].Value = value;
			}
		}
	}

	public override bool ContainsKey(string Key)
	{
		return Items != null && Items.ContainsKey(Key);
	}

	public string GetDataType(int Index)
	{
		if (Columns != null && Index >= 0 && Index < Items.Keys.Count)
		{
			return Items[Columns[Index]].GetType().ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns this same row, not a copy, so JSON built from it reflects later changes to the row.
	/// </summary>
	public JsonList ToDetailList()
	{
		return this;
	}

	/// <summary>
	/// Joins each item's text with a trailing " | ", so two items whose text is a and b give "a | b
	/// | ".
	/// </summary>
	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		{
			foreach (string key in Items.Keys)
			{
				if (Items.ContainsKey(key))
				{
					stringBuilder.Append(Items[key].ToString() + " | ");
				}
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Empties and drops the field store once; later indexer reads return null because Items is
	/// null.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && Items != null)
			{
				Items.Clear();
				Items.TrimExcess();
				Items = null;
			}
			disposed = true;
		}
		base.Dispose(true);
	}

    /// <summary>
    /// Searches the Detail tree depth first for a row whose field text equals parentValue; false
    /// when Detail is null or empty.
    /// </summary>
    internal bool HasChild(string fieldName, string parentValue)
    {
        return Detail != null && Detail.Count > 0 && Detail.Lookup(fieldName, parentValue) != null;
    }
}


/// <summary>
/// Names compare case-insensitively, so "global" and "Global" reach the same entry. The dictionary
/// is created on the first Add, so Count and the indexer give 0 and null until then.
/// </summary>
public class AdvDataset : Disposable
{
    private DisposableDictionary<string, AdvData> Items;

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

    public AdvDataset()
    {
    }

    /// <summary>
    /// Copies each entry through the AdvData copy constructor, so each copy still shares its
    /// source's SqlResult.
    /// </summary>
    public AdvDataset(AdvDataset data)
    {
        if (data != null && data.Items != null)
        {
            foreach (string it in data.Items.Keys)
            {
                Add(it, new AdvData(data.Items[it]));
            }
        }
    }

    /// <summary>
    /// Stores the given data under "Global", the key that Global() reads.
    /// </summary>
    public AdvDataset(AdvData data)
    {
        if (Items != null && Items.ContainsKey("Global"))
        {
            Items["Global"] = data;
        }
        else
        {
            Add("Global", data);
        }
    }

    public AdvData? this[string Name]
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
    /// Adds or replaces: a later Add with the same name, in any letter case, overwrites the earlier
    /// entry.
    /// </summary>
    public void Add(string Name, AdvData advData)
    {
        if (Items == null)
        {
            Items = new DisposableDictionary<string, AdvData>(StringComparer.OrdinalIgnoreCase);
        }
        if (!Items.ContainsKey(Name))
        {
            Items.Add(Name, advData);
        }
        else
        {
            Items[Name] = advData;
        }
    }

    public AdvData? Global()
    {
        if (Items != null && Items.ContainsKey("Global"))
        {
            return Items["Global"];
        }
        return null;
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

/// <summary>
/// A row store with a forward cursor and paging figures. Members that act on the current row either
/// treat RowIndex -1 as row 0 (Row, Columns, ContainsKey, GetColumnType) or need a Read first (the
/// indexers and RowToDetail).
/// </summary>
public class AdvDataTable : Disposable
{
	private DisposableList<AdvDataRow?> _Rows = new DisposableList<AdvDataRow?>();

	/// <summary>
	/// Total rows across all pages, as set by SetDataCount; 0 means it was not set.
	/// </summary>
	private int _DataCount;

    /// <summary>
    /// 0 means use ApplicationBase.MaxDataCount, and -1 when passed in removes the row cap in Add
    /// and Insert.
    /// </summary>
    private int _MaxDataCount;

	private int _PagingCount;

	public int Index { get; private set; }

    /// <summary>
    /// Set by Add or Insert when a row is refused because it is null or the cap is reached; nothing
    /// here resets it.
    /// </summary>
    public bool ErrorMaxDataCount { get; set; }

    public int DataCount
	{
		get
		{
			if (_DataCount != 0)
			{
				return _DataCount;
			}
			return Count;
		}
	}

	public int MaxDataCount
	{
		get
		{
			if (_MaxDataCount == 0)
			{
				return ApplicationBase.MaxDataCount;
			}
			return _MaxDataCount;
		}
	}

	public int _PageIndex { get; set; }

	public int Page
	{
		get
		{
			return _PageIndex;
		}
	}

	public int PagingCount
	{
		get
		{
			if (_PagingCount == 0)
			{
				return ApplicationBase.MaxRowCount;
			}
			return _PagingCount;
		}
	}

	/// <summary>
	/// Gives the 1-based number of the first row on the current page: Page 3 with PagingCount 20
	/// gives (3 - 1) * 20 + 1 = 41, and pages 0 and 1 give 1.
	/// </summary>
	public int StartIndex
	{
		get
		{
			if (_PageIndex <= 1)
			{
				return 1;
			}
			return (Page - 1) * PagingCount + 1;
		}
	}

	/// <summary>
	/// -1 means before the first row; Read moves it forward and stops it at Count.
	/// </summary>
	public int RowIndex { get; set; } = -1;

    public AdvDataTable(int Index, int MaxDataCount)
	{
		this.Index = Index;
		if (MaxDataCount != 0)
		{
			_MaxDataCount = MaxDataCount;
		}
	}

	/// <summary>
	/// Copies the paging figures and cap from Base and copies each row through Add, which numbers
	/// the rows and makes this table their parent.
	/// </summary>
	public AdvDataTable(int Index, AdvDataTable Base)
	{
		this.Index = Index;
        if (Base != null)
        {
            _DataCount = Base._DataCount;
            _MaxDataCount = Base._MaxDataCount;
            _PageIndex = Base._PageIndex;
            _PagingCount = Base._PagingCount;
            if (Base.Count > 0)
            {
                foreach (AdvDataRow row in Base)
                {
                    Add(new AdvDataRow(row));
                }
            }
        }
    }

    /// <summary>
    /// Builds one row for each non-null JSON item. An array item becomes a row holding a nested
    /// table under the item's name, or its Index as text; an object or an item with children
    /// becomes a row of its fields; and a plain value becomes a single-field row. Attributes of
    /// array and value items are copied to the row.
    /// </summary>
    public AdvDataTable(JsonList Data, int MaxDataCount)
	{
		if (MaxDataCount != 0)
		{
			_MaxDataCount = MaxDataCount;
		}
		{
			foreach (JsonItem Datum in Data)
			{
				if (Datum == null)
				{
					continue;
				}
				if (Datum.Type == DataType.Array)
				{
					AdvDataRow arrayRow = new AdvDataRow();
					if (Datum.Attributes != null)
					{
						arrayRow.Attributes = new JsonObject(Datum.Attributes);
					}
					if (!string.IsNullOrEmpty(Datum.Name))
					{
						arrayRow.Add(Datum.Name, new AdvDataTable(Datum.Items, Datum.Items.Count));
					}
					else
					{
						arrayRow.Add(Datum.Index.ToString(), new AdvDataTable(Datum.Items, Datum.Items.Count));
					}
					Add(arrayRow);
				}
				else if (Datum.Type == DataType.Object || Datum.Items != null)
				{
					if (!string.IsNullOrEmpty(Datum.Name))
					{
						Add(new AdvDataRow(Datum.Name, Datum.Items));
					}
					else
					{
						Add(new AdvDataRow(Datum.Index.ToString(), Datum.Items));
					}
				}
				else
				{
					AdvDataRow valueRow = new AdvDataRow();
					if (Datum.Attributes != null)
					{
						valueRow.Attributes = new JsonObject(Datum.Attributes);
					}
					valueRow.Add(Datum.Name, Datum.Value);
					Add(valueRow);
				}
			}
			return;
		}
	}

	public IEnumerator<AdvDataRow> GetEnumerator()
	{
		return (_Rows != null) ? _Rows.GetEnumerator() : System.Linq.Enumerable.Empty<AdvDataRow>().GetEnumerator();
	}

	/// <summary>
	/// Gives the current row, or row 0 before the first Read; null once the cursor passes the last
	/// row, or when the table is empty.
	/// </summary>
	public AdvDataRow Row
	{
		get
		{
			int num = RowIndex;
			if (Count > 0 && num == -1)
			{
				num = 0;
			}
			if (num >= 0 && num < Count)
			{
				return _Rows![num];
			}
			return null;
		}
	}

	public int Count
	{
		get
		{
			return _Rows.Count;
		}
	}

	public bool Empty()
	{
		return _Rows.Count == 0;
	}

	/// <summary>
	/// RowIndex stops at Count, so later calls keep returning false; with 2 rows the calls give
	/// true (0), true (1), false (2), false (2).
	/// </summary>
	public bool Read()
	{
		if (RowIndex < _Rows.Count)
		{
			RowIndex++;
		}
		return RowIndex < _Rows.Count;
	}

	public IList<string> Columns
	{
		get
		{
			int num = RowIndex;
			if (num == -1)
			{
				num = 0;
			}
			if (_Rows.Count > num && _Rows[num] != null)
			{
				return _Rows[num].Columns;
			}
			return null;
		}
	}

	/// <summary>
	/// Unlike Row and ContainsKey, this does not read RowIndex -1 as row 0, so values are null
	/// until the first Read; the setter only changes existing fields.
	/// </summary>
	public object? this[string Key]
	{
		get
		{
			if (RowIndex >= 0 && _Rows.Count > RowIndex && _Rows[RowIndex] != null && _Rows[RowIndex]!.ContainsKey(Key))
			{
				return _Rows[RowIndex]![Key];
			}
			return null;
		}
		set
		{
			if (RowIndex >= 0 && _Rows.Count > RowIndex && _Rows[RowIndex] != null && _Rows[RowIndex]!.ContainsKey(Key))
			{
				_Rows[RowIndex]![Key] = value;
			}
		}
	}

	/// <summary>
	/// Gives positional access to the current row's fields; a write only replaces a value that
	/// currently reads as non-null.
	/// </summary>
	public object? this[int Index]
	{
		get
		{
			if (RowIndex >= 0 && _Rows[RowIndex] != null && _Rows[RowIndex]![Index] != null)
			{
				return _Rows[RowIndex]![Index];
			}
			return null;
		}
		set
		{
			if (RowIndex >= 0 && _Rows[RowIndex] != null && _Rows[RowIndex]![Index] != null)
			{
				_Rows[RowIndex]![Index] = value;
			}
		}
	}

	public bool ContainsKey(string Name)
	{
		int num = RowIndex;
		if (Count > 0 && num == -1)
		{
			num = 0;
		}
		return _Rows != null && _Rows.Count > 0 && _Rows[num] != null && _Rows[num]!.ContainsKey(Name);
	}

	/// <summary>
	/// Records the full row total and page size, then the page, pulled back when it starts past the
	/// total. With DataCount 45 and PagingCount 20, Page 5 gives (5 - 1) * 20 = 80 &gt; 45, so the
	/// page becomes 45 / 20 = 2, while Page 3 gives 40, which is not past 45, so it stays 3. A Page
	/// of 0 or below keeps the current page.
	/// </summary>
	public void SetDataCount(int DataCount, int PagingCount, int Page)
	{
		_DataCount = DataCount;
		_PagingCount = PagingCount;
		if (Page > 0)
		{
			if ((Page - 1) * _PagingCount > _DataCount)
			{
				_PageIndex = _DataCount / _PagingCount;
			}
			else
			{
				_PageIndex = Page;
			}
		}
	}

	public string GetColumnType(int ColumnIndex)
	{
		int num = RowIndex;
		if (Count > 0 && num == -1)
		{
			num = 0;
		}
		if (_Rows[num] != null)
		{
			return _Rows[num]!.GetType().FullName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Accepts the row only while Count is under the cap, or when the cap is -1, numbering it by
	/// its position and making this table its parent. A refused row is still returned but not
	/// stored, so with a cap of 2 the third Add leaves Count at 2; check ErrorMaxDataCount or
	/// Count.
	/// </summary>
	public AdvDataRow? Add(AdvDataRow? row)
	{
		if (row != null && (MaxDataCount == -1 || Count < MaxDataCount))
		{
			row.Index = Count;
			row.SetParent(this);
			_Rows.Add(row);
		}
        else
        {
            ErrorMaxDataCount = true;
        }
        return row;
	}

	/// <summary>
	/// After the insert, every row's Index is renumbered 0 to Count - 1 to match its list position.
	/// </summary>
	public AdvDataRow? Insert(int Index, AdvDataRow? row)
	{
		if (row != null && (MaxDataCount == -1 || Count < MaxDataCount))
		{
			row.Index = Index;
			row.SetParent(this);
			_Rows.Insert(Index, row);
			int num = 0;
			if (_Rows != null && _Rows.Count > 0)
			{
				foreach (AdvDataRow? listedRow in _Rows)
				{
                    listedRow.Index = num;
					num++;
				}
			}
		}
        else
        {
            ErrorMaxDataCount = true;
        }
        return row;
	}

	/// <summary>
	/// Rows after the removed one keep their old Index values; only Insert renumbers.
	/// </summary>
	public void Remove(AdvDataRow? Row)
	{
		if (Row != null)
		{
			_Rows.Remove(Row);
		}
	}

	/// <summary>
	/// Reads from the current cursor to the end, adding one unnamed object item per row with the
	/// row itself as its detail. Call First beforehand to get all rows, since rows already read are
	/// skipped, and the cursor ends past the last row.
	/// </summary>
	public override JsonList? ToDetail()
	{
		JsonArray jsonArray = new JsonArray();
		while (Read())
		{
			JsonItem jsonItem = jsonArray.Append("", (object)"");
			jsonItem.Items = RowToDetail();
			jsonItem.Type = DataType.Object;
		}
		return jsonArray;
	}

	/// <summary>
	/// Advances one row and returns its field list, or null when no row is left.
	/// </summary>
	public JsonList? ToDetailByRead()
	{
		if (Read())
		{
			return RowToDetail();
		}
		return null;
	}

	public JsonList RowToDetail()
	{
		if (RowIndex >= 0 && RowIndex < _Rows.Count && _Rows[RowIndex] != null)
		{
			return _Rows[RowIndex].ToDetailList();
		}
		return null;
	}

	public void SetTableIndex(int Index)
	{
		this.Index = Index;
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		{
			foreach (AdvDataRow row in _Rows)
			{
				stringBuilder.Append(row.ToString());
			}
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Searches depth first: each row is tested before its Detail rows, and the first row whose
	/// field text equals parentValue wins; a missing field never matches.
	/// </summary>
	public AdvDataRow? Lookup(string fieldName, string parentValue)
	{
		foreach (AdvDataRow row in this)
		{
			if (row[fieldName] != null && row[fieldName].ToString() == parentValue)
			{
				return row;
			}
			if (row.Detail != null)
			{
				AdvDataRow detailRow = row.Detail.Lookup(fieldName, parentValue);
				if (detailRow != null)
				{
					return detailRow;
				}
			}
		}
		return null;
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && _Rows != null)
			{
				_Rows.Dispose();
				_Rows = null;
			}
			disposed = true;
		}
		base.Dispose(true);
	}
}
