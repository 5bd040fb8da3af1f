using System;

/// <summary>
/// One table or other data model object, along with its fields, indexes and triggers.
/// </summary>
public class TableItem : Disposable
{
    /// <summary>
    /// Id
    /// </summary>
    public int TableId { get; set; }

    /// <summary>
    /// Code
    /// </summary>
    public string TableCode { get; set; }

    /// <summary>
    /// Name
    /// </summary>
    public string TableName { get; set; }

    /// <summary>
    /// Schema
    /// </summary>
    public string TableSchema { get; set; }

    /// <summary>
    /// Script
    /// </summary>
    public string TableScript { get; set; }

    /// <summary>
    ///  Type
    /// </summary>
    public DataModelType TableType { get; set; }

    /// <summary>
    ///  Fields
    /// </summary>
    public FieldList Fields { get; set; }

    /// <summary>
    ///  Indexes
    /// </summary>
    public IndexList Indexes { get; set; }

    /// <summary>
    ///  Triggers
    /// </summary>
    public TriggerList Triggers { get; set; }

    /// <summary>
    /// Constructor
    /// </summary>
    public TableItem()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Base"></param>
    public TableItem(TableItem Base)
    {
        // The copy takes the descriptive values only. TableId and the child lists are not copied.
        if (Base != null)
        {
            TableCode = Base.TableCode;
            TableName = Base.TableName;
            TableSchema = Base.TableSchema;
            TableScript = Base.TableScript;
            TableType = Base.TableType;
        }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="TableSchema"></param>
    /// <param name="TableName"></param>
    /// <param name="TableScript"></param>
    /// <param name="TableType"></param>
    public TableItem(string TableSchema, string TableName, string TableScript, DataModelType TableType)
    {
        this.TableName = TableName;
        this.TableSchema = TableSchema;
        this.TableScript = TableScript;
        this.TableType = TableType;
    }

    /// <summary>
    /// Convert Data Row
    /// </summary>
    /// <returns></returns>
    public AdvDataRow ToDataRow()
    {
        var Row = new AdvDataRow();
        Row.Add("Id", TableId);
        Row.Add("Code", TableCode);
        Row.Add("Name", TableName);
        // The key "schema" is lower case, unlike the other keys in this row.
        Row.Add("schema", TableSchema);
        Row.Add("Type", this.TableType.ToString());
        return Row;
    }

    /// <summary>
    /// Clear
    /// </summary>
    public void Clear()
    {
        // Only the fields are cleared. Indexes and triggers are kept.
        if (Fields != null)
        {
            Fields.Clear();
        }
    }

    /// <summary>
    /// Convert To String
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return this.TableName;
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
                // The child lists are cleared and then dropped, but they are not disposed.
                if (Fields != null)
                {
                    Fields.Clear();
                }
                Fields = null;
                if (Indexes != null)
                {
                    Indexes.Clear();
                }
                Indexes = null;
                if (Triggers != null)
                {
                    Triggers.Clear();
                }
                Triggers = null;
            }
            TableName = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}
