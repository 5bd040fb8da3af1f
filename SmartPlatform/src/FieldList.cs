/*
 * Holds a table's column definitions in a private list of FieldItem entries, where Add merges a
 * repeated column name into the entry already stored while AddRange appends without that check.
 * Every name lookup goes through GetName, so the name indexer, Remove and Add all share its
 * case-insensitive match. ToFieldList builds entries from nested DetailList name/value pairs and
 * returns them sorted, while ToData and ToJson turn the stored entries into rows or detail
 * objects. After Dispose the list reference is null, and Count, the enumerator and Clear then
 * report an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

public class FieldList : Disposable
{
    /// <summary>
    /// Items
    /// </summary>
    private DisposableList<FieldItem> Items = new DisposableList<FieldItem>();
    /// <summary>
    /// Enumerator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<FieldItem> GetEnumerator()
    {
        // The null branch covers a list released by Dispose; returning an empty enumerator lets
        // foreach over this object, which works through this public GetEnumerator method, run zero
        // times.
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<FieldItem>().GetEnumerator();
        }
    }

    /// <summary>
    /// Lista de Field
    /// </summary>
    /// <returns></returns>
    public IList<FieldItem> GetFieldItem()
    {
        // AsReadOnly wraps the live list rather than copying it, so callers see later Add and
        // Remove calls but cannot change the list through this result.
        return Items.AsReadOnly();
    }

    /// <summary>
    /// Count
    /// </summary>

    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }
    /// <summary>
    /// Indexer By Index
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public FieldItem this[int index]
    {
        get
        {
            // An out-of-range index throws from the underlying List indexer.
            return Items[index];
        }
        set
        {
            // The setter does not replace the stored object: it copies these properties onto the
            // entry already at index, so references held elsewhere see the new values, and Index
            // is left as it was.
            Items[index].TableId = value.TableId;
            Items[index].FieldName = value.FieldName;
            Items[index].FieldType = value.FieldType;
            Items[index].FieldLength = value.FieldLength;
            Items[index].FieldScale = value.FieldScale;
            Items[index].FieldIsNull = value.FieldIsNull;
            Items[index].FieldCollation = value.FieldCollation;
            Items[index].FieldDefault = value.FieldDefault;
            Items[index].FieldPrimary = value.FieldPrimary;
            Items[index].FieldIdentity = value.FieldIdentity;
            Items[index].FieldPosition = value.FieldPosition;
        }
    }

    /// <summary>
    /// Indexer By Name
    /// </summary>
    /// <param name="Name"></param>
    /// <returns></returns>
    public FieldItem this[string Name]
    {
        get
        {
            return GetName(Name);
        }
        set
        {
            // Only an existing entry is updated; assigning to a name that is not present does
            // nothing, and the stored object keeps its identity and Index.
            var Base = this[Name];
            if (Base != null)
            {
                Base.TableId = value.TableId;
                Base.FieldName = value.FieldName;
                Base.FieldType = value.FieldType;
                Base.FieldLength = value.FieldLength;
                Base.FieldScale = value.FieldScale;
                Base.FieldIsNull = value.FieldIsNull;
                Base.FieldCollation = value.FieldCollation;
                Base.FieldDefault = value.FieldDefault;
                Base.FieldPrimary = value.FieldPrimary;
                Base.FieldIdentity = value.FieldIdentity;
                Base.FieldPosition = value.FieldPosition;
            }
        }
    }

    /// <summary>
    /// Get By Name
    /// </summary>
    /// <param name="FieldName"></param>
    /// <returns></returns>
    public FieldItem GetName(string FieldName)
    {
        // Lowercasing does not change the match, since the comparison below ignores case, but it
        // makes a null name throw before the search. Find returns the first match or null.
        FieldName = FieldName.ToLower();
        return Items.Find(x => x != null && x.FieldName != null && String.Equals(x.FieldName, FieldName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Add Range
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public IList<FieldItem> AddRange(IEnumerable<FieldItem> Base)
    {
        // Entries are appended as given, without the duplicate-name check or the Index numbering
        // that Add applies; the returned list is a new List built by enumerating Base a second
        // time.
        Items.AddRange(Base);
        return Base.ToList();
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public FieldItem Add(FieldItem Base)
    {
        if (Base != null)
        {
            // Index takes the count before the name check, so with three stored fields a new one
            // gets Index 3; in the merge branch only the caller's object is renumbered, and it is
            // not stored.
            Base.Index = Items.Count;
            // A null FieldName makes this lookup throw inside GetName.
            if (this[Base.FieldName] == null)
            {
                Items.Add(Base);
            }
            else
            {
                // A repeated name updates the stored entry through the name indexer setter, so the
                // list keeps its original object and position; the returned Base is then not the
                // instance held in the list.
                this[Base.FieldName] = new FieldItem(Base);
            }
        }
        return Base;
    }

    /// <summary>
    /// Add
    /// </summary>
    /// <param name="TableId"></param>
    /// <param name="FieldName"></param>
    /// <param name="FieldType"></param>
    /// <param name="FieldLength"></param>
    /// <param name="FieldScale"></param>
    /// <param name="FieldIsNull"></param>
    /// <param name="FieldCollation"></param>
    /// <param name="FieldDefault"></param>
    /// <param name="FieldPrimary"></param>
    /// <param name="FieldIdentity"></param>
    /// <param name="FieldPosition"></param>
    public FieldItem Add(int TableId, string FieldName, FieldType FieldType, int FieldLength, int FieldScale, bool FieldIsNull, string FieldCollation, string FieldDefault, bool FieldPrimary, bool FieldIdentity, string FieldPosition)
    {
        return Add(new FieldItem(TableId, FieldName, FieldType, FieldLength, FieldScale, FieldIsNull, FieldCollation, FieldDefault, FieldPrimary, FieldIdentity, FieldPosition));
    }

    /// <summary>
    /// Remove Field Name
    /// </summary>
    /// <param name="FieldName"></param>
    public void Remove(string FieldName)
    {
        // The lookup ignores case, so a differently cased name still removes the entry; an unknown
        // name is ignored.
        var Base = this[FieldName];
        if (Base != null)
        {
            Items.Remove(Base);
        }
    }
    public void Clear()
    {
        if (Items != null)
        {
            Items.Clear();
        }
    }

    /// <summary>
    /// Convert To Field List
    /// </summary>
    /// <returns></returns>
    public IList<FieldItem> ToFieldList(DetailList Items)
    {
        // The result is built in a fresh FieldList and the parameter hides the Items field, so
        // this instance is left untouched.
        FieldList Base = new FieldList();
        if (Items != null && Items.Count > 0)
        {
            foreach (DetailItem Sub in Items)
            {
                // Properties with no matching detail keep whatever the FieldItem constructor sets,
                // and an entry without details is still added.
                var Item = new FieldItem();
                if (Sub.Detail != null && Sub.Detail.Count > 0)
                {
                    foreach (DetailItem detail in Sub.Detail)
                    {
                        // Each child detail is matched by name ignoring case; the checks are
                        // independent, so a later detail with the same name overwrites an earlier
                        // value.
                        if (String.Equals(detail.DetailName, "FieldName", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldName = detail.ToString();
                        }
                        // Numeric details that do not parse as int are skipped and leave the
                        // property unchanged; ProgramModelItemId fills FieldId.
                        if (String.Equals(detail.DetailName, "ProgramModelItemId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out var n))
                        {
                            Item.FieldId = n;
                        }
                        if (String.Equals(detail.DetailName, "FieldType", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldType = Code.StrToFieldType(detail.ToString());
                        }
                        if (String.Equals(detail.DetailName, "FieldLength", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                        {
                            Item.FieldLength = n;
                        }
                        if (String.Equals(detail.DetailName, "FieldScale", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                        {
                            Item.FieldScale = n;
                        }
                        if (String.Equals(detail.DetailName, "FieldIsNull", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldIsNull = Code.CheckBoolean(detail.ToString());
                        }
                        if (String.Equals(detail.DetailName, "FieldCollation", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldCollation = detail.ToString();
                        }
                        if (String.Equals(detail.DetailName, "FieldDefault", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldDefault = detail.ToString();
                        }
                        if (String.Equals(detail.DetailName, "FieldPrimary", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldPrimary = Code.CheckBoolean(detail.ToString());
                        }
                        if (String.Equals(detail.DetailName, "FieldIdentity", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldIdentity = Code.CheckBoolean(detail.ToString());
                        }
                        if (String.Equals(detail.DetailName, "FieldPosition", StringComparison.OrdinalIgnoreCase))
                        {
                            Item.FieldPosition = detail.ToString();
                        }
                        if (String.Equals(detail.DetailName, "TableId", StringComparison.OrdinalIgnoreCase) && int.TryParse(detail.ToString(), out n))
                        {
                            Item.TableId = n;
                        }
                    }
                }
                // Going through Add means two entries with the same field name collapse into the
                // first one, which takes the later entry's values.
                Base.Add(Item);
            }
        }
        // The sort follows FieldOrder, the FieldPosition as a number, in ascending order.
        return Base.GetFieldItem().OrderBy(x => x.FieldOrder).ToList();
    }

    /// <summary>
    /// Convert To Data
    /// </summary>
    /// <returns></returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData table = new AdvData();
        try
        {
            // Rows are added in list order, and Success is set only after every row converted.
            if (Count > 0)
            {
                foreach (FieldItem item in this)
                {
                    table.Table.Add(item.ToDataRow());
                }
            }
            table.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            // A conversion failure is logged and reported in SqlResult as an Error with -1 instead
            // of being thrown; rows added before the failure stay in the table.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            table.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return table;
    }

    /// <summary>
    /// Convert To Json
    /// </summary>
    /// <returns></returns>
    public DetailList ToJson(AdvUser User, RunOption RunOption)
    {
        var Base = new DetailList();
        foreach (var Item in this)
        {
            // Each field becomes an object entry created with empty name and value, holding only
            // Name, Length, Scale and Default; type, null, primary and identity settings are not
            // written.
            var Parent = Base.Append("", "");
            Parent.Detail = new DetailList();
            Parent.DetailType = DetailType.Object;
            Parent.Detail.Add("Name", Item.FieldName);
            Parent.Detail.Add("Length", Item.FieldLength, FieldType.Integer);
            Parent.Detail.Add("Scale", Item.FieldScale, FieldType.Integer);
            Parent.Detail.Add("Default", Item.FieldDefault);
        }
        return Base;
    }

    /// <summary>
    /// Is the last column
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public bool End(FieldItem Item)
    {
        // The object casts force a reference comparison. An item not in the list gives -1 and so
        // false, but on an empty list Count - 1 is also -1, so any item yields true.
        return Items.Count - 1 == Items.FindIndex(x => x != null && (Object)x == (Object)(Item));
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.Items != null)
                {
                    // The inner list is disposed and set to null, the state that the null checks
                    // in Count, GetEnumerator and Clear guard against; the disposed flag makes a
                    // second call skip this block.
                    this.Items.Dispose();
                    this.Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
