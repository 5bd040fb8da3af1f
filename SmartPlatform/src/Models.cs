/*
 * Describes a database model in memory: its fields, indexes, triggers and column migrations,
 * looked up by names that ignore case. PlatformModel builds fields through Add and indexes through
 * AddIndex, creating the index and migration collections only on first use. It hands these
 * collections to BaseModel through GetItems, GetIndexes and GetTriggers. In the two item
 * collections the first entry added under a name wins and later duplicates are dropped. Migrations
 * pair a source field with a target field in a plain list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations.Schema;


public class PlatformModel : BaseModel
{
    public PlatformModelIndexs Indexes { get; set; }
    public PlatformModelItems Triggers { get; set; }
    public PlatformModelMigrations Migrations { get; set; }

    /// <summary>
    /// Counts fields only; indexes, triggers and migrations do not add to it.
    /// </summary>
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            return 0;
        }
    }

    public PlatformModelItems Items { get; set; } = new PlatformModelItems();

    public PlatformModel()
    {

    }
    public PlatformModel(BaseModel Base)
    {
        if (Base != null)
            Copy(Base);
    }

    /// <summary>
    /// Items.Add drops a second field whose name matches in any letter case, yet this method still
    /// returns the new, unstored item.
    /// </summary>
    public BaseModelItem Add(string ItemName, FieldType FieldType, bool ItemIsNull)
    {
        PlatformModelItem _Item = new PlatformModelItem
        {
            ItemName = ItemName,
            FieldType = FieldType,
            ItemIsNull = ItemIsNull
        };
        Items.Add(_Item);
        return _Item;
    }
    public BaseModelItem Add(string ItemName, FieldType FieldType, int ItemLength, bool ItemIsNull)
    {
        PlatformModelItem _Item = new PlatformModelItem
        {
            ItemName = ItemName,
            FieldType = FieldType,
            ItemLength = ItemLength,
            ItemIsNull = ItemIsNull
        };
        Items.Add(_Item);
        return _Item;
    }
    /// <summary>
    /// Indexes is created lazily on the first AddIndex call.
    /// </summary>
    public PlatformModelIndex AddIndex(string ItemName, FieldType FieldType, DataModelIndex IndexType, bool IndexUnique)
    {
        if (Indexes == null)
            Indexes = new PlatformModelIndexs();
        PlatformModelIndex _Item = new PlatformModelIndex
        {
            ItemName = ItemName,
            FieldType = FieldType,
            IndexType = IndexType,
            IndexUnique = IndexUnique
        };
        // An existing index of that name is kept, and the newly built item is returned without
        // being stored.
        if (Indexes[ItemName] != null)
            return _Item;
        Indexes.Add(_Item);
        // Indexes.Add stores a PlatformModelIndex copied from _Item, so this returns the stored
        // copy rather than _Item itself.
        return (PlatformModelIndex)Indexes[ItemName];
    }

    public PlatformModelMigration AddMigration(string SourceField, string TargetField)
    {
        if (Migrations == null)
            Migrations = new PlatformModelMigrations();
        return Migrations.Add(SourceField, TargetField);
    }

    public override void Clear()
    {
        if(Items != null)
            Items.Clear();
    }

    /// <summary>
    /// Without any declared index the field list is returned in its place, so callers reading
    /// indexes then see every field.
    /// </summary>
    public override BaseModelItems GetIndexes()
    {
        if (Indexes != null)
            return Indexes;
        return Items;
    }

    public override BaseModelItems GetItems()
    {
        if (Items != null)
            return Items;
        return null;
    }

    /// <summary>
    /// No method here fills Triggers, so it stays null unless assigned from outside.
    /// </summary>
    public override BaseModelItems GetTriggers()
    {
        if (Triggers != null)
            return Triggers;
        return null;
    }

    /// <summary>
    /// With ModelSchema "dbo" and ModelName "Users" this gives "dbo.Users".
    /// </summary>
    public override string ToString()
    {
        return ModelSchema + "." + ModelName;
    }
}

public class PlatformModelIndex : BaseModelItem
{
    public DataModelIndex IndexType { get; set; }
    public bool IndexUnique { get; set; }
    public string IndexName { get; set; }
    public PlatformModelIndex()
    {

    }
    public PlatformModelIndex(BaseModelItem Base)
    {
        if (Base != null)
            Copy(Base);
    }

}
public class PlatformModelIndexs : BaseModelItems
{
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            return 0;
        }
    }
    public override BaseModelItem this[string Name]
    {
        get
        {
            if (Items.ContainsKey(Name))
                return Items[Name];
            return null;
        }
    }
    /// <summary>
    /// Keys compare with OrdinalIgnoreCase, so "Id" and "ID" name the same index.
    /// </summary>
    DisposableDictionary<string, PlatformModelIndex> Items = new DisposableDictionary<string, PlatformModelIndex>(StringComparer.OrdinalIgnoreCase);
    public PlatformModelIndexs()
    {

    }
    public PlatformModelIndexs(BaseModelItems Base)
    {

    }
    public override BaseModelItem Add(BaseModelItem Base)
    {
        if (!Items.ContainsKey(Base.ItemName))
        {
            // Stores a new PlatformModelIndex built through Copy, while returning the passed item,
            // so the stored object is a different instance from the one returned.
            Items.Add(Base.ItemName, new PlatformModelIndex(Base));
        }
        return Base;
    }

    public override void Clear()
    {
        if(Items != null)
            Items.Clear();
    }

    public override bool End(BaseModelItem Item)
    {
        // Compares Item's name, ignoring case, with the last value in the dictionary's own
        // enumeration order.
        if(Items != null)
            return string.Equals(Items.Values.Last().ItemName, Item.ItemName, System.StringComparison.OrdinalIgnoreCase);
        return false;
    }

    public override IEnumerator<BaseModelItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        return Enumerable.Empty<BaseModelItem>().GetEnumerator();
    }

    public override void Remove(string FieldName)
    {
        if (Items.ContainsKey(FieldName))
        {
            Items.Remove(FieldName);
        }
    }
}

public class PlatformModelItem : BaseModelItem
{
    public PlatformModelItem()
    {

    }
}
public class PlatformModelItems : BaseModelItems
{
    public override int Count
    {
        get
        {
            if (Items != null)
                return Items.Count;
            return 0;
        }
    }
    public override BaseModelItem this[string Name]
    {
        get
        {
            if (Items.ContainsKey(Name))
                return Items[Name];
            return null;
        }
    }
    DisposableDictionary<string, BaseModelItem> Items = new DisposableDictionary<string, BaseModelItem>(StringComparer.OrdinalIgnoreCase);
    public PlatformModelItems()
    {

    }
    public PlatformModelItems(BaseModelItems Base)
    {

    }
    public override BaseModelItem Add(BaseModelItem Base)
    {
        if (!Items.ContainsKey(Base.ItemName))
        {
            // Unlike the index collection, fields are stored as passed rather than copied.
            Items.Add(Base.ItemName, Base);
        }
        return Base;
    }

    public override void Clear()
    {
        if(Items != null)
            Items.Clear();
    }

    public override bool End(BaseModelItem Item)
    {
        if (Items != null)
            return string.Equals(Items.Values.Last().ItemName, Item.ItemName, System.StringComparison.OrdinalIgnoreCase);
        return false;
    }

    public override IEnumerator<BaseModelItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        return Enumerable.Empty<BaseModelItem>().GetEnumerator();
    }

    public override void Remove(string FieldName)
    {
        // Removing an unknown name does nothing.
        if (Items.ContainsKey(FieldName))
        {
            Items.Remove(FieldName);
        }
    }
}

public class PlatformModelMigration : Disposable
{
    public string SourceField { get; set; }
    public string TargetField { get; set; }
    public string Script { get; set; }

    public PlatformModelMigration(string SourceField, string TargetField)
    {
        this.SourceField = SourceField;
        this.TargetField = TargetField;
    }
}
public class PlatformModelMigrations : Disposable
{
    public PlatformModelMigration this[string SourceField]
    {
        get
        {
            // Looks a migration up by its source field, ignoring case.
            return Items.Find(x => string.Equals(x.SourceField, SourceField, StringComparison.OrdinalIgnoreCase));
        }
    }
    DisposableList<PlatformModelMigration> Items = new DisposableList<PlatformModelMigration>();

    public PlatformModelMigrations()
    {

    }

    public PlatformModelMigration Add(string SourceField, string TargetField)
    {
        // There is no duplicate check, so adding the same source field twice keeps both entries.
        PlatformModelMigration _Items = new PlatformModelMigration(SourceField, TargetField);
        Items.Add(_Items);
        return _Items;
    }

}
