using System;

/// <summary>
/// Describes one column of a table: name, type, size, nullability, collation, default, key and
/// identity flags and its position in the table.
/// </summary>
public class FieldItem : Disposable
{
    /// <summary>
    /// Place in the owning FieldList, set when it is added.
    /// </summary>
    public int Index { get; set; }

    public int FieldId { get; set; }

    public int TableId { get; set; }

    public String FieldName { get; set; } = "";

    public FieldType FieldType { get; set; }

    public int FieldLength { get; set; }

    public int FieldScale { get; set; }

    public bool FieldIsNull { get; set; }

    public String FieldCollation { get; set; } = "";

    public String FieldDefault { get; set; } = "";

    public bool FieldPrimary { get; set; }

    public bool FieldIdentity { get; set; }

    /// <summary>
    /// The column's ordinal position in the table, as text.
    /// </summary>
    public String FieldPosition { get; set; } = "";

    /// <summary>
    /// FieldPosition as a number; the place in the list when it is not one.
    /// </summary>
    public int FieldOrder
    {
        get
        {
            return int.TryParse(FieldPosition, out int Order) ? Order : Index;
        }
    }

    public FieldItem()
    {
    }

    /// <summary>
    /// Copies every value of Base but Index.
    /// </summary>
    public FieldItem(FieldItem Base)
    {
        if (Base != null)
        {
            FieldId = Base.FieldId;
            TableId = Base.TableId;
            FieldName = Base.FieldName;
            FieldType = Base.FieldType;
            FieldLength = Base.FieldLength;
            FieldScale = Base.FieldScale;
            FieldIsNull = Base.FieldIsNull;
            FieldCollation = Base.FieldCollation;
            FieldDefault = Base.FieldDefault;
            FieldPrimary = Base.FieldPrimary;
            FieldIdentity = Base.FieldIdentity;
            FieldPosition = Base.FieldPosition;
        }
    }

    public FieldItem(int TableId, string FieldName, FieldType FieldType, int FieldLength, int FieldScale, bool FieldIsNull, string FieldCollation, string FieldDefault, bool FieldPrimary, bool FieldIdentity, string FieldPosition)
    {
        this.TableId = TableId;
        this.FieldName = FieldName;
        this.FieldType = FieldType;
        this.FieldLength = FieldLength;
        this.FieldScale = FieldScale;
        this.FieldIsNull = FieldIsNull;
        this.FieldCollation = FieldCollation;
        this.FieldDefault = FieldDefault;
        this.FieldPrimary = FieldPrimary;
        this.FieldIdentity = FieldIdentity;
        this.FieldPosition = FieldPosition;
    }

    /// <summary>
    /// The same column as the program's data model describes it (BaseModelItem, whose Item* values
    /// are the Field* values here), e.g. for each field that AdvQuery.Fields lists.
    /// </summary>
    public static explicit operator FieldItem(SmartPlatform.BaseModelItem Item)
    {
        if (Item == null)
        {
            return null;
        }
        return new FieldItem(Item.TableId, Item.ItemName, Item.FieldType, Item.ItemLength, Item.ItemScale, Item.ItemIsNull, Item.ItemCollation, Item.ItemDefault, Item.ItemPrimary, Item.ItemIdentity != 0, Item.ItemPosition)
        {
            Index = Item.Index,
            FieldId = Item.FieldId
        };
    }

    /// <summary>
    /// Convert Data Row; the type is written as its name.
    /// </summary>
    public AdvDataRow ToDataRow()
    {
        AdvDataRow row = new AdvDataRow();
        row.Add("Index", Index);
        row.Add("FieldId", FieldId);
        row.Add("TableId", TableId);
        row.Add("FieldName", FieldName);
        row.Add("FieldType", FieldType.ToString());
        row.Add("FieldLength", FieldLength);
        row.Add("FieldScale", FieldScale);
        row.Add("FieldIsNull", FieldIsNull);
        row.Add("FieldCollation", FieldCollation);
        row.Add("FieldDefault", FieldDefault);
        row.Add("FieldPrimary", FieldPrimary);
        row.Add("FieldIdentity", FieldIdentity);
        row.Add("FieldPosition", FieldPosition);
        return row;
    }

    public override string ToString()
    {
        return FieldName;
    }

    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
