/// <summary>
/// Holds one registered design type: its name, the Draw callback that renders it, an identifying
/// code, a priority, and an ordered list of structure names that Add creates on first use.
/// DesignObjects builds these through the four-argument constructor, and the design classes then
/// append structures, attributes and events to the returned item. Disposing the item disposes its
/// structure list.
/// </summary>
public class DesignItem : Disposable
{
    public BaseOnDesign ObjectRun { get; set; }
    public string ObjectName { get; set; }
    public string ObjectIcon { get; set; }
    public string ObjectCode { get; set; }
    public DisposableList<ObjectStructure> Structures { get; set; }
    public int Priority { get; set; } = 0;
    public ObjectAttribute[] Attributes { get; set; } = [];
    public ObjectEvent[] Events { get; set; } = [];

    /// <summary>
    /// Copies the name, callback, code, priority and the Structures list itself from Base, while
    /// ObjectIcon, Attributes and Events keep their defaults; a null Base yields an empty item, and
    /// since the list is shared, disposing either item disposes the other's structures.
    /// </summary>
    public DesignItem(DesignItem Base)
    {
        if (Base != null)
        {
            ObjectName = Base.ObjectName;
            ObjectRun = Base.ObjectRun;
            ObjectCode = Base.ObjectCode;
            if (Base.Structures != null) Structures = Base.Structures;
            Priority = Base.Priority;
        }
    }

    public DesignItem(string ObjectName, BaseOnDesign ObjectRun, string ObjectCode, int Priority)
    {
        this.ObjectName = ObjectName;
        this.ObjectRun = ObjectRun;
        this.ObjectCode = ObjectCode;
        this.Priority = Priority;
    }

    public ObjectStructure Add(Enum StructureName, string StructureIcon)
    {
        if (Structures == null) Structures = new DisposableList<ObjectStructure>();
        ObjectStructure iItem = new ObjectStructure(StructureName.ToString(), StructureIcon);
        Structures.Add(iItem);
        return iItem;
    }

    public ObjectStructure Add(string StructureName, string StructureIcon)
    {
        if (Structures == null) Structures = new DisposableList<ObjectStructure>();
        ObjectStructure iItem = new ObjectStructure(StructureName, StructureIcon);
        Structures.Add(iItem);
        return iItem;
    }

    public override string ToString()
    {
        return ObjectName;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Structures != null) Structures.Dispose();
                Structures = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
