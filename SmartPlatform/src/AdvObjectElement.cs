/*
 * Describes one element definition of a program: its category, code, name, icon, draw handler and
 * class, plus an optional collection of element items. An instance is made either as a copy of
 * another element or by loading from a JsonList. It can be turned into a data row, into a Json
 * object with its items appended, or into an AdvCompare against another element. Disposing
 * releases the items collection.
 */
using System;
using System.Linq;
using System.Text.Json.Serialization;

/// <summary>
/// ObjectElement Class Advanced
/// </summary>
public class AdvObjectElement : Disposable, ICompare<AdvObjectElement>
{
    [JsonIgnore]
    public Int32 ObjectElementId { get; set; }
    [JsonIgnore]
    public Int32 ProgramId { get; set; }
    [Equal]
    public Int32 ElementCategory { get; set; }
    [Equal]
    public String ElementCode { get; set; }
    [Equal]
    public string ElementName { get; set; }
    [Equal]
    public string ElementIcon { get; set; }
    [Equal]
    public string ElementOnDraw { get; set; }
    [Equal]
    public string ElementClass { get; set; }
    [Equal]
    [JsonIgnore]
    [LoadIgnore]
    public ObjectElementItems Items { get; set; }
    /// <summary>
    /// Copies the scalar properties through Copy, then builds a separate ObjectElementItems from
    /// Base.Items, so the two elements do not share one items collection. A null Base leaves every
    /// property at its default.
    /// </summary>
    public AdvObjectElement(AdvObjectElement Base)
    {
        if (Base != null)
        {
            Copy(Base);
            if (Base.Items != null)
            {
                Items = new ObjectElementItems(Base.Items);
            }
        }
    }
    public AdvObjectElement(JsonList Base) : base()
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    public override AdvDataRow ToData(Int32 Index)
    {
        return new AdvDataRow(this, Index);
    }
    public Json ToJson(AdvUser User, RunOption RunOption, out ActionMessage Message)
    {
        Json Json = new Json(this);
        // Items carries JsonIgnore, so when it has entries it is written here as an "Items" array
        // with one object per item, each filled from ObjectItemHandler.ToJson. A null or empty
        // collection adds no key.
        if (Items != null && Items.Count > 0)
        {
            JsonItem ElementItem = Json.Add("Items", "");
            ElementItem.Type = DataType.ARRAY;
            ElementItem.Items = new JsonArray();
            foreach (ObjectItem Item in Items)
            {
                JsonItem ElementItems = ElementItem.Items.Add("", "");
                ElementItems.Type = DataType.OBJECT;
                ElementItems.Items = ObjectItemHandler.ToJson(User, RunOption, Item, ObjectItemType.Element, "Item", out Message).ToArray();
            }
        }
        Message = new ActionMessage(ResultType.SUCCESS, Messages.Success);
        return Json;
    }
    public override string ToString()
    {
        return ElementName;
    }

    public AdvCompare Equals(AdvObjectElement other)
    {
        return new AdvCompare(this, other);
    }
    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
