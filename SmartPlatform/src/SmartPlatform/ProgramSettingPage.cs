/*
 * Describes one settings page: its category, name, section, title, URL and scope type, plus the
 * ordered form items it shows. Pages are built in code through the Add overloads, copied, or
 * loaded from a JsonList. ProgramSettingPages renders a page either by calling its OnPage delegate
 * or by drawing Items as a form.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace SmartPlatform;

public class ProgramSettingPage : Disposable
{
  [JsonIgnore]
  [LoadIgnore]
  public BaseOnPage OnPage { get { return this._OnPage; } set { this._OnPage = value; } }
  [JsonIgnore]
  public int ProgramSettingPageId { get; set; } = -1;

  [JsonIgnore]
  public int ProgramId { get; set; }

  [Equal]
  public string SettingCode { get; set; }

  [Equal]
  public ActionCategory SettingCategory { get; private set; } = ActionCategory.Account;

  [Equal]
  public string SettingName { get; private set; }

  [Equal]
  public string SettingTitle { get; private set; }

  [Equal]
  public string SettingSection { get; private set; }


  [Equal]
  public string SettingUrl { get; private set; }

  [Equal]
  public SettingType SettingType { get; private set; } = SettingType.OnPage;

  [JsonIgnore]
  [LoadIgnore]
  public int Count { get { if (Items != null) return Items.Count; return 0; } }

  [JsonIgnore]
  private BaseOnPage _OnPage;

  [JsonIgnore]
  [LoadIgnore]
  public ProgramSettingPageItem this[int Index] { get { if (Index >= 0 && Index < Items.Count) return Items[Index]; return null; } set { if (this[Index] != null) Items.Items[Index] = value; } }

  [JsonIgnore]
  [LoadIgnore]
  public ProgramSettingPageItems Items = new ProgramSettingPageItems();

  public ProgramSettingPage(ProgramSettingPage Base)
  {
    if (Base != null)
    {
      // Each base item is rebuilt through the item copy constructor and appended to this page's
      // own Items.
      this.Copy(Base);
      if (Base.Items != null)
        foreach (ProgramSettingPageItem Item in Base.Items)
          this.Items.Add(new ProgramSettingPageItem(Item));
    }
  }

  public ProgramSettingPage(JsonList Base)
  {
    if (Base != null)
      Load(Base);
  }

  public ProgramSettingPage(SettingType Type, ActionCategory Category, string Name, string Section, string Title, string Url)
  {
    this.SettingType = Type;
    this.SettingName = Name;
    this.SettingSection = Section;
    this.SettingTitle = Title;
    this.SettingCategory = Category;
    this.SettingUrl = Url;
  }

  public ProgramSettingPageItem Add(string Name, Titles Title, ComponentType Type, Enum Enum)
  {
    // Titles become language keys; for example, Titles.Submit becomes "language.Submit". The
    // string overload below uses the title as given.
    ProgramSettingPageItem Result = new ProgramSettingPageItem(Type, Name, "language." + Title);
    this.Items.Add(Result);

    return Result;
  }

  public ProgramSettingPageItem Add(string Name, Titles Title, ComponentType Type)
  {
    ProgramSettingPageItem Result = new ProgramSettingPageItem(Type, Name, "language." + Title);
    this.Items.Add(Result);

    return Result;
  }

  public ProgramSettingPageItem Add(string Name, string Title, ComponentType Type)
  {
    ProgramSettingPageItem Result = new ProgramSettingPageItem(Type, Name, Title);
    this.Items.Add(Result);

    return Result;
  }

  /// <summary>
  /// Serialises the page through Json(this), then adds its items as an "Items" entry of list type.
  /// </summary>
  public override Json ToJson()
  {
    Json Result = new Json(this);

    if (Items != null)
    {
      JsonItem List = Result.Add("Items");

      List.Type = DataType.List;
      List.Items = Items.ToJson().ToArray();
    }

    return Result;
  }

  public override string ToString()
  {
    // Gives "Name-Section" when both are set, otherwise just the name, which may be null.
    if (!string.IsNullOrEmpty(SettingName) && !string.IsNullOrEmpty(SettingSection))
      return SettingName + "-" + SettingSection;
    return SettingName;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (Items != null)
          Items.Dispose();
        Items = null;
      }

      disposed = true;
    }

    base.Dispose(true);
  }
}
