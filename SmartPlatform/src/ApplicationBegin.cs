/*
 * Models a language-bound begin record that is built from a language id or loaded from a JSON
 * list, then written back to JSON with its language id; ApplicationBegins collects them.
 */
using System;
using System.Text.Json.Serialization;

public class ApplicationBegin: BaseBegin {
  [JsonIgnore]
  public int ApplicationBeginId { get; set; }

  public ApplicationBegin(int LanguageId) {
    // An id that is not found leaves the application's current language in place.
    this.Language = Application.Languages.GetById(LanguageId);
    if (this.Language == null) this.Language = Application.Language;
  }

  public ApplicationBegin(JsonList Base) {
    if (Base != null) {
      Load(Base);
      if (!Base.IsNull("LanguageId") && Int32.TryParse(Base["LanguageId"].ToString(), out var LanguageId)) this.Language = Application.Languages.GetById(LanguageId);
      // A "Language" name read after "LanguageId" overrides it; if neither resolves, the current
      // language is used.
      if (!Base.IsNull("Language")) this.Language = Application.Languages[Base["Language"].ToString()];
      if (this.Language == null) this.Language = Application.Language;
    }
  }
  public override Json ToJson() {
    Json result = new Json(this);
    if (Language != null) result.Add("Language", Language.LanguageId);
    return result;
  }

  protected override void Dispose(bool disposing) {
    if (!disposed) {
				disposed = true;
    }
    base.Dispose(true);
  }
}

public class ApplicationBegins: BaseBegins {
  public ApplicationBegin Add(ApplicationBegin Begin) {
    base.Add(Begin);
    return Begin;
  }
}
