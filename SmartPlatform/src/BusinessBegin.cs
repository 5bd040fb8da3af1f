/*
 * A business start page tied to a Language. The language is resolved from an id, or from the JSON
 * fields LanguageId and Language, and falls back to the application default when nothing matches.
 * ToJson writes the language id back under the Language key.
 */
using System.Text.Json.Serialization;

/// <summary>
/// 業者啟動頁面
/// </summary>
public class BusinessBegin : BaseBegin
{
    [JsonIgnore]
    public int BusinessBeginId { get; private set; }

    [JsonIgnore]
    public int BusinessId { get; set; }

    /// <summary>
    /// 初始業者啟動頁面
    /// </summary>
    public BusinessBegin(int LanguageId) : base()
    {
        Language = Application.Languages.GetById(LanguageId);
        if (Language == null)
        {
            Language = Application.Language;
        }
    }

    /// <summary>
    /// 初始新實體
    /// </summary>
    public BusinessBegin(JsonList Base) : base()
    {
        if (Base != null)
        {
            Load(Base);
            // A Language field is applied after LanguageId, so when both are present the Language
            // lookup wins; if that lookup finds nothing, the default language is used even when
            // LanguageId matched.
            if (!Base.IsNullOrEmpty("LanguageId") && int.TryParse(Base["LanguageId"].ToString(), out int id))
            {
                Language = Application.Languages.GetById(id);
            }
            if (!Base.IsNull("Language"))
            {
                Language = Application.Languages[Base["Language"].ToString()];
            }
            if (Language == null)
            {
                Language = Application.Language;
            }
        }
    }

    public override Json ToJson()
    {
        Json Base = new Json(this);
        if (Language != null)
        {
            Base.Add("Language", Language.LanguageId);
        }
        return Base;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
