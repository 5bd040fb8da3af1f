using System;
using System.Text.Json.Serialization;

public class BusinessManifest : BaseManifest
{
    #region Span Properties"

    [JsonIgnore]
    public int BusinessManifestId { get; set; }

    [JsonIgnore]
    public int BusinessId { get; set; }

    #endregion

    #region Span Constructor"

    /// <summary>
    /// ManifestOverride is a comma list of enum numbers or names; parts that do not parse are skipped,
    /// and numbers that are not enum members become browser. For example "1,x" adds one entry.
    /// </summary>
    public BusinessManifest(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);

            if (!Base.IsNull("ManifestOverride"))
            {
                foreach (string ov in Base["ManifestOverride"].ToString().Split(','))
                {
                    int ovi;
                    if (int.TryParse(ov, out ovi))
                    {
                        // This assumes the base class has already created display_override.
                        display_override.Add(Code.ToEnum<ManifestDisplay>(ovi, ManifestDisplay.browser));
                    }
                    else if (Enum.TryParse(ov.Trim(), true, out ManifestDisplay ovd))
                    {
                        display_override.Add(ovd);
                    }
                }
            }
        }
    }

    #endregion

    #region Span Function getter"

    public override Json ToJson()
    {
        Json Result = new Json(this);
        if (display_override != null)
        {
            string display = "";
            // The values are written as enum names, which the constructor reads back by name.
            foreach(ManifestDisplay s in display_override)
            {
                if (! String.IsNullOrEmpty(display))
                {
                    display += ",";
                }
                display += s.ToString();
            }
            Result.Add("ManifestOverride", display);
        }

        return Result;
    }

    public override string ToString()
    {
        return ManifestName;
    }


    #endregion

    #region Span Dispose"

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
