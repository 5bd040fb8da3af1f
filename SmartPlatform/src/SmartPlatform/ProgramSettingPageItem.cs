/*
 * One form field on a settings page: its name, title, component type, default, note, class,
 * action, plus optional option rows and extra attributes. It can be built directly, copied from
 * another item, or loaded from a JsonList. The fluent helpers create the optional parts on first
 * use.
 */
using System.Text.Json.Serialization;
namespace SmartPlatform;

public class ProgramSettingPageItem : Disposable
{
  [JsonIgnore]
  public int ProgramSettingPageItemId { get; set; }

  [JsonIgnore]
  public int ProgramSettingPageId { get; set; }

  [Equal]
  public string ItemCode { get; set; }

  [Equal]
  public string ItemName { get; set; }

  [Equal]
  public string ItemTitle { get; set; }

  [Equal]
  public string ItemData { get; set; }

  [Equal]
  public string ItemAttribute { get; set; }

  [Equal]
  public string ItemDefault { get; set; }

  [Equal]
  [LoadIgnore]
  public HtmlClass ItemClass { get; set; } = new HtmlClass();

  [Equal]
  public string ItemAction { get; set; }

  [Equal]
  public string ItemNote { get; set; }

  [Equal]
  public ComponentType ItemType { get; set; } = ComponentType.TextBox;

  /// <summary>
  /// Option rows with Name and Value columns, created on the first AddData call.
  /// </summary>
  [JsonIgnore]
  [LoadIgnore]
  public AdvData Data { get; set; }

  [JsonIgnore]
  [LoadIgnore]
  public JsonObject Attributes { get; set; }

  public ProgramSettingPageItem(ComponentType ItemType, string ItemName, string ItemTitle)
  {
    this.ItemType = ItemType;
    this.ItemName = ItemName;
    this.ItemTitle = ItemTitle;
  }

  public ProgramSettingPageItem(ProgramSettingPageItem Base)
  {
    if (Base != null)
    {
      this.Copy(Base);
      // ItemClass is rebuilt from its text, and Data and Attributes are passed to new instances
      // rather than assigned from the source.
      if (Base.ItemClass != null)
        ItemClass = new HtmlClass(Base.ItemClass.ToString());

      if (Base.Data != null)
        Data = new AdvData(Base.Data);

      if (Base.Attributes != null)
        Attributes = new JsonObject(Base.Attributes);
    }
  }

  public ProgramSettingPageItem(JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);
      // After Load, ItemClass is rebuilt from its stored text, and the numeric SettingPageId and
      // ItemTypeId keys set the page id and component type. A value that fails to parse leaves
      // that field as it was.
      if (Base["ItemClass"] != null)
        ItemClass = new HtmlClass(Base["ItemClass"].ToString());

      int ElementId = 0;
      if (Base["SettingPageId"] != null)
        if (int.TryParse(Base["SettingPageId"].ToString(), out ElementId))
          ProgramSettingPageId = ElementId;

      int ElementTypeId = 0;
      if (Base["ItemTypeId"] != null)
        if (int.TryParse(Base["ItemTypeId"].ToString(), out ElementTypeId))
          ItemType = Code.ToEnum<ComponentType>(ElementTypeId, ComponentType.TextBox);
    }
  }

  public ProgramSettingPageItem AddNote(string Note)
  {
    // Returns the item itself so a note can be chained directly onto an Add call.
    ItemNote = Note;
    return this;
  }

  public void AddData(string Name, string Value)
  {
    if (Data == null)
      Data = new AdvData();
    AdvDataRow Row = new AdvDataRow();
    Row.Add("Name", Name);
    Row.Add("Value", Value);
    Data.Table.Add(Row);
  }

  public void AddAttribute(string Name, object Value)
  {
    if (Attributes == null)
      Attributes = new JsonObject();
    // The attribute bag is created on first use. The enum overload below uses the enum member's
    // name as the key.
    Attributes.Add(Name, Value);
  }

  public void AddAttribute(ItemAttribute Attribute, object Value)
  {
    if (Attributes == null)
      Attributes = new JsonObject();
    Attributes.Add(Attribute.ToString(), Value);
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (ItemClass != null)
        {
          ItemClass.Dispose();
          ItemClass = null;
        }

        if (Attributes != null)
        {
          Attributes.Dispose();
          Attributes = null;
        }
      }

      disposed = true;
    }

    base.Dispose(true);
  }
}
