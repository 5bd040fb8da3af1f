/*
 * Holds an application manifest's identity, text, URL, scope and display settings, including theme
 * and background colours from System.Drawing; as a class, it compares by reference.
 */
using System.Drawing;

namespace Microsoft.Extensions.DependencyInjection;
public class ManifestDto {
    public ManifestOrientation? ManifestOrientation { get; set; }
    public int ApplicationManifestId { get; set; }
    public string ManifestDescription { get; set; }
    public string ManifestUrl { get; set; }
    public string ManifestIdentity { get; set; }
    public string ManifestName { get; set; }
    public string ManifestLanguage { get; set; }
    public string ManifestCode { get; set; }
    public DeviceMode? ManifestDevice { get; set; }
    public string ManifestShort { get; set; }
    public string ManifestDirectory { get; set; }
    public Color? ManifestTheme { get; set; }
    public string ManifestRelated { get; set; }
    public string ManifestScope { get; set; }
    public ManifestDisplay ManifestDisplay { get; set; }
    /// <summary>
    /// Unlike the nullable theme, an unset background stays default(Color), which is Color.Empty.
    /// </summary>
    public Color ManifestBackground { get; set; }
    public bool ManifestPrefer { get; set; }
}
