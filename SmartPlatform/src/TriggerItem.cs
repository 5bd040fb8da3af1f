/*
 * Describes one table trigger by table id, name, type and script, and converts itself into a data
 * row.
 */
using System;

public class TriggerItem : Disposable
{
    /// <summary>
    /// Set by TriggerList.Add from the list count at the time of adding.
    /// </summary>
    public int Index { get; set; }
    public int TableId { get; set; }
    public string Name { get; set; }
    public TriggerType Type { get; set; }
    public string Script { get; set; }

    public TriggerItem(TriggerItem Base)
    {
        // With a null Base every property keeps its default.
        if (Base != null)
        {
            Index = Base.Index;
            TableId = Base.TableId;
            Name = Base.Name;
            Type = Base.Type;
            Script = Base.Script;
        }
    }

    public TriggerItem(int tableId, string name, TriggerType triggerType, string script)
    {
        TableId = tableId;
        Name = name;
        Type = triggerType;
        Script = script;
    }

    internal AdvDataRow ToDataRow()
    {
        AdvDataRow Row = new AdvDataRow();
        Row.Add("Index", Index);
        Row.Add("TableId", TableId);
        Row.Add("Name", Name);
        Row.Add("Type", Type);
        Row.Add("Script", Script);
        return Row;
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
