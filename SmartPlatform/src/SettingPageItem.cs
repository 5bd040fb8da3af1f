/*
 * Describes one entry on a settings page: a component type, name, title, optional name/value data
 * rows and optional attributes. It is built from explicit values, by copying another item, or from
 * a stored SettingPageItems row. AddData and AddAttribute create their containers on first use,
 * and AddNote returns the item for chaining.
 */
using System;
using System.Collections.Generic;

public class SettingPageItem : AdvBase
{
    public int Id = 0;//Item Id
    public int SettingPageId = 0;

    public string Name = "";
    public string Title = "";
    public AdvData Data { get; set; }
    public Dictionary Attributes { get; set; } = null;
    public string Action = "";
    public string Note = "";
    public HtmlClass Class = new HtmlClass();
    public ComponentType Type = ComponentType.TextBox;

    public SettingPageItem(ComponentType Type, string Name, string Title)
    {
        this.Type = Type;
        this.Name = Name;
        this.Title = Title;
    }

    /// <summary>
    /// Base must be non-null. Id, SettingPageId and Class are not copied, and Data and Attributes
    /// are wrapped in new instances rather than shared.
    /// </summary>
    public SettingPageItem(SettingPageItem Base)
    {
        Name = Base.Name;
        Title = Base.Title;
        Action = Base.Action;
        Note = Base.Note;
        Type = Base.Type;
        if (Base.Data != null)
        {
            Data = new AdvData(Base.Data);
        }
        if (Base.Attributes != null)
        {
            Attributes = new Dictionary(Base.Attributes);
        }
    }

    /// <summary>
    /// Missing keys keep the defaults. ItemTypeId is cast to ComponentType without a range check,
    /// and a failed parse leaves Type at TextBox.
    /// </summary>
    public SettingPageItem(DetailList Base)
    {
        if (Base["SettingPageItemId"] != null)
        {
            int.TryParse(Base["SettingPageItemId"].ToString(), out Id);
        }
        if (Base["SettingPageId"] != null)
        {
            int.TryParse(Base["SettingPageId"].ToString(), out SettingPageId);
        }
        if (Base["ItemTypeId"] != null)
        {
            int LType;
            if (Int32.TryParse(Base["ItemTypeId"].ToString(), out LType))
            {
                Type = (ComponentType)LType;
            }
        }
        if (Base["ItemName"] != null)
        {
            Name = Base["ItemName"].ToString();
        }
        if (Base["ItemTitle"] != null)
        {
            Title = Base["ItemTitle"].ToString();
        }
    }

    public SettingPageItem AddNote(string Note) { 
        this.Note = Note;
        return this;
    }
    /// <summary>
    /// Each call adds one row with Name and Value columns, so two calls leave two rows in
    /// Data.Table.
    /// </summary>
    public void AddData(string Name,string Value) {
        if (Data == null) {
            Data = new AdvData();
        }
        AdvDataRow LRow = new AdvDataRow();
        LRow.Add("Name",Name);
        LRow.Add("Value",Value);
        Data.Table.Add(LRow);
    }
    public void AddAttribute(string Name, object Value)
    {
        if (Attributes == null)
        {
            Attributes = new Dictionary();
        }
        Attributes.Add(Name, Value);
    }
    public void AddAttribute(ItemAttribute Attribute, object Value)
    {
        if (Attributes == null)
        {
            Attributes = new Dictionary();
        }
        Attributes.Add(Attribute.ToString(), Value);
    }
}
