/*
 * Builds the JSON text of a web app manifest from its properties and an icon list. Each optional
 * member is written only when its value is non-empty, not None or not Color.Empty. Name, start_url
 * and scope always appear, falling back to the program title or Application.DefaultWebAppUrl when
 * they are not set. The finished list is written out as a JSON object and returned inside an
 * ActionResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.Json.Serialization;

public abstract class BaseManifest : Disposable
{
    [Equal]
    public string ManifestCode { get; set; }
    [Equal]
    public DeviceMode ManifestDevice { get; set; }
    [Equal]
    public string ManifestName { get; set; }
    [Equal]
    public string ManifestShort { get; set; }
    [Equal]
    public string ManifestDescription { get; set; }
    [Equal]
    public string ManifestUrl { get; set; }
    [Equal]
    public ManifestDisplay ManifestDisplay { get; set; }
    [Equal]
    public string ManifestDirectory { get; set; }
    [Equal]
    public string ManifestIdentity { get; set; }
    [Equal]
    public string ManifestLanguage { get; set; }
    [Equal]
    public ManifestOrientation ManifestOrientation { get; set; }
    [Equal]
    public bool ManifestPrefer { get; set; }
    [Equal]
    public string ManifestRelated { get; set; }
    [Equal]
    public string ManifestScope { get; set; }
    [Equal]
    [LoadIgnore]
    public List<ManifestDisplay> display_override = new List<ManifestDisplay>();
    [Equal]
    public ManifestShortcuts shortcuts { get; set; }
    [Equal]
    public ManifestScreenshots screenshots { get; set; }
    /// <summary>
    /// Color.Empty means no value: such colors are left out of the manifest.
    /// </summary>
    [Equal]
    public Color ManifestTheme { get; set; } = Color.Empty;
    [Equal]
    public Color ManifestBackground { get; set; } = Color.Empty;

    public BaseManifest()
    {
    }

    public ActionResult Create(AdvUser User, RunOption RunOption, BaseIcons Icons)
    {
        // The members are collected in a JsonArray, but SaveToJson is told to write them as an
        // object with '"' as the quote character.
        using (JsonList Json = new JsonArray())
        {
            // Enum names are written with underscores turned into hyphens, so a name written a_b
            // comes out as "a-b".
            Json.Add("display", ManifestDisplay.ToString().Replace("_", "-"));
            if ((display_override != null) && (display_override.Count > 0))
            {
                // The entry is created with an empty value and then turned into a list that gets
                // its own child array.
                JsonItem Area = Json.Add("display_override", "");
                Area.Type = DataType.List;
                Area.Items = new JsonArray();
                foreach (ManifestDisplay Iten in display_override)
                {
                    // As with display, these values are written with the underscore-to-hyphen
                    // change.
                    Area.Items.Add("", Iten.ToString().Replace("_", "-"));
                }
            }

            if (!string.IsNullOrEmpty(ManifestName))
            {
                Json.Add("name", ManifestName);
            }
            else
            {
                // With no ManifestName, the program title is looked up through the user's
                // language, so User cannot be null on this path.
                Json.Add("name", User.Language.GetString(User.Program(RunOption).ProgramTitle));
            }

            if (!string.IsNullOrEmpty(ManifestShort))
            {
                Json.Add("short_name", ManifestShort);
            }

            if (!string.IsNullOrEmpty(ManifestDescription))
            {
                Json.Add("description", ManifestDescription);
            }

            if (!string.IsNullOrEmpty(ManifestDirectory))
            {
                Json.Add("dir", ManifestDirectory);
            }

            if (!string.IsNullOrEmpty(ManifestLanguage))
            {
                Json.Add("lang", ManifestLanguage);
            }

            if (!string.IsNullOrEmpty(ManifestIdentity))
            {
                Json.Add("identity", ManifestIdentity);
            }

            // Orientation is left out entirely when it is None.
            if (ManifestOrientation != ManifestOrientation.None)
            {
                Json.Add("orientation", ManifestOrientation.ToString().Replace("_", "-"));
            }

            if (!string.IsNullOrEmpty(ManifestUrl))
            {
                Json.Add("start_url", ManifestUrl);
            }
            else
            {
                // start_url and scope both fall back to the same Application.DefaultWebAppUrl.
                Json.Add("start_url", Application.DefaultWebAppUrl);
            }

            if (!string.IsNullOrEmpty(ManifestScope))
            {
                Json.Add("scope", ManifestScope);
            }
            else
            {
                Json.Add("scope", Application.DefaultWebAppUrl);
            }

            if (!ManifestTheme.IsEmpty)
            {
                Json.Add("theme_color", Colors.ToHtml(ManifestTheme));
            }

            if (!ManifestBackground.IsEmpty)
            {
                Json.Add("background_color", Colors.ToHtml(ManifestBackground));
            }

            // prefer_related_applications is written only when it is true.
            if (ManifestPrefer)
            {
                Json.Add("prefer_related_applications", ManifestPrefer);
            }

            // A null icon list leaves out the icons member; an empty list writes an empty array.
            if (Icons != null)
            {
                JsonItem Array = Json.Add("icons", "");
                Array.Type = DataType.List;
                Array.Items = new JsonArray();
                // The loop variable's declared type casts each icon to BusinessIcon, so every icon
                // in the list must be a BusinessIcon or the loop throws InvalidCastException.
                foreach (BusinessIcon Item in Icons)
                {
                    JsonItem Items = Array.Items.Append("", "");
                    Items.Type = DataType.Object;
                    Items.Items = new JsonArray();
                    // The icon source is passed through Code.Trim, while size and type are written
                    // unchanged.
                    Items.Items.Add("src", Code.Trim(Item.IconSource));
                    Items.Items.Add("sizes", Item.IconSize);
                    Items.Items.Add("type", Item.IconType);
                }
            }

            return new ActionResult(global::DetailCompiler.SaveToJson(Json, DataType.Object, '"'));
        }
    }

    public override string ToString()
    {
        return ManifestName;
    }

    /// <summary>
    /// Dispose only sets the disposed flag; the display_override list is not cleared.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}
public abstract class BaseManifests : Disposable
{
    [JsonIgnore, LoadIgnore]
    public abstract int Count { get; }
    public abstract IEnumerator<BaseManifest> GetEnumerator();
}
public class ManifestShortcuts
{
    public override string ToString()
    {
        return string.Empty;
    }
}
public class ManifestScreenshots
{
}
