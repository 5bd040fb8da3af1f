/*
 * Class holding one application manifest's settings, with every value-typed property nullable so
 * that an unset field stays null instead of taking a default. Because it is a class and not a
 * record, two instances are equal only by reference, never by matching contents.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto;

using System.Drawing;

public class ManifestDto
{
    public ManifestOrientation? ManifestOrientation { get; set; }
    public int? ApplicationManifestId { get; set; }
    public string ManifestDescription { get; set; }
    public string ManifestUrl { get; set; }
    public string ManifestIdentity { get; set; }
    public string ManifestName { get; set; }
    public string ManifestLanguage { get; set; }
    public string ManifestCode { get; set; }
    public DeviceMode? ManifestDevice { get; set; }
    public string ManifestShort { get; set; }
    public string ManifestDirectory { get; set; }
    /// <summary>
    /// System.Drawing.Color is a struct, so the nullable wrapper lets "no theme" differ from an
    /// explicit value such as Color.Empty.
    /// </summary>
    public Color? ManifestTheme { get; set; }
    public string ManifestRelated { get; set; }
    public string ManifestScope { get; set; }
    public ManifestDisplay? ManifestDisplay { get; set; }
    public Color? ManifestBackground { get; set; }
    public bool? ManifestPrefer { get; set; }
}
