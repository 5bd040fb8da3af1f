/*
 * A named colour scheme of four shades. The default shades equal the Luxury scheme registered in
 * Schemas, so an item built with only a name looks like Luxury under its own name.
 */
using System.Drawing;

namespace SmartPlatform;

public class SchemaItem : Disposable
{
  public string SchemaName { get; set; } = "Default";

  public Color Primary { get; set; } = ColorTranslator.FromHtml("#545aa7");
  public Color Secondary { get; set; } = ColorTranslator.FromHtml("#686cbb");
  public Color Light { get; set; } = ColorTranslator.FromHtml("#868ac2");
  public Color VeryLight { get; set; } = ColorTranslator.FromHtml("#a8abd3");

  /// <summary>
  /// Only the name is set; the four shades keep their defaults.
  /// </summary>
  public SchemaItem(string SchemaName)
  {
    this.SchemaName = SchemaName;
  }

  /// <summary>
  /// Base must not be null. Color is a struct, so each shade is copied by value.
  /// </summary>
  public SchemaItem(SchemaItem Base)
  {
    this.SchemaName = Base.SchemaName;
    this.Primary = Base.Primary;
    this.Secondary = Base.Secondary;
    this.Light = Base.Light;
    this.VeryLight = Base.VeryLight;
  }

  public SchemaItem(string SchemaName, Color Primary, Color Secondary, Color Light, Color VeryLight)
  {
    this.SchemaName = SchemaName;
    this.Primary = Primary;
    this.Secondary = Secondary;
    this.Light = Light;
    this.VeryLight = VeryLight;
  }

  public override Json ToJson()
  {
    return new Json(this);
  }

  public override string ToString()
  {
    return SchemaName;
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
