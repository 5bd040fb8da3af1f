/*
 * Holds one application class (code, name, title, note), created empty, copied from another
 * instance or loaded from JSON; JsonIgnore keeps the id out of JSON.
 */
using System;
using System.Text.Json.Serialization;

public class ApplicationClass: Disposable, ICompare<ApplicationClass> {
  [JsonIgnore]
  public int ApplicationClassId { get; set;}
  [Equal]
  public string ClassCode { get; set; }
  [Equal]
  public string ClassName { get; set; }
  [Equal]
  public string ClassTitle { get; set; }
  [Equal]
  public string ClassNote { get; set; }

  public ApplicationClass() { }

  public ApplicationClass(ApplicationClass Base) {
    if (Base != null) Copy(Base);
  }

  public ApplicationClass(JsonList Base) {
    if (Base != null) Load(Base);
  }

  public override string ToString() {
    // Yields null when no name was loaded.
    return ClassName;
  }

  public AdvCompare Equals(ApplicationClass Other) {
    return new AdvCompare(this, Other);
  }

  public override AdvDataRow ToData(int Index) {
    return new AdvDataRow(this, Index);
  }
}
