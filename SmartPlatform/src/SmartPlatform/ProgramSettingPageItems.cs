/*
 * An ordered, disposable list of page items. It can be filled from a JsonList and written back as
 * a JSON list of item objects.
 */
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform;

public class ProgramSettingPageItems : Disposable
{
  public DisposableList<ProgramSettingPageItem> Items = new DisposableList<ProgramSettingPageItem>();

  public ProgramSettingPageItems()
  {
  }

  public ProgramSettingPageItems(JsonList Base)
  {
    if (Base != null)
    {
      // Entries that are null or have no nested Items are skipped; every other entry becomes one
      // item.
      foreach (JsonItem ListItem in Base)
        if (ListItem != null)
          if (ListItem.Items != null)
            Items.Add(new ProgramSettingPageItem(ListItem.Items));
    }
  }

  public ProgramSettingPageItem this[int Index]
  {
    get
    {
      if (Index >= 0 && Index < Items.Count)
        return Items[Index];
      return null;
    }
  }

  public int Count { get { return Items.Count; } }

  public void Add(ProgramSettingPageItem item)
  {
    Items.Add(item);
  }

  /// <summary>
  /// A public GetEnumerator lets foreach walk the list. An empty list yields an empty sequence.
  /// </summary>
  public IEnumerator<ProgramSettingPageItem> GetEnumerator()
  {
    if (Items != null && Items.Count > 0)
      return Items.GetEnumerator();
    return Enumerable.Empty<ProgramSettingPageItem>().GetEnumerator();
  }

  public override Json ToJson()
  {
    Json OList = new Json();

    if (Items != null && Items.Count > 0)
      foreach (ProgramSettingPageItem Item in Items)
      {
        // Each item goes in under an empty key as a Json-typed entry, so the output reads as an
        // array of item objects.
        JsonItem OItem = OList.Add("", "");
        OItem.Type = DataType.Json;
        OItem.Items = Item.ToJson().ToArray();
      }

    return OList;
  }

  public void Clear()
  {
    Items.Clear();
  }
}
