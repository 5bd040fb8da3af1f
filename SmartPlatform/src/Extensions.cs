/*
 * Keeps a process-wide, case-insensitive registry that maps file extensions to ExtensionItem
 * records. Each record bundles the delegates used to run, edit, inspect, parse, thumbnail and
 * validate files of that type. Add registers entries, GetByFile finds one from a file name, and
 * Accept lists every registered key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;

/// <summary>
/// Immutable bundle of one extension's handler delegates; Dispose only marks the instance disposed.
/// </summary>
public class ExtensionItem : Disposable
{
    public readonly String Extension;
    public readonly ExtensionType ExtensionType;
    public readonly BaseOnPage BaseRun;
    public readonly BaseOnPage EditRun;
    public readonly BaseData PropertyRun;
    public readonly BaseOnRequest ParserRequest;
    public readonly BaseOnThumbnail Thumbnail;
    public readonly BaseOnValidateMedia Validate;

    public ExtensionItem(String Extension, ExtensionType ExtensionType, BaseOnPage BaseRun, BaseOnPage EditRun, BaseData PropertyRun, BaseOnRequest ParserRequest, BaseOnThumbnail Thumbnail,BaseOnValidateMedia Validate)
    {
        this.Extension = Extension;
        this.ExtensionType = ExtensionType;
        this.BaseRun = BaseRun;
        this.EditRun = EditRun;
        this.PropertyRun = PropertyRun;
        this.ParserRequest = ParserRequest;
        this.Thumbnail = Thumbnail;
        this.Validate = Validate;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }

}

public static class Extensions
{ 
    /// <summary>
    /// Keys compare case-insensitively, so ".CSV" and ".csv" are the same entry.
    /// </summary>
    static Dictionary<String, ExtensionItem> Items = new Dictionary<String, ExtensionItem>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Extensions may hold several keys separated by '|', and each key is stored exactly as given.
    /// A key that is already present keeps its first registration, so a later Add never replaces
    /// its handlers. Empty pieces, such as the one after a trailing '|', are registered under an
    /// empty key.
    /// </summary>
    public static void Add(String Extensions, ExtensionType ExtensionType, BaseOnPage BaseRun, BaseOnPage EditRun, BaseData PropertyRun, BaseOnRequest ParserRun, BaseOnThumbnail Thumbnail,BaseOnValidateMedia Validate)
    {
        foreach (String i in Extensions.Split('|'))
        {
            if (!Items.ContainsKey(i))
            {
                ExtensionItem Item = new ExtensionItem(i, ExtensionType, BaseRun, EditRun, PropertyRun, ParserRun, Thumbnail,Validate);
                Items?.Add(i, Item);
            }
        }
    }

    [LoadIgnore,JsonIgnore]
    public static Int32 Count
    {
        get
        {
            return Items?.Count ?? 0;
        }
    }

    /// <summary>
    /// Path.GetExtension returns the extension with its leading dot, so only keys registered as
    /// ".csv" rather than "csv" can match. A name without an extension looks up the empty key.
    /// Returns null when nothing matches.
    /// </summary>
    public static ExtensionItem GetByFile(String FileName)
    {
        String Ex = Path.GetExtension(FileName.Trim()).ToLower();
        if (Items.ContainsKey(Ex))
        {
            return Items[Ex];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Writes every key followed by a comma in dictionary enumeration order; two entries .csv and
    /// .txt give ".csv,.txt,", and an empty registry gives an empty string.
    /// </summary>
    public static String Accept()
    {
        StringBuilder sb = new();
        foreach (ExtensionItem Item in Items.Values)
        {
            sb.Append(Item.Extension + ",");
        }
        return sb.ToString();
    }

}
