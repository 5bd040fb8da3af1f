/*
 * Lets ContentType enum members carry a MIME string and a text/binary flag through the Metadata
 * attribute, which ContentTypeExtensions reads back by reflection. A member without the attribute
 * falls back to its enum name and counts as text, not binary.
 */
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
internal class Metadata : Attribute
{
    public Metadata()
    {
        Value = "text/plain";
        IsText = true;
    }

    public string Value { get; set; }

    public bool IsText { get; set; }
    /// <summary>
    /// Has no storage of its own and is the inverse of IsText, so setting either flag changes the
    /// other.
    /// </summary>
    public bool IsBinary {
        get {
            return !IsText;
        }
        set {
            IsText = !value;
        }
    }
}
public static class ContentTypeExtensions
{
    /// <summary>
    /// Looks up the enum field whose name equals ct.ToString(); a value with no single named field
    /// formats as a number or a comma list, matches no member, and yields null.
    /// </summary>
    private static object GetMetadata(ContentType ct)
    {
        var fi = ct.GetType().GetMember(ct.ToString());
        if (fi != null && fi.Length>0)
        {
            var attributes = fi[0].GetCustomAttributes(typeof(Metadata), false);
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0];
            }
        }
        return null;
    }

    public static string ToValue(this ContentType ct)
    {
        var metadata = GetMetadata(ct);
        return metadata == null ? ct.ToString() : ((Metadata)metadata).Value;
       
    }
    public static bool IsText(this ContentType ct)
    {
        var metadata = GetMetadata(ct);
        return metadata == null ? true : ((Metadata)metadata).IsText;

    }

    public static bool IsBinary(this ContentType ct)
    {
        var metadata = GetMetadata(ct);
        return metadata == null ? false : ((Metadata)metadata).IsBinary;

    }
}
