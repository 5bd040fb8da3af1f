/*
 * Extends BaseIcon with an id hidden from JSON, and loads from a JsonList only when one is given.
 */
using System.Text.Json.Serialization;
public class BusinessIcon : BaseIcon
{
    #region Span Properties"

    [JsonIgnore]
    public int BusinessIconId { get; set; }

    #endregion

    #region Span Constructor"

    public BusinessIcon(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    #endregion

    #region Span Dispose"

    /// <summary>
    /// Only sets the disposed flag, then always passes true to the base, whatever disposing was.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }

    #endregion Span Dispose"
}
