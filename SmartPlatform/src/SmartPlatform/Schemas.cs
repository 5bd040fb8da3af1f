/*
 * A process-wide registry of named colour schemes, sorted and compared ignoring case. Initial
 * fills it with ten built-in schemes, and GetSchema falls back to a default-coloured item for
 * names it lacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SmartPlatform;

public static class Schemas
{
  private static SortedDictionary<string, SchemaItem> Items = new SortedDictionary<string, SchemaItem>(StringComparer.OrdinalIgnoreCase);

  public static void Initial()
  {
    // Names must be unique, because SortedDictionary.Add throws ArgumentException on a duplicate
    // key. Calling Initial twice therefore fails at "Blue".
    Schemas.Add("Blue", "#1b77bd", "#155F97", "#4892CA", "#76ADD7");
    Schemas.Add("Brown", "#964F4b", "#8b423f", "#bc736f", "#d7928e");
    Schemas.Add("Cyan", "#00a89f", "#00867F", "#33B9B2", "#66CAC5");
    Schemas.Add("Green", "#009b77", "#01664e", "#04c094", "#08b68c");
    Schemas.Add("Indigo", "#683293", "#532875", "#865BA8", "#A484BE");
    Schemas.Add("Luxury", "#545aa7", "#686cbb", "#868ac2", "#a8abd3");
    Schemas.Add("Orange", "#de4d44", "#d23c33", "#ec6058", "#f67871");
    Schemas.Add("Purple", "#9e3e97", "#7E3178", "#B164AB", "#C48BC0");
    Schemas.Add("Red", "#bf1932", "#b40c26", "#dd304a", "#ec4d65");
    Schemas.Add("Yellow", "#fab043", "#C88C35", "#FBBF68", "#FCCF8E");
  }

  public static int Count
  {
    get
    {
      if (Items != null) return Items.Count;
      return 0;
    }
  }

  public static SchemaItem GetSchema(string SchemaName)
  {
    if (Items != null && Items.Count > 0)
      if (!string.IsNullOrEmpty(SchemaName))
        if (Items.ContainsKey(SchemaName))
          return Items[SchemaName];

    // Unknown, null or empty names get a new default-palette item that is not stored in Items.
    // Lookup ignores case, so "blue" still finds "Blue".
    return new SchemaItem(SchemaName);
  }

  /// <summary>
  /// Schemes come out in name order; after Initial, Blue is first and Yellow last.
  /// </summary>
  public static IEnumerator<SchemaItem> GetEnumerator()
  {
    if (Items != null)
      return Items.Values.GetEnumerator();
    return Enumerable.Empty<SchemaItem>().GetEnumerator();
  }

  public static SchemaItem Add(string SchemaName, string Primary, string Secondary, string Light, string VeryLight)
  {
    SchemaItem Result = new SchemaItem(SchemaName, ToColor(Primary), ToColor(Secondary), ToColor(Light), ToColor(VeryLight));
    if (Items != null)
      if (Result != null)
        Items.Add(SchemaName, Result);
    return Result;
  }

  public static Color ToColor(string ColorName)
  {
    // Parses HTML colour text such as "#1b77bd" with System.Drawing's ColorTranslator.
    return ColorTranslator.FromHtml(ColorName);
  }
}
