/*
 * Collects named ValidateItem results keyed by field name without regard to case, and answers
 * whether all of them passed, what their hints are and how they look as a JSON object. The first
 * item added for a name is kept: Add and Insert ignore later duplicates, while Replace updates the
 * existing item's value and type in place. Disposing the collection disposes every item it holds.
 */
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;

public class Validate : Disposable
{
    private DisposableDictionary<String, ValidateItem> Items = new DisposableDictionary<String, ValidateItem>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Returns null for an unknown name instead of throwing.
    /// </summary>
    public ValidateItem this[String name]
    {
        get
        {
            if (Items.ContainsKey(name))
            {
                return Items[name];
            }
            return null;
        }
    }

    /// <summary>
    /// True when there are no items. Otherwise it returns false as soon as any item has IsValidate
    /// false.
    /// </summary>
    public Boolean IsValidate
    {
        get
        {
            Boolean IsValidate = true;

            if (Items != null && Items.Count > 0)
            {
                foreach (ValidateItem Item in Items)
                {
                    if (IsValidate)
                    {
                        if (!Item.IsValidate)
                        {
                            return Item.IsValidate;
                        }
                    }
                }
            }

            return IsValidate;
        }
    }

    public void Add(ValidateItem Item)
    {
        if (Item != null)
        {
            if (!Items.ContainsKey(Item.FieldName))
            {
                Items.Add(Item.FieldName, Item);
            }
        }
    }

    public void Insert(int Index, ValidateItem Item)
    {
        if (Item != null)
        {
            if (!Items.ContainsKey(Item.FieldName))
            {
                Items.Add(Item.FieldName, Item);
            }
        }
    }

    /// <summary>
    /// Replace keeps the existing item's Hint, IsValidate flag and Items. Only a missing name
    /// creates a new item, which starts out valid.
    /// </summary>
    public void Replace(String FieldName, String Value, FieldType FieldType)
    {
        var Item = this[FieldName];
        if (Item != null)
        {
            Item.Value = Value;
            Item.FieldType = FieldType;
        }
        else
        {
            Add(new ValidateItem(FieldName, Value, FieldType));
        }
    }

    /// <summary>
    /// Starts from an OK result and appends the Hint of every item, whether that item passed or
    /// failed.
    /// </summary>
    public ActionResult Hint
    {
        get
        {
            ActionResult Result = new ActionResult(ResultType.OK);
            if (Items.Count > 0)
            {
                foreach (ValidateItem Item in Items)
                {
                    Result.Append(Item.Hint);
                }
            }
            return Result;
        }
    }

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
    /// Each item becomes a field carrying its name, value and type. An item with a nested list
    /// carries it as an array under that field.
    /// </summary>
    public override JsonObject ToDetail()
    {
        var detail = new JsonObject();
        if (Items != null && Items.Count > 0)
        {
            foreach (ValidateItem Item in Items)
            {
                JsonItem RItem = detail.Add(Item.FieldName, Item.Value, Item.FieldType);
                if (RItem != null && Item.Items != null)
                {
                    RItem.Items = new JsonArray(Item.Items);
                }
            }
        }
        return detail;
    }

    public IEnumerator<ValidateItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return System.Linq.Enumerable.Empty<ValidateItem>().GetEnumerator();
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            if (disposing && Items != null)
            {
                // After disposal Items is null, which Count, ToDetail and the enumerator treat as
                // an empty collection.
                Items.Dispose();
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
